/*
 * Feeds an expandable recycler adapter. Each group row is a ModifierGroupItemVm whose Modifiers
 * become its children, and each child is a ModifierFixedItemVm identified by its own UniqueId.
 */
using MvvmCross.AdvancedRecyclerView.Data;
using MinoNia.App.Core.ViewModels.VmItems;

namespace MinoNia.App.Converters
{
    public class ModifierGroupsGroupModelDataConverter : MvxExpandableDataConverter
    {
        /// <summary>
        /// An item that is not a ModifierGroupItemVm throws here when its Modifiers are read.
        /// </summary>
        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            return new MvxGroupedData
            {
                GroupItems = (item as ModifierGroupItemVm).Modifiers,
                Key = item as ModifierGroupItemVm,
                UniqueId = (item as ModifierGroupItemVm).UniqueId
            };
        }

        protected override long GetChildItemUniqueId(object item)
        {
            return (item as ModifierFixedItemVm).UniqueId;
        }
    }
}
