/*
 * Portrait settings screen whose window is not adjusted when the keyboard opens (AdjustNothing).
 * It loads the current waiter's Tap2go agent login and PIN into two fields, fills translated
 * labels and a version line, and on back saves those fields through Tap2go.SaveAgent before
 * SaveSettingsCommand runs and the default back handling finishes the activity. Finish hides the
 * keyboard first.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Views.Fragments.BasedOnMainActivity;

namespace MinoNia.App.Views.Settings
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class SettingsActivity : BaseActivity<SettingsPage>
    {
        protected override int Layout => Resource.Layout.settings_activity;
        private EditText _softPosLogin;
        private EditText _softPosAppPin;
        private ImageButton _backButton;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetDisplayShowHomeEnabled(false);
            _backButton = toolbar.FindViewById<ImageButton>(Resource.Id.ib_back);
            // The toolbar back button calls OnBackPressed, so it saves exactly as the system back
            // key does.
            _backButton.Click += BackButtonOnClick;
            _softPosLogin = FindViewById<EditText>(Resource.Id.et_tap2go_login);
            _softPosAppPin = FindViewById<EditText>(Resource.Id.et_tap2go_pin);
            // Both fields are keyed by the current user's Waiter, the same key SaveAgent uses on
            // back.
            _softPosLogin.Text = Tap2go.GetAgentLogin(ViewModel.Repository.CurrentUser.Waiter);
            _softPosAppPin.Text = Tap2go.GetAgentPin(ViewModel.Repository.CurrentUser.Waiter);
            TranslateLayouts();
        }

        public override void Finish()
        {
            var inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            // The back button's token is used only to name this window to the input method
            // manager.
            inputMethodManager.HideSoftInputFromWindow(_backButton.WindowToken, HideSoftInputFlags.None);
            base.Finish();
        }
        
        private void BackButtonOnClick(object sender, System.EventArgs e)
        {
            OnBackPressed();
        }
        public override void OnBackPressed()
        {
            // The Tap2go fields are saved first, then the other settings, and only then does the
            // base method finish the activity.
            Tap2go.SaveAgent(_softPosLogin.Text, _softPosAppPin.Text, ViewModel.Repository.CurrentUser.Waiter);
            ViewModel.SaveSettingsCommand.Execute();
            base.OnBackPressed();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                // The home item runs only SaveSettingsCommand; the Tap2go fields are saved on the
                // back path.
                ViewModel.SaveSettingsCommand.Execute();
            }
            return base.OnOptionsItemSelected(item);
        }

        private void TranslateLayouts()
        {
            FindViewById<TextView>(Resource.Id.tv_title).Text = Core.Resources.Translate.settings;
            // ToUpper uses the current culture's casing rules.
            FindViewById<TextView>(Resource.Id.tv_app_settings).Text = Core.Resources.Translate.language_settings.ToUpper();
            FindViewById<TextView>(Resource.Id.tv_language).Text = Core.Resources.CultureLoader.ToNativeLanguageTitleCase(Core.Resources.CultureLoader.CurrentCulture);
            FindViewById<TextView>(Resource.Id.tv_language_title).Text = $"{Core.Resources.Translate.language}:";
            FindViewById<TextView>(Resource.Id.tv_printer_settings).Text = Core.Resources.Translate.printer_settings.ToUpper();
            FindViewById<TextView>(Resource.Id.tv_ip_address_title).Text = $"{Core.Resources.Translate.ip_address}:";
            FindViewById<TextView>(Resource.Id.tv_port_title).Text = $"{Core.Resources.Translate.port}:";
            FindViewById<TextView>(Resource.Id.tv_char_per_line_title).Text = $"{Core.Resources.Translate.characters_per_line}:";
            FindViewById<TextView>(Resource.Id.tv_ew_tap2go_title).Text = Core.Resources.Translate.AgentLogin;
            FindViewById<TextView>(Resource.Id.tv_ew_tap2go_pin_title).Text = Core.Resources.Translate.AppPin;
            // Shown as the translated word, the package's VersionName, then the build number in
            // brackets.
            FindViewById<TextView>(Resource.Id.tv_version).Text = $"{Core.Resources.Translate.version} " +
                $"{PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.Activities).VersionName} " +
                $"({Xamarin.Essentials.VersionTracking.CurrentBuild})";
        }
    }
}
