/*
 * Three-button dialog whose result is a nullable bool: ServeAllCourse closes with true, ServeOne
 * with false, and JustClose closes without a result. Each command is created on its first read and
 * reused after that.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class PrintedAndNotServed : MvxViewModelResult<bool?>
    {
        private readonly IMvxNavigationService _navigationService;

        public PrintedAndNotServed()
        {
            // Takes the navigation service from the container; if none is registered, the field
            // stays null.
            Mvx.IoCProvider.TryResolve(out _navigationService);
        }
        
        private IMvxAsyncCommand _serveAllCourse;
        public IMvxAsyncCommand ServeAllCourse => _serveAllCourse ??= new MvxAsyncCommand(() => _navigationService.Close(this, true));
        
        private IMvxAsyncCommand _serveOne;
        public IMvxAsyncCommand ServeOne => _serveOne ??= new MvxAsyncCommand(() => _navigationService.Close(this, false));
        
        private IMvxAsyncCommand _justClose;
        public IMvxAsyncCommand JustClose => _justClose ??= new MvxAsyncCommand(() => _navigationService.Close(this));
    }
}
