/*
 * Adapts guest and dish view models for an expandable MvvmCross recycler view, with guests as
 * groups and their dishes as children.
 */
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.Converters;
using MinoNia.App.Core.ViewModels.VmItems;

namespace MinoNia.App.Converters
{
    public class OrderItemGroupModelDataConverter : MvxExpandableDataConverter
    {
        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            // The guest itself is the group key, its Items are the children and its UniqueId is
            // the group id.
            return new MvxGroupedData
            {
                GroupItems = (item as OrderGuestItemVm).Items,
                Key = (item as OrderGuestItemVm),
                UniqueId = (item as OrderGuestItemVm).UniqueId
            };
        }

        protected override long GetChildItemUniqueId(object item)
        {
            // Child ids come directly from each dish's UniqueId.
            return (item as OrderDishItemVm).UniqueId;
        }
    }
}
