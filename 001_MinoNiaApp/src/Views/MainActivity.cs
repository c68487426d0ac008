/*
 * Hosts the main screen for MainViewModel inside a navigation drawer whose menu leads to settings,
 * support diagnostics, mobile printer settings or exit. OnCreate finishes straight away when there
 * is no repository or current user. Otherwise it wires the drawer, resolves the Bluetooth service,
 * checks the printer connection and subscribes the current waiter to push notifications with the
 * Firebase token. OnResume re-translates the menu, shows the version, marks the activity visible
 * and runs a one-shot resume callback. NFC intents are passed to CrossNFC, and the Bluetooth
 * connection is cleaned up on destroy.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Extensions;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.DrawerLayout.Widget;
using Firebase.Messaging;
using Google.Android.Material.Navigation;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.ViewModels.Main;
using MinoNia.App.Extensions;
using MvvmCross;
using Plugin.NFC;
using ZXing.Mobile;
using Debug = System.Diagnostics.Debug;

namespace MinoNia.App.Views
{
    [Activity(WindowSoftInputMode = global::Android.Views.SoftInput.StateHidden | global::Android.Views.SoftInput.AdjustNothing, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : BaseActivity<MainViewModel>, NavigationView.IOnNavigationItemSelectedListener
    {
        /// <summary>
        /// Callback that any holder of this activity can set; OnResume invokes it once and then
        /// clears it, so each assignment runs at most one time.
        /// </summary>
        public OnActivityResume _onActivityResume;
        private IBluetoothService _bluetoothService;

        #region Properties

        private DrawerLayout _drawerLayout;

        private NavigationView _navigationView;

        #endregion

        protected override int Layout => 2131492946;

        /// <summary>
        /// True between OnResume and OnPause, which lets other code tell whether the screen is in
        /// the foreground.
        /// </summary>
        public bool IsVisible { get; private set; }

        #region Lifecycle

        public override bool OnOptionsItemSelected(global::Android.Views.IMenuItem item)
        {
            // The options item with this id opens the drawer from the start edge and consumes the
            // event.
            if (item.ItemId == 16908332)
            {
                _drawerLayout.OpenDrawer(AndroidX.Core.View.GravityCompat.Start);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            // The drawer is closed for every item before dispatching, and the exit item is routed
            // through OnBackPressed; unknown ids fall back to the options-item handler.
            _drawerLayout.CloseDrawers();
            switch (menuItem.ItemId)
            {
                case 2131296679:
                    ViewModel.ShowSettingsCommand.Execute();
                    return true;
                case 2131296677:
                    OnBackPressed();
                    return true;
                case 2131296676:
                    ViewModel.ShowDiagnosticCommand.Execute();
                    return true;
                case 2131296678:
                    ViewModel.ShowMobilePrinterSettingsCommand.Execute();
                    return true;
                default:
                    return base.OnOptionsItemSelected(menuItem);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Without a signed-in user, the rest of setup and the push subscription would have no
            // waiter, so the activity closes here.
            if (ViewModel.Repository == null || ViewModel.Repository.CurrentUser == null)
            {
                Finish();
                return;
            }

            // Drawer Layout
            _drawerLayout = FindViewById<DrawerLayout>(2131296490);

            // Navigation View
            _navigationView = FindViewById<NavigationView>(2131296680);

            _navigationView.SetNavigationItemSelectedListener(this);

            _bluetoothService = Mvx.IoCProvider.Resolve<IBluetoothService>();
            ViewModel.CheckBluetoothPrinterConnection();
            // The token fetch and subscribe run in the background; an exception there is logged
            // and reported, as Subscribe reports its own.
            Task.Run(async () =>
            {
                try
                {
                    // The Java task is awaited as a Java string and converted with ToString for
                    // Subscribe.
                    var token = await FirebaseMessaging.Instance.GetToken().AsAsync<Java.Lang.String>().ConfigureAwait(false);
                    await ViewModel.PushNotifications.Subscribe(ViewModel.Repository.CurrentUser.Waiter, token.ToString());
                }
                catch (Exception e)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                    Serilog.Log.Warning(e, "PushNotifications - Unable to subscribe.");
                }
            });
        }

        protected override void OnResume()
        {
            base.OnResume();
            IsVisible = true;

            // Titles are reassigned on every resume, so they use whatever Translate returns at
            // that moment.
            _navigationView.Menu.FindItem(2131296677).SetTitle(Core.Resources.Translate.exit);
            _navigationView.Menu.FindItem(2131296676).SetTitle(Core.Resources.Translate.support);
            _navigationView.Menu.FindItem(2131296679).SetTitle(Core.Resources.Translate.settings);
            _navigationView.Menu.FindItem(2131296678).SetTitle(Core.Resources.Translate.mobile_printer);

            FindViewById<TextView>(2131296681).Text = Core.Resources.Translate.version + " " + PackageManager.GetPackageInfo(PackageName, 0).VersionName;

            _onActivityResume?.Invoke();
            // Cleared after invoking, so a later resume does not run the same callback again.
            _onActivityResume = null;
        }

        protected override void OnPause()
        {
            base.OnPause();
            IsVisible = false;
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // With SingleTop launch mode, a new intent for a running instance arrives here instead
            // of creating a new instance, so NFC data is forwarded to CrossNFC.
            CrossNFC.OnNewIntent(intent);
        }

        protected override void OnDestroy()
        {
            try
            {
                // Any exception from CleanConnection is swallowed, so base.OnDestroy always runs.
                _bluetoothService.CleanConnection();
            }
            catch
            {
            }

            base.OnDestroy();
        }

        #endregion

        /// <summary>
        /// Parameterless, no-result callback type used by _onActivityResume.
        /// </summary>
        public delegate void OnActivityResume();
    }
}
