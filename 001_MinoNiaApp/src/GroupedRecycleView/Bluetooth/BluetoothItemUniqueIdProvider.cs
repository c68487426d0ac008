/*
 * Gives the advanced recycler view a stable row id by reading UniqueId from each item, which must
 * be a MobilePrinterItemViewModel.
 */
using MinoNia.App.Core.ViewModels.Bluetooth;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace MinoNia.App.GroupedRecycleView.Bluetooth
{
    public class BluetoothItemUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        public long GetUniqueId(object fromObject)
        {
            return (fromObject as MobilePrinterItemViewModel).UniqueId;
        }
    }
}
