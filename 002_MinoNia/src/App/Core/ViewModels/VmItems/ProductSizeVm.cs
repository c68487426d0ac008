/*
 * Wraps a product size with a selection flag that starts false.
 */
using MinoNia.Shared.Dto;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class ProductSizeVm : MvxNotifyPropertyChanged
    {
        public ProductSizeVm(ProductSize size)
        {
            IsSelected = false;
            Size = size;
        }


        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Settable, but unlike IsSelected it raises no change notification.
        /// </summary>
        public ProductSize Size { get; set; }
    }
}
