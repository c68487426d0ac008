/*
 * Shows the result of connecting to an organization: the text passed in through navigation fills
 * SuccessDataText, the titles come from resources, and the login command moves on to the login
 * page.
 */
using System.Threading.Tasks;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Resources;
using MvvmCross;
using MvvmCross.Commands;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class ConnectedToOrganizationPage : BaseViewModel<string>
    {
        public readonly IPlatformSpecificSettings Settings;
        private MvxAsyncCommand _showLoginCommand;
        /// <summary>
        /// Both titles are read from resources once at construction and exposed without change
        /// notification.
        /// </summary>
        private string _startButtonTitle = Translate.here_goes;
        private string _successConnectTitle = Translate.welcome;
        private string _successDataText;
        private bool isProgressVisible = false;

        public ConnectedToOrganizationPage()
        {
            // Resolved from the IoC container rather than injected through the constructor.
            Settings = Mvx.IoCProvider.Resolve<IPlatformSpecificSettings>();
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public MvxAsyncCommand ShowLoginCommand =>
            _showLoginCommand ?? (_showLoginCommand = new MvxAsyncCommand(DoShowLogin));

        public string SuccessDataText
        {
            get => _successDataText;
            set => SetProperty(ref _successDataText, value);
        }

        public bool IsProgressVisible
        {
            get => isProgressVisible; set => SetProperty(ref isProgressVisible, value);
        }

        public string SuccessConnectTitle => _successConnectTitle;

        public string StartButtonTitle => _startButtonTitle;

        private async Task DoShowLogin()
        {
            Log.Information("[CheckConnectionPage:Navigation] - Open login page button clicked.");
            await NavigationService.Navigate<LoginPage>();
        }

        /// <summary>
        /// Stores the navigation parameter through the property so a bound view gets a change
        /// notification.
        /// </summary>
        public override void Prepare(string connectedText)
        {
            SuccessDataText = connectedText;
        }
    }
}
