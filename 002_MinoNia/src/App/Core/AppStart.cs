/*
 * Runs the app's startup under MvvmCross, then picks the first page. Before the base startup it
 * starts a background check of the previous session and loads the app culture. It also logs
 * version and device details on a background task, and migrates old terminal preferences. The
 * first page depends on whether a terminal connection is saved.
 */
using System;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels;
using MinoNia.App.Core.ViewModels.Pages;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Serilog;
using Xamarin.Essentials;

namespace MinoNia.App.Core
{
    public class AppStart : MvxAppStart
    {
        public AppStart(IMvxApplication application, IMvxNavigationService navigationService) :
            base(application, navigationService)
        {
        }

        protected override void Reset()
        {
            base.Reset();
            Log.Information("App reset");
        }

        protected override Task<object> ApplicationStartup(object hint = null)
        {
            LastSessionChecker.CheckLastSession();
            CultureLoader.LoadAppropriateCulture();
            // The task is not awaited, so logging the version and device details never holds up
            // startup.
            Task.Run(() =>
            {
                Mvx.IoCProvider.TryResolve(out RepositoryService repositoryService);
                Mvx.IoCProvider.TryResolve(out IDeviceService deviceService);

                Log.Information($"AppVersion:'{VersionTracking.CurrentVersion} ({VersionTracking.CurrentBuild})', " +
                                $"DeviceModel:'{DeviceInfo.Model}', " +
                                $"DeviceID:'{deviceService.DeviceId}', " +
                                $"OsVersion:'{DeviceInfo.VersionString}'");
            });
            // Runs before the base startup, so the first page is chosen only after the stored
            // preferences have been migrated.
            TerminalConnection.MigrateOldPreferences();
            return base.ApplicationStartup(hint);
        }

        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            // With no saved terminal connection the app opens the demo entry page; otherwise it
            // opens login.
            if (!TerminalConnection.SavedConnection())
            {
                Log.Information("[AppStart:FirstPage] - Demo mode");
                await NavigationService.Navigate<BeginDemoPage>();
            }
            else
            {
                Log.Information("[AppStart:FirstPage] - Login page");
                await NavigationService.Navigate<LoginPage>();
            }
        }
    }
}
