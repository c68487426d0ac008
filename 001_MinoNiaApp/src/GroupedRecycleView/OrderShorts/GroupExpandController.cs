/*
 * Keeps every group in the order-shorts list fixed. Both capability checks refuse to expand or
 * collapse a group, and both expand and collapse hooks return false, whatever group or arguments
 * are passed.
 */
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.AdvancedRecyclerView.Utils;

namespace MinoNia.App.GroupedRecycleView.OrderShorts
{
    public class GroupExpandController : MvxGroupExpandController
    {
        public override bool CanCollapseGroup(MvxGroupDetails groupDetails)
        {
            return false;
        }

        public override bool CanExpandGroup(MvxGroupDetails groupDetails)
        {
            return false;
        }

        public override bool OnHookGroupCollapse(MvxHookGroupExpandCollapseArgs groupItemDetails)
        {
            return false;
        }

        public override bool OnHookGroupExpand(MvxHookGroupExpandCollapseArgs groupItemDetails)
        {
            return false;
        }
    }
}
