/*
 * Base for view models that take a parameter of type T on navigation. It provides the navigation
 * service, cached after its first resolve, and alert helpers. Each helper navigates to the Alert
 * dialog and returns its nullable bool answer.
 */
using System.Threading.Tasks;
using MinoNia.App.Core.ViewModels.Abstractions;
using MinoNia.App.Core.ViewModels.Dialogs;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels
{
    public abstract class BaseViewModel<T> : MvxViewModel<T>, IAlertViewModel
    {
        private IMvxNavigationService _navigationService;
        /// <summary>
        /// Resolved on first use and reused afterwards.
        /// </summary>
        public IMvxNavigationService NavigationService => _navigationService ??= Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        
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
