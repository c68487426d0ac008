/*
 * Base for MvvmCross activities. On creation it inflates the layout given by the subclass and,
 * when that layout has a view with id toolbar, installs it as the action bar with an up button.
 * Back presses go first to the fragment in the main container if it handles navigation. Permission
 * results are forwarded to Xamarin.Essentials.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Views;
using Xamarin.Essentials;
using Android.Views.InputMethods;
using AndroidX.AppCompat.Widget;
using MinoNia.App.Views.Activities;
using AFragment = AndroidX.Fragment.App.Fragment;

namespace MinoNia.App.Views
{
	public abstract class BaseActivity<T>
		: MvxActivity<T>
		where T : class, IMvxViewModel
	{
		/// <summary>
		/// Read during the base OnCreate, so a subclass must return it without relying on fields it
		/// sets in its own OnCreate.
		/// </summary>
		protected abstract int Layout { get; }

		protected Toolbar Toolbar { get; set; }
		
        protected override void OnCreate(Bundle bundle)
        {
			base.OnCreate(bundle);
            
            this.SetContentView(Layout);

            Toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            if (Toolbar != null)
            {
                this.SetSupportActionBar(Toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeButtonEnabled(true);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
             
            // Xamarin.Essentials needs this forwarding to complete permission requests it started.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnBackPressed()
        {
            var navigatedFragment = SupportFragmentManager.FindFragmentById(Resource.Id.mainViewFragment);
            // The fragment consumes the press by returning true; otherwise the default back
            // handling runs.
            if (navigatedFragment != null)
                if (navigatedFragment is IFragmentNavigation navigation)
                    if (navigation.OnBackPressed())
                        return;

            base.OnBackPressed();
        }

        protected void HideKeyboard()
        {
            // With no focused view there is no window token to hide the keyboard from, so nothing
            // happens.
            if (this.CurrentFocus != null)
            {
	            var inputMethodManager = (InputMethodManager) this.GetSystemService(Android.Content.Context.InputMethodService);
	            inputMethodManager.HideSoftInputFromWindow(this.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}
