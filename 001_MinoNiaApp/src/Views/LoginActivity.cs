/*
 * Shows the login screen for LoginPage, with a translated PIN prompt and the app version from
 * package info. Tapping the group name opens a popup with a single option to change the
 * connection. That option dismisses the popup and asks for confirmation on a background task. Only
 * a confirmed true answer clears TerminalConnection and navigates to BeginDemoPage, and this
 * activity finishes once that navigation task completes.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace MinoNia.App.Views
{
    [Activity(Theme = "@style/Theme.braratroWaiter.Login", ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTop)]
    public class LoginActivity : BaseActivity<LoginPage>
    {
        #region Properties

        private TextView _groupName;
        private TextView _tvVersion;

        #endregion

        protected override int Layout => 2131492945;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Zero resources mean no transition animation is played.
            OverridePendingTransition(0, 0);

            // Views
            _tvVersion = FindViewById<TextView>(2131296961);
            _groupName = FindViewById<TextView>(2131296612);

            // Events
            _groupName.Click += GroupNameOnClick;

            TranslateContent();

            void TranslateContent()
            {
                _tvVersion.Text = Core.Resources.Translate.version + " " + PackageManager.GetPackageInfo(PackageName, 0).VersionName;
                FindViewById<TextView>(2131296614).Text = Core.Resources.Translate.enter_pin;
            }
        }

        private void GroupNameOnClick(object s, EventArgs e)
        {
            // Inflated through MvvmCross binding with no parent, so the view only gets a parent
            // once the popup hosts it.
            var popupView = this.BindingInflate(2131492903, null);

            if (_groupName != null && popupView != null)
            {
                var popupWindow = new PopupWindow(this)
                {
                    ContentView = popupView,
                    OutsideTouchable = true,
                    Elevation = Tools.DpToPx(this, 8)
                };
                // Elevation is 8 dp converted to pixels for this device, and the drawable set here
                // gives the popup its background.
                popupWindow.SetBackgroundDrawable(ContextCompat.GetDrawable(this, 2131230981));
                var resetButton = popupView.FindViewById<TextView>(2131296395);

                resetButton.Text = Core.Resources.Translate.change_connection;
                resetButton.Click += (sender, args) =>
                {
                    popupWindow.Dismiss();

                    // The alert is awaited on the thread pool, so the click handler returns at
                    // once; ConfigureAwait(false) keeps the rest of the work off the UI thread.
                    Task.Run(async () =>
                    {
                        var result = await ViewModel.ShowAlert(Core.Resources.Translate.importantly,
                            Core.Resources.Translate.click_ok_if_want_change_terminal_group,
                            Core.Resources.Translate.ok,
                            Core.Resources.Translate.cancel).ConfigureAwait(false);

                        // A null result, where no choice was made, or false leaves the terminal
                        // connection untouched.
                        if (result.HasValue && result.Value)
                        {
                            TerminalConnection.Clear();
                            // ContinueWith runs the finish after the navigation task ends,
                            // whatever its outcome.
                            ViewModel.NavigationService.Navigate<BeginDemoPage>().ContinueWith(task => { Finish(); });
                        }
                    });
                };

                // Anchored below the group name with no offset.
                popupWindow.ShowAsDropDown(_groupName, 0, 0);
            }
        }
    }
}
