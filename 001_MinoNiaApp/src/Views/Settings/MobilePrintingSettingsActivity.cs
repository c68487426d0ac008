/*
 * Portrait settings screen for mobile printing: it sets a toolbar, translated texts, a vertical
 * device list with gray dividers and a chars-per-line field. The device list is refreshed from the
 * view model on every resume. The view model can hide the keyboard through CloseKeyboardAction,
 * which uses the window token of the chars-per-line field.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.TextField;
using MinoNia.App.Core.ViewModels.Settings;
using MvvmCross.AdvancedRecyclerView;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;


namespace MinoNia.App.Views.Settings
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class MobilePrintingSettingsActivity
        : BaseActivity<MobilePrintingSettingsViewModel>
    {
        private AppCompatEditText _charsPerLine;
        private MvxAdvancedNonExpandableRecyclerView _devicesRecyclerView;
        private InputMethodManager _inputMethodManager;

        protected override int Layout => Resource.Layout.mobile_printing_options_activity;

        override protected void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Layout);
            
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // The up arrow is hidden, yet the home button stays enabled and shown.
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            
            FindViewById<TextView>(Resource.Id.tv_action_title).Text = Core.Resources.Translate.mobile_printer;
            FindViewById<TextView>(Resource.Id.tv_no_devices).Text = Core.Resources.Translate.no_devices_available;
            
            _charsPerLine = FindViewById<AppCompatEditText>(Resource.Id.et_chars_per_line);
            
            _devicesRecyclerView = FindViewById<MvxAdvancedNonExpandableRecyclerView>(Resource.Id.rv_devices);
            LinearLayoutManager layoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            _devicesRecyclerView.SetLayoutManager(layoutManager);
            
            var divider = new DividerItemDecoration(this, layoutManager.Orientation);
            // The default divider is replaced with the gray line drawable.
            divider.Drawable = ContextCompat.GetDrawable(this, Resource.Drawable.line_gray)!;
            _devicesRecyclerView.AddItemDecoration(divider);
           
            _inputMethodManager = (InputMethodManager) GetSystemService(Context.InputMethodService);
            
            // Assigned after _charsPerLine and _inputMethodManager are set, so CloseKeyboard never
            // finds them null.
            ViewModel.CloseKeyboardAction = CloseKeyboard;
            
            TranslateContent();
        }

        private void TranslateContent()
        {
            FindViewById<TextInputLayout>(Resource.Id.til_chars_per_line).Hint = Core.Resources.Translate.chars_per_line;
            _charsPerLine.Hint = Core.Resources.Translate.chars_per_line;
            FindViewById<TextView>(Resource.Id.tv_use_mobile_printer).Text = Core.Resources.Translate.enable__use___mobile_printer_for_printing_bills;
            FindViewById<TextView>(Resource.Id.tv_subtext).Text = Core.Resources.Translate.use_mobile_printers_with_wireless__connectivity_via_bt;
            FindViewById<TextView>(Resource.Id.tv_test_print).Text = Core.Resources.Translate.test_print;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Refreshed on each resume, so the list is reloaded every time the screen comes back
            // to the foreground.
            ViewModel.UpdateDeviceList();
        }
        
        public void CloseKeyboard()
        {
            // The field's window token identifies this window; any attached view would serve the
            // same purpose.
            _inputMethodManager.HideSoftInputFromWindow(_charsPerLine.WindowToken, HideSoftInputFlags.None);
        }
        
        /// <summary>
        /// The back key is routed to CloseCommand instead of the default finish.
        /// </summary>
        public override void OnBackPressed() => ViewModel.CloseCommand.Execute();
    }
}
