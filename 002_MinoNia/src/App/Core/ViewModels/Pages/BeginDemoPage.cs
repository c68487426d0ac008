/*
 * Drives the first screen's two choices: the start command navigates to the quick settings page,
 * while the demo command hands a fixed waiter PIN to the inherited Authorize method, so the demo
 * takes the same path as a normal PIN entry.
 */
using System.Threading.Tasks;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Abstractions;
using MvvmCross.Commands;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class BeginDemoPage : AbstractAuthorizeFront
    {
        /// <summary>
        /// Fixed PIN handed to Authorize by the demo command.
        /// </summary>
        private const string _demoWaiterPin = "0000";

        private MvxAsyncCommand _showStartCommand;

        private MvxAsyncCommand _demoCommand;

        public IPlatformSpecificSettings Settings { get; set; }

        public BeginDemoPage(IPlatformSpecificSettings settings,
            RepositoryService repository,
            IDeviceService deviceService)
            : base(repository, deviceService)
        {
            Settings = settings;
        }

        /// <summary>
        /// Created on first access and then cached, so bindings always see the same command
        /// instance.
        /// </summary>
        public MvxAsyncCommand ShowStartCommand =>
                _showStartCommand ?? (_showStartCommand = new MvxAsyncCommand(DoStart));

        public IMvxAsyncCommand TryDemoCommand =>
            _demoCommand ?? (_demoCommand = new MvxAsyncCommand(DoTryDemo));

        private async Task DoStart()
        {
            Log.Information("[BeginDemoPage:Navigation] - Start button clicked.");
            await NavigationService.Navigate<QuickSettingsPage>();
        }

        private Task DoTryDemo()
        {
            return Authorize(_demoWaiterPin);
        }
    }
}
