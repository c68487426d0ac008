/*
 * Shows the tables page in a five-column grid, where a span-size lookup built on the recycler view
 * decides how many columns each item fills. Back, from the toolbar button or the system, closes
 * the page through the view model's close command.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.DroidX.RecyclerView;
using AndroidX.RecyclerView.Widget;
using MinoNia.App.GroupedRecycleView.Tables;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.Main;

namespace MinoNia.App.Views.Fragments.BasedOnMainActivity
{
    using Activities;

    [MvxFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel), FragmentContentId = Resource.Id.mainContent, AddToBackStack = true, IsCacheableFragment = false)]
    public class ChooseTable : BaseFragment<TablesPage>, IFragmentNavigation
    {
        protected override int LayoutId => Resource.Layout.TablesView;

        private MvxRecyclerView _tablesRecyclerView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Routed through OnBackPressed so the toolbar button and system back run the same
            // close command; the returned bool is dropped here.
            InflatedView.FindViewById<ImageButton>(Resource.Id.addressingTablesView_btnBack).Click += (sender, e) => OnBackPressed();

            _tablesRecyclerView = InflatedView.FindViewById<MvxRecyclerView>(Resource.Id.chooseTablesView_tabels);

            // Five spans per row; SectionAndTablesSpanSizeLookup decides how many of them each
            // item takes.
            var sectionAndTablesManager = new GridLayoutManager(Activity, 5);
            sectionAndTablesManager.SetSpanSizeLookup(new SectionAndTablesSpanSizeLookup(_tablesRecyclerView));
            _tablesRecyclerView.SetLayoutManager(sectionAndTablesManager);

            return InflatedView;
        }

        public override bool OnBackPressed()
        {
            ViewModel.CloseCommand.Execute(null);
            // Reports the back press as handled, so the host does not act on it as well.
            return true;
        }
    }
}
