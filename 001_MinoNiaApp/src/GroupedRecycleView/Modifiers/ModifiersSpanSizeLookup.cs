/*
 * Makes header rows fill the full three-column grid while every other row takes one column. It
 * works with one of two views, whichever constructor was used: with a plain MvxRecyclerView it
 * judges rows by their layout, and with an advanced expandable recycler view it judges rows by
 * their packed position.
 */
using AndroidX.RecyclerView.Widget;
using Com.H6ah4i.Android.Widget.Advrecyclerview.Expandable;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.AdvancedRecyclerView.Adapters.Expandable;
using MvvmCross.DroidX.RecyclerView;

namespace MinoNia.App.GroupedRecycleView.Modifiers
{
    public class ModifiersSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        private readonly MvxRecyclerView _mvxRecyclerView;
        private MvxExpandableItemAdapter _adapter;

        private RecyclerViewExpandableItemManager _itemManager;
        private readonly MvxAdvancedRecyclerView _recyclerView;

        public ModifiersSpanSizeLookup(MvxAdvancedRecyclerView recyclerView)
        {
            _recyclerView = recyclerView;
        }

        public ModifiersSpanSizeLookup(MvxRecyclerView mvxRecyclerView)
        {
            _mvxRecyclerView = mvxRecyclerView;
        }

        public override int GetSpanSize(int position)
        {
            // Plain-view path: a row whose view type maps to row_section takes all 3 spans.
            if (_mvxRecyclerView != null)
                return _mvxRecyclerView.ItemTemplateSelector.GetItemLayoutId(_mvxRecyclerView.GetAdapter().GetItemViewType(position)) == Resource.Layout.row_section
                    ? 3
                    : 1;

            // The adapter and item manager are fetched again on every call; if either is null,
            // every row falls through to 1 span.
            _adapter = _recyclerView.AdvancedRecyclerViewAdapter as MvxExpandableItemAdapter;
            _itemManager = _adapter?.GroupExpandController.ExpandableItemManager;
            // A packed child index of -1 means the position is a group header rather than a child,
            // so the header fills all 3 spans.
            if (_itemManager != null && RecyclerViewExpandableItemManager.GetPackedPositionChild(
                _itemManager.GetExpandablePosition(position)) == -1)
                return 3;

            return 1;
        }
    }
}
