/*
 * Gives the advanced recycler view a stable row id by reading UniqueId from each
 * ModifierFixedItemVm item.
 */
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace MinoNia.App.GroupedRecycleView.Modifiers
{
    public class ModifierUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        public long GetUniqueId(object fromObject)
        {
            return (fromObject as ModifierFixedItemVm).UniqueId;
        }
    }
}
