/*
 * Makes section rows fill both columns of a two-column grid and other rows take one column.
 */
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;

namespace MinoNia.App.GroupedRecycleView.OrderShorts
{
    public class SectionAndOrderShortSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        private readonly MvxRecyclerView _recyclerView;

        public SectionAndOrderShortSpanSizeLookup(MvxRecyclerView recyclerView)
        {
            _recyclerView = recyclerView;
        }

        public override int GetSpanSize(int position)
        {
            // The template selector maps the adapter's view type to row_section, so the adapter
            // and the selector must both be set before layout runs.
            return _recyclerView.ItemTemplateSelector.GetItemLayoutId(_recyclerView.GetAdapter().GetItemViewType(position)) == Resource.Layout.row_section
                ? 2
                : 1;
        }
    }
}
