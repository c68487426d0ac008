/*
 * Base for view models without parameters. It gives them a navigation service resolved on first
 * use, a cancellation token owned by the view model, and alert helpers. Each helper opens the
 * Alert dialog through navigation and completes with the dialog's nullable bool result.
 */
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.ViewModels.Abstractions;
using MinoNia.App.Core.ViewModels.Dialogs;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels
{
    public abstract class BaseViewModel : MvxViewModel, ICancellationTokenViewModel, IAlertViewModel
    {
        private IMvxNavigationService _navigationService;
        /// <summary>
        /// Resolved from the container on first access and cached in the field afterwards.
        /// </summary>
        public IMvxNavigationService NavigationService => _navigationService ??= Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        /// <summary>
        /// One source per view model instance; CancellationToken always reads from it.
        /// </summary>
        private readonly SafeCancellationTokenSource _tokenSource = new SafeCancellationTokenSource();
        public CancellationToken CancellationToken => _tokenSource.Token;

        /// <summary>
        /// Cancels before disposing, so operations holding the token observe the cancellation.
        /// </summary>
        public void CancelToken()
        {
            _tokenSource.Cancel();
            _tokenSource.Dispose();
        }
        
        /// <summary>
        /// The task completes only when the Alert dialog returns its bool? result.
        /// </summary>
        public Task<bool?> ShowAlert(System.Enum content) =>
            NavigationService.Navigate<Alert, Alert.Parameter, bool?>(new(content));
        
        public Task<bool?> ShowAlert(string content) =>
            NavigationService.Navigate<Alert, Alert.Parameter, bool?>(new(content));

        public Task<bool?> ShowAlert(string header, string content) =>
            NavigationService.Navigate<Alert, Alert.Parameter, bool?>(new(header, content));

        public Task<bool?> ShowAlert(string header, string content, string primaryButton, string secondaryButton) =>
            NavigationService.Navigate<Alert, Alert.Parameter, bool?>(new(header, content, primaryButton, secondaryButton));
    }
}
