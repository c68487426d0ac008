/*
 * Lets the user pick and configure the dish for one group of a combo: a product from that group,
 * its size and its modifiers, all held in one OrderItem. Initialize must run first. It takes the
 * group from the shared ComboService, reuses any OrderItem already approved for that group, and
 * then sets PrimarySelectedProduct, whose setter builds the modifier groups and the size list.
 * Clicks on modifiers and sizes change the OrderItem's assigned modifiers and sizes, and each such
 * change calls ChangeCollectStatusAction so that CanCollect can be read again. Saving stores the
 * OrderItem in ComboService.ApprovedItems under the group's Id, and CloseAndSave also moves
 * CurrentComboGroup on to the next group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Order;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.Attributes;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.Combo
{
    /// <summary>
    /// One instance edits the group that ComboService.CurrentComboGroup points to. Position and
    /// ProductName read that property live, so their values change as soon as CurrentComboGroup is
    /// reassigned, as CloseAndSave does.
    /// </summary>
    public class ComboOrderItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Shared state is kept here: CurrentComboGroup, CurrentComboItems, GroupsCount and
        /// ApprovedItems, the last keyed by group Id.
        /// </summary>
        private readonly ComboService _comboService;
        private List<ProductSizeVm> _avaliableProductSizes;
        private MvxObservableCollection<ModifierGroupItemVm> _groupModifiers;
        private bool _haveSizes;
        private bool _isUiEnabled;
        /// <summary>
        /// The dish being edited. It stays null until an approved item is loaded or a product is
        /// picked. Picking a product other than its PrimaryProduct replaces it with a new
        /// OrderItem, which drops the sizes and modifiers chosen before.
        /// </summary>
        private OrderItem _orderItem;
        private Product _primarySelectedProduct;
        private MvxObservableCollection<ComboProductItemViewModel> _products;
        /// <summary>
        /// Only Initialize assigns this. SimpleModifiers, CommonModifierClick and ModifierClick
        /// dereference it, so they need Initialize to have run.
        /// </summary>
        private RepositoryService _repo;
        private bool _showSelection;

        /// <summary>
        /// The collection is created once here because the PrimarySelectedProduct setter clears and
        /// refills this same instance instead of assigning a new one.
        /// </summary>
        public ComboOrderItemViewModel()
        {
            GroupModifiers = new MvxObservableCollection<ModifierGroupItemVm>();

            _comboService = Mvx.IoCProvider.Resolve<ComboService>();
        }

        public bool IsUiEnabled
        {
            get => _isUiEnabled;

            set => SetProperty(ref _isUiEnabled, value, nameof(IsUiEnabled));
        }

        /// <summary>
        /// Each read rebuilds the whole SimpleModifiers collection from the repository.
        /// </summary>
        public bool HaveSimpleModifiers => SimpleModifiers.Count > 0;

        /// <summary>
        /// True only when a product is picked and every requirement is met. If sizes exist, a size
        /// must be assigned. Every group with MinCount above zero must have at least one modifier
        /// with a positive Amount. Every simple modifier with a positive MinimumAmount must appear
        /// among the primary assigned modifiers.
        /// </summary>
        public bool CanCollect
        {
            get
            {
                var canCollect = true;

                if (PrimarySelectedProduct == null)
                {
                    return false;
                }

                if (AvaliableProductSizes?.Count > 0)
                {
                    // A missing order item or size list blocks collecting, as an empty one does.
                    if (!(_orderItem?.AssignedProductSizes?.Count > 0))
                    {
                        canCollect = false;
                    }
                }

                if (GroupModifiers != null)
                {
                    foreach (var groupModifiers in GroupModifiers)
                    {
                        // A single modifier with a positive Amount satisfies the group whatever
                        // MinCount is. For example, MinCount 2 with one modifier at Amount 1
                        // passes.
                        if (groupModifiers.MinCount > 0)
                        {
                            if (!groupModifiers.Modifiers.Any(mod => mod.Amount > 0))
                            {
                                canCollect = false;
                            }
                        }
                    }
                }

                // Read once into a local, because each read of SimpleModifiers builds a new
                // collection.
                var simpleModifiers = SimpleModifiers;

                if (simpleModifiers != null)
                {
                    foreach (var modifier in simpleModifiers)
                    {
                        if (modifier.ModifierFixed.MinimumAmount <= 0)
                        {
                            continue;
                        }

                        // Only the presence of the product is checked, not its amount. _orderItem
                        // is non-null here because the PrimarySelectedProduct setter always
                        // creates one for a non-null product.
                        if (!_orderItem.PrimaryAssignedModifiers.Any(mod => mod.Product.Id == modifier.ModifierFixed.Product.Id))
                        {
                            canCollect = false;
                        }
                    }
                }

                return canCollect;
            }
        }

        /// <summary>
        /// Invoked after a product pick, a size pick, and modifier clicks and removals, which are
        /// the changes that can alter CanCollect.
        /// </summary>
        public Action ChangeCollectStatusAction { get; set; }

        /// <summary>
        /// CloseAndSave uses this number as a zero-based index into CurrentComboItems. For example,
        /// Number 2 selects the third item.
        /// </summary>
        public int Position => _comboService.CurrentComboGroup.Number;

        public string ProductName => _comboService.CurrentComboGroup.GroupName;

        /// <summary>
        /// Builds fresh view items on every read, each bound to _orderItem and to this view model's
        /// commands. Any state set on them is lost on the next read, except what they write into
        /// _orderItem.
        /// </summary>
        public MvxObservableCollection<ModifierFixedItemVm> SimpleModifiers
        {
            get
            {
                if (PrimarySelectedProduct != null)
                {
                    var modifierFixedVmItems = new MvxObservableCollection<ModifierFixedItemVm>(
                        new MvxObservableCollection<ModifierFixed>(_repo.GetSimpleModifiersForProduct(PrimarySelectedProduct, false))
                        .Select(@fixed => new ModifierFixedItemVm(
                        @fixed,
                        SelectSimpleModifierCommand,
                        RemoveModifierCommand,
                        _orderItem,
                        Mvx.IoCProvider.Resolve<CompaunderService>(),
                        CompaundSliderState.Primary)));

                    foreach (var modifier in modifierFixedVmItems)
                    {
                        // A modifier whose minimum and maximum are both 1 acts as a required
                        // single choice. Its delete button is hidden, and its click goes to
                        // CommonModifierClick, which replaces rather than adds.
                        if (modifier.ModifierFixed.MinimumAmount == 1 && modifier.ModifierFixed.MaximumAmount == 1)
                        {
                            modifier.IsUiEnabled = IsUiEnabled;
                            modifier.IsGrayBackground = IsUiEnabled;
                            modifier.ShowDeleteButton = false;
                            modifier.ModifierFixedClickCommand = CommonGroupModifierClickCommand;
                        }

                        modifier.UpdateRemainingAmount();
                    }

                    return modifierFixedVmItems;
                }
                else
                {
                    // With no product picked, the empty collection makes HaveSimpleModifiers false
                    // and lets CanCollect's loop do nothing.
                    return new MvxObservableCollection<ModifierFixedItemVm>();
                }
            }
        }

        public MvxObservableCollection<ModifierGroupItemVm> GroupModifiers
        {
            get => _groupModifiers;

            set => SetProperty(ref _groupModifiers, value, nameof(GroupModifiers));
        }

        /// <summary>
        /// Each command property returns a new MvxCommand on every read.
        /// </summary>
        public MvxCommand<ProductSizeVm> SelectCompoundProductSizeCommand => new MvxCommand<ProductSizeVm>(SelectCompoundProductSize);

        public MvxCommand<ComboProductItemViewModel> ProductsClickCommand => new MvxCommand<ComboProductItemViewModel>(ProductsClick);

        public bool ShowSelection
        {
            get => _showSelection;

            set => SetProperty(ref _showSelection, value, nameof(ShowSelection));
        }

        public MvxCommand<ModifierFixedItemVm> RemoveModifierCommand => new MvxCommand<ModifierFixedItemVm>(RemoveModifier);

        public MvxCommand<ModifierFixedItemVm> SelectSimpleModifierCommand => new MvxCommand<ModifierFixedItemVm>(SelectSimpleModifier);

        public MvxCommand<ModifierFixedItemVm> GroupModifierClickCommand => new MvxCommand<ModifierFixedItemVm>(ModifierClick);

        public MvxCommand<Product> PrimarySelectedProductCommand => new MvxCommand<Product>(SelectPrimaryProduct);

        [MvxSetToNullAfterBinding]
        public Product PrimarySelectedProduct
        {
            get => _primarySelectedProduct;
            // Setting null only stores it and invokes ChangeCollectStatusAction; _orderItem,
            // GroupModifiers and the sizes keep their old values.
            set
            {
                _primarySelectedProduct = value;

                if (value != null)
                {
                    RaisePropertyChanged(() => HaveSizes);
                    RaisePropertyChanged(() => AvaliableProductSizes);
                    RaisePropertyChanged(() => SimpleModifiers);
                    RaisePropertyChanged(() => HaveSimpleModifiers);
                    RaisePropertyChanged(() => ProductName);

                    // Picking the same product as the current item keeps that item, so an approved
                    // dish reopens with its modifiers and sizes intact.
                    if (_orderItem == null || _orderItem.PrimaryProduct.Id != value.Id)
                    {
                        _orderItem = new OrderItem(value, null);
                        // IsUiEnabled is recomputed only when a new item is created. A reused item
                        // keeps the value Initialize set.
                        IsUiEnabled = _orderItem.Status == OrderItemStatusInternal.Added;
                    }

                    IEnumerable<ModifierGroupFixed> groupModifiers = _comboService.GetAllGroupModifiers(PrimarySelectedProduct);

                    // If the combo service has no groups for the product, whether null or empty,
                    // the item's own CommonModifierGroups are used instead.
                    if (groupModifiers == null || (groupModifiers != null && groupModifiers.Count() == 0))
                    {
                        groupModifiers = _orderItem.CommonModifierGroups;
                    }

                    var groups = new MvxObservableCollection<ModifierGroupItemVm>();

                    if (groupModifiers != null)
                    {
                        groups = new MvxObservableCollection<ModifierGroupItemVm>(
                            groupModifiers?.Select(@fixed =>
                                {
                                    // Groups with both limits at 1 are single-choice groups:
                                    // clicks go through CommonModifierClick and delete buttons are
                                    // hidden. All other groups use ModifierClick, which counts up.
                                    if (@fixed.MinimumAmount == 1 && @fixed.MaximumAmount == 1)
                                    {
                                        var gMod = new ModifierGroupItemVm(
                                            @fixed,
                                            CommonGroupModifierClickCommand,
                                            RemoveModifierCommand,
                                            _orderItem,
                                            CompaundSliderState.Primary);


                                        foreach (var item in gMod.Modifiers)
                                        {
                                            item.IsUiEnabled = IsUiEnabled;
                                            item.IsGrayBackground = IsUiEnabled;
                                            item.ShowDeleteButton = false;
                                        }

                                        return gMod;
                                    }

                                    return new ModifierGroupItemVm(
                                        @fixed,
                                        GroupModifierClickCommand,
                                        RemoveModifierCommand,
                                        _orderItem,
                                        CompaundSliderState.Primary);
                                }
                            )
                        );
                    }

                    GroupModifiers.Clear();

                    // UniqueId numbers the groups from 1 in their listed order. For example, three
                    // groups get 1, 2 and 3.
                    var ind = 1;

                    foreach (var group in groups)
                    {
                        group.UniqueId = ind;

                        foreach (var item in group.Modifiers)
                        {
                            item.UpdateRemainingAmount();
                        }

                        ind++;
                    }

                    GroupModifiers.AddRange(groups);

                    RaisePropertyChanged(() => GroupModifiers);

                    RaisePropertyChanged(() => PrimarySelectedProduct);

                    // Sizes come from the group's Sizes map, keyed by product Number. If the item
                    // carries its own ProductSizes, those replace the group's list, and the first
                    // assigned size is marked selected. With no entry for that Number, the list is
                    // empty and HaveSizes becomes false.
                    if (_primarySelectedProduct != null && _comboService.CurrentComboGroup.Sizes.ContainsKey(_primarySelectedProduct.Number))
                    {
                        AvaliableProductSizes = _comboService?.CurrentComboGroup?.Sizes[PrimarySelectedProduct.Number]?.Select(
                                size => new ProductSizeVm(size))
                            .ToList();

                        if (_orderItem.ProductSizes != null && _orderItem.ProductSizes.Count > 0)
                        {
                            var sizes = _orderItem.ProductSizes.Select(size => new ProductSizeVm(size));

                            AvaliableProductSizes = sizes.ToList();

                            if (_orderItem.AssignedProductSizes != null && _orderItem.AssignedProductSizes.Count > 0)
                            {
                                var size = _orderItem.AssignedProductSizes.FirstOrDefault();
                                var t = AvaliableProductSizes.FirstOrDefault(m => m.Size?.Id == size?.Id);

                                if (t != null)
                                {
                                    t.IsSelected = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        AvaliableProductSizes = new List<ProductSizeVm>();
                    }
                }

                // Runs even when the value is null, so listeners can reread CanCollect.
                ChangeCollectStatusAction?.Invoke();
            }
        }

        public MvxCommand<ModifierFixedItemVm> CommonGroupModifierClickCommand => new MvxCommand<ModifierFixedItemVm>(CommonModifierClick);

        /// <summary>
        /// Null until a dish is picked, and a comment typed before that is not kept.
        /// </summary>
        public string Comment
        {
            get => _orderItem?.Comment;
            set
            {
                if (_orderItem != null) _orderItem.Comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        /// <summary>
        /// Set only through the AvaliableProductSizes setter, which keeps it in step with the list.
        /// </summary>
        public bool HaveSizes
        {
            get => _haveSizes;

            set => SetProperty(ref _haveSizes, value, nameof(HaveSizes));
        }

        public MvxObservableCollection<ComboProductItemViewModel> Products
        {
            get => _products;

            set => SetProperty(ref _products, value, nameof(Products));
        }

        public List<ProductSizeVm> AvaliableProductSizes
        {
            get => _avaliableProductSizes;

            // A null or empty list makes HaveSizes false; any entry makes it true.
            set
            {
                _avaliableProductSizes = value;
                HaveSizes = _avaliableProductSizes?.Count > 0;
                RaisePropertyChanged(() => AvaliableProductSizes);
            }
        }

        public MvxCommand CloseAndSaveCommand => new MvxCommand(CloseAndSave);

        public MvxCommand CancelCommand => new MvxCommand(DoCancel);

        public MvxCommand CloseCommand => new MvxCommand(DoClose);

        public MvxCommand OpenSelectionCommand => new MvxCommand(DoOpenSelection);

        /// <summary>
        /// Handles single-choice groups. Clicking a modifier that is already assigned does nothing.
        /// Otherwise every assigned modifier with the clicked modifier's ModifierGroupFixedId is
        /// dropped, and the clicked one is added with Amount 1. For example, with A assigned,
        /// clicking B in the same group removes A and adds B.
        /// </summary>
        private void CommonModifierClick(ModifierFixedItemVm modifier)
        {
            var assignedModifier = _orderItem.PrimaryAssignedModifiers?.FirstOrDefault(modifierInOrder => modifierInOrder.Product.Id == modifier.ModifierFixed.Product.Id);

            if (assignedModifier == null)
            {
                if (_orderItem.PrimaryAssignedModifiers != null)
                {
                    foreach (var order in _orderItem.PrimaryAssignedModifiers.Where(order => order.ModifierGroupFixedId == modifier.ModifierGroupFixedId))
                    {
                        // Each old entry is zeroed and its view item refreshed while the entry is
                        // still in the list. The entry is removed afterwards.
                        order.Amount = 0;
                        var groupModifierVm = GroupModifiers.FirstOrDefault(model => model.Modifiers.Any(vm => vm.ModifierFixed.Product.Id == order.Product.Id));
                        var item = groupModifierVm?.Modifiers.FirstOrDefault(modifierInOrder => modifierInOrder.ModifierFixed.Product.Id == order.Product.Id);
                        item?.UpdateAmount();
                    }

                    _orderItem.PrimaryAssignedModifiers.RemoveAll(order => order.ModifierGroupFixedId == modifier.ModifierGroupFixedId);

                    // The group Id of the new entry comes from the repository group that lists
                    // this product. It falls back to Guid.Empty when no such group is found.
                    var group = _repo.GetGroupModifiersForProduct(PrimarySelectedProduct, false)?.FirstOrDefault(@fixed => @fixed.Items.Any(item => item.Product.Id == modifier.ModifierFixed.Product.Id));

                    _orderItem.PrimaryAssignedModifiers?.Add(new ModifierInOrder
                    {
                        Amount = 1,
                        AmountIndependentOfParentAmount = modifier.ModifierFixed.AmountIndependentOfParentAmount,
                        Cost = modifier.ModifierFixed.Product.Price,
                        Deleted = false,
                        ModifierGroupFixedId = group?.Id ?? Guid.Empty,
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

            // The clicked item's amount is refreshed once more, queued on the main thread.
            Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(() => modifier.UpdateAmount());

            ChangeCollectStatusAction?.Invoke();

            // Swapping modifiers can change the price, so the item announces Price.
            _orderItem.RaisePropertyChanged(nameof(OrderItem.Price));

            RaisePropertyChanged(() => GroupModifiers);
        }

        /// <summary>
        /// Toggles the product list. Initialize calls it once, which turns the list on for a new
        /// instance.
        /// </summary>
        private void DoOpenSelection()
        {
            ShowSelection = !ShowSelection;
        }

        /// <summary>
        /// The setter rebuilds GroupModifiers and the sizes at once, so the check below sees the
        /// new product's requirements. If nothing is required and there are no sizes, the dish is
        /// saved and the view moves on at once. Otherwise the list is hidden to show the options.
        /// </summary>
        private void ProductsClick(ComboProductItemViewModel obj)
        {
            PrimarySelectedProduct = obj.Product;

            if (!GroupModifiers.Any(model => model.MinCount > 0) && !SimpleModifiers.Any(model => model.ModifierFixed.MinimumAmount > 0) && !HaveSizes)
            {
                CloseAndSaveCommand.Execute();
                return;
            }

            ShowSelection = false;
        }

        private void SelectPrimaryProduct(Product product)
        {
            PrimarySelectedProduct = product;
        }

        /// <summary>
        /// Saves and closes without moving to the next group, unlike CloseAndSave.
        /// </summary>
        private async void DoClose()
        {
            SaveDish();

            await NavigationService.Close(this);
        }

        /// <summary>
        /// Sizes are matched by Size.Id. All others are cleared first so that exactly one stays
        /// selected, and the item's assigned sizes become a one-element list.
        /// </summary>
        private void SelectCompoundProductSize(ProductSizeVm ps)
        {
            var selectedSize = AvaliableProductSizes.FirstOrDefault(model => model.Size.Id == ps.Size.Id);

            foreach (var productSize in AvaliableProductSizes)
            {
                productSize.IsSelected = false;
            }

            selectedSize.IsSelected = true;

            _orderItem.AssignedProductSizes = new List<ProductSize> { selectedSize.Size };

            RaisePropertyChanged(() => AvaliableProductSizes);
            _orderItem.RaisePropertyChanged(nameof(OrderItem.NameWithSize));

            ChangeCollectStatusAction?.Invoke();
        }

        /// <summary>
        /// Drops the group's approved entry, including one saved on an earlier visit, without
        /// saving the current item. CurrentComboGroup is then refreshed and the view closes.
        /// </summary>
        private async void DoCancel()
        {
            if (_comboService.CurrentComboGroup.Id != Guid.Empty && _comboService.ApprovedItems.ContainsKey(_comboService.CurrentComboGroup.Id))
            {
                _comboService.ApprovedItems.Remove(_comboService.CurrentComboGroup.Id);
            }

            await _comboService.CurrentComboGroup.RaiseAllPropertiesChanged();

            await NavigationService.Close(this);
        }

        /// <summary>
        /// Takes one unit off the product in each of the primary, secondary and common lists where
        /// it appears. For example, Amount 3 becomes 2 in each list that has it.
        /// </summary>
        private void RemoveModifier(ModifierFixedItemVm itemViewModel)
        {
            var modProduct = _orderItem.PrimaryAssignedModifiers?.FirstOrDefault(mod => mod.Product.Id == itemViewModel.ModifierFixed.Product.Id);
            var secondMod = _orderItem.SecondaryAssignedModifiers?.FirstOrDefault(mod => mod.Product.Id == itemViewModel.ModifierFixed.Product.Id);
            var comMod = _orderItem.CommonAssignedModifiers?.FirstOrDefault(mod => mod.Product.Id == itemViewModel.ModifierFixed.Product.Id);

            // A missing entry returns early in the overload, so a null list is never touched.
            RemoveModifier(modProduct, _orderItem.PrimaryAssignedModifiers);
            RemoveModifier(secondMod, _orderItem.SecondaryAssignedModifiers);
            RemoveModifier(comMod, _orderItem.CommonAssignedModifiers);

            itemViewModel.UpdateAmount();
            itemViewModel.RaiseAllPropertiesChanged();
            _orderItem.RaiseAllPropertiesChanged();

            ChangeCollectStatusAction?.Invoke();
        }

        /// <summary>
        /// An entry at Amount 1 is removed from the list; any other amount is reduced by one.
        /// </summary>
        private void RemoveModifier(ModifierInOrder modifierInOrder, List<ModifierInOrder> modifiers)
        {
            if (modifierInOrder == null)
            {
                return;
            }

            if (modifierInOrder.Amount == 1)
            {
                modifiers.Remove(modifierInOrder);
            }
            else
            {
                modifierInOrder.Amount -= 1;
            }
        }

        /// <summary>
        /// Adds one unit of a modifier within its limits. Nothing is added when the product's
        /// RemainingAmount is at or below zero, when the modifier's Amount has reached its
        /// MaximumAmount, or when the group's summed amounts have reached the group MaximumAmount.
        /// For example, with a group maximum of 3 and entries at 1 and 2, the sum is 3 and the
        /// click is ignored.
        /// </summary>
        private void ModifierClick(ModifierFixedItemVm modifier)
        {
            if (modifier.ModifierFixed.Product.RemainingAmount <= 0)
            {
                return;
            }

            var maxAmount = modifier.ModifierFixed.MaximumAmount;

            var groupModifiers = _repo.GetGroupModifiersForProduct(PrimarySelectedProduct, false)
                .FirstOrDefault(@fixed => @fixed.Items.Any(item => item.Product.Id == modifier.ModifierFixed.Product.Id));

            // When no group contains the product, the group Id is null and matches no entry, so
            // the sum is 0 and the group check below is skipped.
            var amount = _orderItem.PrimaryAssignedModifiers.Where(x => x.ModifierGroupFixedId == groupModifiers?.Id).Sum(x => x.Amount);

            if (modifier.Amount < maxAmount)
            {
                if (groupModifiers != null)
                {
                    if (amount >= groupModifiers.MaximumAmount)
                    {
                        return;
                    }
                }

                var modifierInOrder = _orderItem.PrimaryAssignedModifiers.FirstOrDefault(modifierInOrder => modifierInOrder.Product.Id == modifier.ModifierFixed.Product.Id);

                if (modifierInOrder == null)
                {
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
                }
                else
                {
                    modifierInOrder.Amount++;
                }
            }

            // This refresh and the notifications run even when the limits blocked the click.
            modifier.UpdateAmount();

            _orderItem.RaisePropertyChanged(nameof(OrderItem.PrimaryAssignedModifiers));
            RaisePropertyChanged(() => GroupModifiers);
            RaisePropertyChanged(() => SimpleModifiers);
            ChangeCollectStatusAction?.Invoke();
        }

        private void SelectSimpleModifier(ModifierFixedItemVm modifier)
        {
            ModifierClick(modifier);
        }

        /// <summary>
        /// Saves, then advances if the group at index Position exists and is not yet approved. A
        /// product in that group that allows combining is handed to CompaunderService as an order
        /// item. Otherwise a new ComboOrderItemViewModel opens for that group. When no group
        /// follows, or the next one is approved, the view just closes.
        /// </summary>
        private async void CloseAndSave()
        {
            SaveDish();

            // The Count check makes isApproved false whenever ApprovedItems holds no more than
            // Position entries. For example, Position 1 with one approved entry gives false.
            var isApproved = _comboService.ApprovedItems.Count > Position && _comboService.ApprovedItems.ContainsKey(_comboService.CurrentComboItems.ElementAt(Position).Id);

            if (Position != _comboService.GroupsCount && !isApproved)
            {
                // CurrentComboGroup must change before navigating, because the new view model's
                // Initialize reads it.
                _comboService.CurrentComboGroup = _comboService.CurrentComboItems.ElementAt(Position);

                await NavigationService.Close(this);

                var compaundProduct = _comboService.CurrentComboGroup.Products.FirstOrDefault(product => product.AllowProductsCombining);

                if (compaundProduct != null)
                {
                    var currProdSizes = _comboService.CurrentComboGroup.Sizes.FirstOrDefault(pair => pair.Key == compaundProduct.Number).Value;

                    // A combinable product reuses the order item approved for the new group.
                    // Otherwise a new one is made with the first size listed for that product, or
                    // null if there is none.
                    var order = _comboService.ApprovedItems.ContainsKey(_comboService.CurrentComboGroup.Id)
                        ? _comboService.ApprovedItems[_comboService.CurrentComboGroup.Id]
                        : new OrderItem(compaundProduct, currProdSizes?.FirstOrDefault());

                    Mvx.IoCProvider.Resolve<CompaunderService>().CurrentOrderItem = order;
                }
                else
                {
                    await NavigationService.Navigate<ComboOrderItemViewModel>();
                }
            }
            else
            {
                await NavigationService.Close(this);
            }
        }

        /// <summary>
        /// For a group with a non-empty Id, the old entry is removed first so that Add meets a free
        /// key. With no item picked, the old entry is still removed and nothing is added.
        /// </summary>
        private void SaveDish()
        {
            if (_comboService.CurrentComboGroup.Id != Guid.Empty && _comboService.ApprovedItems.ContainsKey(_comboService.CurrentComboGroup.Id))
            {
                _comboService.ApprovedItems.Remove(_comboService.CurrentComboGroup.Id);
            }

            if (_orderItem != null)
            {
                _comboService.ApprovedItems.Add(_comboService.CurrentComboGroup.Id, _orderItem);
            }

            _comboService.CurrentComboGroup.RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Declared with new, so it hides the base method: only a call made through this type runs
        /// it. It must run before any product is picked, because it sets _repo. It also loads the
        /// group's approved item and sets PrimarySelectedProduct to that item's product, which
        /// rebuilds the groups and sizes.
        /// </summary>
        public new void Initialize()
        {
            _repo = Mvx.IoCProvider.Resolve<RepositoryService>();

            AvaliableProductSizes = new List<ProductSizeVm>();

            if (_comboService.ApprovedItems.ContainsKey(_comboService.CurrentComboGroup.Id))
            {
                _orderItem = _comboService.ApprovedItems[_comboService.CurrentComboGroup.Id];

                RaisePropertyChanged(() => Comment);
            }

            // Editing is enabled for a new dish or for an item whose status is still Added.
            IsUiEnabled = _orderItem == null || _orderItem.Status == OrderItemStatusInternal.Added;

            PrimarySelectedProduct = _orderItem?.PrimaryProduct;

            var products = new MvxObservableCollection<ComboProductItemViewModel>();

            // Marks the product of the approved item, if any, as selected in the list.
            products.AddRange(_comboService?.CurrentComboGroup?.Products.Select(product =>
                new ComboProductItemViewModel(product)
                {
                    IsSelected = product.Id == _orderItem?.PrimaryProduct?.Id
                }));

            Products = new MvxObservableCollection<ComboProductItemViewModel>(products);

            DoOpenSelection();

            // Raised again after the product setter has run, so the bound view reads the comment
            // of the item now in use.
            RaisePropertyChanged(() => Comment);
        }
    }
}
