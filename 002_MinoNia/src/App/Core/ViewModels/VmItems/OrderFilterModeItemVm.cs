/*
 * Pairs an order filter mode string with a localized display name; only "onlymyorders" and
 * "allorders" get a name, and any other mode leaves Name null.
 */
using MinoNia.App.Core.Resources;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class OrderFilterModeItemVm : MvxNotifyPropertyChanged
    {
        public OrderFilterModeItemVm(string mode)
        {
            Mode = mode;
            if (Mode == "onlymyorders")
            {
                Name = Translate.my_orders;
            }

            if (Mode == "allorders")
            {
                Name = Translate.all_orders;
            }
        }

        /// <summary>
        /// OrderShortItemVm compares this exact string to choose a card's subtitle.
        /// </summary>
        public readonly string Mode;

        private string _name;
        public string Name { get => _name; set => SetProperty(ref _name, value); }
    }
}
