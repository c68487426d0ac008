/*
 * Gives the advanced recycler view a stable row id by reading UniqueId from each OrderDishItemVm
 * item.
 */
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace MinoNia.App.GroupedRecycleView.OrderItems
{
    public class OrderItemVmUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        public long GetUniqueId(object fromObject)
        {
            return (fromObject as OrderDishItemVm).UniqueId;
        }
    }
}
