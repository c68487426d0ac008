/*
 * Turns one fixed modifier of a product into a bindable list item. It shows how many of that
 * modifier the order currently holds and whether it is on the stoplist. The amount comes from a
 * given order item, or else from the compaunder's current order item using the slider State.
 * Clicks and removals are passed on as this item to commands owned by the parent group. After each
 * amount refresh the item runs the group's callback so the group's count text stays current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Order;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.Shared.Dto;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class ModifierFixedItemVm : MvxNotifyPropertyChanged
    {
        private readonly CompaunderService _compaunder;
        private readonly OrderItem _orderItem;
        /// <summary>
        /// Read once from the compaunder in the constructor; UpdateRemainingAmount looks entries up
        /// in it by product Id.
        /// </summary>
        private readonly List<StoplistItem> _stoplist;
        private int _amount;
        private bool _isGrayBackground;
        private bool _isUiEnabled;
        private ModifierFixed _modifierFixed;
        private string _remainingAmount;
        /// <summary>
        /// Removal runs only while IsUiEnabled is true, and the parent command always receives this
        /// item rather than the command parameter.
        /// </summary>
        public MvxCommand<ModifierFixedItemVm> ModifierRemoveLocalCommand => new MvxCommand<ModifierFixedItemVm>(RemoveLocal);
        public MvxCommand<ModifierFixedItemVm> ModifierFixedClickCommand { get; set; }
        /// <summary>
        /// Unlike removal, the click is forwarded even when IsUiEnabled is false.
        /// </summary>
        public MvxCommand<ModifierFixedItemVm> ModifierFixedClickLocalCommand => new MvxCommand<ModifierFixedItemVm>(ModifierFixedClickLocal);

        /// <summary>
        /// Constructor used without an order item, so UpdateAmount reads the compaunder's current
        /// order item. UpdateAmount runs last because it needs ModifierFixed, State and _compaunder
        /// to be set already.
        /// </summary>
        public ModifierFixedItemVm(
            ModifierFixed modifierFixed,
            MvxCommand<ModifierFixedItemVm> modifierClickCommand,
            MvxCommand<ModifierFixedItemVm> modifierRemoveCommand,
            CompaunderService compaunder,
            CompaundSliderState state,
            Guid modifierGroupFixedId = default)
        {
            _stoplist = compaunder.Stoplist;
            ModifierGroupFixedId = modifierGroupFixedId;
            ModifierFixed = modifierFixed;
            ModifierFixedClickCommand = modifierClickCommand;
            ModifierRemoveCommand = modifierRemoveCommand;
            State = state;
            _compaunder = compaunder;
            IsUiEnabled = true;
            IsGrayBackground = true;
            UpdateAmount();
        }

        /// <summary>
        /// Constructor bound to a specific order item; UpdateAmount then reads that item's primary
        /// list whatever State is.
        /// </summary>
        public ModifierFixedItemVm(
            ModifierFixed modifierFixed,
            MvxCommand<ModifierFixedItemVm> modifierClickCommand,
            MvxCommand<ModifierFixedItemVm> modifierRemoveCommand,
            OrderItem orderItem,
            CompaunderService compaunder,
            CompaundSliderState state,
            Guid modifierGroupFixedId = default)
        {
            _stoplist = compaunder.Stoplist;
            ModifierFixed = modifierFixed;
            ModifierFixedClickCommand = modifierClickCommand;
            ModifierRemoveCommand = modifierRemoveCommand;
            State = state;
            ModifierGroupFixedId = modifierGroupFixedId;
            _compaunder = compaunder;
            _orderItem = orderItem;
            IsUiEnabled = true;
            IsGrayBackground = true;
            UpdateAmount();
        }

        public long UniqueId { get; set; } = 0;

        public ModifierFixed ModifierFixed
        {
            get => _modifierFixed;
            set => SetProperty(ref _modifierFixed, value);
        }

        public string RemainingAmount
        {
            get => _remainingAmount;
            set => SetProperty(ref _remainingAmount, value);
        }
        private MvxCommand<ModifierFixedItemVm> ModifierRemoveCommand { get; }

        public CompaundSliderState State { get; }

        public int Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public bool IsChecked => Amount > 0;

        /// <summary>
        /// A ShowDeleteButton of null counts as true, so the amount is hidden only when it is
        /// explicitly false.
        /// </summary>
        public bool ShowAmount => Amount > 0 && (ShowDeleteButton ?? true);

        /// <summary>
        /// Example: with Amount 2, ShowDeleteButton null and IsUiEnabled true this is true; with
        /// Amount 0 it is false whatever the other two are.
        /// </summary>
        public bool CanRemoved => Amount > 0 && (ShowDeleteButton == null || ShowDeleteButton.Value) && IsUiEnabled;

        public bool? ShowDeleteButton { get; set; }

        public bool IsUiEnabled
        {
            get => _isUiEnabled;
            set => SetProperty(ref _isUiEnabled, value);
        }

        public bool IsGrayBackground
        {
            get => _isGrayBackground;
            set => SetProperty(ref _isGrayBackground, value);
        }

        public Guid ModifierGroupFixedId { get; set; }
        public MvxCommand UpdateGroupCurrentAmountStringCommand { get; set; }

        /// <summary>
        /// Finds the order entry whose product Id matches this modifier's product, and takes 0 when
        /// none is found.
        /// </summary>
        public void UpdateAmount()
        {
            if (_orderItem != null)
            {
                var orderModifier = _orderItem.PrimaryAssignedModifiers
                    .FirstOrDefault(order => order.Product.Id == ModifierFixed.Product.Id);
                Amount = orderModifier?.Amount ?? 0;
            }
            else
            {
                ModifierInOrder orderModifier = null;
                // Additives and Left read the primary list, Primary reads the common list and
                // Right reads the secondary list. For any other State the entry stays null and
                // Amount becomes 0.
                if (State == CompaundSliderState.Additives || State == CompaundSliderState.Left)
                    orderModifier = _compaunder?.CurrentOrderItem?.PrimaryAssignedModifiers
                        ?.FirstOrDefault(order => order.Product.Id == ModifierFixed.Product.Id);

                if (State == CompaundSliderState.Primary)
                    orderModifier = _compaunder?.CurrentOrderItem?.CommonAssignedModifiers
                        ?.FirstOrDefault(order => order.Product.Id == ModifierFixed.Product.Id);

                if (State == CompaundSliderState.Right)
                    orderModifier = _compaunder?.CurrentOrderItem?.SecondaryAssignedModifiers
                        ?.FirstOrDefault(order => order.Product.Id == ModifierFixed.Product.Id);
                Amount = orderModifier?.Amount ?? 0;
            }

            // IsChecked, ShowAmount and CanRemoved are computed from Amount and raise no change
            // events of their own, so they are announced here by hand.
            RaisePropertyChanged(() => IsUiEnabled);
            RaisePropertyChanged(() => CanRemoved);
            RaisePropertyChanged(() => IsChecked);
            RaisePropertyChanged(() => ShowAmount);
            RaisePropertyChanged(() => IsGrayBackground);
            // This is null while a constructor runs, because the group sets it in an object
            // initializer afterwards. The group therefore refreshes its own text once after
            // building all items.
            UpdateGroupCurrentAmountStringCommand?.Execute();
        }

        /// <summary>
        /// With no stoplist entry the product's RemainingAmount is set to 999 and the
        /// RemainingAmount string is left as it was. An entry with Amount 3 gives "3". An entry
        /// with Amount 0 or below gives "STOP" and also disables the item.
        /// </summary>
        public void UpdateRemainingAmount()
        {
            if (ModifierFixed?.Product != null)
            {
                var item = _stoplist?.FirstOrDefault(s => s.Id == ModifierFixed?.Product?.Id);
                ModifierFixed.Product.RemainingAmount = 999;
                if (item != null)
                {
                    ModifierFixed.Product.RemainingAmount = item.Amount;
                    if (ModifierFixed.Product.RemainingAmount <= 0)
                    {
                        IsUiEnabled = false;
                        RemainingAmount = "STOP";
                        return;
                    }

                    RemainingAmount = ModifierFixed.Product.RemainingAmount.ToString();
                    return;
                }
            }
            else
            {
                // This branch runs only when there is no modifier or product to look up.
                RemainingAmount = "";
            }
        }

        private void RemoveLocal(ModifierFixedItemVm modifierFixedItemViewModel)
        {
            if (IsUiEnabled) ModifierRemoveCommand.Execute(this);
        }

        private void ModifierFixedClickLocal(ModifierFixedItemVm modifierFixedItemViewModel)
        {
            ModifierFixedClickCommand.Execute(this);
        }
    }
}
