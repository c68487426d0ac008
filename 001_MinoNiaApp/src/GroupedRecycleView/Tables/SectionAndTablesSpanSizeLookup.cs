using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;

namespace MinoNia.App.GroupedRecycleView.Tables
{
    /// <summary>
    /// Section rows take 5 spans so they fill the whole row; tables take 1 span each.
    /// </summary>
    public class SectionAndTablesSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        private readonly MvxRecyclerView _recyclerView;

        public SectionAndTablesSpanSizeLookup(MvxRecyclerView recyclerView)
        {
            _recyclerView = recyclerView;
        }

        public override int GetSpanSize(int position)
        {
            // A section row is detected by the template selector mapping the adapter's view type
            // to the row_section layout.
            return _recyclerView.ItemTemplateSelector.GetItemLayoutId(_recyclerView.GetAdapter().GetItemViewType(position)) == Resource.Layout.row_section
                ? 5
                : 1;
        }
    }
}
