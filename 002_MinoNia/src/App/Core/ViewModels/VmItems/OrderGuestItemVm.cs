/*
 * Represents one guest of an order as a bindable list of dish rows, built either from a guest DTO
 * or from a bare name. Dish rows get their UniqueId from their position, and removing an ordinary
 * item renumbers the rest. Actions that reach beyond the guest, such as updating all guests,
 * removing the guest or moving dishes, are commands supplied by the caller, which this item
 * invokes with itself as the argument. Removing a combo also drops the matching assigned combos
 * and then runs the shared update command.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Input;
using MinoNia.App.Core.Domain.Order;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.Shared.Dto;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class OrderGuestItemVm : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Only Items is created here; the commands and AssignedCombos stay null and Id stays
        /// Guid.Empty, so the remove and move methods need one of the other constructors.
        /// </summary>
        public OrderGuestItemVm()
        {
            Items = new MvxObservableCollection<OrderDishItemVm>();
        }

        public OrderGuestItemVm(OrderPage context, Shared.Dto.Guest guest, MvxCommand updateGuestsCommand,
            MvxAsyncCommand<OrderGuestItemVm> removeGuestCommand, MvxCommand<OrderGuestItemVm> moveDishesCommand,
            Func<OrderDishItemVm, bool> canSelectAction, long uniqueId = 0)
        {
            MoveText = Translate.move;

            UniqueId = uniqueId;
            Id = guest.Id;
            _name = guest.Name;
            CanSelectAction = canSelectAction;
            // One running position is shared by products and combos, so the numbering is
            // continuous: two products and one combo get UniqueIds 0, 1 and 2.
            var i = 0;

            Items = new MvxObservableCollection<OrderDishItemVm>();
            if (guest.Products != null)
            {
                foreach (var product in guest.Products)
                {
                    // Each product's OrderItem receives this guest's RemoveOrderItemCommand, so
                    // removing that item is routed back to DoRemoveOrderItem here.
                    Items.Add(new OrderDishItemVm(context,
                        new OrderItem(product, RemoveOrderItemCommand, updateGuestsCommand), CanSelectAction)
                    {
                        UniqueId = i
                    });
                    i++;
                }
            }

            // Starts empty even when the guest has combos; the combos become dish rows below but
            // are not added to this list.
            AssignedCombos = new List<AssignedCombo>();
            UpdateGuestsCommand = updateGuestsCommand;
            if (guest.Combos != null && guest.Combos.Count > 0)
            {
                foreach (var combo in guest.Combos)
                {
                    // Combo rows get the combo removal command, which also clears assigned combos,
                    // instead of the plain item removal used for products.
                    Items.Add(new OrderDishItemVm(context, combo, RemoveComboFromGuestCommand, UpdateGuestsCommand,
                        CanSelectAction)
                    {
                        UniqueId = i
                    });
                    i++;
                }
            }

            RemoveGuestCommand = removeGuestCommand;
            MoveDishesCommand = moveDishesCommand;
        }

        public OrderGuestItemVm(string name, MvxCommand updateGuestsCommand,
            MvxAsyncCommand<OrderGuestItemVm> removeGuestCommand, MvxCommand<OrderGuestItemVm> moveDishesCommand,
            Func<OrderDishItemVm, bool> canSelectAction, long uniqueId = 0)
        {
            MoveText = Translate.move;

            UniqueId = uniqueId;
            Name = name;
            Items = new MvxObservableCollection<OrderDishItemVm>();

            // A guest built from a name alone gets a fresh Guid; AssignedCombos is not created
            // here and stays null, which RemoveComboFromGuest tolerates through its null check.
            Id = Guid.NewGuid();
            UpdateGuestsCommand = updateGuestsCommand;
            RemoveGuestCommand = removeGuestCommand;
            MoveDishesCommand = moveDishesCommand;
            CanSelectAction = canSelectAction;
        }

        public long UniqueId { get; set; }
        public readonly Guid Id;
        public MvxCommand UpdateGuestsCommand { get; set; }
        public MvxCommand<OrderDishItemVm> RemoveComboFromGuestCommand =>
            new MvxCommand<OrderDishItemVm>(RemoveComboFromGuest);

        public MvxAsyncCommand<OrderGuestItemVm> RemoveGuestCommand { get; set; }
        public MvxCommand<OrderGuestItemVm> MoveDishesCommand { get; }

        /// <summary>
        /// Excluded from both Newtonsoft.Json and DataContract serialization.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public Func<OrderDishItemVm, bool> CanSelectAction { get; }
        public ICommand RemoveCommand => new MvxCommand(Remove);
        public ICommand MoveToThisGuestCommand => new MvxCommand(DoMove);

        public MvxCommand<OrderDishItemVm> RemoveOrderItemCommand => new MvxCommand<OrderDishItemVm>(DoRemoveOrderItem);
        public List<AssignedCombo> AssignedCombos { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        private bool _dishSelectionIsActive;
        public bool DishSelectionIsActive
        {
            get => _dishSelectionIsActive;
            set => SetProperty(ref _dishSelectionIsActive, value);
        }

        private string _name;
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        private string _moveText;
        public string MoveText
        {
            get => _moveText;
            set => SetProperty(ref _moveText, value);
        }

        private MvxObservableCollection<OrderDishItemVm> _items;
        public MvxObservableCollection<OrderDishItemVm> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }


        /// <summary>
        /// Passes this guest to the caller's move command; MoveToThisGuestCommand triggers it.
        /// </summary>
        private void DoMove()
        {
            MoveDishesCommand.Execute(this);
        }

        /// <summary>
        /// Removes the combo row, drops every assigned combo whose SourceActionId matches the row's
        /// combo, then runs the shared update command.
        /// </summary>
        private void RemoveComboFromGuest(OrderDishItemVm model)
        {
            Items.Remove(model);
            AssignedCombos?.RemoveAll(combo => combo.SourceActionId == model.ComboInOrder.SourceActionId);
            UpdateGuestsCommand.Execute();
        }

        /// <summary>
        /// An item not in this guest's list is ignored. After a removal the remaining rows are
        /// renumbered from zero, so removing row 1 of rows 0, 1 and 2 leaves rows numbered 0 and 1.
        /// </summary>
        private void DoRemoveOrderItem(OrderDishItemVm model)
        {
            if (Items.Contains(model))
            {
                var index = Items.IndexOf(model);
                Items.RemoveAt(index);
                var i = 0;
                foreach (var itemInOrder in Items)
                {
                    itemInOrder.UniqueId = i;
                    i++;
                }
            }
        }

        /// <summary>
        /// Passes this guest to the caller's removal command, where the actual removal happens.
        /// </summary>
        public void Remove()
        {
            RemoveGuestCommand.Execute(this);
        }
    }
}
