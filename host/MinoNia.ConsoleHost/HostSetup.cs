using System.Threading.Tasks;
using MinoNia.App.Core;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Services;
using MinoNia.App.PlatformSpecific;
using MinoNia.App.Services;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MinoNia.ConsoleHost
{
    /// <summary>
    /// Does the Android host's part: what the app's start and Setup do on a phone, with console
    /// stand-ins for the services bound to Android, then the app and its AppStart.
    /// </summary>
    public static class HostSetup
    {
        public static Task Start(IMvxViewPresenter presenter, string printerFile)
        {
            LogsOperations.ConfigureLogging();

            // MvvmCross's own setup: a fresh container with its messenger, dispatcher and navigation.
            Mvx.IoCProvider = new MvxIoCContainer();
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxMainThreadDispatcher());
            Mvx.IoCProvider.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(presenter));

            InitializeFirstChance(printerFile);
            // NetworkCallbacks reports the network as it finds it: this machine's is up.
            Mvx.IoCProvider.Resolve<INetworkManager>().IsNetworkAvailable = true;

            var app = new MvxApp();
            Mvx.IoCProvider.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
            return Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
        }

        /// <summary>The registrations of Setup.InitializeFirstChance, in the same forms.</summary>
        private static void InitializeFirstChance(string printerFile)
        {
            Mvx.IoCProvider.RegisterType<IDeviceService, ConsoleDeviceService>();
            Mvx.IoCProvider.RegisterType<IPrintingService, AndroidPrintingService>();

            Mvx.IoCProvider.RegisterType<IPlatformSpecificSettings, AndroidSettings>();
            Mvx.IoCProvider.RegisterType<IToastService, ConsoleToastService>();

            Mvx.IoCProvider.RegisterSingleton(new NetworkManagerService() as INetworkManager);

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPlatformSpecificHttpClient, AndroidHttpClient>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton(
                () => new VirtualBluetoothService(printerFile) as IBluetoothService
            );
        }
    }
}
