/*
 * Edits one order line. Prepare receives the caller's order item view model and builds size and
 * modifier view models on a background task, using the order item and the repository. The click
 * handlers then change the order item's assigned modifier lists and sizes directly, and after a
 * change they raise notifications for TotalSum and the modifier collections and invoke
 * ChangeCollectStatusAction. CanCollect checks the required sizes and minimums against that shared
 * order item. Closing returns CanCollect as the page result, and cancelling returns false. Prepare
 * must run before any command, because _orderItem and _currentOrderItemVm stay null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.Pages
{
    /// <summary>
    /// The page is navigated to with an OrderDishItemVm and returns a bool through
    /// NavigationService.Close.
    /// </summary>
    public class OrderItemPage : BaseViewModel<OrderDishItemVm, bool>
    {
        private readonly RepositoryService _repo;
        private MvxObservableCollection<ProductSizeVm> _avaliableProductSizes;
        private OrderDishItemVm _currentOrderItemVm;
        private MvxObservableCollection<ModifierGroupItemVm> _groupModifiers;
        private bool _haveSizes;
        private bool _isUiEnabled;
        /// <summary>
        /// This is the domain order item taken from the caller's view model, so every modifier and
        /// size edit made here is visible to the caller without any copy-back step.
        /// </summary>
        private Domain.Order.OrderItem _orderItem;
        private Product _primarySelectedProduct;
        private MvxObservableCollection<ModifierFixedItemVm> _simpleModifiers;

        /// <summary>
        /// Only GroupModifiers is created here, because Prepare clears and refills that same
        /// instance; SimpleModifiers and AvaliableProductSizes stay null until Prepare assigns
        /// them.
        /// </summary>
        public OrderItemPage(RepositoryService repositoryService)
        {
            _repo = repositoryService;
            GroupModifiers = new MvxObservableCollection<ModifierGroupItemVm>();
        }

        public string ProductName => PrimarySelectedProduct.Name;

        public MvxObservableCollection<ModifierFixedItemVm> SimpleModifiers
        {
            get => _simpleModifiers;
            set => SetProperty(ref _simpleModifiers, value);
        }

        public MvxObservableCollection<ModifierGroupItemVm> GroupModifiers
        {
            get => _groupModifiers;
            set => SetProperty(ref _groupModifiers, value);
        }

        /// <summary>
        /// Each read of a command property builds a new MvxCommand around the same handler, so
        /// these commands carry no state of their own.
        /// </summary>
        public MvxCommand<ProductSizeVm> SelectCompoundProductSizeCommand
        {
            get { return new MvxCommand<ProductSizeVm>(SelectCompoundProductSize); }
        }


        public MvxCommand<ModifierFixedItemVm> RemoveModifierCommand
        {
            get { return new MvxCommand<ModifierFixedItemVm>(RemoveModifier); }
        }


        public MvxCommand<ModifierFixedItemVm> SelectSimpleModifierCommand
        {
            get { return new MvxCommand<ModifierFixedItemVm>(SelectSimpleModifier); }
        }

        public MvxCommand<ModifierFixedItemVm> GroupModifierClickCommand
        {
            get { return new MvxCommand<ModifierFixedItemVm>(ModifierClick); }
        }


        /// <summary>
        /// The result is false when sizes are offered but none is assigned, when any group with
        /// MinCount above 0 has no modifier view model with Amount above 0, or when a simple
        /// modifier with MinimumAmount above 0 has no entry with the same product Id in
        /// PrimaryAssignedModifiers. For example, a group with MinCount 1 whose modifiers all show
        /// Amount 0 makes the whole item uncollectable, even if every other check passes.
        /// </summary>
        public bool CanCollect
        {
            get
            {
                var result = true;
                if (AvaliableProductSizes?.Count > 0)
                    if (!(_orderItem.AssignedProductSizes?.Count > 0))
                        result = false;

                if (GroupModifiers != null)
                    foreach (var g in GroupModifiers)
                        if (g.MinCount > 0)
                            if (!g.Modifiers.Any(mod => mod.Amount > 0))
                                result = false;
                if (SimpleModifiers != null)
                    foreach (var modifier in SimpleModifiers)
                        if (modifier.ModifierFixed.MinimumAmount > 0)
                            if (!_orderItem.PrimaryAssignedModifiers.Any(mod =>
                                mod.Product.Id == modifier.ModifierFixed.Product.Id))
                            {
                                result = false;
                            }

                return result;
            }
        }


        /// <summary>
        /// This is invoked after every change that can affect CanCollect, so whoever sets it can
        /// re-read that property.
        /// </summary>
        public Action ChangeCollectStatusAction { get; set; }


        public Product PrimarySelectedProduct
        {
            get => _primarySelectedProduct;
            set
            {
                _primarySelectedProduct = value;
                RaisePropertyChanged(() => PrimarySelectedProduct);
                RaisePropertyChanged(() => ProductName);
                RaisePropertyChanged(() => SimpleModifiers);
                RaisePropertyChanged(() => HaveSimpleModifiers);
            }
        }


        /// <summary>
        /// The comment is read from and written to the caller's view model, not to a copy.
        /// </summary>
        public string Comment
        {
            get => _currentOrderItemVm.Comment;
            set
            {
                _currentOrderItemVm.Comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }


        public MvxCommand<ModifierFixedItemVm> CommonGroupModifierClickCommand
        {
            get { return new MvxCommand<ModifierFixedItemVm>(CommonModifierClick); }
        }


        public bool HaveSizes
        {
            get => _haveSizes;
            set => SetProperty(ref _haveSizes, value);
        }


        public bool HaveSimpleModifiers => SimpleModifiers?.Count > 0;

        public bool HaveGroupModifiers => GroupModifiers?.Count > 0;

        /// <summary>
        /// An empty or whitespace-only currency symbol yields just the formatted price; otherwise
        /// the symbol is appended after a single space.
        /// </summary>
        public string TotalSum
        {
            get
            {
                if (string.IsNullOrEmpty(_repo.CurrentUser.Configuration.CurrencySymbol)
                    || string.IsNullOrWhiteSpace(_repo.CurrentUser.Configuration.CurrencySymbol))
                    return _orderItem.Price.ConvertAsMoney();
                return _orderItem.Price.ConvertAsMoney() + " " + _repo.CurrentUser.Configuration.CurrencySymbol;
            }
        }

        public MvxObservableCollection<ProductSizeVm> AvaliableProductSizes
        {
            get => _avaliableProductSizes;
            set => SetProperty(ref _avaliableProductSizes, value);
        }

        public MvxCommand CloseAndSaveCommand
        {
            get { return new MvxCommand(CloseAndSave); }
        }

        public MvxCommand CancelCommand
        {
            get { return new MvxCommand(DoCancel); }
        }


        public MvxCommand CloseCommand
        {
            get { return new MvxCommand(DoClose); }
        }


        public bool IsUiEnabled
        {
            get => _isUiEnabled;
            set => SetProperty(ref _isUiEnabled, value);
        }

        /// <summary>
        /// This is a plain auto-property with no change notification; Prepare sets it once from the
        /// sizes and the repository's group and simple modifiers.
        /// </summary>
        public bool HasModifiersOrSizes { get; set; }

        public MvxCommand RemoveOrderItemCommand
        {
            get { return new MvxCommand(DoRemoveOrderItem); }
        }


        public MvxCommand<ModifierFixedItemVm> ModifierClickCommand
        {
            get { return new MvxCommand<ModifierFixedItemVm>(DoModifierClick); }
        }

        /// <summary>
        /// The click is forwarded to the item's own local command, with the item passed as the
        /// parameter.
        /// </summary>
        private void DoModifierClick(ModifierFixedItemVm obj)
        {
            obj.ModifierFixedClickLocalCommand.Execute(obj);
        }

        /// <summary>
        /// This runs as async void, so navigation does not wait for it. The synchronous part sets
        /// the fields, and the collections are filled later inside Task.Run. A null argument leaves
        /// the page unprepared.
        /// </summary>
        public override async void Prepare(OrderDishItemVm orderItemViewModel)
        {
            if (orderItemViewModel != null)
            {
                _currentOrderItemVm = orderItemViewModel;
                _orderItem = orderItemViewModel.OrderItem;
                // Editing is enabled only while the item's status is Added, and this flag is
                // copied into the single-choice modifier view models below.
                IsUiEnabled = _orderItem.Status == OrderItemStatusInternal.Added;
                PrimarySelectedProduct = _orderItem.PrimaryProduct;
                HasModifiersOrSizes =
                    _currentOrderItemVm?.OrderItem.ProductSizes?.Count > 0
                    || _repo.GetGroupModifiersForProduct(_currentOrderItemVm?.OrderItem.PrimaryProduct, false).Any()
                    || _repo.GetSimpleModifiersForProduct(_currentOrderItemVm?.OrderItem.PrimaryProduct, false).Any();

                await Task.Run(() =>
                {
                    if (_orderItem.ProductSizes != null && _orderItem.ProductSizes.Count > 0)
                    {
                        var collection = _orderItem.ProductSizes.Select(productSize => new ProductSizeVm(productSize));
                        AvaliableProductSizes = new MvxObservableCollection<ProductSizeVm>(collection);
                        // Only the first assigned size is matched by Id against the available
                        // sizes to pre-select it; the other assigned sizes are ignored.
                        if (_orderItem.AssignedProductSizes != null && _orderItem.AssignedProductSizes.Count > 0)
                        {
                            var size = _orderItem.AssignedProductSizes.FirstOrDefault();
                            var currentSize = AvaliableProductSizes.FirstOrDefault(m => m.Size?.Id == size?.Id);
                            if (currentSize != null)
                                currentSize.IsSelected = true;
                        }

                        HaveSizes = AvaliableProductSizes.Count > 0;
                    }

                    // When the product has no group modifiers of its own, the order item's
                    // CommonModifierGroups are shown instead.
                    var groupSimpleModifiers = _repo.GetGroupModifiersForProduct(PrimarySelectedProduct, false);
                    if (groupSimpleModifiers == null || (groupSimpleModifiers != null && groupSimpleModifiers.Count() == 0))
                    {
                        groupSimpleModifiers = _orderItem.CommonModifierGroups;
                    }

                    var compoundModels = new MvxObservableCollection<ModifierGroupItemVm>();
                    if (groupSimpleModifiers != null)
                    {
                        compoundModels = new MvxObservableCollection<ModifierGroupItemVm>(groupSimpleModifiers?.Select(
                            @fixed =>
                            {
                                // A group whose minimum and maximum are both 1 is treated as
                                // single-choice. It gets CommonGroupModifierClickCommand, which
                                // replaces the current pick, and its delete buttons are hidden.
                                // Any other group gets GroupModifierClickCommand, which adds one
                                // unit per click up to the limits.
                                if (@fixed.MinimumAmount != 1 || @fixed.MaximumAmount != 1)
                                {
                                    return new ModifierGroupItemVm(@fixed, GroupModifierClickCommand,
                                        RemoveModifierCommand, _orderItem, CompaundSliderState.Primary);
                                }
                                else
                                {
                                    var result = new ModifierGroupItemVm(@fixed, CommonGroupModifierClickCommand, RemoveModifierCommand,
                                        _orderItem, CompaundSliderState.Primary);
                                    foreach (var modifierVm in result.Modifiers)
                                    {
                                        modifierVm.IsUiEnabled = IsUiEnabled;
                                        modifierVm.IsGrayBackground = IsUiEnabled;
                                        modifierVm.ShowDeleteButton = false;
                                    }
                                    return result;
                                }
                                
                            }));
                    }

                    // The list is refilled in place rather than replaced, so bindings to the
                    // instance created in the constructor stay attached.
                    GroupModifiers.Clear();
                    GroupModifiers.AddRange(compoundModels);

                    // Groups are numbered 1, 2, 3 and so on, in display order.
                    var counter = 1;
                    foreach (var group in GroupModifiers)
                    {
                        group.UniqueId = counter;
                        foreach (var modifier in group.Modifiers)
                            modifier.UpdateRemainingAmount();
                        counter++;
                    }


                    // Each simple modifier view model receives a CompaunderService resolved from
                    // the MvvmCross container.
                    var models =
                        new MvxObservableCollection<ModifierFixedItemVm>(
                            new MvxObservableCollection<ModifierFixed>(_repo.GetSimpleModifiersForProduct(PrimarySelectedProduct, false))
                                .Select(@fixed => new ModifierFixedItemVm(@fixed, SelectSimpleModifierCommand, RemoveModifierCommand,
                                    _orderItem, Mvx.IoCProvider.Resolve<CompaunderService>(), CompaundSliderState.Primary))
                            )
                            ;

                    foreach (var modifier in models)
                    {
                        // A simple modifier with a minimum and maximum of 1 gets the same
                        // single-choice treatment and click command as the single-choice groups
                        // above.
                        if (modifier.ModifierFixed.MinimumAmount == 1 && modifier.ModifierFixed.MaximumAmount == 1)
                        {
                            modifier.IsUiEnabled = IsUiEnabled;
                            modifier.IsGrayBackground = IsUiEnabled;
                            modifier.ShowDeleteButton = false;
                            modifier.ModifierFixedClickCommand = CommonGroupModifierClickCommand;
                        }
                        modifier.UpdateRemainingAmount();
                    }
                    SimpleModifiers = new MvxObservableCollection<ModifierFixedItemVm>(models);
                    RaisePropertyChanged(() => GroupModifiers);
                    RaisePropertyChanged(() => TotalSum);
                    ChangeCollectStatusAction?.Invoke();
                });
            }
        }

        /// <summary>
        /// After the item is deleted, CloseCommand runs DoClose, which closes the page with the
        /// current CanCollect value.
        /// </summary>
        private void DoRemoveOrderItem()
        {
            _currentOrderItemVm.Delete();
            CloseCommand.Execute();
        }

        /// <summary>
        /// Out-of-stock products are ignored. The modifier's group is found by looking for its
        /// product among the product's own group modifiers, and the amounts already assigned in
        /// that group are summed. For example, with a group maximum of 3 and assigned amounts of 1
        /// and 2, the sum is 3 and the click returns before any notification is raised. Below the
        /// limits, an existing entry is incremented, or a new entry with Amount 1 and prices taken
        /// from the product is added.
        /// </summary>
        private void ModifierClick(ModifierFixedItemVm modifier)
        {
            if (modifier.ModifierFixed.Product.RemainingAmount <= decimal.Zero)
                return;
            var max = modifier.ModifierFixed.MaximumAmount;

            var groupModifiers = _repo.GetGroupModifiersForProduct(PrimarySelectedProduct, false)
                .FirstOrDefault(@fixed => @fixed.Items.Any(item => item.Product.Id == modifier.ModifierFixed.Product.Id));
            var modifiersAmount = _orderItem.PrimaryAssignedModifiers
                .Where(x => x.ModifierGroupFixedId == groupModifiers?.Id).Sum(x => x.Amount);

            if (modifier.Amount < max)
            {
                if (groupModifiers != null)
                    if (modifiersAmount >= groupModifiers.MaximumAmount)
                        return;

                var modifierInOrder = _orderItem.PrimaryAssignedModifiers.FirstOrDefault(modifierInOrder =>
                    modifierInOrder.Product.Id == modifier.ModifierFixed.Product.Id);
                // A new entry takes its group Id from the repository lookup, or Guid.Empty when no
                // group contains the product.
                if (modifierInOrder == null)
                    _orderItem.PrimaryAssignedModifiers.Add(new ModifierInOrder
                    {
                        Amount = 1,
                        AmountIndependentOfParentAmount = modifier.ModifierFixed.AmountIndependentOfParentAmount,
                        Cost = modifier.ModifierFixed.Product.Price,
                        Deleted = false,
                        ModifierGroupFixedId = groupModifiers?.Id ?? Guid.Empty,
                        Price = modifier.ModifierFixed.Product.Price,
                        Product = modifier.ModifierFixed.Product,
                        DefaultAmount = modifier.ModifierFixed.DefaultAmount,
                        HideIfDefaultAmount = modifier.ModifierFixed.HideIfDefaultAmount
                    });
                else
                    modifierInOrder.Amount++;
            }
            
            // This point is also reached when the modifier is already at its own maximum; the data
            // is unchanged, but the views are still refreshed.
            _orderItem.RaisePropertyChanged(() => _orderItem.PrimaryAssignedModifiers);
            modifier.UpdateAmount();
            RaisePropertyChanged(() => GroupModifiers);
            RaisePropertyChanged(() => SimpleModifiers);
            ChangeCollectStatusAction?.Invoke();
          _orderItem.RaisePropertyChanged(()=>_orderItem.Price);
            RaisePropertyChanged(() => TotalSum);
        }

        /// <summary>
        /// This handles single-choice clicks. A click on an out-of-stock product, or on one that is
        /// already assigned, changes nothing. Otherwise every entry in the clicked item's group is
        /// cleared and the clicked product is added with Amount 1. If PrimaryAssignedModifiers is
        /// null, nothing is added, but the notifications below still fire.
        /// </summary>
        private void CommonModifierClick(ModifierFixedItemVm modifier)
        {
            if (modifier.ModifierFixed.Product.RemainingAmount <= decimal.Zero)
                return;

            var modifierInOrder = _orderItem.PrimaryAssignedModifiers?.FirstOrDefault(modifierInOrder =>
                modifierInOrder.Product.Id == modifier.ModifierFixed.Product.Id);
            if (modifierInOrder == null)
            {
                // remove assigned modifier for the current group of modifiers
                if (_orderItem.PrimaryAssignedModifiers != null)
                {
                    foreach (var assignedModifier in _orderItem.PrimaryAssignedModifiers
                        .Where(order => order.ModifierGroupFixedId == modifier.ModifierGroupFixedId))
                    {
                        // Each amount is zeroed and its view model refreshed inside the loop.
                        // Removal waits until after the loop, because removing from the list while
                        // the Where query enumerates it would throw.
                        assignedModifier.Amount = 0;
                        var modifierGroup =
                            GroupModifiers.FirstOrDefault(model => model.Modifiers.Any(vm =>
                                vm.ModifierFixed.Product.Id == assignedModifier.Product.Id));
                        var modifierFixed =
                            modifierGroup?.Modifiers.FirstOrDefault(modifierInOrder =>
                                modifierInOrder.ModifierFixed.Product.Id == assignedModifier.Product.Id);
                        modifierFixed?.UpdateAmount();
                    }

                    _orderItem.PrimaryAssignedModifiers.RemoveAll(order =>
                        order.ModifierGroupFixedId == modifier.ModifierGroupFixedId);
                    // The new entry's group Id comes from the repository lookup rather than from
                    // the clicked view model, and falls back to Guid.Empty when no group matches.
                    var groupModifiers = _repo.GetGroupModifiersForProduct(PrimarySelectedProduct, false)
                        ?.FirstOrDefault(@fixed => @fixed.Items.Any(item => item.Product.Id == modifier.ModifierFixed.Product.Id));
                    _orderItem.PrimaryAssignedModifiers?.Add(new ModifierInOrder
                    {
                        Amount = 1,
                        AmountIndependentOfParentAmount = modifier.ModifierFixed.AmountIndependentOfParentAmount,
                        Cost = modifier.ModifierFixed.Product.Price,
                        Deleted = false,
                        ModifierGroupFixedId = groupModifiers?.Id ?? Guid.Empty,
                        Price = modifier.ModifierFixed.Product.Price,
                        Product = modifier.ModifierFixed.Product,
                        DefaultAmount = modifier.ModifierFixed.DefaultAmount,
                        HideIfDefaultAmount = modifier.ModifierFixed.HideIfDefaultAmount
                    });
                    modifier.UpdateAmount();
                }
            }
            else
            {
                return;
            }

            modifier.UpdateAmount();
            ChangeCollectStatusAction?.Invoke();
            _orderItem.RaisePropertyChanged(() => _orderItem.Price);
            RaisePropertyChanged(() => GroupModifiers);
            RaisePropertyChanged(() => TotalSum);
        }

        /// <summary>
        /// An item that fails CanCollect is deleted from the caller before closing. The name is
        /// refreshed with the size, and the function and modifier texts are re-raised, so the
        /// caller's row shows the edits.
        /// </summary>
        private async void DoClose()
        {
            if (!CanCollect)
                _currentOrderItemVm?.Delete();

            if (_currentOrderItemVm != null)
            {
                _currentOrderItemVm.Name = _orderItem.NameWithSize;
              _currentOrderItemVm?.RaisePropertyChanged(() => _currentOrderItemVm.FunctionText);
              _currentOrderItemVm?.RaisePropertyChanged(() => _currentOrderItemVm.ModifierText);
            }

            await NavigationService.Close(this, CanCollect);
        }

        /// <summary>
        /// Only one size can be selected at a time: every size is cleared, the chosen one is
        /// marked, and AssignedProductSizes is replaced with a new list containing just that size.
        /// </summary>
        private void SelectCompoundProductSize(ProductSizeVm productSize)
        {
            foreach (var m in AvaliableProductSizes)
                m.IsSelected = false;

            productSize.IsSelected = true;
            _orderItem.AssignedProductSizes = new List<ProductSize> {productSize.Size};
            RaisePropertyChanged(() => AvaliableProductSizes);
            // The name includes the size, so the caller's row is renamed after each size change.
            if (_currentOrderItemVm != null) _currentOrderItemVm.Name = _orderItem.NameWithSize;
          _currentOrderItemVm?.RaisePropertyChanged(() => _currentOrderItemVm.Name);
            ChangeCollectStatusAction?.Invoke();
            RaisePropertyChanged(() => TotalSum);
        }


        /// <summary>
        /// Cancelling always deletes the item, even one that was valid, and returns false.
        /// </summary>
        private async void DoCancel()
        {
            _currentOrderItemVm.Delete();
            await NavigationService.Close(this, false);
        }

        /// <summary>
        /// One unit of the product is removed from each of the primary, secondary and common lists
        /// where it appears, using only the first matching entry in each. For example, Amount 2
        /// becomes 1, and Amount 1 removes the entry.
        /// </summary>
        private void RemoveModifier(ModifierFixedItemVm itemViewModel)
        {
            // удаляем модификаторы

            var mods = _orderItem.PrimaryAssignedModifiers?.FirstOrDefault(mod =>
                mod.Product.Id == itemViewModel.ModifierFixed.Product.Id);

            var secondaryMods = _orderItem.SecondaryAssignedModifiers?.FirstOrDefault(mod =>
                mod.Product.Id == itemViewModel.ModifierFixed.Product.Id);

            var commonMods = _orderItem.CommonAssignedModifiers?.FirstOrDefault(mod =>
                mod.Product.Id == itemViewModel.ModifierFixed.Product.Id);

            RemoveModifier(mods, _orderItem.PrimaryAssignedModifiers);

            RemoveModifier(secondaryMods, _orderItem.SecondaryAssignedModifiers);

            RemoveModifier(commonMods, _orderItem.CommonAssignedModifiers);


            // Everything on the modifier view model and the order item is re-raised, because any
            // of the three lists may have changed.
            itemViewModel.UpdateAmount();
            itemViewModel.RaiseAllPropertiesChanged();
            _orderItem.RaiseAllPropertiesChanged();
            ChangeCollectStatusAction?.Invoke();
            RaisePropertyChanged(() => GroupModifiers);
            RaisePropertyChanged(() => TotalSum);
        }

        /// <summary>
        /// A null entry is a no-op; this also covers a null list, since the caller's FirstOrDefault
        /// then returns null. Only an Amount of exactly 1 removes the entry; any other amount is
        /// decremented.
        /// </summary>
        private void RemoveModifier(ModifierInOrder modifierInOrder, List<ModifierInOrder> modifiers)
        {
            if (modifierInOrder == null)
                return;

            if (modifierInOrder.Amount == 1)
            {
                modifiers.Remove(modifierInOrder);
            }
            else
            {
                modifierInOrder.Amount = modifierInOrder.Amount - 1;
            }
        }

        /// <summary>
        /// Simple modifiers follow the same counting rules as multi-choice group modifiers.
        /// </summary>
        private void SelectSimpleModifier(ModifierFixedItemVm modifier)
        {
            ModifierClick(modifier);
        }

        /// <summary>
        /// This saves the same way as DoClose, except that an item failing CanCollect is not
        /// deleted; the result is still CanCollect, and the caller's notifications are awaited
        /// before closing.
        /// </summary>
        private async void CloseAndSave()
        {
            if (_currentOrderItemVm != null)
            {
                _currentOrderItemVm.Name = _orderItem.NameWithSize;
                 await _currentOrderItemVm.RaisePropertyChanged(() => _currentOrderItemVm.FunctionText);
                 await _currentOrderItemVm.RaisePropertyChanged(() => _currentOrderItemVm.ModifierText);
            }

            await NavigationService.Close(this, CanCollect);
        }
    }


}
