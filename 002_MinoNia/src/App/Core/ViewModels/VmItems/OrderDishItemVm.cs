/*
 * Wraps one order line for an order page, either a single OrderItem or a ComboInOrder, and exposes
 * display text, amount, status, course and print data for binding. Each public constructor sets
 * only one of the two models, and almost every property branches on IsCombo to read from or write
 * to that model; for a combo, writes reach every item in its Skeleton and reads mostly take the
 * first item. Click handlers first ask the host-supplied CanSelectAction delegate, then act on the
 * current Status. They open dialogs, change status locally, and post cook, serve or unserve
 * requests through the JSON plugin context using the current waiter's Pin. Amount changes keep
 * combo items and their modifiers in step, and the static helpers format money, elapsed minutes
 * and truncated modifier lines.
 */
using MinoNia.App.Core.Domain.Order;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Domain.Messages;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.Shared.Enums;
using MinoNia.Shared.Dto;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Microsoft.AppCenter.Crashes;
using Serilog;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class OrderDishItemVm : BaseViewModel<OrderPage>
    {
        public string CurrencySymbol { get; set; }
        private readonly RepositoryService _repository;
        /// <summary>
        /// Built per instance and used for every cook, serve and unserve post this view model
        /// sends.
        /// </summary>
        private readonly IPluginHttpContext _pluginContext = new PluginHttpContext()
            .Strategy<JsonStrategy>();
        private readonly IDeviceService _device;
        private readonly MvxCommand<OrderDishItemVm> _removeComboCommand;
        private readonly MvxCommand _updateCommand;
        /// <summary>
        /// Maximum length of one modifier line in ModifierText. It is read from the device service
        /// on each access, so it follows the device setting.
        /// </summary>
        private int MaxLenght => _device.OrderItemModifiersCharCount;

        private string _name;
        /// <summary>
        /// Each public constructor sets only one of ComboInOrder and OrderItem. IsCombo and most
        /// properties below branch on which one is set.
        /// </summary>
        public ComboInOrder ComboInOrder;
        public OrderItem OrderItem;
        public OrderPage HostOrderPage;

        /// <summary>
        /// Wraps a single order item. It chains to the private constructor first, so _repository is
        /// resolved before CurrencySymbol is read.
        /// </summary>
        public OrderDishItemVm(OrderPage context,
            OrderItem orderItem,
            Func<OrderDishItemVm, bool> canSelectAction) : this()
        {
            HostOrderPage = context;
            CanSelectAction = canSelectAction;
            OrderItem = orderItem;
            CurrencySymbol = _repository.CurrentUser.Configuration.CurrencySymbol;
            Name = OrderItem.NameWithSize;
        }

        /// <summary>
        /// Wraps a combo; remove and update commands are kept for Delete and UpdateGuests.
        /// </summary>
        public OrderDishItemVm(OrderPage context,
            ComboInOrder comboInOrder,
            MvxCommand<OrderDishItemVm> removeComboCommand,
            MvxCommand updateCommand,
            Func<OrderDishItemVm, bool> canSelectAction) : this()
        {
            HostOrderPage = context;
            CanSelectAction = canSelectAction;
            // Every skeleton item starts unprinted when the combo is wrapped. comboInOrder must be
            // non-null here, because Skeleton is read before the null check below.
            foreach (var pair in comboInOrder.Skeleton)
            {
                pair.Value.Printed = false;
            }

            ComboInOrder = comboInOrder;
            _removeComboCommand = removeComboCommand;
            _updateCommand = updateCommand;
            CurrencySymbol = _repository.CurrentUser.Configuration.CurrencySymbol;
            if (ComboInOrder != null)
            {
                Name = ComboInOrder.Name;
            }
        }

        /// <summary>
        /// Resolves the repository and device services from the MvvmCross IoC container; both
        /// public constructors rely on these.
        /// </summary>
        private OrderDishItemVm()
        {
            _repository = Mvx.IoCProvider.Resolve<RepositoryService>();
            _device = Mvx.IoCProvider.Resolve<IDeviceService>();
        }
        /// <summary>
        /// Builds the multi-line modifier block shown under a dish; combos get an empty string.
        /// Lines come in order: comment, common modifiers, primary modifiers, then
        /// secondary-product modifiers. Example: comment "no onion", a default "Sauce" that is not
        /// assigned, and an assigned "Cheese" with Amount 2 give "no onion\nx0 Sauce\nx2 Cheese".
        /// </summary>
        public string ModifierText
        {
            get
            {
                var modifiers = "";

                if (IsCombo) return modifiers;

                // A comment skips the emptiness check below, so the lists are walked even when the
                // comment is the only content.
                if (!string.IsNullOrWhiteSpace(OrderItem.Comment))
                {
                    modifiers = OrderItem.Comment + "\n";
                }
                else if (OrderItem.PrimaryAssignedModifiers.Count == 0 && OrderItem.CommonAssignedModifiers?.Count == 0 && OrderItem.SecondaryAssignedModifiers?.Count == 0)
                {
                    return "";
                }

                //Первичные
                if (OrderItem.CommonAssignedModifiers != null)
                {
                    // For a product that allows combining, each default modifier (DefaultAmount >
                    // 0) missing from the assigned list is shown as "x0 Name", meaning it was
                    // taken out.
                    if (OrderItem.PrimaryProduct.AllowProductsCombining)
                    {
                        var groups = Mvx.IoCProvider.Resolve<RepositoryService>().GetGroupModifiersForProduct(OrderItem.PrimaryProduct).Where(group => group.Items.Any(mod => mod.DefaultAmount > 0)).ToList();
                        foreach (var group in groups)
                        {
                            foreach (var item in group.Items.Where(mod => mod.DefaultAmount > 0))
                            {
                                var isExist = OrderItem.CommonAssignedModifiers.Any(order => order.Product.Id == item.Product.Id);
                                if (isExist) continue;
                                var modifierText = $"x0 {item.Product.Name}";
                                modifiers += $"{TruncateItemName(modifierText, MaxLenght)}" + "\n";
                            }
                        }
                    }

                    foreach (var mod in OrderItem.CommonAssignedModifiers)
                    {
                        // A modifier still at its default amount is hidden only when both the
                        // product allows combining and the modifier asks to be hidden.
                        if (OrderItem.PrimaryProduct.AllowProductsCombining &&
                            mod.HideIfDefaultAmount && mod.DefaultAmount == mod.Amount)
                        {
                            continue;
                        }

                        // "+" marks an amount independent of the parent dish amount, and "x" marks
                        // a per-dish multiplier, so Amount 2 gives "+2 Name" or "x2 Name".
                        var multi = mod.AmountIndependentOfParentAmount ? "+" : "x";
                        var modifierText = $"{multi}{mod.Amount} {mod.Product.Name}";
                        modifiers += $"{TruncateItemName(modifierText, MaxLenght)}" + "\n";
                    }
                }

                //Вторичные
                if (OrderItem.PrimaryProduct.AllowProductsCombining)
                {
                    // Same "x0" pass for the primary product; this query passes true as the second
                    // argument, unlike the common section. PrimaryAssignedModifiers is read
                    // without a null check and must be non-null for single items.
                    var groups = Mvx.IoCProvider.Resolve<RepositoryService>().GetGroupModifiersForProduct(OrderItem.PrimaryProduct, true).Where(group => group.Items.Any(mod => mod.DefaultAmount > 0)).ToList();
                    foreach (var group in groups)
                    {
                        foreach (var item in group.Items.Where(mod => mod.DefaultAmount > 0))
                        {
                            var isExist = OrderItem.PrimaryAssignedModifiers.Any(order => order.Product.Id == item.Product.Id);
                            if (isExist) continue;
                            var modifierText = $"x0 {item.Product.Name}";
                            modifiers += $"{TruncateItemName(modifierText, MaxLenght)}" + "\n";
                        }
                    }
                }

                foreach (var mod in OrderItem.PrimaryAssignedModifiers)
                {
                    if (OrderItem.PrimaryProduct.AllowProductsCombining &&
                        mod.HideIfDefaultAmount && mod.DefaultAmount == mod.Amount)
                    {
                        continue;
                    }

                    var multi = mod.AmountIndependentOfParentAmount ? "+" : "x";
                    var modifierText = $"{multi}{mod.Amount} {mod.Product.Name}";
                    modifiers += $"{TruncateItemName(modifierText, MaxLenght)}" + "\n";
                }

                //Модификаторы доп. продукта
                if (OrderItem.SecondaryAssignedModifiers != null && OrderItem.SecondaryProduct != null)
                {
                    if (OrderItem.SecondaryProduct.AllowProductsCombining)
                    {
                        var groups = Mvx.IoCProvider.Resolve<RepositoryService>().GetGroupModifiersForProduct(OrderItem.SecondaryProduct, true).Where(group => group.Items.Any(mod => mod.DefaultAmount > 0)).ToList();
                        foreach (var group in groups)
                        {
                            foreach (var item in group.Items.Where(mod => mod.DefaultAmount > 0))
                            {
                                var isExist = OrderItem.SecondaryAssignedModifiers.Any(order => order.Product.Id == item.Product.Id);
                                if (isExist) continue;
                                var modifierText = $"x0 {item.Product.Name}";
                                modifiers += $"{TruncateItemName(modifierText, MaxLenght)}" + "\n";
                            }
                        }
                    }

                    foreach (var mod in OrderItem.SecondaryAssignedModifiers)
                    {
                        if (OrderItem.SecondaryProduct.AllowProductsCombining &&
                            mod.HideIfDefaultAmount && mod.DefaultAmount == mod.Amount)
                        {
                            continue;
                        }

                        var multi = mod.AmountIndependentOfParentAmount ? "+" : "x";
                        var modifierText = $"{multi}{mod.Amount} {mod.Product.Name}";
                        modifiers += $"{TruncateItemName(modifierText, MaxLenght)}" + "\n";
                    }
                }

                // Each line ends in "\n", so trimming removes the trailing break and any break
                // after the comment when nothing follows it.
                modifiers = modifiers.Trim('\n');

                return modifiers;
            }
        }

        /// <summary>
        /// True only when a combo is held and no single item is, which matches the second
        /// constructor.
        /// </summary>
        public bool IsCombo => ComboInOrder != null && OrderItem == null;

        /// <summary>
        /// A new command object is created on each read of this property and the two below;
        /// ActionClickCommand is created once and cached.
        /// </summary>
        public MvxCommand<string> SelectCourseCommand =>
            new MvxCommand<string>(SelectCourse);

        public MvxCommand DecreaseAmountCommand => new MvxCommand(DoDecreaseComboAmount);

        public MvxCommand IncreaseAmountCommand => new MvxCommand(DoIncreaseComboAmount);

        public MvxCommand AmountClickCommand => new MvxCommand(DoAmountClick);

        private IMvxAsyncCommand _actionClickCommand;
        public IMvxAsyncCommand ActionClickCommand
        {
            get { return _actionClickCommand ?? (_actionClickCommand = new MvxAsyncCommand(DoActionClick)); }
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public decimal Price
        {
            get
            {
                // A combo's own Price wins; otherwise the item's price is used.
                return ComboInOrder?.Price ?? OrderItem.Price;
            }
            set
            {
                // Setting this only raises change notifications; the value is ignored. A combo
                // has no OrderItem to notify.
                if (!IsCombo) OrderItem.RaisePropertyChanged(() => OrderItem.Price);
                RaisePropertyChanged(() => Price);
            }
        }

        /// <summary>
        /// Text in the dish's right-hand slot, which depends on status. Added shows the course name
        /// or Amount × Price, printed or cooking items show minutes since CookingStartTime, and
        /// Served shows the total again. Example: Added, Default course, Amount 2, Price 150 gives
        /// "300 " plus the currency symbol.
        /// </summary>
        public string FunctionText
        {
            get
            {
                if (!IsCombo)
                {
                    // Fallback for statuses not matched below: ResultSum when present, otherwise
                    // Price.
                    string status = OrderItem?.ResultSum == null ? $"{Price}" : $"{OrderItem?.ResultSum.Value}";

                    if (Status == OrderItemStatusInternal.Added)
                    {
                        status = Course != OrderItemCourseInternal.Default ? Course.ToHumanText() : $"{ConvertDecimalToMoneyString(Amount * Price)} {CurrencySymbol}";
                    }
                    else if (Status == OrderItemStatusInternal.PrintedNotCooking)
                    {
                        // Elapsed-minute branches cast the nullable CookingStartTime, so it must
                        // be set for these statuses or the cast throws.
                        status = Course == OrderItemCourseInternal.Default ? GetTimespanAsMinutesString((TimeSpan)(DateTime.Now - CookingStartTime)) : Course.ToHumanText();
                    }
                    else if (Status == OrderItemStatusInternal.CookingStarted)
                    {
                        status = GetTimespanAsMinutesString((TimeSpan)(DateTime.Now - CookingStartTime));
                    }
                    else if (Status == OrderItemStatusInternal.CookingCompleted)
                    {
                        status = GetTimespanAsMinutesString((TimeSpan)(DateTime.Now - CookingStartTime));
                    }
                    else if (Status == OrderItemStatusInternal.Served)
                    {
                        status = $"{ConvertDecimalToMoneyString(Amount * Price)} {CurrencySymbol}";
                    }
                    return status.Trim();
                }
                else
                {
                    // Combos always show their price, whatever the status or amount.
                    return $"{ConvertDecimalToMoneyString(ComboInOrder.Price)} {CurrencySymbol}";
                }
            }
        }

        public decimal Amount
        {
            get
            {
                return ComboInOrder?.Amount ?? OrderItem.Amount;
            }
            // A combo amount is changed one step at a time through the increase and decrease
            // handlers, so skeleton items and modifiers follow. The value is truncated to int.
            // Example: from 2, setting 4.7 runs two increases. Setting 0 runs two decreases, but
            // the second does nothing because the combo floor is 1, so the amount stays 1.
            set
            {
                if (ComboInOrder != null)
                {
                    for (var amount = ComboInOrder.Amount; amount < (int)value; amount++) DoIncreaseComboAmount();
                    for (var amount = ComboInOrder.Amount; amount > (int)value; amount--) DoDecreaseComboAmount();
                }
                else OrderItem.Amount = value;

                RaisePropertyChanged(() => Amount);
                RaisePropertyChanged(() => FunctionText);
            }
        }

        public OrderItemStatusInternal Status
        {
            // A combo reads as Added while any skeleton item is still Added, and also when the
            // skeleton is empty. Otherwise it takes the first item's status.
            get
            {
                if (ComboInOrder != null)
                {
                    if (!ComboInOrder.Skeleton.Any(pair => pair.Value.Status == OrderItemStatusInternal.Added))
                    {
                        var firstOrDefault = ComboInOrder.Skeleton.FirstOrDefault();
                        // On an empty Skeleton, FirstOrDefault returns a default pair whose Value
                        // is null, which this check catches.
                        if (firstOrDefault.Value != null) return firstOrDefault.Value.Status;
                    }
                    return OrderItemStatusInternal.Added;
                }
                else
                {
                    return OrderItem.Status;
                }
            }
            set
            {
                // For a combo, every skeleton item gets the same status.
                if (ComboInOrder != null)
                {
                    foreach (var pair in ComboInOrder.Skeleton)
                    {
                        pair.Value.Status = value;
                    }
                }
                else
                {
                    OrderItem.Status = value;
                }
                RaisePropertyChanged(() => Status);
            }
        }

        public bool IsAmountActive
        {
            get
            {
                return ComboInOrder?.IsAmountActive ?? OrderItem.IsAmountActive;
            }
            set
            {
                if (ComboInOrder != null) ComboInOrder.IsAmountActive = value;
                else OrderItem.IsAmountActive = value;
                RaisePropertyChanged(() => IsAmountActive);
            }
        }

        public Guid Id => ComboInOrder?.Id ?? OrderItem.Id;
        public OrderItemCourseInternal Course
        {
            // A combo reports its first skeleton item's course, or Default when the skeleton is
            // null or empty.
            get
            {
                if (ComboInOrder != null)
                {
                    var o = ComboInOrder.Skeleton?.FirstOrDefault();

                    if (o?.Value != null) return ComboInOrder.Skeleton.FirstOrDefault().Value.Course;
                    return OrderItemCourseInternal.Default;
                }
                return OrderItem.Course;
            }
            // Writes to the single item or to every skeleton item. Price and FunctionText are
            // re-raised because FunctionText shows the course name for some statuses.
            set
            {
                if (OrderItem != null) OrderItem.Course = value;
                else
                {
                    foreach (var pair in ComboInOrder.Skeleton)
                    {
                        pair.Value.Course = value;
                    }
                }
                RaisePropertyChanged(() => Course);
                RaisePropertyChanged(() => Price);
                RaisePropertyChanged(() => FunctionText);
            }
        }

        public DateTime? CookingStartTime
        {
            get
            {
                // Combos report the current time rather than a stored start time.
                if (ComboInOrder != null) return DateTime.Now;
                return OrderItem.CookingStartTime;
            }
            set
            {
                // The setter writes to every skeleton item, or to the single item, and raises no
                // change notification.
                if (IsCombo && ComboInOrder.Skeleton != null)
                {
                    foreach (var pair in ComboInOrder.Skeleton.Values)
                    {
                        pair.CookingStartTime = value;
                    }
                }
                else OrderItem.CookingStartTime = value;

            }
        }

        public bool Printed
        {
            get
            {
                // A combo reports the first skeleton item's flag, or false when the skeleton is
                // empty.
                if (!IsCombo) return OrderItem.Printed;
                var o = ComboInOrder.Skeleton.FirstOrDefault();
                if (o.Value != null) return ComboInOrder.Skeleton.FirstOrDefault().Value.Printed;
                return false;
            }
            set
            {
                if (!IsCombo)
                    OrderItem.Printed = value;
                else
                {
                    foreach (var pair in ComboInOrder.Skeleton)
                    {
                        pair.Value.Printed = true;
                    }
                }
            }
        }
        public string Comment
        {
            get
            {
                // Combos have no comment: reads give "" and writes are dropped, but notifications
                // still fire. ModifierText is re-raised because the comment is its first line.
                return !IsCombo ? OrderItem.Comment : "";
            }
            set
            {
                if (!IsCombo) OrderItem.Comment = value;
                RaisePropertyChanged(() => Comment);
                RaisePropertyChanged(() => ModifierText);
            }
        }
        public bool Deleted
        {
            get
            {
                // Combos never read as deleted, and the setter changes only single items.
                return !IsCombo && OrderItem.Deleted;
            }
            set
            {
                if (!IsCombo) OrderItem.Deleted = value;
                RaisePropertyChanged(() => Deleted);
            }
        }

        /// <summary>
        /// For a combo this takes the first skeleton item's PrintTime. The skeleton must be
        /// non-empty, because an empty one yields a null Value.
        /// </summary>
        public DateTime? PrintTime => IsCombo ? ComboInOrder.Skeleton.FirstOrDefault().Value.PrintTime : OrderItem.PrintTime;

        public long UniqueId { get; set; }

        /// <summary>
        /// Supplied by the host page and consulted first by both click handlers; a true result
        /// consumes the click and nothing else happens.
        /// </summary>
        private Func<OrderDishItemVm, bool> CanSelectAction { get; }
        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public float Height { get; set; }
        /// <summary>
        /// Main tap handler, which does nothing once the order has a BillTime. Added opens the
        /// NotPrinted dialog for this line. PrintedNotCooking asks whether to start the whole
        /// course or just this dish. Cooking statuses mark the line served, and Served marks it
        /// back as CookingCompleted.
        /// </summary>
        private async Task DoActionClick()
        {
            if (HostOrderPage.CurrentOrder?.BillTime != null) return;
            if (CanSelectAction.Invoke(this)) return;
            if (Status == OrderItemStatusInternal.Added)
            {
                await NavigationService.Navigate<NotPrinted, OrderDishItemVm>(this);
                return;

            }
            else if (Status == OrderItemStatusInternal.PrintedNotCooking)
            {
                // The dialog returns null on cancel, true to start the whole course, and false to
                // start only this dish.
                var resp = await NavigationService.Navigate<PrintedAndNotServed, bool?>();
                if (!resp.HasValue) return;

                if (resp.Value)
                {
                    //Готовим все одновременно:

                    var currentCourse = Course;
                    // Every guest item in this course that is still PrintedNotCooking is started
                    // locally with the current time. A single cookcourse request then carries the
                    // order id and the course.
                    foreach (var orderItem in HostOrderPage.Guests.SelectMany(g => g.Items))
                    {
                        if (orderItem.Course == currentCourse && orderItem.Status == OrderItemStatusInternal.PrintedNotCooking)
                        {
                            orderItem.CookingStartTime = DateTime.Now;
                            orderItem.Status = OrderItemStatusInternal.CookingStarted;
                        }
                    }
                    _pluginContext.Post<EditingSessionResult>($"op/cookcourse/{_repository.CurrentUser.Waiter.Pin}", new CookCourseDto
                    {
                        OrderId = HostOrderPage.CurrentOrder.Id,
                        Course = currentCourse,
                    });
                }
                else //Готовим только первое блюдо
                {
                    var orderItem = this;
                    foreach (var hostOrder in HostOrderPage.Guests.SelectMany(g => g.Items))
                    {
                        // Guest items are matched on both Id and Name. Each match is started
                        // locally and gets its own cookproduct post keyed by that item's Id.
                        if (hostOrder.Id == orderItem.Id && hostOrder.Name == orderItem.Name)
                        {
                            hostOrder.CookingStartTime = DateTime.Now;
                            hostOrder.Status = OrderItemStatusInternal.CookingStarted;

                            _pluginContext.Post<EditingSessionResult>(
                                $"op/cookproduct/{_repository.CurrentUser.Waiter.Pin}",
                                new CookProductDto
                                {
                                    OrderId = HostOrderPage.CurrentOrder.Id,
                                    ProductId = hostOrder.Id
                                });
                        }
                    }
                }
            }
            else if (Status == OrderItemStatusInternal.CookingStarted)
            {
                DoServe(HostOrderPage.CurrentOrder.Id);
            }
            else if (Status == OrderItemStatusInternal.CookingCompleted)
            {
                DoServe(HostOrderPage.CurrentOrder.Id);
            }
            else if (Status == OrderItemStatusInternal.Served)
            {
                DoUnserve();
            }
        }

        /// <summary>
        /// Moves the line back from Served to CookingCompleted, posts unserve or unserveCombo, and
        /// clears ServeTime. For a combo, the post lists every skeleton item id plus the combo
        /// name.
        /// </summary>
        private void DoUnserve()
        {
            try
            {
                // The status changes before the post. If the post or a later step throws, the
                // exception is reported to App Center and Serilog, and the new status stays.
                Status = OrderItemStatusInternal.CookingCompleted;

                if (IsCombo)
                {
                    _pluginContext.Post<EditingSessionResult>($"op/unserveCombo/{_repository.CurrentUser.Waiter.Pin}", new ServeComboItemDto()
                    {
                        OrderId = HostOrderPage.CurrentOrder.Id,
                        OrderItemsIds = ComboInOrder.Skeleton.Select(pair => pair.Value.Id).ToList(),
                        ComboName = ComboInOrder.Name
                    });
                    foreach (var pair in ComboInOrder.Skeleton)
                    {
                        pair.Value.ServeTime = null;
                    }
                }
                else
                {
                    _pluginContext.Post<EditingSessionResult>($"op/unserve/{_repository.CurrentUser.Waiter.Pin}", new ServeProductDto()
                    {
                        OrderId = HostOrderPage.CurrentOrder.Id,
                        OrderItemId = Id
                    });
                    OrderItem.ServeTime = null;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Log.Error(e, "[OrderItem:Unserve]");
            }
        }

        /// <summary>
        /// Marks the line Served and posts serve or serveCombo; errors are reported as in
        /// DoUnserve. Only the combo branch stamps ServeTime, setting it to now on every skeleton
        /// item.
        /// </summary>
        private void DoServe(Guid orderid)
        {
            try
            {
                Status = OrderItemStatusInternal.Served;

                if (IsCombo)
                {
                    _pluginContext.Post<EditingSessionResult>($"op/serveCombo/{_repository.CurrentUser.Waiter.Pin}", new ServeComboItemDto()
                    {
                        OrderId = orderid,
                        OrderItemsIds = ComboInOrder.Skeleton.Select(pair => pair.Value.Id).ToList(),
                        ComboName = ComboInOrder.Name
                    });
                    foreach (var pair in ComboInOrder.Skeleton)
                    {
                        pair.Value.ServeTime = DateTime.Now;
                    }
                }
                else
                {
                    _pluginContext.Post<EditingSessionResult>($"op/serve/{_repository.CurrentUser.Waiter.Pin}", new ServeProductDto()
                    {
                        OrderId = HostOrderPage.CurrentOrder.Id,
                        OrderItemId = OrderItem.Id
                    });
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Log.Error(e, "[OrderItem:Serve]");
            }
        }

        /// <summary>
        /// Amount tap. An Added line that is not yet active becomes active and announces itself
        /// through the messenger. A line at PrintedNotCooking or later sends the same message with
        /// ShowRepeatDialog set. An Added line that is already active does nothing.
        /// </summary>
        private void DoAmountClick()
        {
            try
            {

                if (CanSelectAction.Invoke(this)) return;

                if (Status == OrderItemStatusInternal.Added && IsAmountActive == false)
                {
                    IsAmountActive = true;
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ItemAmountClickMessage(this));
                }
                // Uses the numeric order of the status enum, so every stage from PrintedNotCooking
                // upward takes this branch.
                if (Status >= OrderItemStatusInternal.PrintedNotCooking)
                {
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ItemAmountClickMessage(this)
                    {
                        ShowRepeatDialog = true
                    });
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Log.Error(e, "[OrderItem:AmountClick]");
            }
        }

        /// <summary>
        /// Single items run their own UpdateGuestsCommand; combos run the update command given to
        /// the constructor. A null command is skipped.
        /// </summary>
        public void UpdateGuests()
        {
            if (OrderItem != null) OrderItem.UpdateGuestsCommand?.Execute();
            else _updateCommand?.Execute();
        }

        /// <summary>
        /// Combos cannot go below 1. Each step lowers the combo, every skeleton item and each of
        /// its modifiers by one, so they stay in step. Example: combo 2 with an item at 2 and a
        /// modifier at 2 makes all three 1. Single items delegate to their own command.
        /// </summary>
        private void DoDecreaseComboAmount()
        {
            if (IsCombo)
            {
                if (ComboInOrder.Amount > 1)
                {
                    ComboInOrder.Amount--;
                    foreach (var orderItem in ComboInOrder.Skeleton)
                    {
                        orderItem.Value.Amount--;

                        foreach (var modifier in orderItem.Value.PrimaryAssignedModifiers)
                        {
                            modifier.Amount--;
                        }
                        // Secondary and common modifier lists may be null and are treated as
                        // empty; the primary list must exist.
                        foreach (var modifier in orderItem.Value.SecondaryAssignedModifiers ?? Enumerable.Empty<ModifierInOrder>())
                        {
                            modifier.Amount--;
                        }
                        foreach (var modifier in orderItem.Value.CommonAssignedModifiers ?? Enumerable.Empty<ModifierInOrder>())
                        {
                            modifier.Amount--;
                        }
                    }
                }
            }
            else
            {
                OrderItem.DecreaseAmountCommand.Execute();
            }
            RaisePropertyChanged(() => Amount);
            RaisePropertyChanged(() => FunctionText);
        }

        /// <summary>
        /// Mirrors the decrease handler with no upper bound, raising the combo, items and modifiers
        /// together.
        /// </summary>
        private void DoIncreaseComboAmount()
        {
            if (IsCombo)
            {
                ComboInOrder.Amount++;
                foreach (var orderItem in ComboInOrder.Skeleton)
                {
                    orderItem.Value.Amount++;

                    foreach (var modifier in orderItem.Value.PrimaryAssignedModifiers)
                    {
                        modifier.Amount++;
                    }
                    foreach (var modifier in orderItem.Value.SecondaryAssignedModifiers ?? Enumerable.Empty<ModifierInOrder>())
                    {
                        modifier.Amount++;
                    }
                    foreach (var modifier in orderItem.Value.CommonAssignedModifiers ?? Enumerable.Empty<ModifierInOrder>())
                    {
                        modifier.Amount++;
                    }
                }
            }
            else
            {
                OrderItem.IncreaseAmountCommand.Execute();
            }
            RaisePropertyChanged(() => Amount);
            RaisePropertyChanged(() => FunctionText);
        }

        /// <summary>
        /// Maps the command parameter "vip", "2", "3" or "4" to the matching course, and any other
        /// string, including null, to Default. Each pass also goes through the Course setter, which
        /// rewrites every skeleton item and raises Price and FunctionText. Single items hand the
        /// raw string to their own command.
        /// </summary>
        private void SelectCourse(string course)
        {
            if (ComboInOrder != null)
            {
                foreach (var pair in ComboInOrder.Skeleton)
                {
                    if (course == "vip")
                    {
                        pair.Value.Course = OrderItemCourseInternal.Vip;
                        Course = OrderItemCourseInternal.Vip;
                    }
                    else if (course == "4")
                    {
                        pair.Value.Course = OrderItemCourseInternal.Fourth;
                        Course = OrderItemCourseInternal.Fourth;
                    }
                    else if (course == "2")
                    {
                        pair.Value.Course = OrderItemCourseInternal.Second;
                        Course = OrderItemCourseInternal.Second;
                    }
                    else if (course == "3")
                    {
                        pair.Value.Course = OrderItemCourseInternal.Third;
                        Course = OrderItemCourseInternal.Third;
                    }
                    else
                    {
                        pair.Value.Course = OrderItemCourseInternal.Default;
                        Course = OrderItemCourseInternal.Default;
                    }
                }
            }
            else
            {
                OrderItem.SelectCourseCommand.Execute(course);
            }
            RaisePropertyChanged(() => FunctionText);
        }

        /// <summary>
        /// Combos are removed through the command given to the constructor, passing this view
        /// model; single items delete themselves with this as argument.
        /// </summary>
        public void Delete()
        {
            if (ComboInOrder != null)
            {
                _removeComboCommand.Execute(this);
            }
            else
            {
                OrderItem.Delete(this);
            }
        }
        /// <summary>
        /// The MvvmCross navigation parameter replaces the host page set by the constructor.
        /// </summary>
        public override void Prepare(OrderPage parameter)
        {
            HostOrderPage = parameter;
        }

        /// <summary>
        /// Whole minutes only, truncated toward zero: a 90-second span gives "1" followed by the
        /// localized minutes suffix.
        /// </summary>
        public static string GetTimespanAsMinutesString(TimeSpan span)
        {
            return ((int)span.TotalMinutes) + " " + Translate.min;
        }

        /// <summary>
        /// Formats with the current culture's currency pattern but no symbol, a "," decimal
        /// separator, space grouping and two decimals. Whole amounts then lose ",00". Example:
        /// 1234.00 becomes "1 234", while 1234.5 stays "1 234,50". TrimEnd removes the space some
        /// patterns leave where the symbol was.
        /// </summary>
        public static string ConvertDecimalToMoneyString(decimal value)
        {
            var numberFormat = CultureInfo.CurrentCulture.NumberFormat;
            // The culture's NumberFormatInfo is cloned before it is changed.
            numberFormat = (NumberFormatInfo)numberFormat.Clone();
            numberFormat.CurrencySymbol = "";
            numberFormat.CurrencyDecimalSeparator = ",";
            numberFormat.CurrencyGroupSeparator = " ";
            numberFormat.CurrencyDecimalDigits = 2;
            if (value != decimal.Zero)
                return value.ToString("C", numberFormat).Replace(",00", "").TrimEnd();
            // Zero returns "0" directly without formatting.
            return "0";
        }

        /// <summary>
        /// Null or whitespace input comes back unchanged. A longer value is cut to maxLength,
        /// trailing spaces are removed, and ".." is added, so the result can reach maxLength + 2
        /// characters. Example: "x2 Cheddar cheese" with maxLength 10 becomes "x2 Cheddar..".
        /// maxLength must not be negative, or Substring throws.
        /// </summary>
        public static string TruncateItemName(string value, int maxLength)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            if (value.Length > maxLength)
            {
                return value.Substring(0, maxLength).TrimEnd(' ') + "..";
            }

            return value;
        }
    }
}
