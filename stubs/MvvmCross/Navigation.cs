// Stand-in for MvvmCross's navigation service and presenter hints (MvvmCross is not served here).
// The service builds a view model through the container, prepares it, starts its initialisation,
// hands it to the presenter the host implements, raises its view lifecycle, and completes a result when
// the view model is closed.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Presenters.Hints
{
    public class MvxPresentationHint
    {
    }

    /// <summary>A console shows no animation, so the flag is not kept.</summary>
    public class MvxPopToRootPresentationHint : MvxPresentationHint
    {
        public MvxPopToRootPresentationHint(bool animated = true) { }
    }

    public class MvxPopPresentationHint : MvxPresentationHint
    {
        public MvxPopPresentationHint(Type viewModelToPopTo, bool animated = true) => ViewModelToPopTo = viewModelToPopTo;

        public Type ViewModelToPopTo { get; }
    }
}

namespace MvvmCross.Views
{
    /// <summary>What shows view models: the host implements it.</summary>
    public interface IMvxViewPresenter
    {
        Task Show(IMvxViewModel viewModel);
        Task Close(IMvxViewModel viewModel);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        /// <summary>
        /// Every method here ignores the presentation bundle and the cancellation token, unlike
        /// MvvmCross, which passes the bundle on to the presentation and heeds the token.
        /// </summary>
        Task<bool> Navigate<TViewModel>(object presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, object presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TResult>(object presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModelResult<TResult>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, object presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModel<TParameter, TResult>;
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
        Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewPresenter _presenter;

        public MvxNavigationService(IMvxViewPresenter presenter) => _presenter = presenter;

        public async Task<bool> Navigate<TViewModel>(object presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModel
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            viewModel.Prepare();
            await Show(viewModel);
            return true;
        }

        public async Task<bool> Navigate<TViewModel, TParameter>(TParameter param, object presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModel<TParameter>
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            viewModel.Prepare();
            viewModel.Prepare(param);
            await Show(viewModel);
            return true;
        }

        public Task<TResult> Navigate<TViewModel, TResult>(object presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModelResult<TResult>
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            viewModel.Prepare();
            return ShowForResult<TResult>(viewModel);
        }

        public Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, object presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : class, IMvxViewModel<TParameter, TResult>
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            viewModel.Prepare();
            viewModel.Prepare(param);
            return ShowForResult<TResult>(viewModel);
        }

        /// <summary>A view model closed without a result gives the default value.</summary>
        public async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            await Hide(viewModel);
            (viewModel as IMvxClosingWithResult)?.CloseCompletionSource?.TrySetResult(null);
            return true;
        }

        public async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            await Hide(viewModel);
            viewModel.CloseCompletionSource?.TrySetResult(result);
            return true;
        }

        public Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default) =>
            _presenter.ChangePresentation(hint);

        private async Task<TResult> ShowForResult<TResult>(IMvxViewModelResult<TResult> viewModel)
        {
            var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            viewModel.CloseCompletionSource = completion;
            await Show(viewModel);
            var result = await completion.Task;
            // A result view model that is closed without a result gives default here; in MvvmCross
            // its ViewDestroy cancels the completion source, so the awaited navigation ends
            // cancelled instead.
            return result is TResult value ? value : default;
        }

        /// <summary>
        /// Initialize starts before the view is shown and runs on while it is; the navigation
        /// ends when it has.
        /// </summary>
        private async Task Show(IMvxViewModel viewModel)
        {
            var initializing = viewModel.Initialize();
            await _presenter.Show(viewModel);
            // Here the service raises the appearing calls once the presenter has shown the view
            // model, where in MvvmCross the view raises them.
            viewModel.ViewAppearing();
            viewModel.ViewAppeared();
            // Navigation waits here until Initialize has finished, whereas MvvmCross returns once
            // the view model is shown and keeps the running initialisation as its InitializeTask.
            await initializing;
        }

        private async Task Hide(IMvxViewModel viewModel)
        {
            await _presenter.Close(viewModel);
            // Here the service calls these once the presenter has closed the view model, where in
            // MvvmCross the view raises them, with ViewDisappearing first.
            viewModel.ViewDisappeared();
            viewModel.ViewDestroy();
        }
    }
}
