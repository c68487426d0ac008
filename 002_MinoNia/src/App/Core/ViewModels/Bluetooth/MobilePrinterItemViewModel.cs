/*
 * Represents one Bluetooth printer in a selectable list by wrapping the device, a unique Id and a
 * selection flag. The "selected" label text is taken from the translated resources at
 * construction. Property setters raise change notifications so a bound list can redraw.
 */
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Resources;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.Bluetooth
{
    public class MobilePrinterItemViewModel : MvxViewModel
    {
        private BluetoothDevice _bluetoothDevice;
        private bool _isSelected;
        private string _selectedText;

        public MobilePrinterItemViewModel(BluetoothDevice bluetoothDevice, long uniqueId)
        {
            BluetoothDevice = bluetoothDevice;
            UniqueId = uniqueId;
            SelectedText = Translate.selected;
        }

        public BluetoothDevice BluetoothDevice
        {
            get => _bluetoothDevice;
            set => SetProperty(ref _bluetoothDevice, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public string SelectedText
        {
            get => _selectedText;
            set => SetProperty(ref _selectedText, value);
        }

        public long UniqueId { get; set; }
    }
}
