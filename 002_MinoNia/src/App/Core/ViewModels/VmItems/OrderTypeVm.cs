/*
 * Wraps an order type DTO with a selection flag. Name is read through the DTO, so replacing
 * OrderType also raises a change for Name.
 */
using MinoNia.Shared.Dto;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class OrderTypeVm : MvxNotifyPropertyChanged
    {
        private bool _isSelected;
        private OrderTypeDto _orderType;

        public OrderTypeVm(OrderTypeDto dto)
        {
            OrderType = dto;
        }

        public OrderTypeDto OrderType
        {
            get => _orderType;
            set
            {
                SetProperty(ref _orderType, value);
                RaisePropertyChanged(() => Name);
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Throws if OrderType is null.
        /// </summary>
        public string Name => OrderType.Name;
    }
}
