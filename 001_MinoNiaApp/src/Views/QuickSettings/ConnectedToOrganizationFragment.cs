/*
 * Screen for the connected-to-organization page, shown in the host's contentFrame and added to the
 * back stack.
 */
using Android.OS;
using Android.Views;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Views.Fragments.BasedOnMainActivity;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Resource = MinoNia.App.Resource;

namespace MinoNia.App.Views.QuickSettings
{
    [MvxFragmentPresentation(
        typeof(Core.ViewModels.EmptyViewModel),
        Resource.Id.contentFrame,
        AddToBackStack = true,
        IsCacheableFragment = false)]
    public class ConnectedToOrganizationFragment : BaseFragment<ConnectedToOrganizationPage>
    {
        protected override int LayoutId => Resource.Layout.fragment_connected_to_the_organization;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Turns off the home button, the up arrow and the title in the host's action bar while
            // this screen shows.
            HostSupportActionBar.SetHomeButtonEnabled(false);
            HostSupportActionBar.SetDisplayHomeAsUpEnabled(false);
            HostSupportActionBar.SetDisplayShowTitleEnabled(false);
        }

        public override bool OnBackPressed()
        {
            // Returns true and does nothing else, unlike QuickSettingsFragment, which finishes the
            // activity on back.
            return true;
        }
    }
}
