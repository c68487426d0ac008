/*
 * Sets up the default expandable selector with row_order_item_simple as the group layout and
 * row_order_item_plus_minus_delete as the child layout.
 */
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;

namespace MinoNia.App.GroupedRecycleView.OrderItems
{
    public class OrderItemsGroupTemplateSelector : MvxDefaultExpandableTemplateSelector
    {
        public OrderItemsGroupTemplateSelector() : base(Resource.Layout.row_order_item_simple,
            Resource.Layout.row_order_item_plus_minus_delete)
        {
        }
    }
}
