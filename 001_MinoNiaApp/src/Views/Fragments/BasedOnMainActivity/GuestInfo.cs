/*
 * Shows the guest info page with the modifiers layout: a non-scrolling three-column grid whose
 * item widths come from a modifiers span-size lookup, with margins added between items. Its own
 * toolbar becomes the host's action bar with the home and up buttons turned off. Back closes the
 * page through the view model's close command. The presentation attribute tells MvvmCross to add
 * the fragment to the back stack and names "Order" as the entry to pop back to.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.DroidX.RecyclerView;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using MinoNia.App.GroupedRecycleView.Modifiers;
using MinoNia.App.GroupedRecycleView.GuestInfo;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.Main;

namespace MinoNia.App.Views.Fragments.BasedOnMainActivity
{
    using Android.Graphics;
    using Android.Runtime;
    using Custom;

    [MvxFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel), FragmentContentId = Resource.Id.mainContent, AddToBackStack = true, PopBackStackImmediateName = "Order", PopBackStackImmediateFlag = MvxPopBackStack.Normal)]
    public class GuestInfo : BaseFragment<GuestInfoPage>
    {
        protected override int LayoutId => Resource.Layout.ModifiersView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var recyclerView = InflatedView.FindViewById<MvxRecyclerView>(Resource.Id.modifiers_recyclerView);
            // Three spans per row; ModifiersSpanSizeLookup gives each item its share of them.
            var layoutManager = new NotScrolledGridLayoutManager(Context, 3);
            layoutManager.SetSpanSizeLookup(new ModifiersSpanSizeLookup(recyclerView));
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(new MarginItemDecoration());

            var linearLayoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            var itemDecoration = new DividerItemDecoration(Context, linearLayoutManager.Orientation);
            var divider = ContextCompat.GetDrawable(Context, Resource.Drawable.empty);
            itemDecoration.Drawable = divider;

            // The cast below needs an AppCompatActivity host; any other host makes the action bar
            // calls throw.
            var appBar = InflatedView.FindViewById<Toolbar>(Resource.Id.fragment_appbaar_modifiers);

            (Activity as AppCompatActivity).SetSupportActionBar(appBar);
            (Activity as AppCompatActivity).SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            (Activity as AppCompatActivity).SupportActionBar.SetDisplayShowHomeEnabled(false);

            return InflatedView;
        }

        public override bool OnBackPressed()
        {
            // Runs the close command with no argument and reports the back press as handled.
            ViewModel.CloseCommand.Execute();
            return true;
        }
    }
}
