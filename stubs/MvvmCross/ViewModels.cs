// Stand-in for MvvmCross's view model layer (MvvmCross is not served here): property change
// notification, view model bases with their lifecycle, results, the observable collection, the
// application and its start.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public abstract class MvxMainThreadDispatchingObject
    {
        protected void InvokeOnMainThread(Action action, bool maskExceptions = true) =>
            MvxMainThreadDispatcher.Run(action, maskExceptions);
    }

    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property) =>
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);

        /// <summary>
        /// The event is raised at once on the calling thread, and the returned task is already
        /// complete; MvvmCross by default raises property changes on the main thread.
        /// </summary>
        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
            return Task.CompletedTask;
        }

        public Task RaiseAllPropertiesChanged() => RaisePropertyChanged(string.Empty);
    }

    public interface IMvxViewModel
    {
        void Prepare();
        Task Initialize();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    /// <summary>The navigation service completes this source when the view model closes.</summary>
    public interface IMvxClosingWithResult : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModelResult<TResult> : IMvxClosingWithResult
    {
    }

    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModelResult<TResult> : MvxViewModel, IMvxViewModelResult<TResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public abstract class MvxViewModel<TParameter, TResult> : MvxViewModelResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection() { }
        public MvxObservableCollection(IEnumerable<T> items) : base(items) { }

        /// <summary>
        /// Each item raises its own Add notification here, while MvvmCross's AddRange raises one
        /// notification for the whole range.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items) Add(item);
        }

        /// <summary>
        /// MvvmCross raises a single Reset here; this stub raises Clear's Reset and then one Add
        /// per item.
        /// </summary>
        public void ReplaceWith(IEnumerable<T> items)
        {
            Clear();
            AddRange(items);
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart =>
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
    }

    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
    }

    /// <summary>Start runs ApplicationStartup, then NavigateToFirstViewModel, once until Reset.</summary>
    public abstract class MvxAppStart : IMvxAppStart
    {
        private bool _isStarted;

        /// <summary>
        /// The application is dropped, and ApplicationStartup returns the hint unchanged, whereas
        /// MvvmCross's app start keeps the application and awaits its Startup.
        /// </summary>
        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService) =>
            NavigationService = navigationService;

        protected IMvxNavigationService NavigationService { get; }

        public async Task StartAsync(object hint = null)
        {
            if (_isStarted) return;
            _isStarted = true;
            var applicationHint = await ApplicationStartup(hint);
            await NavigateToFirstViewModel(applicationHint);
        }

        protected virtual Task<object> ApplicationStartup(object hint = null) => Task.FromResult(hint);

        protected abstract Task NavigateToFirstViewModel(object hint = null);

        protected virtual void Reset() => _isStarted = false;
    }
}
