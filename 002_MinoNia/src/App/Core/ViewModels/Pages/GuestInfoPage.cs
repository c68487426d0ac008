/*
 * Shows a guest's loyalty details for an order and lets the waiter add the guest's free products
 * or unbind the guest. Prepare stores the order page context, scanned value and waiter pin, and
 * Initialize then runs the check-in and loyalty requests that read them, so Prepare must come
 * first. Check-in is posted only when the order has no client; the order is then reloaded through
 * the context. The loyalty response fills the guest name, comment, wallets and the gift and upsale
 * product list on the main thread. Tapping a product edits the context's current guest items, and
 * closing publishes a scroll message for the newly added line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Factories;
using MinoNia.App.Core.Domain.Messages;
using MinoNia.App.Core.Domain.Order;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.ViewModels.CommonRecyclerView;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Serilog;
using Xamarin.Essentials;

namespace MinoNia.App.Core.ViewModels.Pages
{
    /// <summary>
    /// The page's result type is Task. ShowProgress and HideProgress satisfy IProgressBarViewModel
    /// by toggling IsProgressVisible, which the check-in and uncheckin flows drive.
    /// </summary>
    public class GuestInfoPage : BaseViewModel<GuestInfoPage.Params, Task>, IProgressBarViewModel
    {
        #region Fields

        /// <summary>
        /// The check-in, loyalty and uncheckin posts all go through this JSON-configured context.
        /// Each post yields a pair of a MessageCode and the deserialized result.
        /// </summary>
        private readonly IPluginHttpContext _pluginContext = new PluginHttpContext().Strategy<JsonStrategy>();
        private readonly IMvxMessenger _messenger;
        private readonly RepositoryService _repository;
        private string _guestComment;
        private string _guestName;
        private bool _isProductsViewVisible;

        /// <summary>
        /// The starting text matches the collapsed wallet list. ToggleExpandWalletsList swaps it
        /// with the collapse text.
        /// </summary>
        private string _showHideText = Translate.show_all_accounts;
        private bool _needShowAllWallets;
        private bool _isGuestCommentVisible;
        private int _walletsCount;
        /// <summary>
        /// Holds every wallet from the loyalty response, sorted by name, while Wallets holds only
        /// the subset that is shown.
        /// </summary>
        private readonly List<ClientWalletDto> _userWallets = new List<ClientWalletDto>();
        /// <summary>
        /// Assigned in Prepare. CurrentOrder and every request read the order through it.
        /// </summary>
        private OrderPage _context;
        private MvxObservableCollection<WalletItemVm> _wallets = new MvxObservableCollection<WalletItemVm>();
        private string _scannedValue;
        private string _waiterPin;
        private bool _uncheckinButtonVisible;
        private MvxObservableCollection<MvxNotifyPropertyChanged> _productsCollection;
        private IMvxAsyncCommand _closeCommand;
        private MvxCommand _showAllWalletsCommand;
        private MvxAsyncCommand _uncheckinCommand;
        private bool _isProgressVisible;
        #endregion
        /// <summary>
        /// Closes the page, and once the close task finishes, asks the order page to scroll to
        /// CurrentRootItem. CurrentRootItem is set only when a free-product tap adds a new line, so
        /// closing after an increment or after uncheckin publishes nothing unless an earlier tap
        /// set it.
        /// </summary>
        public IMvxAsyncCommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxAsyncCommand(() =>
        {
            return NavigationService.Close(this).ContinueWith(task =>
            {
                if (CurrentRootItem != null)
                {
                    _messenger.Publish(new ScrollToOrderItemMessage(CurrentRootItem));
                }
            });
        }));
        /// <summary>
        /// A new command is built on each read, unlike the other commands, which are created once
        /// and cached.
        /// </summary>
        public MvxAsyncCommand<MvxNotifyPropertyChanged> FreeProductClickCommand => new MvxAsyncCommand<MvxNotifyPropertyChanged>(DoFreeProductClick);

        public string GuestComment
        {
            get { return _guestComment; }
            // Null or whitespace-only comments hide the comment view.
            set
            {
                SetProperty(ref _guestComment, value);
                IsGuestCommentVisible = !string.IsNullOrWhiteSpace(value);
            }
        }

        public bool IsGuestCommentVisible
        {
            get { return _isGuestCommentVisible; }
            set { SetProperty(ref _isGuestCommentVisible, value); }
        }

        public bool IsProductsViewVisible
        {
            get { return _isProductsViewVisible; }
            set { SetProperty(ref _isProductsViewVisible, value); }
        }

        public string GuestName
        {
            get { return _guestName; }
            set { SetProperty(ref _guestName, value); }
        }

        public string ShowHideText
        {
            get => _showHideText;
            set => SetProperty(ref _showHideText, value);
        }

        public bool IsProgressVisible
        {
            get => _isProgressVisible;
            set => SetProperty(ref _isProgressVisible, value);
        }

        public MvxObservableCollection<MvxNotifyPropertyChanged> ProductsCollection
        {
            get => _productsCollection;
            set => SetProperty(ref _productsCollection, value);
        }

        public bool UnchekinButtonVisible
        {
            get => _uncheckinButtonVisible;
            set => SetProperty(ref _uncheckinButtonVisible, value);
        }

        public IMvxAsyncCommand UncheckinCommand => _uncheckinCommand ?? (_uncheckinCommand = new MvxAsyncCommand(DoUncheckin));

        /// <summary>
        /// Set by DoFreeProductClick to the newly added order line, which is then used by
        /// CloseCommand and passed to OrderItemPage.
        /// </summary>
        public OrderDishItemVm CurrentRootItem { get; set; }

        public MvxObservableCollection<WalletItemVm> Wallets
        {
            get => _wallets;
            set => SetProperty(ref _wallets, value);
        }

        /// <summary>
        /// Counts the wallets that are not shown. For example, with 5 wallets, 2 are shown and this
        /// is 3. The toggle does not update it.
        /// </summary>
        public int WalletsCount
        {
            get => _walletsCount;
            set => SetProperty(ref _walletsCount, value);
        }

        public MvxCommand ShowAllWalletsCommand => _showAllWalletsCommand ?? (_showAllWalletsCommand = new MvxCommand(ToggleExpandWalletsList));

        public bool NeedShowAllWallets
        {
            get => _needShowAllWallets;
            set => SetProperty(ref _needShowAllWallets, value);
        }

        public void HideProgress()
        {
            IsProgressVisible = false;
        }

        public void ShowProgress()
        {
            IsProgressVisible = true;
        }

        /// <summary>
        /// Reading this before Prepare throws, because _context is still null.
        /// </summary>
        public Order CurrentOrder => _context.CurrentOrder;
        public GuestInfoPage(RepositoryService repositoryService, IMvxMessenger mvxMessenger)
        {
            _messenger = mvxMessenger;
            _repository = repositoryService;
        }

        /// <summary>
        /// The two-argument Params constructor leaves ScannedValue null. It is only sent when the
        /// order has no client yet.
        /// </summary>
        public override void Prepare(Params parameter)
        {
            _scannedValue = parameter.ScannedValue;
            _waiterPin = parameter.WaiterPin;
            _context = parameter.Context;
        }

        /// <summary>
        /// Races check-in against a 350 ms timer. If the request finishes first, no progress bar
        /// appears. Otherwise the bar shows for at least 1200 ms more. For example, a 500 ms
        /// request hides the bar at about 1550 ms, while a 3 s request hides it when the request
        /// completes.
        /// </summary>
        public override async Task Initialize()
        {
            // With ConfigureAwait(false), the rest of the method may continue off the UI thread,
            // which is why DoCheckin marshals its collection updates to the main thread.
            await base.Initialize().ConfigureAwait(false);
            var beginRequest = Task.Delay(350);
            var runningRequest = DoCheckin();

            if (await Task.WhenAny(beginRequest, runningRequest).ConfigureAwait(false) == beginRequest)
            {
                ShowProgress();
                AppcenterAnalytics.TrackAndLogEvent("Checkin", "Loading time", "More than 350ms");
                await Task.Delay(1200).ConfigureAwait(false);
            }
            else
            {
                AppcenterAnalytics.TrackAndLogEvent("Checkin", "Loading time", "Less than 350ms");
            }

            await runningRequest;
            HideProgress();
        }

        private async Task DoUncheckin()
        {
            // Only an explicit yes proceeds; any other answer leaves the guest bound and the page
            // open.
            var result = await ShowAlert(Translate.information, Translate.you_want_unbind_guest, Translate.yes, Translate.no).ConfigureAwait(false);
            if (result == true)
            {
                // Uses the same 350 ms and 1200 ms progress timing as Initialize, without the
                // analytics events.
                var beginRequest = Task.Delay(350);
                var runningRequest = DoUncheckinImpl();

                if (await Task.WhenAny(beginRequest, runningRequest).ConfigureAwait(false) == beginRequest)
                {
                    ShowProgress();
                    await Task.Delay(1200).ConfigureAwait(false);
                }

                await runningRequest;
                HideProgress();
            }
        }

        /// <summary>
        /// Headers and other non-product rows are ignored, as are products whose remaining amount
        /// is zero or below.
        /// </summary>
        private async Task DoFreeProductClick(MvxNotifyPropertyChanged viewModel)
        {
            if (viewModel is MenuItemVm product && product.Product != null)
            {
                if (product.Product.RemainingAmount <= 0)
                    return;

                // Reuses an existing line only when it is a plain added, non-combo line for the
                // same product with no modifiers. When the product allows combining, the condition
                // can never match, so a new line is always added.
                var newFreeOrderItem = _context.CurrentOrderGuest.Items.FirstOrDefault(orderItemViewModel =>
                    orderItemViewModel.OrderItem != null &&
                    orderItemViewModel.IsCombo == false &&
                    orderItemViewModel.OrderItem.Status == Shared.Enums.OrderItemStatusInternal.Added &&
                    product.Product.AllowProductsCombining == false &&
                    orderItemViewModel.OrderItem.PrimaryProduct.Id == product.Product.Id &&
                    orderItemViewModel.OrderItem.PrimaryAssignedModifiers.Count == 0);

                if (newFreeOrderItem != null)
                {
                    // Caps the line at 999. At 999 the tap changes nothing and the page stays
                    // open.
                    if (newFreeOrderItem.Amount < 999)
                    {
                        newFreeOrderItem.Amount += 1;
                        await CloseCommand.ExecuteAsync();
                    }

                    return;
                }

                var orderItem = new OrderItem(product.Product, _context.CurrentOrderGuest?.RemoveOrderItemCommand, _context.UpdateGuestsCommand);
                // UniqueId is the item count before the add, which is the new item's index. For
                // example, with 3 items it gets 3.
                _context.CurrentOrderGuest.Items.Add(new OrderDishItemVm(_context, orderItem, _context.CanSelectAction) { UniqueId = _context.CurrentOrderGuest.Items.Count });
                CurrentRootItem = _context.CurrentOrderGuest.Items.First(i => i.Id == orderItem.Id);

                // For products that allow combining, the page neither navigates nor closes, so the
                // waiter can keep adding.
                if (product.Product.AllowProductsCombining == false)
                {
                    // Opens the item editor when a choice is still required: sizes exist but none
                    // is assigned; a group modifier has a minimum above zero while its items'
                    // defaults sum to zero; a group item has a minimum above zero and a zero
                    // default; or a simple modifier has a minimum above zero and a zero default.
                    // Otherwise the page closes.
                    if (((CurrentRootItem?.OrderItem.ProductSizes?.Count > 0 &&
                        CurrentRootItem.OrderItem.AssignedProductSizes.Count == 0) ||
                        _repository.GetGroupModifiersForProduct(product.Product).Any(mod => mod.MinimumAmount > 0 && mod.Items.Sum(fxd => fxd.DefaultAmount) == 0) ||
                        _repository.GetGroupModifiersForProduct(product.Product).Any(mod => mod.Items.Any(fxd => fxd.MinimumAmount > 0 && fxd.DefaultAmount == 0))) ||
                        _repository.GetSimpleModifiersForProduct(product.Product).Any(mod => mod.MinimumAmount > 0 && mod.DefaultAmount == 0))
                    {
                        await NavigationService.Navigate<OrderItemPage, OrderDishItemVm, bool>(CurrentRootItem);
                    }
                    else
                    {
                        await CloseCommand.ExecuteAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Collapsing removes entries from the end down to index 2, leaving the first two.
        /// Expanding appends entries from index 2 onward. For example, with 5 wallets, collapsing
        /// removes indexes 4, 3 and 2, and expanding adds them back in order.
        /// </summary>
        private void ToggleExpandWalletsList()
        {
            if (Wallets.Count == _userWallets.Count)
            {
                for (int i = _userWallets.Count - 1; i >= 2; i--)
                {
                    Wallets.Remove(Wallets[i]);
                }

                ShowHideText = Translate.show_all_accounts;
            }
            else if (Wallets.Count < _userWallets.Count)
            {
                for (int i = 2; i < _userWallets.Count; i++)
                {
                    Wallets.Add(new WalletItemVm(ClientWalletFactory.Create(_userWallets[i]), this));
                }

                ShowHideText = Translate.collapse;
            }
        }

        private async Task DoCheckin()
        {
            // A guest is checked in only when no client is attached yet. An order that already has
            // a client goes straight to the loyalty request.
            if (_context.CurrentOrder.Clients.Any() == false)
            {
                var (resultCode, result) = await _pluginContext.Post<BraratroWaiterCheckinResult>("op/checkin", new BraratroWaiterCheckinRequest(_context.CurrentOrder.Id, _scannedValue, _waiterPin));
                // A non-empty error message counts as a failure even when the code is Ok. On
                // failure, the alert prefers the server message over the code.
                if ((resultCode != MessageCode.Ok) || string.IsNullOrWhiteSpace(result?.ErrorMessage) == false)
                {
                    Log.Warning($"GuestCheckin - Unable to check-in. '{resultCode}'. {result?.ErrorMessage}");
                    await ShowAlert(result?.ErrorMessage ?? resultCode.ToString());
                    return;
                }

                await _context.LoadOrder(true);
            }

            // The button is shown before the loyalty request, so it stays visible even when
            // loading loyalty fails.
            UnchekinButtonVisible = true;
            // The loyalty request reuses the uncheckin request shape, carrying the order id and
            // the waiter pin.
            var (loyResult, loyalty) = await _pluginContext.Post<BraratroWaiterLoyaltyResult>("op/getLoyalty", new BraratroWaiterUncheckinRequest(_context.CurrentOrder.Id, _waiterPin));
            if (loyResult != MessageCode.Ok)
            {
                Log.Warning($"GuestInfo - Unable to get loyalty. '{loyResult}'. {loyalty?.ErrorMessage}");
                await ShowAlert(loyalty?.ErrorMessage ?? loyResult.ToString());
                return;
            }

            // First throws if the order still has no client at this point. The wallet and product
            // collections are bound to the UI, so they are changed on the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                SetClientData(_context.CurrentOrder.Clients.First(), loyalty.UserWallets);
                ProcessLoyaltyResult(loyalty.LoyaltyResult);
            });
        }

        /// <summary>
        /// Null or empty wallet lists leave the wallet views untouched. Up to two wallets are all
        /// shown with no toggle; three or more show the first two by name with the toggle. For
        /// example, 4 wallets show 2 and leave WalletsCount at 2.
        /// </summary>
        private void SetClientData(Client client, List<ClientWalletDto> wallets)
        {
            GuestComment = client.Comment;
            GuestName = client.Name;
            if (wallets?.Any() == true)
            {
                _userWallets.AddRange(wallets.OrderBy(x => x.Name));
                if (_userWallets.Count() < 3)
                {
                    Wallets.AddRange(_userWallets.Select(x => new WalletItemVm(ClientWalletFactory.Create(x), this)));
                    NeedShowAllWallets = false;
                }
                else
                {
                    NeedShowAllWallets = true;
                    Wallets.AddRange(_userWallets.Take(2).Select(x => new WalletItemVm(ClientWalletFactory.Create(x), this)));
                }

                WalletsCount = _userWallets.Count - Wallets.Count;
            }
        }

        /// <summary>
        /// Two response shapes are handled. Gift SKUs take precedence, and when any are present,
        /// the program results are ignored entirely.
        /// </summary>
        private void ProcessLoyaltyResult(LoyaltyResult result)
        {
            if (result == null)
            {
                return;
            }

            if (result.ProductGiftsSKU?.Any() == true)
            {
                var menuItems = new List<MvxNotifyPropertyChanged>();
                AppcenterAnalytics.TrackAndLogEvent("Checkin", "Guest", "Free products available");
                menuItems.Add(new TextItemVm(Translate.gifts));
                // SKUs not found in the cached product list are skipped, as program codes are below.
                menuItems.AddRange(result.ProductGiftsSKU.Select(x => _repository.AllCachedProducts.FirstOrDefault(p => p.Number == x)).Where(p => p != null)
                    .Select(p => new MenuItemVm(_repository.CurrentUser.Stoplist, p)));
                // Replaces the whole collection rather than appending to the old one.
                ProductsCollection = new MvxObservableCollection<MvxNotifyPropertyChanged>(menuItems);
            }
            else
            {
                var menuItems = new List<MvxNotifyPropertyChanged>();
                // With no program results, the previous product collection and visibility stay as
                // they were.
                if (result.ProgramResults == null)
                {
                    return;
                }

                Log.Information("Checkin - Processing program results.");

                if (result.ProgramResults.Any(x => x.FreeProducts?.Any() == true))
                {
                    menuItems.Add(new TextItemVm(Translate.gifts));
                    // Flattens the free product codes of every program. Programs whose
                    // FreeProducts is null contribute nothing.
                    var allNumbers = result.ProgramResults.SelectMany(x => x.FreeProducts?.SelectMany(c => c.ProductCodes) ?? Enumerable.Empty<string>());

                    foreach (var productCode in allNumbers)
                    {
                        // Codes missing from the cache are skipped. SingleOrDefault throws if two
                        // cached products share a number.
                        var product = _repository.AllCachedProducts.SingleOrDefault(product => product.Number == productCode);
                        if (product != null)
                        {
                            menuItems.Add(new MenuItemVm(_repository.CurrentUser.Stoplist, product));
                        }
                    }
                }

                // Visibility depends only on upsales. Program results with gifts but no upsales
                // still build a collection, yet leave this false.
                IsProductsViewVisible = result.ProgramResults.Any(x => x.Upsales?.Any(i => i.ProductCodes?.Any() == true) == true);

                if (result.ProgramResults.Any(x => x.Upsales?.Any(i => i.ProductCodes?.Any() == true) == true))
                {
                    // Each program that has upsales gets its own header, using the program's name,
                    // followed by its matched products.
                    foreach (var upsale in result.ProgramResults.Where(x => x.Upsales?.Any(c => c.ProductCodes?.Any() == true) == true))
                    {
                        menuItems.Add(new TextItemVm(upsale.Name));
                        var allNumbers = upsale.Upsales.SelectMany(x => x.ProductCodes ?? Enumerable.Empty<string>());

                        foreach (var productCode in allNumbers)
                        {
                            var product = _repository.AllCachedProducts.SingleOrDefault(product => product.Number == productCode);
                            if (product != null)
                            {
                                menuItems.Add(new MenuItemVm(_repository.CurrentUser.Stoplist, product));
                            }
                        }
                    }
                }

                ProductsCollection = new MvxObservableCollection<MvxNotifyPropertyChanged>(menuItems);
            }
        }

        private async Task DoUncheckinImpl()
        {
            var (resultCode, result) = await _pluginContext.Post<BraratroWaiterUncheckinResult>("op/uncheckin", new BraratroWaiterUncheckinRequest(_context.CurrentOrder.Id, _waiterPin));

            // Success needs both an Ok code and an empty error message. The order is reloaded
            // before closing so the order page no longer shows the client.
            if (resultCode == MessageCode.Ok && string.IsNullOrWhiteSpace(result.ErrorMessage))
            {
                await _context.LoadOrder(true);
                // Execute starts the close without awaiting it.
                CloseCommand.Execute();
            }
            else
            {
                // When the server sends no message, the alert falls back to the readable text of
                // the result code.
                await ShowAlert($"{Translate.guest} {GuestName} {Translate.can_not_be_unbinded}. {Translate.error}: {result?.ErrorMessage ?? resultCode.ToHumanText()}").ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Navigation arguments for this page. Context and waiter pin must be non-null, and the
        /// first constructor also requires a scanned value.
        /// </summary>
        public class Params
        {
            public string ScannedValue { get; }
            public OrderPage Context { get; }
            public string WaiterPin { get; }

            public Params(string scannedValue, OrderPage context, string waiterPin)
            {
                ScannedValue = scannedValue ?? throw new ArgumentNullException(nameof(scannedValue));
                Context = context ?? throw new ArgumentNullException(nameof(context));
                WaiterPin = waiterPin ?? throw new ArgumentNullException(nameof(waiterPin));
            }

            public Params(OrderPage context, string waiterPin)
            {
                Context = context ?? throw new ArgumentNullException(nameof(context));
                WaiterPin = waiterPin ?? throw new ArgumentNullException(nameof(waiterPin));
            }
        }
    }
}
