/*
 * Drives the combo screen. The constructor builds one numbered group view model per group of the
 * specification held by the shared ComboService, and Prepare receives the order line being edited;
 * commands let the user open a group, cancel or close. A combo can be collected once ApprovedItems
 * holds at least as many entries as the specification has groups. Closing a complete combo copies
 * each approved order item into a ProductInOrder keyed by group Id and stores that map as the
 * order line's skeleton, while closing an incomplete one deletes the line.
 */
using MinoNia.App.Core.Domain.NavigationParams;
using MinoNia.App.Core.Domain.Order;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using Microsoft.AppCenter.Crashes;
using MvvmCross;
using MvvmCross.Commands;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MinoNia.App.Core.ViewModels.Combo
{
    public class ComboViewModel : BaseViewModel<ComboNavigationParams, bool>
    {
        private readonly ComboService _comboService;
        private readonly RepositoryService _repositoryService;

        private List<ComboGroupViewModel> _comboItems;
        private bool _editable;
        private string _name;

        public ComboViewModel()
        {
            try
            {
                _repositoryService = Mvx.IoCProvider.Resolve<RepositoryService>();
                _comboService = Mvx.IoCProvider.Resolve<ComboService>();

                // When the service has no specification nothing is built and ComboItems stays
                // null; ViewAppearing later replaces it with an empty list.
                if (_comboService?.CurrentComboSpecification != null)
                {
                    // Number is the group's 1-based position: for three groups, the second has
                    // IndexOf 1, plus 1, giving 2. The sequence is lazy and runs when the list
                    // below is built.
                    IEnumerable<ComboGroupViewModel> comboItems = _comboService.CurrentComboSpecification.Groups
                        .Select(comboGroup => new ComboGroupViewModel(comboGroup)
                        {
                            Id = comboGroup.Id,
                            Number = _comboService.CurrentComboSpecification.Groups.ToList().IndexOf(comboGroup) + 1
                        });

                    ComboItems = new List<ComboGroupViewModel>(comboItems);
                    // The same list instance is handed to the service, so other screens work on
                    // these group view models.
                    _comboService.CurrentComboItems = ComboItems;

                    Name = _comboService.Name;
                    RaisePropertyChanged(() => Name);

                    ComboSpecification = _comboService.CurrentComboSpecification;
                    // The name is read once and then emptied in the service.
                    _comboService.Name = string.Empty;

                    CurrentOrderGuestViewModel = _comboService.CurrentOrderGuestViewModel;

                    // Editable starts true. When approved items already exist, it stays true only
                    // if at least one has status Added; for example, two approved items that both
                    // have other statuses give false.
                    Editable = true;

                    // A null map, as left by ComboService.Clear, is replaced with an empty one so
                    // later lookups and Clear calls do not fail.
                    if (_comboService.ApprovedItems == null)
                    {
                        _comboService.ApprovedItems = new Dictionary<Guid, OrderItem>();
                    }
                    else if (_comboService.ApprovedItems.Count > 0)
                    {
                        Editable = _comboService.ApprovedItems.Any(pair => pair.Value.Status == OrderItemStatusInternal.Added);
                    }
                }

                // Runs even when no combo is loaded. Any exception here or above is tracked and
                // logged, which leaves the view model partly set up.
                CurrencySymbol = _repositoryService.CurrentUser.Configuration.CurrencySymbol;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Log.Error(e, "[Combo:Ctor]");
            }
        }

        public bool Editable
        {
            get => _editable;
            set => SetProperty(ref _editable, value);
        }

        public string CurrencySymbol { get; set; }

        public ComboSpecification ComboSpecification { get; set; }

        public List<ComboGroupViewModel> ComboItems
        {
            get => _comboItems;
            set => SetProperty(ref _comboItems, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public Action ChangeCollectStatusAction { get; set; }

        /// <summary>
        /// Formats the specification's price modification and appends the currency symbol; throws
        /// if ComboSpecification is null.
        /// </summary>
        public string Summ => OrderDishItemVm.ConvertDecimalToMoneyString(ComboSpecification.PriceModification) + " " + CurrencySymbol;

        /// <summary>
        /// A lifted comparison, so a null on either side gives false. For a specification with 3
        /// groups, 2 approved items give false and 3 give true.
        /// </summary>
        public bool CanCollect =>
            _comboService?.CurrentComboSpecification?.Groups?.Length <= _comboService?.ApprovedItems?.Count;

        /// <summary>
        /// Each read of these command properties creates a new command instance.
        /// </summary>
        public MvxCommand<ComboGroupViewModel> SelectComboItemCommand =>
            new MvxCommand<ComboGroupViewModel>(DoSelectComboItem);

        public MvxCommand CloseCommand => new MvxCommand(CloseVm);

        public MvxCommand CancelCommand => new MvxCommand(DoCancel);

        public OrderGuestItemVm CurrentOrderGuestViewModel { get; set; }

        public Guid Id { get; set; }

        private OrderDishItemVm OrderItemViewModel { get; set; }

        /// <summary>
        /// Empties the approved items, deletes the guest's combo line whose source action and item
        /// Id match the current combo, then closes. With the map emptied, CanCollect is false
        /// unless the specification has no groups. Unlike CloseVm, this does not call
        /// ComboService.Clear.
        /// </summary>
        private async void DoCancel()
        {
            _comboService.ApprovedItems.Clear();
            CurrentOrderGuestViewModel.Items.FirstOrDefault(model => model.IsCombo && model.ComboInOrder.SourceActionId == _comboService.CurrentComboSpecification.SourceActionId && model.ComboInOrder.ItemId == _comboService.CurrentItemId)?.Delete();
            await NavigationService.Close(this, CanCollect);
        }

        private async void CloseVm()
        {
            // An incomplete combo removes its order line and closes; nothing is copied.
            if (!CanCollect)
            {
                // The order line comes from Prepare and may be null, in which case nothing is
                // deleted.
                OrderItemViewModel?.Delete();
                await NavigationService.Close(this, CanCollect);
                // The service is cleared only after the close has been awaited.
                _comboService.Clear();
                return;
            }
            // Maps each group Id to a copy of its approved item. The modifier lists are new lists
            // that share their elements, Modifiers starts empty, and only the first assigned size
            // is kept.
            var skeletons = new Dictionary<Guid, ProductInOrder>();
            foreach (KeyValuePair<Guid, OrderItem> pair in _comboService.ApprovedItems)
            {
                var productInOrder = new ProductInOrder
                {
                    PrimaryProduct = pair.Value.PrimaryProduct,
                    Amount = pair.Value.Amount,
                    Deleted = pair.Value.Deleted,
                    Id = pair.Value.Id,
                    Status = pair.Value.Status,
                    Course = pair.Value.Course,
                    Comment = new ProductInOrderComment { Comment = pair.Value.Comment },
                    Modifiers = new List<ModifierFixed>(),
                    AssignedSize = pair.Value.AssignedProductSizes.FirstOrDefault(),
                    CookingFinishTime = pair.Value.CookingFinishTime,
                    CookingStartTime = pair.Value.CookingStartTime,
                    PrintTime = pair.Value.PrintTime,
                    ServeTime = pair.Value.ServeTime,
                    PrimaryAssignedModifiers = new List<ModifierInOrder>(pair.Value.PrimaryAssignedModifiers),
                };
                // Common modifiers are copied only when present; otherwise the property keeps its
                // default.
                if (pair.Value.CommonAssignedModifiers != null)
                {
                    productInOrder.CommonAssignedModifiers = new List<ModifierInOrder>(pair.Value.CommonAssignedModifiers);
                }
                
                // The secondary product is rebuilt field by field, and fields not listed keep
                // their defaults in the copy.
                if (pair.Value?.SecondaryProduct != null)
                {
                    productInOrder.SecondaryProduct = new Product
                    {
                        Id = pair.Value.SecondaryProduct.Id,
                        Price = pair.Value.SecondaryProduct.Price,
                        Name = pair.Value?.SecondaryProduct.Name,
                        Number = pair.Value?.SecondaryProduct.Number,
                        AllowProductsCombining = pair.Value.SecondaryProduct.AllowProductsCombining,
                        Description = pair.Value?.SecondaryProduct.Description,
                        FullName = pair.Value?.SecondaryProduct.FullName,
                        IncludedInMenuSections = pair.Value?.SecondaryProduct.IncludedInMenuSections,
                        IsActive = pair.Value.SecondaryProduct.IsActive,
                        MenuIndex = pair.Value.SecondaryProduct.MenuIndex,
                        RemainingAmount = pair.Value.SecondaryProduct.RemainingAmount,
                        VisibleInMenu = pair.Value.SecondaryProduct.VisibleInMenu
                    };
                }

                // Keys come from a dictionary, so Add never meets a duplicate here.
                skeletons.Add(pair.Key, productInOrder);
            }

            // Without an order line from Prepare, the skeletons are built but not stored.
            if (OrderItemViewModel != null)
            {
                OrderItemViewModel.ComboInOrder.Skeleton = skeletons;
            }

            await NavigationService.Close(this, CanCollect);

            _comboService.Clear();
        }

        /// <summary>
        /// Records the picked group as the service's current group. If the group has a product that
        /// allows combining, CompaunderService receives that group's order item: the approved one
        /// stored under the group Id, or else a new one with the first size listed for the
        /// product's number, or with no size. Otherwise the screen navigates to
        /// ComboOrderItemViewModel.
        /// </summary>
        private async void DoSelectComboItem(ComboGroupViewModel vm)
        {
            Product compaundProduct = vm.Products.FirstOrDefault(product => product.AllowProductsCombining);

            Mvx.IoCProvider.Resolve<ComboService>().CurrentComboGroup = vm;

            if (compaundProduct != null)
            {
                // When no entry matches the product number, the default pair yields a null list,
                // which the next line handles.
                List<ProductSize> productSizes = _comboService.CurrentComboGroup.Sizes.FirstOrDefault(pair => pair.Key == compaundProduct.Number).Value;
                OrderItem orderItem = _comboService.ApprovedItems.ContainsKey(_comboService.CurrentComboGroup.Id) ? _comboService.ApprovedItems[_comboService.CurrentComboGroup.Id] : new OrderItem(compaundProduct, productSizes != null ? productSizes.FirstOrDefault() : null);
                Mvx.IoCProvider.Resolve<CompaunderService>().CurrentOrderItem = orderItem;
            }
            else
            {
                await NavigationService.Navigate<ComboOrderItemViewModel>();
            }
        }

        /// <summary>
        ///     * ViewModel lifecycle method.<br />
        ///     * Method invoked when the View is shown to the user.<br />
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Swapping in an empty list and then the original makes SetProperty raise two
            // notifications, so bound views rebind even though the list instance is unchanged.
            var tmp = ComboItems ?? new List<ComboGroupViewModel>();
            ComboItems = new List<ComboGroupViewModel>();
            ComboItems = tmp;
            // Must be assigned before the view appears, because it is invoked without a null
            // check.
            ChangeCollectStatusAction.Invoke();
        }

        /// <summary>
        /// Method is called after creating view and passes view creation parameter as argument.<br/>
        /// Method is called after NavigationController is created but before view creation.<br/>
        /// ParentViewModel may be null.
        /// </summary>
        /// <param name="parameter">Navigation parameter.</param>
        public override void Prepare(ComboNavigationParams parameter)
        {
            // CloseVm later stores the skeleton on this order line or deletes it.
            OrderItemViewModel = parameter.OrderItemVm;
        }
    }
}
