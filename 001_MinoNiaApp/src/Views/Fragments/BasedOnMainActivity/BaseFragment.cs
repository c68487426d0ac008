/*
 * Gives fragments hosted in the main activity a shared base: each subclass names a layout id,
 * which OnCreateView inflates with MvvmCross bindings and keeps in InflatedView for later view
 * look-ups. OnCreate fetches the input method service so that HideKeyboard can close the soft
 * keyboard of the focused view.
 */
using Android.OS;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace MinoNia.App.Views.Fragments.BasedOnMainActivity
{
    using Android.Views;
    using Android.Views.InputMethods;
    using AndroidX.AppCompat.App;
    using MvvmCross.Base;
    using MvvmCross.Binding.BindingContext;
    using Views.Activities;

    public abstract class BaseFragment<T> : MvxFragment<T>, IFragmentNavigation where T : MvxViewModel
    {
        protected abstract int LayoutId { get; }

        public View InflatedView { get; private set; }

        /// <summary>
        /// Casts the host to AppCompatActivity; any other host gives null here, and reading
        /// SupportActionBar then throws.
        /// </summary>
        protected ActionBar HostSupportActionBar => (Activity as AppCompatActivity).SupportActionBar;

        protected InputMethodManager InputMethodManager { get; private set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            InputMethodManager = (InputMethodManager)Context.GetSystemService(Android.Content.Context.InputMethodService);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates with a null parent, so the layout's root gets no layout params from
            // container.
            InflatedView = this.BindingInflate(LayoutId, null);
            return InflatedView;
        }

        /// <summary>
        /// Returns false to leave back handling to the host; subclasses that handle back themselves
        /// override this and return true.
        /// </summary>
        public virtual bool OnBackPressed()
        {
            return false;
        }

        protected void HideKeyboard()
        {
            // With no focused view there is no window token to use, so nothing is hidden.
            if (Activity.CurrentFocus != null)
            {
                InputMethodManager.HideSoftInputFromWindow(Activity.CurrentFocus.WindowToken, 0);
            }
        }
    }
}
