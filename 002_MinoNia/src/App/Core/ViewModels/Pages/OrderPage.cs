/*
 * Drives an order-editing screen: it loads an order through a loader picked from the navigation
 * parameters, shows each guest's dishes, and runs a menu panel with a top level, nested groups on
 * a navigation stack, three quick-menu pages, combo categories and a product search. Prepare picks
 * the loader, Initialize calls LoadOrder when a user is logged in, and a successful load runs
 * InitializeCombo and then InitializeData, which builds Guests, marks products visible for the
 * table's section, prepares the quick pages and subscribes to scroll messages. Commands add,
 * repeat, select, move and remove dishes and guests, and they all share the Guests collection and
 * CurrentOrderGuest. On exit, GetChanged turns the edited guests into a snapshot, SendOrderSave
 * posts it, SaveOrderShowError offers retries, and the page pops back to the root.
 */
using MinoNia.App.Core.Converters;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Messages;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Domain.NavigationParams;
using MinoNia.App.Core.Domain.Order;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Combo;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.OrderPageViewModel;
using MinoNia.App.Core.ViewModels.OrderPageViewModel.OrderLoaders;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MinoNia.App.Core.ViewModels.Pages
{
    /// <summary>
    /// Implements IProgressBarViewModel through ShowProgress and HideProgress, which only flip
    /// IsProgressVisible. LoadOrder and SaveOrderOnBraratro call them around slow requests, and
    /// DoExitFromOrderCommand does nothing while the flag is on. The instance itself is passed as
    /// the navigation parameter to the Actions page.
    /// </summary>
    public class OrderPage : BaseViewModel<OrderNavigationParams>, IProgressBarViewModel
    {
        /// <summary>
        /// The order as the loader or server returned it. Guests holds the edited per-guest state.
        /// The save payload sends this object unchanged as Original, next to the snapshot that
        /// GetChanged builds. Status, BillTime, Table and Clients are read from it.
        /// </summary>
        public Order CurrentOrder { get; set; }
        /// <summary>
        /// Set once in Prepare from the navigation parameters. DoExitFromOrderCommand uses it to
        /// decide whether an untouched order may be deleted instead of saved.
        /// </summary>
        public OpenOrderSource OrderSource { get; private set; }
        /// <summary>
        /// The three quick-menu pages, filled by LoadQuickMenuItems from the quick menu of the
        /// table's section. A page stays null when its entry is missing, and the quick navigation
        /// methods then show an empty list and set HaveQuickMenuError.
        /// </summary>
        public MvxObservableCollection<MenuItemVm> QuickFirstMenuItems { get; set; }
        public MvxObservableCollection<MenuItemVm> SecondMenuItems { get; set; }
        public MvxObservableCollection<MenuItemVm> ThirdMenuItems { get; set; }
        /// <summary>
        /// Sums amount times price over every guest's dishes that are not flagged Deleted, then
        /// formats the result with ConvertAsMoney. With 2 × 3.50 plus a deleted 1 × 4.00, it yields
        /// 7.00. The property has no backing field, so callers raise it after changes, as
        /// DoUpdateGuests, DoMenuItemClick and RepeatDish do.
        /// </summary>
        public string Subtotal => Guests.Sum(guest => guest.Items.Where(model => !model.Deleted).Sum(model => model.Amount * model.Price)).ConvertAsMoney();
        /// <summary>
        /// Keeps the scroll subscription made in InitializeData. CloseThisAndClean disposes it when
        /// the page closes, and it is null if the order never finished loading.
        /// </summary>
        private MvxSubscriptionToken _tokenScrollToOrderItem;
        public OrderStatusInternal Status => CurrentOrder.Status;
        /// <summary>
        /// Unlike Subtotal, this raw decimal sum includes dishes flagged Deleted and is not
        /// formatted.
        /// </summary>
        public decimal TotalSum => Guests.Sum(guest => guest.Items.Sum(item => item.Price * item.Amount));
        public RepositoryService Repository;

        /// <summary>
        /// Receives the selected-dish count as text from UpdateInSelectionMode, for the action-mode
        /// title.
        /// </summary>
        public Action<string> SetActionModeTitleAction { get; set; }
        private OrderLoyalty Loyalty { get; set; }
        /// <summary>
        /// DoMenuItemClick calls this directly, without a null check, whenever SearchQuery holds
        /// visible text. The view must therefore set it before searching is possible.
        /// </summary>
        public Action ClearSearchTextAction { get; set; }
        /// <summary>
        /// A saved menu history that DoShowLastMenuNav consumes once. Its last entry becomes
        /// MenuItems, the remaining entries become NavigationStack, and the property is then reset
        /// to null.
        /// </summary>
        public List<MvxObservableCollection<MenuItemVm>> LastMenuCache { get; set; }
        public Action MenuScrollToTopAction { get; set; }
        public Action<object> ScrollToItemAction { get; set; }
        /// <summary>
        /// Receives true when the Remove action may be shown, meaning no selected dish has a status
        /// other than Added.
        /// </summary>
        public Action<bool> ChangeRemoveActionButtonVisibility { get; set; }
        /// <summary>
        /// Id of the user's section whose tables include the order's table, set in InitializeData.
        /// Product visibility and the quick-menu lookup both key on it, so it must be set before
        /// those steps run.
        /// </summary>
        private Guid TableSectionId { get; set; }
        /// <summary>
        /// Used to subscribe to ScrollToOrderItemMessage and, on iOS, to publish
        /// CleanSearchIfNeededMessage before the dish editor opens.
        /// </summary>
        public readonly IMvxMessenger _messenger;

        private int _buttonPanelCount;
        private int _currentGuestText;
        private int _navigationStackCount;
        private bool _backMenuButtonVisible;
        private bool _footerContentVisible;
        private bool _guestLinkedIconVisibility;
        private bool _haveQuickMenuError;
        private bool _hideMenuButtonVisible;
        private bool _inSelectionMode;
        private bool _prechequed;
        private bool _quickMenuBarVisible;
        private bool _isFooterVisible;
        private bool _isProgressVisible;
        private string _firstQuickMenuName;
        private string _searchQuery;
        private string _searchResult;
        private string _secondQuickMenuName;
        private string _table;
        private string _thirdQuickMenuName;
        private OrderGuestItemVm _currentOrderGuest;
        private OrderDishItemVm _currentRootItem;
        private MvxObservableCollection<OrderGuestItemVm> _guests;
        private MenuPanelState _menuPanelState;
        private MenuStates _menuState;
        /// <summary>
        /// Chosen by LoadOrderFactory in Prepare. LoadOrder uses it for the first load, while a
        /// reload by Id builds an OpenOrderById instead.
        /// </summary>
        private ILoadOrder _orderLoader;
        private IMvxAsyncCommand _showActionscommand;
        private MvxCommand<OrderGuestItemVm> _moveDishesToGuestCommand;
        private MvxCommand _printSelectedItemsCommand;
        private IMvxCommand<OrderDishItemVm> _selectDishCommand;
        private MvxAsyncCommand<OrderGuestItemVm> _removeGuestCommand;
        private MvxAsyncCommand<OrderDishItemVm> _selectedOrderItemCommand;
        private IMvxAsyncCommand _footerHomeCommand;
        private MvxAsyncCommand _exitFromOrderCommand;

        /// <summary>
        /// Dependencies come from the MvvmCross container. Repository supplies the current user
        /// (configuration, sections, waiter and stoplist), the menu and the cached products used
        /// throughout the page.
        /// </summary>
        public OrderPage(RepositoryService repositoryService, IMvxMessenger mvxMessenger)
        {
            Repository = repositoryService;
            _messenger = mvxMessenger;
        }

        /// <summary>
        /// Created with the JSON strategy, which DeleteOrder uses for its GET. SendOrderSave calls
        /// Strategy&lt;ProtobufStrategy&gt;() on it for the save post.
        /// </summary>
        private readonly IPluginHttpContext _pluginContext = new PluginHttpContext().Strategy<JsonStrategy>();
        public bool QuickMenuBarVisible
        {
            get => _quickMenuBarVisible;
            set => SetProperty(ref _quickMenuBarVisible, value);
        }
        public bool GuestLinkedIconVisibility
        {
            get => _guestLinkedIconVisibility;
            set => SetProperty(ref _guestLinkedIconVisibility, value);
        }
        public bool HaveQuickMenuError
        {
            get => _haveQuickMenuError;
            set => SetProperty(ref _haveQuickMenuError, value);
        }
        public bool IsProgressVisible
        {
            get => _isProgressVisible;
            set => SetProperty(ref _isProgressVisible, value);
        }
        public bool IsFooterVisible
        {
            get => _isFooterVisible;
            set => SetProperty(ref _isFooterVisible, value);
        }

        /// <summary>
        /// The dish last focused in the order list, used by the repeat and amount dialogs. After
        /// storing the value, the setter looks for the guest whose Items holds the dish. If that
        /// guest differs from CurrentOrderGuest, it becomes current and is re-highlighted. A null
        /// dish matches no guest, so the current guest stays. Exceptions are logged and dropped,
        /// for example reading Id while CurrentOrderGuest is still null. Even then the dish is
        /// already stored, because SetProperty ran first.
        /// </summary>
        public OrderDishItemVm CurrentRootItem
        {
            get => _currentRootItem;
            set
            {
                SetProperty(ref _currentRootItem, value);

                try
                {
                    var guest = Guests?.FirstOrDefault(orderGuest => orderGuest?.Items != null && orderGuest.Items.Contains(_currentRootItem));
                    var selectedUniqueId = CurrentOrderGuest.Id;
                    var newSelectedUniqueId = guest?.Id;
                    if (selectedUniqueId != newSelectedUniqueId && guest != null)
                    {
                        CurrentOrderGuest = guest;
                        UpdateCurrentGuest();
                    }
                }
                catch (Exception e)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                    Log.Error(e, "[Order:CurrentRootItem]");
                }
            }
        }
        /// <summary>
        /// The getter also writes SearchResult as a side effect. In the search section, an empty
        /// query yields the search_results label and true. A query with no matching MenuItems
        /// yields no_results and true. Any other state yields search_results and false. SearchQuery
        /// and MenuState raise this property so the label refreshes.
        /// </summary>
        public bool IsSearchEmpty
        {
            get
            {
                if (string.IsNullOrEmpty(SearchQuery) && MenuState == MenuStates.SearchSection)
                {
                    SearchResult = Translate.search_results;
                    return true;
                }

                if (MenuState == MenuStates.SearchSection && !string.IsNullOrEmpty(SearchQuery) && MenuItems.Count == 0)
                {
                    SearchResult = Translate.no_results;
                    return true;
                }

                SearchResult = Translate.search_results;
                return false;
            }
        }
        /// <summary>
        /// Setting the query replaces MenuItems with the products in
        /// AllCachedProductsMenuViewModels whose name contains it. Both sides are lowered with
        /// ToLower first, so "cola" finds "Coca-Cola". An empty or null value clears MenuItems and
        /// stores string.Empty. The filtered list passes through the MenuItems setter, which sorts
        /// it unless a quick page is active.
        /// </summary>
        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                _searchQuery = value;
                if (string.IsNullOrEmpty(value))
                {
                    MenuItems = new MvxObservableCollection<MenuItemVm>();
                    _searchQuery = string.Empty;
                    RaisePropertyChanged(() => SearchQuery);
                    RaisePropertyChanged(() => IsSearchEmpty);
                    return;
                }

                MenuItems = new MvxObservableCollection<MenuItemVm>(
                    AllCachedProductsMenuViewModels?.Where(model => model.Product != null &&
                    model.Product.Name.ToLower().Contains(_searchQuery.ToLower())).ToList());
                _searchQuery = value;
                RaisePropertyChanged(() => SearchQuery);
                RaisePropertyChanged(() => IsSearchEmpty);
            }
        }

        public int ButtonPanelCount
        {
            get => _buttonPanelCount;
            set => SetProperty(ref _buttonPanelCount, value);
        }
        public string SearchResult
        {
            get => _searchResult;
            set => SetProperty(ref _searchResult, value);
        }
        /// <summary>
        /// Menu levels to return to. Each entry is a copy of MenuItems taken just before drilling
        /// into a group or combo category. NavigationStackCount mirrors its Count for binding, and
        /// the helpers that push, clear or pop keep the two in step.
        /// </summary>
        public List<MvxObservableCollection<MenuItemVm>> NavigationStack
        {
            get => _navigationStack;
            set => SetProperty(ref _navigationStack, value);
        }
        /// <summary>
        /// Besides storing the count, the setter derives the footer buttons. With the footer open,
        /// a count above 0 shows Back and hides Hide, and a count of 0 does the opposite. With the
        /// footer closed, both buttons are hidden. For example, a count of 2 with the footer open
        /// gives Back true and Hide false.
        /// </summary>
        public int NavigationStackCount
        {
            get => _navigationStackCount;
            set
            {
                SetProperty(ref _navigationStackCount, value);
                BackMenuButtonVisible = FooterContentVisible && _navigationStackCount > 0;
                HideMenuButtonVisible = FooterContentVisible && _navigationStackCount == 0;
            }
        }
        /// <summary>
        /// On a quick page the list is stored as given, which keeps the grid order and filler cells
        /// from GetQuickMenuPage. Elsewhere it is copied and sorted twice. The second
        /// OrderByDescending re-sorts the whole sequence, and LINQ ordering is stable, so the
        /// result is combo groups, then product groups, then the rest, each in original order. For
        /// [product A, group G, combo C], the first sort gives [G, A, C] and the second gives [C,
        /// G, A]. MenuState must therefore be set before MenuItems.
        /// </summary>
        public MvxObservableCollection<MenuItemVm> MenuItems
        {
            get => _menuItems;
            set
            {
                if (MenuState == MenuStates.QuickFirstSection ||
                    MenuState == MenuStates.QuickSecondSection ||
                    MenuState == MenuStates.QuickThirdSection)
                {
                    SetProperty(ref _menuItems, value);
                    return;
                }

                var newItems =
                        new MvxObservableCollection<MenuItemVm>(value.OrderByDescending(model => model.IsProductGroup)
                                                                     .OrderByDescending(model => model.IsComboGroup));
                SetProperty(ref _menuItems, newItems);
            }
        }
        /// <summary>
        /// Top-level visible groups and products for DoHomeNavigation. HandleGuestBillPrinted
        /// builds them only while the guest bill is not printed. In the printed case,
        /// DoHomeNavigation returns before reading them.
        /// </summary>
        public List<ProductGroup> FlatProductGroups { get; private set; }
        public List<Product> FlatProducts { get; private set; }
        public string Table
        {
            get => _table;
            set => SetProperty(ref _table, value);
        }
        public MvxObservableCollection<OrderGuestItemVm> Guests
        {
            get => _guests;
            set => SetProperty(ref _guests, value);
        }
        /// <summary>
        /// Starts from CurrentOrder.GuestCount. DoAddGuest raises it by one only while it is below
        /// the number of guest entries.
        /// </summary>
        public int GuestsCount
        {
            get => _currentGuestText;
            set => SetProperty(ref _currentGuestText, value);
        }
        /// <summary>
        /// The guest that new dishes go to. On the first assignment the backing field is null, so
        /// the setter also takes the guest's last dish as CurrentRootItem. It then clears
        /// IsSelected on whichever guest had it and selects the new guest, so value must not be
        /// null. If the guest's Items do not include the current root dish, the root moves to the
        /// guest's last dish, or to null if it has none. A null Items gets an empty collection. The
        /// change is raised by hand because SetProperty is not used here.
        /// </summary>
        public OrderGuestItemVm CurrentOrderGuest
        {
            get => _currentOrderGuest;
            set
            {
                if (_currentOrderGuest == null)
                {
                    _currentOrderGuest = value;
                    CurrentRootItem = CurrentOrderGuest.Items.LastOrDefault();
                }
                var selectedGuestUniqueId = Guests?.FirstOrDefault(guest => guest.IsSelected);
                if (selectedGuestUniqueId != null) selectedGuestUniqueId.IsSelected = false;
                _currentOrderGuest = value;
                _currentOrderGuest.IsSelected = true;
                
                // The Items null check runs before the empty collection is created below, so a
                // guest with null Items leaves CurrentRootItem as it was.
                if (_currentOrderGuest.Items != null && !_currentOrderGuest.Items.Contains(CurrentRootItem))
                {
                    CurrentRootItem = _currentOrderGuest.Items?.LastOrDefault();
                }
                
                if (CurrentOrderGuest != null && CurrentOrderGuest?.Items == null)
                {
                    CurrentOrderGuest.Items = new MvxObservableCollection<OrderDishItemVm>();
                }

                RaisePropertyChanged(() => CurrentOrderGuest);
            }
        }

        /// <summary>
        /// Re-raising SearchQuery and IsSearchEmpty makes the search label recompute for the new
        /// state.
        /// </summary>
        public MenuStates MenuState
        {
            get => _menuState;
            set
            {
                SetProperty(ref _menuState, value);
                RaisePropertyChanged(() => SearchQuery);
                RaisePropertyChanged(() => IsSearchEmpty);
            }
        }

        /// <summary>
        /// Closing the footer collapses the menu state. The setter then re-raises the dependent
        /// counters and recomputes Back and Hide in the same way as the NavigationStackCount
        /// setter.
        /// </summary>
        public bool FooterContentVisible
        {
            get => _footerContentVisible;
            set
            {
                SetProperty(ref _footerContentVisible, value);
                if (!_footerContentVisible) MenuState = MenuStates.Collapsed;
                RaisePropertyChanged(() => ButtonPanelCount);
                RaisePropertyChanged(() => NavigationStackCount);
                RaisePropertyChanged(() => MenuState);

                BackMenuButtonVisible = _footerContentVisible && NavigationStackCount > 0;
                HideMenuButtonVisible = _footerContentVisible && NavigationStackCount == 0;
            }
        }
        public bool HideMenuButtonVisible
        {
            get => _hideMenuButtonVisible;
            set => SetProperty(ref _hideMenuButtonVisible, value);
        }
        public bool BackMenuButtonVisible
        {
            get => _backMenuButtonVisible;
            set => SetProperty(ref _backMenuButtonVisible, value);
        }

        /// <summary>
        /// True when CurrentOrder has a BillTime, set in InitializeData. While it is true, the
        /// following return early or skip their work: menu preparation, dish selection and editing,
        /// repeating, the home menu and the quick menu.
        /// </summary>
        public bool GuestBillPrinted
        {
            get => _prechequed;
            set => SetProperty(ref _prechequed, value);
        }

        public bool InSelectionMode
        {
            get => _inSelectionMode;
            set => SetProperty(ref _inSelectionMode, value);
        }

        public MenuPanelState MenuPanelState
        {
            get => _menuPanelState;
            set => SetProperty(ref _menuPanelState, value);
        }

        public MenuStates LastMenuState { get; set; }

        public string FirstQuickMenuName
        {
            get => _firstQuickMenuName;
            set => SetProperty(ref _firstQuickMenuName, value);
        }

        public string SecondQuickMenuName
        {
            get => _secondQuickMenuName;
            set => SetProperty(ref _secondQuickMenuName, value);
        }

        public string ThirdQuickMenuName
        {
            get => _thirdQuickMenuName;
            set => SetProperty(ref _thirdQuickMenuName, value);
        }

        /// <summary>
        /// Starts as an empty collection, so bindings have a list before the order loads.
        /// </summary>
        private MvxObservableCollection<MenuItemVm> _menuItems = new MvxObservableCollection<MenuItemVm>();
        private List<MvxObservableCollection<MenuItemVm>> _navigationStack = new List<MvxObservableCollection<MenuItemVm>>();
        /// <summary>
        /// Top-level combo entries, filled by InitializeCombo: the category entries come first,
        /// then the uncategorized combos. DoHomeNavigation wraps them into a single entry.
        /// </summary>
        private List<MenuItemVm> ComboItems { get; set; } = new List<MenuItemVm>();
        private List<MenuItemVm> UncategorizedComboMenuItems { get; set; } = new List<MenuItemVm>();
        /// <summary>
        /// Combos grouped under their category. DoMenuItemClick reads them when a combo category
        /// entry is tapped.
        /// </summary>
        private Dictionary<ComboCategory, List<MenuItemVm>> CombosByCategory { get; set; } = new Dictionary<ComboCategory, List<MenuItemVm>>();
        /// <summary>
        /// Search source with one entry per cached product visible in the table's section.
        /// MarkProductsAsVisible builds it and the SearchQuery setter filters it.
        /// </summary>
        public List<MenuItemVm> AllCachedProductsMenuViewModels { get; set; } = new List<MenuItemVm>();
        public void HideProgress()
        {
            IsProgressVisible = false;
        }

        public void ShowProgress()
        {
            IsProgressVisible = true;
        }
        /// <summary>
        /// MvvmCross calls this before Initialize, so the loader and the order source are in place
        /// when LoadOrder runs.
        /// </summary>
        public override void Prepare(OrderNavigationParams navParam)
        {
            _orderLoader = LoadOrderFactory.Create(navParam);
            OrderSource = navParam.OrderSource;
        }

        /// <summary>
        /// May continue off the UI thread after the base call. Nothing loads when no user is logged
        /// in.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize().ConfigureAwait(false);

            if (Repository.CurrentUser != null)
            {
                await LoadOrder(false).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs the load on the thread pool. The async lambda returns the alert task instead of
        /// awaiting it. Awaiting LoadOrder therefore ends once an error alert has started, not when
        /// the user dismisses it. On success the method stores the order and loyalty data and sets
        /// the guest count and title. It then runs InitializeCombo before InitializeData, so
        /// ComboItems exist when InitializeData opens the home menu. Any exception is logged to App
        /// Center and Serilog and shown as an alert.
        /// </summary>
        internal Task LoadOrder(bool reloadById = false)
        {
            return Task.Run<Task>(async () =>
            {
                try
                {
                    Log.Information("Order - Getting order from Front.");
                    // The load races a 350 ms timer. If the timer wins, the spinner shows and the
                    // code waits a further 1200 ms before awaiting the result, so the spinner
                    // stays up at least that long. A 400 ms load is read at 1550 ms, and a 3 s
                    // load is read when it ends. Both branches log which side of 350 ms the load
                    // fell on.
                    var timeout = Task.Delay(350);
                    // A reload by Id needs CurrentOrder from an earlier load.
                    var task = reloadById
                              ? new OpenOrderById(CurrentOrder.Id).Load()
                              : _orderLoader.Load();

                    if (await Task.WhenAny(timeout, task).ConfigureAwait(false) == timeout)
                    {
                        ShowProgress();
                        AppcenterAnalytics.TrackAndLogEvent("Order",
                                                            reloadById ? "Reloading time" : "Loading time",
                                                            "More than 350ms");
                        await Task.Delay(1200).ConfigureAwait(false);
                    }
                    else
                    {
                        AppcenterAnalytics.TrackAndLogEvent("Order",
                                                            reloadById ? "Reloading time" : "Loading time",
                                                            "Less than 350ms");
                    }

                    var (code, response) = await task.ConfigureAwait(false);
                    HideProgress();

                    // An Ok code that carries an ErrorMessage is still treated as a failure; the
                    // message is only shown.
                    if (code == MessageCode.Ok)
                    {
                        if (!string.IsNullOrWhiteSpace(response.ErrorMessage))
                        {
                            return HideProgressShowAlert(response.ErrorMessage);
                        }

                        CurrentOrder = response.Order;
                        Loyalty = response.Loyalty;
                        GuestsCount = CurrentOrder.GuestCount;
                        // In QSR mode the title shows the order number; otherwise it shows the
                        // table number.
                        Table = Repository.CurrentUser.Configuration.QsrMode ?
                                $"{Translate.Order} {CurrentOrder.Number}" :
                                $"{Translate.table} {CurrentOrder.Table.Number}";
                        InitializeCombo();
                        InitializeData();
                    }
                    else
                    {
                        return HideProgressShowAlert(code.ToString());
                    }
                }
                catch (Exception e)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                    Log.Error(e, "OrderPage:LoadData");
                    return HideProgressShowAlert(e.Message);
                }

                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Builds combo menu entries from the loyalty result, only when the loyalty card setting is
        /// on and a result exists. Categories are sorted by name and shown in upper case. Each
        /// combo of each program result becomes an entry named after its program and carrying the
        /// program id. Combos are then grouped by CategoryId. A null id puts them in the
        /// uncategorized list, sorted by name. A known id fills CombosByCategory. An id with no
        /// matching category drops them. Errors are logged and leave the lists as far as they got.
        /// </summary>
        private void InitializeCombo()
        {
            try
            {
                if (Repository.CurrentUser.Configuration.IsBraratroCardEnabled &&
                    Loyalty.LoyaltyResult != null)
                {
                    var comboCategories = new List<MenuItemVm>();
                    var comboCategoriesRes = new List<ComboCategory>();
                    if (Loyalty.LoyaltyResult.ProgramResults != null)
                    {
                        // `is true` treats a null category list as empty.
                        if (Loyalty.LoyaltyResult.ComboCategories?.Any() is true)
                        {
                            comboCategoriesRes =
                                Loyalty.LoyaltyResult.ComboCategories.OrderBy(category => category.Name).ToList();

                            foreach (var category in comboCategoriesRes)
                            {
                                comboCategories.Add(new MenuItemVm(null)
                                {
                                    ComboCategoryItemViewModel = new ComboCategoryItemViewModel(category),
                                    Name = category.Name.ToUpper()
                                });
                            }
                        }

                        var combos = new List<MenuItemVm>();
                        // Results without combos are skipped. Every combo of one program shares
                        // that program's id and name.
                        foreach (var result in Loyalty.LoyaltyResult.ProgramResults.Where(x => x.Combos != null))
                        {
                            foreach (var combo in result.Combos)
                            {
                                combos.Add(new MenuItemVm(null)
                                {
                                    ComboViewModel = new ComboViewModel
                                    {
                                        Id = result.ProgramId,
                                        CurrentOrderGuestViewModel = CurrentOrderGuest,
                                        Name = result.Name,
                                        ComboItems = new List<ComboGroupViewModel>(
                                                         combo.Groups.Select(
                                                             comboGroup => new ComboGroupViewModel(comboGroup))
                                                                     .ToList()),
                                        ComboSpecification = combo
                                    },
                                    Name = result.Name,
                                    IsUiEnabled = true
                                });
                            }
                        }

                        // Combos with CategoryId a, a and null give two groups: a with two
                        // entries, and the null key with one.
                        var distortedCombos = combos.GroupBy(model => model.ComboViewModel.ComboSpecification.CategoryId).ToList();

                        foreach (var category in distortedCombos)
                        {
                            if (category.Key is null)
                            {
                                UncategorizedComboMenuItems.AddRange(category.OrderBy(model => model.Name));
                                continue;
                            }

                            var categoryRes =
                                comboCategoriesRes.FirstOrDefault(comboCategory => comboCategory.Id == category.Key);
                            if (categoryRes != null) CombosByCategory.Add(categoryRes, category.ToList());
                        }
                    }

                    // Union keeps the category entries first, followed by the uncategorized
                    // combos.
                    if (UncategorizedComboMenuItems.Any())
                    {
                        ComboItems.AddRange(comboCategories.Union(UncategorizedComboMenuItems));
                    }
                    else
                    {
                        ComboItems.AddRange(comboCategories);
                    }

                    // When any combo entry exists, the menu opens on them. The sort matches the
                    // one in the MenuItems setter.
                    if (ComboItems.Any())
                    {
                        MenuItems = new MvxObservableCollection<MenuItemVm>(ComboItems
                            .OrderByDescending(model => model.IsProductGroup)
                            .OrderByDescending(model => model.IsComboGroup));
                    }
                }
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                Log.Error(e, "Order:LoadCombo");
            }
        }

        /// <summary>
        /// The order of steps matters. TableSectionId is set first because HandleGuestBillPrinted,
        /// the quick menu and MarkProductsAsVisible all filter by it. Guests must exist before
        /// InitializeQuickMenu and InitializeMenu pick a guest. First throws
        /// InvalidOperationException when no section holds the order's table, and LoadOrder catches
        /// it and shows an alert.
        /// </summary>
        private void InitializeData()
        {
            Log.Information("[Order] - Initialize loaded order");
            GuestBillPrinted = CurrentOrder.BillTime.HasValue;
            TableSectionId = Repository.CurrentUser.Sections.First(s =>
                s.Tables.Any(t => t.Id == CurrentOrder.Table.Id)).Id;

            Log.Information($"[Order:Info] - Waiter's Id ({CurrentOrder.WaiterId})");

            // Guests get UniqueId 0, 1, 2 and so on, in server order. DoAddGuest continues from
            // the maximum plus one.
            var uniId = 0;
            // Each guest entry receives the page's shared commands and the CanSelectAction
            // callback, so guest-level actions route back to this page.
            Guests = new MvxObservableCollection<OrderGuestItemVm>(
                CurrentOrder.Guests.Select(guest => new OrderGuestItemVm(this,
                                                                         guest,
                                                                         UpdateGuestsCommand,
                                                                         RemoveGuestCommand,
                                                                         MoveDishesToGuestCommand,
                                                                         CanSelectAction,
                                                                         uniId++)));

            Log.Information($"[Order:Info] - Order status: {Status}.");

            HandleGuestBillPrinted();
            InitializeQuickMenu();
            InitializeMenu();

            // The returned token must be kept, because MvvmCross messenger subscriptions are weak
            // by default. Messages arrive on a thread-pool thread.
            _tokenScrollToOrderItem = _messenger.SubscribeOnThreadPoolThread<ScrollToOrderItemMessage>(DoScrollToOrderItem);

            IsFooterVisible = true;

            MarkProductsAsVisible();
            // The linked-client icon shows when the order has any client attached.
            GuestLinkedIconVisibility = CurrentOrder.Clients.Any();
        }

        /// <summary>
        /// Runs only while the guest bill is not printed. A group is marked visible when it, or any
        /// nested subgroup, holds a product in the table's section. Each product is marked by its
        /// section and given its stoplist remaining amount. The visible ones are cached as
        /// FlatProducts and FlatProductGroups for the home menu.
        /// </summary>
        private void HandleGuestBillPrinted()
        {
            if (GuestBillPrinted == false)
            {
                foreach (var productGroup in Repository?.Menu?.ProductGroups)
                {
                    productGroup.VisibleInMenu = ProductsInGroup(productGroup);
                }

                foreach (var product in Repository?.Menu?.Products)
                {
                    product.VisibleInMenu = ProductIsInCurrentSection(product);
                    SetRemainingAmount(product);
                }

                FlatProducts = Repository.Menu.Products.Where(product => product.VisibleInMenu).ToList();

                FlatProductGroups = Repository.Menu.ProductGroups.Where(productGroup => productGroup.VisibleInMenu).ToList();
            }
        }

        /// <summary>
        /// With the bill printed, no guest is selected. Otherwise the first guest with no dishes is
        /// selected and scrolled to through DoOrderGuestClick. If every guest has dishes, the first
        /// guest is selected.
        /// </summary>
        private void InitializeMenu()
        {
            if (!GuestBillPrinted)
            {
                if (Guests.Any(g => !g.Items.Any()))
                {
                    DoOrderGuestClick(Guests.First(g => !g.Items.Any()));
                }
                else
                {
                    CurrentOrderGuest = Guests.FirstOrDefault();
                    CurrentOrderGuest.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// An async void method, so InitializeData does not wait for it. With ShowQuickMenuOnStart,
        /// the quick pages are built and the first one is opened. Otherwise, when editing is
        /// allowed and some guest has no dishes, the home menu opens. In any other case the menu
        /// keeps whatever InitializeCombo set.
        /// </summary>
        private async void InitializeQuickMenu()
        {
            if (Repository.CurrentUser.Configuration.ShowQuickMenuOnStart)
            {
                LoadQuickMenuItems();
                QuickMenuNavigationCommand.Execute();
            }
            else if (!GuestBillPrinted && Guests.Any(g => !g.Items.Any()))
            {
                await DoHomeNavigation();
            }
        }

        /// <summary>
        /// Builds the quick pages here if they were not already built at start. It then marks every
        /// cached product by section and stoplist and keeps the visible ones as search entries.
        /// </summary>
        private void MarkProductsAsVisible()
        {
            if (!Repository.CurrentUser.Configuration.ShowQuickMenuOnStart)
            {
                LoadQuickMenuItems();
            }

            foreach (var product in Repository.AllCachedProducts)
            {
                product.VisibleInMenu = ProductIsInCurrentSection(product);
                SetRemainingAmount(product);
            }

            AllCachedProductsMenuViewModels = Repository.AllCachedProducts.Where(product => product.VisibleInMenu).Select(product => new MenuItemVm(Repository.CurrentUser.Stoplist, product)).ToList();
        }

        /// <summary>
        /// Callback handed to dish and guest entries. In selection mode, the tapped dish toggles.
        /// The method records the mode, recomputes it from the selected count, and returns the
        /// earlier value, so the caller learns whether selection mode was already on. It also tells
        /// the view whether Remove may show.
        /// </summary>
        internal bool CanSelectAction(OrderDishItemVm itemViewModel)
        {
            if (InSelectionMode)
            {
                itemViewModel.IsSelected = !itemViewModel.IsSelected;
            }

            var inselectionMode = InSelectionMode;
            UpdateInSelectionMode(true);

            // Remove stays visible only when no selected dish has a status other than Added. With
            // nothing selected, the answer is also true.
            ChangeRemoveActionButtonVisibility?.Invoke(!Guests.Any(model => model.Items.Any(orderItem => orderItem.IsSelected && orderItem.Status is not OrderItemStatusInternal.Added)));

            return inselectionMode;
        }

        /// <summary>
        /// A product on the stoplist gets its listed Amount; any other product gets 999.
        /// DoMenuItemClick refuses products whose amount is 0 or less.
        /// </summary>
        private void SetRemainingAmount(Product product)
        {
            var ingredientsOnStoplist = Repository.CurrentUser.Stoplist?.FirstOrDefault(s => s.Id == product.Id);
            product.RemainingAmount = ingredientsOnStoplist?.Amount ?? 999;
        }

        /// <summary>
        /// Reads the quick menu stored for the table's section. Entries 0, 1 and 2 fill the first,
        /// second and third pages, and a page without a name is labelled I, II or III. A null entry
        /// is skipped, leaving that page as it was.
        /// </summary>
        private void LoadQuickMenuItems()
        {
            if (Repository.Menu.QuickMenu != null &&
                Repository.Menu.QuickMenu.ContainsKey(TableSectionId))
            {
                var quickMenu = Repository.Menu.QuickMenu[TableSectionId];
                if (quickMenu != null)
                {
                    for (var i = 0; i < 3; i++)
                    {
                        var itemList = quickMenu[i];
                        if (itemList == null) continue;

                        switch (i)
                        {
                            case 0:
                                FirstQuickMenuName = !string.IsNullOrEmpty(itemList.Name) ? itemList.Name : "I";
                                QuickFirstMenuItems = new MvxObservableCollection<MenuItemVm>(GetQuickMenuPage(itemList.Items));
                                break;
                            case 1:
                                SecondQuickMenuName = !string.IsNullOrEmpty(itemList.Name) ? itemList.Name : "II";
                                SecondMenuItems = new MvxObservableCollection<MenuItemVm>(GetQuickMenuPage(itemList.Items));
                                break;
                            case 2:
                                ThirdQuickMenuName = !string.IsNullOrEmpty(itemList.Name) ? itemList.Name : "III";
                                ThirdMenuItems = new MvxObservableCollection<MenuItemVm>(GetQuickMenuPage(itemList.Items));
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses one of two layouts. If any item lacks a Position, the page is a plain list in
        /// source order. Otherwise items are placed in an 8-row, 3-column grid at row X and column
        /// Y. The grid is then flattened row by row, with filler entries in empty cells. Positions
        /// outside rows 0–7 or columns 0–2 throw IndexOutOfRangeException. Product groups are
        /// looked up by id in the cached groups, and an unknown id is skipped.
        /// </summary>
        private List<MenuItemVm> GetQuickMenuPage(List<QuickMenuItem> elementItems)
        {
            var quickMenu = new List<MenuItemVm>();

            if (elementItems.Any(item => item.Position == null))
            {
                foreach (var item in elementItems)
                {
                    if (item == null) continue;

                    if (item.Product != null)
                    {
                        quickMenu.Add(new MenuItemVm(Repository.CurrentUser.Stoplist, item.Product));
                    }
                    else
                    {
                        var group = Repository.AllCachedProductGroups?.FirstOrDefault(group => group.Id == item.ProductGroupId);
                        if (group != null)
                        {
                            quickMenu.Add(new MenuItemVm(Repository.CurrentUser.Stoplist, null, group));
                        }
                    }
                }
            }
            else
            {
                // With every row kept, position X 2, Y 1 lands at index 2 × 3 + 1 = 7 of the
                // flattened list.
                var arrayMenu = new MenuItemVm[8, 3];
                foreach (var item in elementItems)
                {
                    if (item == null) continue;

                    if (item.Product != null)
                    {
                        var quickMenuItem = new MenuItemVm(Repository.CurrentUser.Stoplist, item.Product);
                        if (item.Position != null)
                        {
                            arrayMenu[item.Position.X, item.Position.Y] = quickMenuItem;
                        }
                    }
                    else
                    {
                        var group = Repository.AllCachedProductGroups?.FirstOrDefault(group => group.Id == item.ProductGroupId);
                        if (group != null)
                        {
                            var quickMenuItem = new MenuItemVm(Repository.CurrentUser.Stoplist, null, group);
                            arrayMenu[item.Position.X, item.Position.Y] = quickMenuItem;
                        }
                    }
                }

                for (var row = 0; row < arrayMenu.GetLength(0); row++)
                {
                    var rowItems = new List<MenuItemVm>();

                    for (var column = 0; column < arrayMenu.GetLength(1); column++)
                    {
                        var item = arrayMenu[row, column];
                        rowItems.Add(item ?? new MenuItemVm(true));
                    }

                    // Rows whose three cells all report IsEmpty are left out, so the result is a
                    // multiple of 3 entries.
                    if (rowItems.All(model => model.IsEmpty)) continue;

                    quickMenu.AddRange(rowItems);
                }
            }

            return quickMenu;
        }

        private void DoScrollToOrderItem(ScrollToOrderItemMessage scrollToOrderItemMessage)
        {
            ScrollToItemAction?.Invoke(scrollToOrderItemMessage.Sender);
        }

        /// <summary>
        /// Counts selected dishes across all guests. When asked, the mode turns on exactly when the
        /// count is above 0; with false, the mode is kept. Either way, every guest gets the mode
        /// and the title gets the count, for example "3" for three selected dishes.
        /// </summary>
        public void UpdateInSelectionMode(bool needUpdateInSelectionMode = true)
        {
            var inSelection = Guests.Sum(guest => guest.Items.Count(model => model.IsSelected));

            if (needUpdateInSelectionMode)
            {
                InSelectionMode = inSelection > 0;
            }

            foreach (var guest in Guests)
            {
                guest.DishSelectionIsActive = InSelectionMode;
            }

            SetActionModeTitleAction?.Invoke(inSelection.ToString());
        }

        public Task<bool?> HideProgressShowAlert(string text)
        {
            HideProgress();
            return ShowAlert(text);
        }

        public Task<bool?> HideProgressShowAlert(MessageCode messageCode)
        {
            return HideProgressShowAlert(messageCode.ToString());
        }

        /// <summary>
        /// Pops the navigation stack to its root before disposing the scroll subscription. The
        /// token is null when data never loaded.
        /// </summary>
        private async Task CloseThisAndClean()
        {
            await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint()).ConfigureAwait(false);
            _tokenScrollToOrderItem?.Dispose();
        }

        /// <summary>
        /// A plain dish is repeated by replaying a menu click on its primary product, so it follows
        /// DoMenuItemClick's rules: it bumps a matching plain line or opens the editor. A combo is
        /// copied instead. Each skeleton slot keeps its key but gets a new product with a new Id,
        /// new modifier copies with new Ids, status Added, the default course, and cleared print
        /// and cooking times. The copy goes to CurrentOrderGuest, which may differ from the
        /// original dish's guest.
        /// </summary>
        public void RepeatDish(OrderDishItemVm item)
        {
            if (!item.IsCombo)
            {
                var menuItem = new MenuItemVm(Repository.CurrentUser.Stoplist, item.OrderItem.PrimaryProduct);
                MenuItemClickCommand.Execute(menuItem);
            }
            else
            {
                // Modifiers and ModifierGroups are copied into new lists, but the elements inside
                // them are the same objects as in the source slot.
                var skeleton = new Dictionary<Guid, ProductInOrder>();
                foreach (var pair in item.ComboInOrder.Skeleton)
                {
                    skeleton.Add(pair.Key, new ProductInOrder
                    {
                        Amount = pair.Value.Amount,
                        AssignedSize = pair.Value.AssignedSize,
                        Id = Guid.NewGuid(),
                        PrimaryAssignedModifiers =
                            pair.Value.PrimaryAssignedModifiers.Select(order =>
                                                                           new ModifierInOrder
                                                                           {
                                                                               Amount = order.Amount,
                                                                               FreeChargeAmount =
                                                                                   order.FreeChargeAmount,
                                                                               Id = Guid.NewGuid(),
                                                                               ModifierGroupFixedId =
                                                                                   order.ModifierGroupFixedId,
                                                                               Product = order.Product,
                                                                               DefaultAmount = order.DefaultAmount,
                                                                               Price = order.Price,
                                                                               Deleted = order.Deleted,
                                                                               AmountIndependentOfParentAmount =
                                                                                   order.AmountIndependentOfParentAmount,
                                                                               Cost = order.Cost,
                                                                               HideIfDefaultAmount =
                                                                                   order.HideIfDefaultAmount
                                                                           }).ToList(),
                        Price = pair.Value.Price,
                        SecondaryProduct = pair.Value.SecondaryProduct,
                        SecondaryAssignedModifiers =
                            pair.Value.SecondaryAssignedModifiers.Select(order =>
                                                                             new ModifierInOrder
                                                                             {
                                                                                 Amount = order.Amount,
                                                                                 FreeChargeAmount = order.FreeChargeAmount,
                                                                                 Id = Guid.NewGuid(),
                                                                                 ModifierGroupFixedId =
                                                                                     order.ModifierGroupFixedId,
                                                                                 Product = order.Product,
                                                                                 DefaultAmount = order.DefaultAmount,
                                                                                 Price = order.Price,
                                                                                 Deleted = order.Deleted,
                                                                                 AmountIndependentOfParentAmount =
                                                                                     order
                                                                                       .AmountIndependentOfParentAmount,
                                                                                 Cost = order.Cost,
                                                                                 HideIfDefaultAmount =
                                                                                     order.HideIfDefaultAmount
                                                                             }).ToList(),
                        Status = OrderItemStatusInternal.Added,
                        PrimaryProduct = pair.Value.PrimaryProduct,
                        Modifiers = new List<ModifierFixed>(pair.Value.Modifiers),
                        Deleted = pair.Value.Deleted,
                        Cost = pair.Value.Cost,
                        CommonAssignedModifiers = pair.Value.CommonAssignedModifiers.Select(order =>
                                                                                                new ModifierInOrder
                                                                                                {
                                                                                                    Amount =
                                                                                                        order.Amount,
                                                                                                    FreeChargeAmount =
                                                                                                        order
                                                                                                          .FreeChargeAmount,
                                                                                                    Id = Guid.NewGuid(),
                                                                                                    ModifierGroupFixedId =
                                                                                                        order
                                                                                                          .ModifierGroupFixedId,
                                                                                                    Product =
                                                                                                        order.Product,
                                                                                                    DefaultAmount =
                                                                                                        order
                                                                                                          .DefaultAmount,
                                                                                                    Price = order.Price,
                                                                                                    Deleted =
                                                                                                        order.Deleted,
                                                                                                    AmountIndependentOfParentAmount =
                                                                                                        order
                                                                                                          .AmountIndependentOfParentAmount,
                                                                                                    Cost = order.Cost,
                                                                                                    HideIfDefaultAmount =
                                                                                                        order
                                                                                                          .HideIfDefaultAmount
                                                                                                }).ToList(),
                        Comment = pair.Value.Comment,
                        CookingFinishTime = null,
                        CookingStartTime = null,
                        Course = OrderItemCourseInternal.Default,
                        ModifierGroups = new List<ModifierGroupFixed>(pair.Value.ModifierGroups),
                        PrintTime = null,
                        Printed = false,
                        ServeTime = null
                    });
                }

                // The new combo gets a fresh Id and ItemId and starts with IsAmountActive false.
                // Amount, price, name and source action come from the original.
                var newAssignedCombo = new ComboInOrder
                {
                    Id = Guid.NewGuid(),
                    GuestId = CurrentOrderGuest.Id,
                    Amount = item.ComboInOrder.Amount,
                    Price = item.ComboInOrder.Price,
                    Name = item.ComboInOrder.Name,
                    IsAmountActive = false,
                    ItemId = Guid.NewGuid(),
                    SourceActionId = item.ComboInOrder.SourceActionId,
                    Skeleton = skeleton
                };
                // Remove and update commands come from the current guest, so removing the copy
                // acts on that guest's list.
                var newItemVm = new OrderDishItemVm(this, newAssignedCombo, CurrentOrderGuest.RemoveComboFromGuestCommand, CurrentOrderGuest.UpdateGuestsCommand, CanSelectAction);

                CurrentOrderGuest.Items.Add(newItemVm);
                RaisePropertyChanged(() => CurrentOrderGuest);
                RaisePropertyChanged(() => Guests);
                RaisePropertyChanged(() => Subtotal);
            }
        }

        /// <summary>
        /// Posts the original order and the changed snapshot, optionally asking for a bill print.
        /// It uses the same 350 ms race and 1200 ms spinner wait as LoadOrder. A transport failure
        /// returns its code with no message. SaveOk returns Ok, and prints the returned receipt on
        /// the Bluetooth printer when mobile printing was available. Any other result returns
        /// ErrorFromPlugin with the first server message, or a fixed English text when there is
        /// none.
        /// </summary>
        public async Task<(MessageCode code, string message)> SaveOrderOnBraratro(bool guestBill = false)
        {
            var timeout = Task.Delay(350);

            // GetChanged clears each dish's Printed flag while it builds the snapshot. Print
            // requests are therefore consumed when the payload is built, whatever the save result.
            var session = new SaveOrderDto
            {
                NeedToPrintBillCheque = guestBill,
                Original = CurrentOrder,
                Changed = GetChanged()
            };

            var saveTask = SendOrderSave(session);

            if (await Task.WhenAny(timeout, saveTask).ConfigureAwait(false) == timeout)
            {
                AppcenterAnalytics.TrackAndLogEvent("Order", "Saving time", "More than 350ms");
                ShowProgress();
                await Task.Delay(1200).ConfigureAwait(false);
            }
            else
            {
                AppcenterAnalytics.TrackAndLogEvent("Order", "Saving time", "Less than 350ms");
            }

            var (code, data) = await saveTask.ConfigureAwait(false);
            HideProgress();

            if (code != MessageCode.Ok)
            {
                return (code, null);
            }

            // Item1 is the server result; Item2 says whether mobile printing was available when
            // the request was sent.
            var result = data.Item1;

            if (result.Result == Response.SaveOk)
            {
                if (data.Item2 && result.MobilePrinted is not null)
                {
                    Mvx.IoCProvider.Resolve<IPrintingService>().PrintOnBluetoothPrinter(result.MobilePrinted.PrintedString, result.MobilePrinted.CodePage);
                }
                return (MessageCode.Ok, null);
            }

            var error = result.Messages?.Count > 0 ? result.Messages.FirstOrDefault() : "An error has occured while saving the order. Please try again.";
            return (MessageCode.ErrorFromPlugin, error);
        }

        /// <summary>
        /// Adds printer details to the session and posts it as protobuf to op/saveorderproto with
        /// the waiter's pin. The Bluetooth service is resolved only on Android. The network printer
        /// address is always sent, while Bluetooth details are considered only when a bill print is
        /// requested. On failure the tuple carries a null result and false.
        /// </summary>
        private async Task<(MessageCode code, Tuple<EditingSessionResult, bool> data)> SendOrderSave(SaveOrderDto session)
        {
            var platformSpecificSettings = Mvx.IoCProvider.Resolve<IPlatformSpecificSettings>();
            IBluetoothService bluetoothService = null;
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                bluetoothService = Mvx.IoCProvider.Resolve<IBluetoothService>();
            }

            session.PrinterIpAddress = platformSpecificSettings.GetPrinterAddress();
            var mobilePrintAvaliable = false;
            if (session.NeedToPrintBillCheque)
            {
                var btSettings = platformSpecificSettings.GetMobilePrinterSettings();
                if (btSettings is not null)
                {
                    // An empty characters-per-line setting becomes "32"; a value such as "48" is
                    // sent as is.
                    session.BluetoothPrinterChartersPerLine =
                        string.IsNullOrEmpty(platformSpecificSettings.GetMobilePrinterSettings().ChartersPerLine)
                            ? "32"
                            : btSettings.ChartersPerLine;
                }

                // When Bluetooth printing is enabled but not ready, one connection attempt is made
                // to the saved address. Mobile printing is then reported only if the printer is
                // ready afterwards.
                if (bluetoothService is not null
                    && btSettings is not null
                    && btSettings.IsModeEnabled
                    && !bluetoothService.IsReadyToPrint())
                {
                    await bluetoothService.CheckAndConnect(btSettings.SelectedAddress);
                }
                mobilePrintAvaliable = btSettings is not null
                                       && btSettings.IsModeEnabled
                                       && bluetoothService is not null
                                       && bluetoothService.IsReadyToPrint();
                session.MobilePrintAvaliable = mobilePrintAvaliable && session.NeedToPrintBillCheque;
            }

            var (code, result) =
                await _pluginContext.Strategy<ProtobufStrategy>()
                                    .Post<EditingSessionResult>($"op/saveorderproto/{Repository.CurrentUser.Waiter.Pin}",
                                                                session).ConfigureAwait(false);

            return code != MessageCode.Ok ? (code, new Tuple<EditingSessionResult, bool>(null, false))
                                          : (MessageCode.Ok, new Tuple<EditingSessionResult, bool>(result, mobilePrintAvaliable));
        }

        /// <summary>
        /// Builds the save snapshot from Guests. It includes every guest's id and name and every
        /// plain dish as a SavedOrderProduct, with its modifiers, common modifiers, sizes and any
        /// nested secondary product. Every combo becomes an AssignedCombo whose skeleton slots map
        /// to SavedOrderProduct. Plain dishes flagged Deleted are sent with the flag, but dishes
        /// removed from a guest's Items do not appear. The Status sent is the loaded order's
        /// status.
        /// </summary>
        private SavedOrder GetChanged()
        {
            var changed = new SavedOrder
            {
                Id = CurrentOrder.Id,
                Status = Status,
                Guests = new List<SavedGuest>(),
                Products = new List<SavedOrderProduct>(),
                Combos = new List<AssignedCombo>()
            };

            foreach (var orderGuest in Guests)
            {
                changed.Guests.Add(new SavedGuest
                {
                    Id = orderGuest.Id,
                    Name = orderGuest.Name
                });

                foreach (var itemChanged in orderGuest.Items.Where(model => !model.IsCombo).Select(model => model.OrderItem))
                {
                    // NeedPrint carries the dish's Printed flag, set for example by
                    // DoPrintSelectedItems. It is captured here before the flag is cleared below.
                    var order = new SavedOrderProduct
                    {
                        Amount = itemChanged.Amount,
                        Deleted = itemChanged.Deleted,
                        GuestId = orderGuest.Id,
                        Id = itemChanged.Id,
                        ProductId = itemChanged.PrimaryProduct.Id,
                        Status = itemChanged.Status,
                        Course = itemChanged.Course,
                        NeedPrint = itemChanged.Printed,
                        Comment = itemChanged.Comment,
                        ProductSizes = new List<ProductSize>(),
                        HaveGiftPrice = itemChanged.HaveGiftPrice
                    };

                    // Cleared right after NeedPrint captured it. The secondary product below
                    // copies order.NeedPrint, so it keeps the print request.
                    itemChanged.Printed = false;

                    foreach (var modifier in itemChanged.PrimaryAssignedModifiers)
                    {
                        order.Modifiers.Add(new SavedProductModifier
                        {
                            Id = modifier.Id,
                            SimpleId = modifier.Product.Id,
                            GroupId = modifier.ModifierGroupFixedId,
                            AmountIndependentOfParentAmount = modifier.AmountIndependentOfParentAmount,
                            Amount = modifier.Amount
                        });
                    }

                    foreach (var modifier in itemChanged.CommonAssignedModifiers)
                    {
                        order.CommonModifiers.Add(new SavedProductModifier
                        {
                            Id = modifier.Id,
                            SimpleId = modifier.Product.Id,
                            GroupId = modifier.ModifierGroupFixedId,
                            AmountIndependentOfParentAmount = modifier.AmountIndependentOfParentAmount,
                            Amount = modifier.Amount
                        });
                    }

                    // When the dish has assigned sizes, that list object replaces the empty one,
                    // so the payload shares it with the dish.
                    if (itemChanged?.AssignedProductSizes is not null)
                    {
                        order.ProductSizes = itemChanged.AssignedProductSizes;
                    }

                    if (itemChanged?.SecondaryProduct != null)
                    {
                        // A secondary product (for example, the second half of a combined dish) is
                        // sent nested inside its primary. It shares the primary's amount, status,
                        // course, print request and comment, but gets a fresh Id on every save.
                        order.SecondaryProduct = new SavedOrderProduct
                        {
                            Amount = itemChanged.Amount,
                            Deleted = itemChanged.Deleted,
                            GuestId = orderGuest.Id,
                            Id = Guid.NewGuid(),
                            ProductId = itemChanged.SecondaryProduct.Id,
                            Status = itemChanged.Status,
                            Course = itemChanged.Course,
                            NeedPrint = order.NeedPrint,
                            Comment = itemChanged.Comment,
                            Modifiers = new List<SavedProductModifier>(),
                            ProductSizes = new List<ProductSize>()
                        };

                        foreach (var modifier in itemChanged.SecondaryAssignedModifiers)
                        {
                            order.SecondaryProduct.Modifiers.Add(new SavedProductModifier
                            {
                                Id = modifier.Id,
                                SimpleId = modifier.Product.Id,
                                GroupId = modifier.ModifierGroupFixedId,
                                AmountIndependentOfParentAmount = modifier.AmountIndependentOfParentAmount,
                                Amount = modifier.Amount
                            });
                        }
                    }

                    itemChanged.Printed = false;
                    changed.Products.Add(order);
                }

                // Combo slots keep their skeleton keys. A slot's comment text is read from its
                // Comment object, and its size becomes a one-item list or an empty one. A
                // secondary product reuses the slot's Id, whereas a plain dish's secondary gets a
                // new one. Slot Printed flags are sent but not cleared.
                foreach (var comboChanged in orderGuest.Items.Where(model => model.IsCombo))
                {
                    var newAssignedCombo = new AssignedCombo
                    {
                        ItemId = comboChanged.ComboInOrder.ItemId,
                        Id = comboChanged.ComboInOrder.Id,
                        Name = comboChanged.ComboInOrder.Name,
                        Amount = comboChanged.ComboInOrder.Amount,
                        GuestId = comboChanged.ComboInOrder.GuestId,
                        SourceActionId = comboChanged.ComboInOrder.SourceActionId,
                        Skeleton = comboChanged.ComboInOrder.Skeleton.ToDictionary(pair => pair.Key, pair => new SavedOrderProduct
                        {
                            Amount = pair.Value.Amount,
                            GuestId = orderGuest.Id,
                            Id = pair.Value.Id,
                            Comment = pair.Value.Comment?.Comment,
                            ProductId = pair.Value.PrimaryProduct.Id,
                            Course = pair.Value.Course,
                            ProductSizes = pair.Value?.AssignedSize != null ? new List<ProductSize> { pair.Value.AssignedSize } : new List<ProductSize>(),
                            Modifiers = pair.Value.PrimaryAssignedModifiers.Select(mod => new SavedProductModifier
                            {
                                Id = mod.Id,
                                SimpleId = mod.Product.Id,
                                GroupId = mod.ModifierGroupFixedId,
                                AmountIndependentOfParentAmount = mod.AmountIndependentOfParentAmount,
                                Amount = mod.Amount
                            }).ToList(),
                            CommonModifiers = pair.Value.CommonAssignedModifiers.Select(mod => new SavedProductModifier
                            {
                                Id = mod.Id,
                                SimpleId = mod.Product.Id,
                                GroupId = mod.ModifierGroupFixedId,
                                AmountIndependentOfParentAmount = mod.AmountIndependentOfParentAmount,
                                Amount = mod.Amount
                            }).ToList(),
                            SecondaryProduct = pair.Value.SecondaryProduct != null ? new SavedOrderProduct
                            {
                                Amount = pair.Value.Amount,
                                Deleted = pair.Value.Deleted,
                                GuestId = orderGuest.Id,
                                Id = pair.Value.Id,
                                ProductId = pair.Value.SecondaryProduct.Id,
                                Status = pair.Value.Status,
                                Course = pair.Value.Course,
                                NeedPrint = pair.Value.Printed,
                                Comment = pair.Value?.Comment?.Comment,
                                ProductSizes = pair.Value?.AssignedSize != null ? new List<ProductSize> { pair.Value?.AssignedSize } : new List<ProductSize>(),
                                Modifiers = pair.Value.SecondaryAssignedModifiers.Select(mod => new SavedProductModifier
                                {
                                    Id = mod.Id,
                                    SimpleId = mod.Product.Id,
                                    GroupId = mod.ModifierGroupFixedId,
                                    AmountIndependentOfParentAmount = mod.AmountIndependentOfParentAmount,
                                    Amount = mod.Amount
                                }).ToList()
                            } : null,
                            Status = pair.Value.Status,
                            NeedPrint = pair.Value.Printed
                        }),
                        Price = comboChanged.ComboInOrder.Price
                    };

                    changed.Combos.Add(newAssignedCombo);
                }
            }
            return changed;
        }

        /// <summary>
        /// Hides the spinner and opens a cancelable bottom dialog offering repeat or exit without
        /// saving. The message is passed through CoreConverter.TryParseEnums first.
        /// SaveOrderShowError treats true as retry, false as close without saving, and null as
        /// staying on the page.
        /// </summary>
        internal Task<bool?> HideProgressShowBottomDialog(string message)
        {
            HideProgress();
            return NavigationService.Navigate<BottomTwoActions, BottomTwoActionsDialogNavigationParams, bool?>(
                new BottomTwoActionsDialogNavigationParams 
                { 
                    Cancelable = true,
                    DraftAlertMessage = CoreConverter.TryParseEnums(message),
                    RepeatText = Translate.repeat,
                    ExitText = Translate.exit_without_saving,
                    Title = Translate.order_was_not_saved
                });
        }

        internal Task<bool?> HideProgressShowBottomDialog(MessageCode messageCode)
        {
            return HideProgressShowBottomDialog(messageCode.ToString());
        }

        /// <summary>
        /// Recursive: a group qualifies when one of its own products is in the table's section or
        /// any of its subgroups qualifies. So a group holding only a subgroup with one in-section
        /// product is shown.
        /// </summary>
        public bool ProductsInGroup(ProductGroup pg)
        {
            return pg.Products.Any(ProductIsInCurrentSection) || pg.ProductGroups.Any(ProductsInGroup);
        }

        /// <summary>
        /// Matches against the default string form of TableSectionId, so section entries must use
        /// the same Guid format.
        /// </summary>
        public bool ProductIsInCurrentSection(Product product)
        {
            return product.IncludedInMenuSections.Contains(TableSectionId.ToString());
        }

        /// <summary>
        /// Clears the first guest found with IsSelected, which may be the current guest itself. It
        /// then selects CurrentOrderGuest, leaving that guest highlighted.
        /// </summary>
        public void UpdateCurrentGuest()
        {
            var selectedGuestIndex = Guests.FirstOrDefault(guest => guest.IsSelected);
            if (selectedGuestIndex != null) 
                selectedGuestIndex.IsSelected = false;
            CurrentOrderGuest.IsSelected = true;
        }

        /// <summary>
        /// Resets the stack and its mirrored count together, so the Back and Hide buttons follow.
        /// </summary>
        private void ClearNavigationStack()
        {
            NavigationStack.Clear();
            NavigationStackCount = 0;
        }

        /// <summary>
        /// Stores a copy, so later changes to MenuItems leave the saved level intact. The entries
        /// themselves are shared.
        /// </summary>
        private void AddItemToNavigationStack(MvxObservableCollection<MenuItemVm> menuItems)
        {
            NavigationStack.Add(new MvxObservableCollection<MenuItemVm>(menuItems));
            NavigationStackCount = NavigationStack.Count;
        }

        /// <summary>
        /// Goes through the MenuItems setter, which sorts unless a quick page is active, then asks
        /// the view to scroll to the top.
        /// </summary>
        private void ScrollToNewMenuLevel(MvxObservableCollection<MenuItemVm> menuLevel)
        {
            MenuItems = new MvxObservableCollection<MenuItemVm>(menuLevel);
            MenuScrollToTopAction?.Invoke();
        }

        /// <summary>
        /// Sets the state first; callers assign MenuItems afterwards, so the setter sees the new
        /// state.
        /// </summary>
        private void ScrollToChangedMenuState(MenuStates state)
        {
            MenuState = state;
            MenuScrollToTopAction?.Invoke();
        }

        #region Commands

        /// <summary>
        /// Commands backed by a field are created once; the others return a new instance on every
        /// read.
        /// </summary>
        public IMvxAsyncCommand ShowActionsCommand =>
            _showActionscommand ?? (_showActionscommand = new MvxAsyncCommand(OpenActions));

        public MvxCommand ShowRepeatOrderItemDialogCommand => new MvxCommand(DoShowRepeatOrderItemDialog);

        public MvxCommand ShowAmountOrderItemDialogCommand => new MvxCommand(DoShowAmountOrderItemDialog);

        public IMvxCommand UnselectedAllItemsCommand => new MvxCommand(DoUnselectedAllItems);

        public IMvxCommand RemoveSelectedItemsCommand => new MvxCommand(DoRemoveSelectedItems);

        public MvxCommand<OrderGuestItemVm> MoveDishesToGuestCommand =>
            _moveDishesToGuestCommand ??
            (_moveDishesToGuestCommand = new MvxCommand<OrderGuestItemVm>(DoMoveDishesToGuest));

        public MvxCommand UpdateGuestsCommand => new MvxCommand(DoUpdateGuests);
        public MvxCommand QuickMenuNavigationCommand => new MvxCommand(DoQuickMenuNavigation);

        public IMvxCommand ScheduleToPrintSelected => _printSelectedItemsCommand ?? (_printSelectedItemsCommand = new MvxCommand(DoPrintSelectedItems));

        public IMvxCommand<OrderDishItemVm> SelectDishCommand =>
            _selectDishCommand ?? (_selectDishCommand = new MvxCommand<OrderDishItemVm>(DoSelectDish));

        public MvxAsyncCommand<OrderGuestItemVm> RemoveGuestCommand =>
            _removeGuestCommand ??
            (_removeGuestCommand = new MvxAsyncCommand<OrderGuestItemVm>(DoRemoveGuest));

        public IMvxAsyncCommand<MenuItemVm> MenuItemClickCommand =>
            new MvxAsyncCommand<MenuItemVm>(DoMenuItemClick);
        public IMvxAsyncCommand<OrderDishItemVm> SelectedOrderItemCommand =>
            _selectedOrderItemCommand ?? (_selectedOrderItemCommand = new MvxAsyncCommand<OrderDishItemVm>(DoSelectedOrderItemCommand));
        public MvxCommand<string> ChangeViewStateCommand => new MvxCommand<string>(DoChangeViewState);
        public IMvxAsyncCommand FooterHomeCommand =>
            _footerHomeCommand ?? (_footerHomeCommand = new MvxAsyncCommand(DoHomeNavigation));
        public IMvxCommand ComboNavigationCommand => new MvxCommand(DoComboNavigation);
        public IMvxCommand BackNavigationCommand => new MvxCommand(DoBackNavigation);
        public IMvxCommand QuickFirstMenuNavigationCommand => new MvxCommand(DoQuickFirstMenuNavigation);
        public IMvxCommand QuickSecondMenuNavigationCommand => new MvxCommand(DoQuickSecondMenuNavigation);
        public IMvxCommand AddGuestCommand => new MvxCommand(DoAddGuest);
        public IMvxCommand QuickThirdMenuNavigationCommand => new MvxCommand(DoQuickThirdMenuNavigation);
        public IMvxAsyncCommand ExitFromOrderCommand =>
            _exitFromOrderCommand ?? (_exitFromOrderCommand = new MvxAsyncCommand(DoExitFromOrderCommand));

        public IMvxAsyncCommand OpenLastCommand => new MvxAsyncCommand(DoShowLastMenuNav);
        public IMvxAsyncCommand<OrderDishItemVm> OrderItemClickCommand => new MvxAsyncCommand<OrderDishItemVm>(DoOrderItemClick);
        public IMvxCommand<OrderGuestItemVm> OrderGuestClickCommand => new MvxCommand<OrderGuestItemVm>(DoOrderGuestClick);

        /// <summary>
        /// Does nothing until Guests is loaded, then opens the Actions page with this page as its
        /// parameter.
        /// </summary>
        private Task OpenActions()
        {
            if (Guests is null)
            {
                return Task.CompletedTask;
            }

            AppcenterAnalytics.TrackEvent("Order", "MenuToolbar", "Actions");

            return NavigationService.Navigate<Actions, OrderPage>(this);
        }

        /// <summary>
        /// The dish is captured before the dialog opens, so the dish repeated is the one shown even
        /// if CurrentRootItem changes meanwhile. Nothing happens once the bill is printed.
        /// </summary>
        private async void DoShowRepeatOrderItemDialog()
        {
            Log.Information("[Order:Info] - Show repeat item dialog.");

            if (!GuestBillPrinted)
            {
                var itemToReapeat = CurrentRootItem;
                if (await NavigationService.Navigate<RepeatDish, OrderDishItemVm, bool>(itemToReapeat))
                {
                    RepeatDish(itemToReapeat);
                }
            }
        }

        /// <summary>
        /// Opens the amount dialog for CurrentRootItem. Unlike repeating, it has no guest-bill
        /// check.
        /// </summary>
        private async void DoShowAmountOrderItemDialog()
        {
            Log.Information("[Order:Info] - Showing order amount dialog.");

            await NavigationService.Navigate<Amount, OrderDishItemVm>(CurrentRootItem);
        }

        /// <summary>
        /// Only clears flags; it does not recompute InSelectionMode or the action-mode title.
        /// </summary>
        private void DoUnselectedAllItems()
        {
            if (Guests is null)
            {
                return;
            }

            foreach (var guest in Guests)
            {
                if (guest.Items is null) continue;
                foreach (var selectedOrder in guest.Items.Where(model => model.IsSelected))
                {
                    selectedOrder.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Each guest in turn becomes CurrentOrderGuest, so the setter's root-dish adjustment runs
        /// for it, and its highlight and selection state are cleared. Selected dishes are taken out
        /// of Items rather than flagged Deleted, so GetChanged leaves them out of the next save.
        /// The original current guest is restored at the end.
        /// </summary>
        private void DoRemoveSelectedItems()
        {
            var currentGuestIndex = CurrentOrderGuest;
            foreach (var guest in Guests.ToList())
            {
                CurrentOrderGuest = guest;
                guest.IsSelected = false;
                guest.DishSelectionIsActive = false;
                // Iterating over a copy lets dishes be removed from Items during the loop.
                foreach (var selectedOrder in guest.Items.ToList().Where(model => model.IsSelected))
                {
                    guest.Items.Remove(selectedOrder);
                }
            }

            UpdateInSelectionMode(true);
            CurrentOrderGuest = currentGuestIndex;
            UpdateCurrentGuest();
        }

        /// <summary>
        /// All selected dishes are collected first, then removed from every guest, then appended to
        /// the target. Selected dishes already on the target guest therefore move to the end of its
        /// list. Selection flags on the moved dishes are cleared and the mode is recomputed. The
        /// view then scrolls to the last moved dish, or receives null when none were selected.
        /// </summary>
        private void DoMoveDishesToGuest(OrderGuestItemVm toGuest)
        {
            try
            {
                Log.Information("[Order:Info] - Move item from guest-to-guest.");
                var selectedItems = new List<OrderDishItemVm>();

                foreach (var guest in Guests.ToList())
                    selectedItems.AddRange(guest.Items.ToList().Where(model => model.IsSelected));

                foreach (var guest in Guests)
                {
                    CurrentOrderGuest = guest;
                    guest.IsSelected = false;
                    guest.DishSelectionIsActive = false;
                    foreach (var selectedOrder in guest.Items.ToList().Where(model => model.IsSelected))
                    {
                        guest.Items.Remove(selectedOrder);
                    }
                }

                CurrentOrderGuest = toGuest;
                UpdateCurrentGuest();

                foreach (var item in selectedItems)
                {
                    item.IsSelected = false;
                    // Each moved dish's remove command is rebound to the target guest, so removing
                    // it later acts on the guest list that now holds it. A combo has no OrderItem.
                    if (item.OrderItem != null) item.OrderItem.RemoveCommand = toGuest.RemoveOrderItemCommand;
                    toGuest.Items.Add(item);
                }

                UpdateInSelectionMode(true);
                ScrollToItemAction?.Invoke(selectedItems.LastOrDefault());
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                Log.Error(e, "[Order:MoveItems]");
            }
        }

        /// <summary>
        /// Passed to guests and new dishes as their update callback, so amount or price changes
        /// refresh the subtotal and the guest list.
        /// </summary>
        private async void DoUpdateGuests()
        {
            await RaisePropertyChanged(() => Subtotal);
            await RaisePropertyChanged(() => Guests);
        }

        /// <summary>
        /// Runs only when the quick bar is hidden and the bill is not printed. It opens the footer
        /// if needed, shows the bar and opens the first quick page.
        /// </summary>
        private void DoQuickMenuNavigation()
        {
            AppcenterAnalytics.TrackEvent("Order", "MenuToolbar", "QuickMenu");

            if (!QuickMenuBarVisible && !GuestBillPrinted)
            {
                if (!FooterContentVisible)
                {
                    FooterContentVisible = true;
                }

                QuickMenuBarVisible = true;
                QuickFirstMenuNavigationCommand.Execute();
            }
        }

        /// <summary>
        /// Marks selected dishes that are still Added as Printed. GetChanged sends that as
        /// NeedPrint on the next save and clears it. The selection is left as it is.
        /// </summary>
        private void DoPrintSelectedItems()
        {
            foreach (var guest in Guests)
            {
                foreach (var order in guest.Items)
                {
                    if ((order.Status == OrderItemStatusInternal.Added) &&
                        order.IsSelected)
                    {
                        order.Printed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ignored after the bill is printed. Otherwise it toggles the dish, recomputes selection
        /// mode and updates the Remove button.
        /// </summary>
        private void DoSelectDish(OrderDishItemVm item)
        {
            if (GuestBillPrinted) return;

            item.IsSelected = !item.IsSelected;
            UpdateInSelectionMode(true);
            ChangeRemoveActionButtonVisibility?.Invoke(!Guests.Any(model => model.Items.Any(orderItem => orderItem.IsSelected && orderItem.Status is not OrderItemStatusInternal.Added)));
        }

        /// <summary>
        /// Blocked once the bill time is set. With more than one guest, the guest becomes current.
        /// It is removed only if none of its dishes is printed, all are still Added, and the user
        /// answers yes; the last guest then becomes current. A guest with a printed dish is left in
        /// place without any message. With a single guest, an alert says it cannot be removed.
        /// </summary>
        private async Task DoRemoveGuest(OrderGuestItemVm guest)
        {
            if (CurrentOrder != null)
            {
                if (CurrentOrder.BillTime.HasValue)
                {
                    return;
                }
            }

            if (Guests.Count > 1)
            {
                CurrentOrderGuest = guest;

                UpdateCurrentGuest();
                if (!guest.Items.Any(item => item.Printed))
                {
                    if (!guest.Items.Any(item => item.Status != OrderItemStatusInternal.Added))
                    {
                        var result = await ShowAlert(Translate.delete_guest, string.Empty, Translate.yes, Translate.no).ConfigureAwait(false);
                        if (result == true)
                        {
                            Guests.Remove(guest);
                            CurrentOrderGuest = Guests.LastOrDefault();
                        }
                    }
                }
            }
            else
            {
                await ShowAlert(Translate.cant_remove_only_one_guest);
            }
        }

        /// <summary>
        /// Handles a tap on any menu entry. Each branch below is a separate check: a product is
        /// added or merged, a product group, combo group or combo category is drilled into, and a
        /// combo opens its editor. Nothing happens while the order is in Bill, Closed or Deleted
        /// status. The subtotal is raised at the end, and exceptions are logged with the product
        /// number.
        /// </summary>
        private async Task DoMenuItemClick(MenuItemVm vm)
        {
            try
            {
                Log.Information("[OrderPage:MenuItem] - Menu item clicked.");

                if (Status is OrderStatusInternal.Bill ||
                    Status is OrderStatusInternal.Closed ||
                    Status is OrderStatusInternal.Deleted)
                {
                    return;
                }

                // A query with visible text is cleared in the view through a direct call on
                // ClearSearchTextAction.
                if (!string.IsNullOrEmpty(SearchQuery) && !string.IsNullOrWhiteSpace(SearchQuery))
                {
                    ClearSearchTextAction.Invoke();
                }

                if (vm.Product != null)
                {
                    // Products with a remaining amount of 0 or less are ignored.
                    if (vm.Product.RemainingAmount <= 0)
                    {
                        return;
                    }

                    // Looks for a line to merge into. It must be a plain, non-combo dish of the
                    // current guest that is still Added and has the same primary product. It must
                    // have no modifiers, comment or sizes and the default course, and the product
                    // must not allow combining. Tapping a product twice with no edits gives one
                    // line with amount 2; if the first line has a comment, a second line is made.
                    var orderItemViewModel =
                        CurrentOrderGuest?.Items.FirstOrDefault(orderItemViewModel =>
                                                                    orderItemViewModel.OrderItem != null &&
                                                                    !orderItemViewModel.IsCombo &&
                                                                    orderItemViewModel.OrderItem.Status is OrderItemStatusInternal.Added &&
                                                                    !vm.Product.AllowProductsCombining &&
                                                                    orderItemViewModel.OrderItem.PrimaryProduct.Id ==
                                                                    vm.Product.Id &&
                                                                    orderItemViewModel.OrderItem.PrimaryAssignedModifiers
                                                                                      .Count == 0 &&
                                                                    string.IsNullOrEmpty(orderItemViewModel.Comment) &&
                                                                    orderItemViewModel.OrderItem.AssignedProductSizes
                                                                                      .Count == 0 &&
                                                                    orderItemViewModel.Course is
                                                                        OrderItemCourseInternal.Default);

                    if (orderItemViewModel != null)
                    {
                        // Merging stops at 999; a tap at that amount does nothing.
                        if (orderItemViewModel.Amount < 999)
                        {
                            orderItemViewModel.Amount += 1;
                        }
                    }
                    else
                    {
                        var newOrderItem = new OrderItem(
                            vm.Product,
                            CurrentOrderGuest?.RemoveOrderItemCommand,
                            UpdateGuestsCommand);

                        // UniqueId is the guest's dish count plus one, so a guest with three
                        // dishes gives 4.
                        var newItemVm = new OrderDishItemVm(this, newOrderItem, CanSelectAction)
                        {
                            UniqueId = CurrentOrderGuest.Items.Count + 1
                        };

                        // The editor opens first when the product cannot combine and needs input.
                        // That is the case when sizes exist but none is assigned. It is also the
                        // case when a group modifier has a minimum above 0 while its items'
                        // default amounts sum to 0, or a group item has a minimum above 0 and a
                        // default of 0. The same holds for a simple modifier with a minimum above
                        // 0 and a default of 0. Since && binds tighter than ||, the group test
                        // reads (minimum and zero sum) or any such item. Otherwise the dish is
                        // added straight away.
                        if (!vm.Product.AllowProductsCombining && ((newOrderItem.ProductSizes?.Count > 0 &&
                            newOrderItem.AssignedProductSizes.Count == 0) ||
                            Repository.GetGroupModifiersForProduct(vm.Product, false).Any(mod => mod.MinimumAmount > 0 && mod.Items.Sum(fxd => fxd.DefaultAmount) == 0 || mod.Items.Any(fxd => fxd.MinimumAmount > 0 && fxd.DefaultAmount == 0)) ||
                            Repository.GetSimpleModifiersForProduct(vm.Product, false).Any(mod => mod.MinimumAmount > 0 && mod.DefaultAmount == 0)))
                        {
                            if (DeviceInfo.Platform == DevicePlatform.iOS)
                            {
                                _messenger.Publish(new CleanSearchIfNeededMessage(this));
                                if (MenuState == MenuStates.QuickFirstSection ||
                                    MenuState == MenuStates.QuickSecondSection ||
                                    MenuState == MenuStates.QuickThirdSection)
                                {
                                    QuickMenuBarVisible = true;
                                }
                            }

                            // The dish is added only when the editor returns true; cancelling
                            // discards it.
                            if (await NavigationService.Navigate<OrderItemPage, OrderDishItemVm, bool>(newItemVm))
                            {
                                CurrentOrderGuest?.Items.Add(newItemVm);
                                CurrentRootItem = CurrentOrderGuest.Items.First(i => i.Id == newOrderItem.Id);
                                ScrollToItemAction?.Invoke(CurrentRootItem);
                            }
                        }
                        else
                        {
                            CurrentOrderGuest?.Items.Add(newItemVm);
                            CurrentRootItem = CurrentOrderGuest.Items.First(i => i.Id == newOrderItem.Id);
                            ScrollToItemAction?.Invoke(CurrentRootItem);
                        }
                    }
                }

                // Refreshes visibility and stock for the group's direct products and subgroups. It
                // lists the visible products, then the visible subgroups, and the MenuItems setter
                // then moves the subgroups first. The current level is pushed before the new one
                // is shown.
                if (vm.ProductGroup != null)
                {
                    foreach (var productGroup in vm.ProductGroup.ProductGroups)
                    {
                        productGroup.VisibleInMenu = ProductsInGroup(productGroup);
                    }

                    foreach (var product in vm.ProductGroup.Products)
                    {
                        product.VisibleInMenu = ProductIsInCurrentSection(product);
                        SetRemainingAmount(product);
                    }

                    var viewModels = new MvxObservableCollection<MenuItemVm>();
                    viewModels.AddRange(vm.ProductGroup.Products
                                          .Where(product => product.VisibleInMenu)
                                          .Select(product => new MenuItemVm(Repository.CurrentUser.Stoplist, product)));

                    viewModels.AddRange(vm.ProductGroup.ProductGroups
                                          .Where(productGroup => productGroup.VisibleInMenu)
                                          .Select(productGroup =>
                                                      new MenuItemVm(Repository.CurrentUser.Stoplist,
                                                                     null,
                                                                     productGroup)));

                    AddItemToNavigationStack(MenuItems);
                    ScrollToNewMenuLevel(viewModels);
                }

                // A combo group entry drills into its combo items in the same way.
                if (vm.IsComboGroup && vm.ComboItems != null && vm.ComboItems.Count > 0)
                {
                    var viewModels = new MvxObservableCollection<MenuItemVm>();
                    viewModels.AddRange(vm.ComboItems);
                    AddItemToNavigationStack(MenuItems);
                    ScrollToNewMenuLevel(viewModels);
                }

                // A combo starts with amount 1, an empty skeleton, the spec's PriceModification as
                // its price and the program id as its Id. It is added to the current guest only
                // when the combo editor returns true. The new root dish is then found by that Id.
                if (vm.ComboViewModel != null)
                {
                    var newAssignedCombo = new ComboInOrder
                    {
                        Id = vm.ComboViewModel.Id,
                        Name = vm.ComboViewModel.Name,
                        Amount = 1,
                        GuestId = CurrentOrderGuest.Id,
                        Skeleton = new Dictionary<Guid, ProductInOrder>(),
                        SourceActionId = vm.ComboViewModel.ComboSpecification.SourceActionId,
                        Price = vm.ComboViewModel.ComboSpecification.PriceModification,
                        ItemId = Guid.NewGuid()
                    };

                    var newItemVm =
                        new OrderDishItemVm(this,
                                            newAssignedCombo,
                                            CurrentOrderGuest.RemoveComboFromGuestCommand,
                                            CurrentOrderGuest.UpdateGuestsCommand,
                                            CanSelectAction)
                        {
                            UniqueId = CurrentOrderGuest.Items.Count + 1
                        };

                    // ComboService is filled before navigation with the spec, the program id, the
                    // new ItemId, the name and the current guest.
                    var comboService = Mvx.IoCProvider.Resolve<ComboService>();
                    comboService.CurrentComboSpecification = vm.ComboViewModel.ComboSpecification;
                    comboService.ComboProgramId = vm.ComboViewModel.Id;
                    comboService.CurrentItemId = newAssignedCombo.ItemId;
                    comboService.Name = vm.ComboViewModel.Name;
                    comboService.CurrentOrderGuestViewModel = CurrentOrderGuest;

                    // Both platform branches await the navigation and add the combo in a
                    // continuation when the result is true.
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await NavigationService.Navigate<ComboViewModel, ComboNavigationParams, bool>(new ComboNavigationParams { OrderItemVm = newItemVm })
                            .ContinueWith(task =>
                            {
                                if (task.Result)
                                {
                                    CurrentOrderGuest?.Items.Add(newItemVm);
                                    RaisePropertyChanged(() => Guests);
                                    CurrentRootItem = CurrentOrderGuest.Items.First(i => i.Id == newAssignedCombo.Id);
                                    ScrollToItemAction?.Invoke(CurrentRootItem);
                                }
                            });
                    }
                    else
                    {
                        await NavigationService.Navigate<ComboViewModel, ComboNavigationParams, bool>(new ComboNavigationParams { OrderItemVm = newItemVm })
                                               .ContinueWith(task =>
                                               {
                                                   if (!task.Result) return;
                                                   CurrentOrderGuest?.Items.Add(newItemVm);
                                                   RaisePropertyChanged(() => Guests);
                                                   CurrentRootItem =
                                                       CurrentOrderGuest.Items.First(i => i.Id ==
                                                                                          newAssignedCombo.Id);
                                                   ScrollToItemAction?.Invoke(CurrentRootItem);
                                               });
                    }
                }

                // A combo category drills into its combos; a category with no stored combos does
                // nothing.
                if (vm.ComboCategoryItemViewModel != null)
                {
                    var viewModels = new MvxObservableCollection<MenuItemVm>();
                    if (CombosByCategory.ContainsKey(vm.ComboCategoryItemViewModel.Category))
                    {
                        var comboModels = CombosByCategory[vm.ComboCategoryItemViewModel.Category];
                        if (comboModels != null && comboModels.Count > 0)
                        {
                            viewModels.AddRange(comboModels);
                            AddItemToNavigationStack(MenuItems);
                            ScrollToNewMenuLevel(viewModels);
                        }
                    }
                }

                await RaisePropertyChanged(() => Subtotal);
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                Log.Error(e, "[OrderPage:MenuItemClick], skuId: {SkuId}", vm.Product?.Number);
            }
        }
        /// <summary>
        /// While any dish is selected, a tap toggles selection instead of opening the dish.
        /// Otherwise the dish becomes the root dish and its owner guest becomes current. The editor
        /// then opens only for a plain dish whose product cannot combine and that has no PrintTime.
        /// Errors are logged.
        /// </summary>
        private async Task DoSelectedOrderItemCommand(OrderDishItemVm item)
        {
            try
            {
                if (item == null)
                {
                    Log.Warning("[Order:SelectedOrderItem] - OrderItem is null");
                    return;
                }

                if (Guests.Any(model => model.Items != null && model.Items.Any(viewModel => viewModel.IsSelected)))
                {
                    item.IsSelected = !item.IsSelected;
                    ChangeRemoveActionButtonVisibility?.Invoke(!Guests.Any(model => model.Items != null && model.Items.Any(orderItem => orderItem.IsSelected && orderItem.Status is not OrderItemStatusInternal.Added)));
                    UpdateInSelectionMode(true);
                    return;
                }

                CurrentRootItem = item;

                if (!CurrentOrderGuest.Items.Contains(_currentRootItem))
                {
                    // First throws when no guest holds the dish; the catch below logs it.
                    CurrentOrderGuest = Guests.First(g => g.Items != null && g.Items.Contains(_currentRootItem));
                    UpdateCurrentGuest();
                }

                await RaisePropertyChanged(() => CurrentRootItem);

                if (!CurrentRootItem.IsCombo && !CurrentRootItem.OrderItem.PrimaryProduct.AllowProductsCombining)
                {
                    if (!CurrentRootItem.PrintTime.HasValue)
                    {
                        if (await NavigationService.Navigate<OrderItemPage, OrderDishItemVm, bool>(CurrentRootItem))
                        {
                            ScrollToItemAction?.Invoke(CurrentRootItem);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                Log.Error(e, "[Order:SelectItem]");
            }
        }
        /// <summary>
        /// Strings other than Menu, Hints and Combo leave the panel state unchanged.
        /// </summary>
        private void DoChangeViewState(string state)
        {
            switch (state)
            {
                case "Menu":
                    MenuPanelState = MenuPanelState.Menu;
                    break;
                case "Hints":
                    MenuPanelState = MenuPanelState.Hints;
                    break;
                case "Combo":
                    MenuPanelState = MenuPanelState.Combo;
                    break;
            }
        }

        private Task DoHomeNavigation()
        {
            // This runs on the thread pool. It resets the menu to the top level: one combo entry
            // when there are combos, then the visible product groups, then the visible products.
            // MenuItems sorts them with combos and groups first. The stack is replaced with a new
            // list without updating NavigationStackCount. Once the guest bill is printed the menu
            // is not prepared, so this does nothing, as the quick menu does.
            return Task.Run(() =>
            {
                if (GuestBillPrinted) return;
                Log.Information("[OrderPage:Menu] - Open menu.");

                AppcenterAnalytics.TrackEvent("Order", "MenuToolbar", "Home");

                // Home turns off selection mode and hides Back. Hide takes the current footer
                // state, and opening the footer below recomputes both buttons from
                // NavigationStackCount.
                InSelectionMode = false;
                BackMenuButtonVisible = false;
                HideMenuButtonVisible = FooterContentVisible;

                if (!FooterContentVisible)
                {
                    FooterContentVisible = true;
                    MenuState = MenuStates.MainSection;
                }
                // Leaving a quick page sets MenuState to MainSection before MenuItems is assigned,
                // so the top level is sorted rather than kept as a grid.
                if (QuickMenuBarVisible)
                {
                    QuickMenuBarVisible = false;
                    MenuState = MenuStates.MainSection;
                }
                HaveQuickMenuError = false;
                var viewModels = new List<MenuItemVm>();

                if (ComboItems?.Count > 0)
                {
                    // One entry built from all ComboItems stands for the combos at the top level.
                    var comboVm = new MenuItemVm(ComboItems);
                    viewModels.Add(comboVm);
                }

                viewModels.AddRange(FlatProductGroups.Select(productGroup =>
                                                                 new MenuItemVm(Repository.CurrentUser.Stoplist,
                                                                                null,
                                                                                productGroup)));
                viewModels.AddRange(FlatProducts.Select(product => new MenuItemVm(Repository.CurrentUser.Stoplist, product)));
                MenuItems = new MvxObservableCollection<MenuItemVm>(viewModels);
                NavigationStack = new List<MvxObservableCollection<MenuItemVm>>();
            });
        }

        /// <summary>
        /// Hides the quick bar, switches to the combo section and clears the stack. MenuItems is
        /// not replaced here.
        /// </summary>
        private void DoComboNavigation()
        {
            QuickMenuBarVisible = false;
            ScrollToChangedMenuState(MenuStates.ComboSection);

            ClearNavigationStack();
        }

        /// <summary>
        /// Pops one level: with the stack [L0, L1], L1 is shown and the stack becomes [L0] with a
        /// count of 1. At the top level it closes the footer and the quick bar instead.
        /// </summary>
        private void DoBackNavigation()
        {
            if (NavigationStack.Count > 0)
            {
                var menuItems = NavigationStack.Last();
                ScrollToNewMenuLevel(menuItems);
                NavigationStack.Remove(menuItems);
            }
            else
            {
                FooterContentVisible = false;
                QuickMenuBarVisible = false;
            }

            NavigationStackCount = NavigationStack?.Count ?? 0;
        }
        /// <summary>
        /// MenuState is set first, so the MenuItems setter keeps the grid order. An empty or
        /// missing page shows an empty list with HaveQuickMenuError set. The stack is cleared.
        /// </summary>
        private void DoQuickFirstMenuNavigation()
        {
            ScrollToChangedMenuState(MenuStates.QuickFirstSection);
            MenuItems = QuickFirstMenuItems?.Count > 0 ? QuickFirstMenuItems : new MvxObservableCollection<MenuItemVm>();
            HaveQuickMenuError = MenuItems?.Count == 0;

            ClearNavigationStack();
        }

        /// <summary>
        /// Works like the first quick page, for the second page.
        /// </summary>
        private void DoQuickSecondMenuNavigation()
        {
            ScrollToChangedMenuState(MenuStates.QuickSecondSection);

            MenuItems = SecondMenuItems?.Count > 0 ? SecondMenuItems : new MvxObservableCollection<MenuItemVm>();
            HaveQuickMenuError = MenuItems.Count == 0;

            ClearNavigationStack();
        }

        /// <summary>
        /// The new guest's number comes from the digits of the last guest's name, joined and
        /// parsed. "Guest 3" gives 4 and "T2-5" gives 26. When the name has no digits, or too many
        /// for an int, it uses the guest count plus one. So when the last of two guests is named
        /// "Anna", the new number is 3. UniqueId is the maximum plus one, and the new guest
        /// inherits the current selection mode. An empty Guests list makes Last throw, and the
        /// catch logs it.
        /// </summary>
        private void DoAddGuest()
        {
            try
            {
                var currentUniqueId = 1;
                if (int.TryParse(Guests.Last().Name.ToCharArray().Where(char.IsDigit).ToArray(), out var lastUi))
                {
                    currentUniqueId = lastUi + 1;
                }
                else
                {
                    currentUniqueId = Guests.Count() + 1;
                }

                Guests.Add(new OrderGuestItemVm(string.Format("{0} {1}", Translate.guest, currentUniqueId),
                                                UpdateGuestsCommand,
                                                RemoveGuestCommand,
                                                MoveDishesToGuestCommand,
                                                CanSelectAction,
                                                Guests.Max(model => model.UniqueId) + 1) { DishSelectionIsActive = InSelectionMode });
                CurrentOrderGuest = Guests.Last();
                ScrollToItemAction?.Invoke(CurrentOrderGuest);

                // GuestsCount grows only while it is below the entry count.
                if (GuestsCount < Guests.Count())
                {
                    ++GuestsCount;
                }
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                Log.Error(e, "[Order:AddGuest]");
            }
        }

        /// <summary>
        /// Works like the first quick page, for the third page.
        /// </summary>
        private void DoQuickThirdMenuNavigation()
        {
            ScrollToChangedMenuState(MenuStates.QuickThirdSection);

            MenuItems = ThirdMenuItems?.Count > 0 ? ThirdMenuItems : new MvxObservableCollection<MenuItemVm>();
            HaveQuickMenuError = MenuItems.Count == 0;

            ClearNavigationStack();
        }

        /// <summary>
        /// Runs on the thread pool and does nothing while the spinner shows. Without a loaded order
        /// or guests, the page just closes. Otherwise the menu is hidden, and only a New order is
        /// saved or deleted before closing.
        /// </summary>
        private Task DoExitFromOrderCommand()
        {
            return Task.Run(async () =>
            {
                if (IsProgressVisible) return;

                Log.Information("[Order] - Trying to close order page...");

                if (CurrentOrder == null || Guests == null)
                {
                    await CloseThisAndClean();
                    return;
                }

                try
                {
                    FooterContentVisible = false;
                    QuickMenuBarVisible = false;

                    // Only orders in New status are saved on exit. Orders in any other status
                    // close without saving.
                    if (Status is OrderStatusInternal.New)
                    {
                        // The flag test is true when every bit of OrderSource is among the bits of
                        // TablesPage and OrdersPageQsr. That includes either value alone, both
                        // together and a value of 0. Only then is a new order with one empty
                        // guest, both locally and in the model, deleted rather than saved.
                        if ((OpenOrderSource.TablesPage | OpenOrderSource.OrdersPageQsr).HasFlag(OrderSource) &&
                            Guests.Count == 1 &&
                            Guests[0].Items.Count == 0 &&
                            CurrentOrder.Guests.Count == 1)
                        {
                            if (CurrentOrder.Guests[0].Products == null ||
                                CurrentOrder.Guests[0].Products.Count == 0)
                            {
                                // DeleteOrder is started without awaiting, so the page closes
                                // without waiting for its outcome. A failure only produces a log
                                // warning.
                                DeleteOrder(CurrentOrder.Id);
                                await CloseThisAndClean();
                                return;
                            }
                        }

                        await SaveOrderShowError().ConfigureAwait(false);
                        return;
                    }

                    await CloseThisAndClean().ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                    Log.Error(e, "[Order:Exit]");
                }
            });
        }

        /// <summary>
        /// Sends a GET to op/deleteorder with the waiter's pin and the order id. The response body
        /// is ignored, and a non-Ok code is logged.
        /// </summary>
        private async Task DeleteOrder(Guid orderId)
        {
            var (code, _) = await _pluginContext.Get<MainViewDataDto>(
                $"op/deleteorder/{Repository.CurrentUser.Waiter.Pin}/{orderId}");

            if (code is not MessageCode.Ok)
            {
                Log.Warning($"[OrderPage:DeleteOrder] - MessageCode: '{code}'");
            }
        }

        /// <summary>
        /// Saves and closes on success. On failure it shows the bottom dialog with the server
        /// message or the code. True repeats the save, false closes without saving, and null ends
        /// the loop with the page still open. After a failure followed by a successful retry, the
        /// page closes once, inside the loop.
        /// </summary>
        private async Task SaveOrderShowError()
        {
            bool? repeat;
            do
            {
                repeat = null;

                var (code, errorMessage) = await SaveOrderOnBraratro();

                if (code is MessageCode.Ok)
                {
                    await CloseThisAndClean();
                }
                else if (code is MessageCode.ErrorFromPlugin)
                {
                    repeat = await HideProgressShowBottomDialog(errorMessage);
                }
                else
                {
                    repeat = await HideProgressShowBottomDialog(code);
                }
            }
            while (repeat.HasValue && repeat.Value);

            if (repeat.HasValue && !repeat.Value)
            {
                await CloseThisAndClean();
            }
        }

        /// <summary>
        /// Restores a saved menu history; the remaining list object itself becomes NavigationStack.
        /// At least one saved level is needed, since Last throws on an empty list.
        /// </summary>
        public async Task DoShowLastMenuNav()
        {
            if (LastMenuCache is null)
            {
                return;
            }

            MenuItems = LastMenuCache.Last();
            LastMenuCache.Remove(LastMenuCache.Last());
            NavigationStack = LastMenuCache;
            NavigationStackCount = NavigationStack?.Count ?? 0;
            LastMenuCache = null;
            await RaisePropertyChanged(() => IsSearchEmpty);
        }

        /// <summary>
        /// Runs on the thread pool and is ignored after the bill is printed. It makes the dish's
        /// owner the current guest when it differs, then starts SelectedOrderItemCommand without
        /// awaiting it.
        /// </summary>
        private Task DoOrderItemClick(OrderDishItemVm itemViewModel)
        {
            return Task.Run(() =>
            {
                if (GuestBillPrinted) return;
                Log.Information("[OrderPage:Navigation] - Order item clicked.");
                var orderGuest = Guests.FirstOrDefault(orderGuest => orderGuest.Items.Contains(itemViewModel));
                var selectedUniqueId = CurrentOrderGuest.Id;
                var newSelectedUniqueId = orderGuest?.Id;
                if (selectedUniqueId != newSelectedUniqueId)
                {
                    CurrentOrderGuest = orderGuest;
                    UpdateCurrentGuest();
                }

                SelectedOrderItemCommand.Execute(itemViewModel);
            });
        }

        /// <summary>
        /// An async void handler: it selects the guest, waits 200 ms, then scrolls the view to it
        /// through the same path the scroll message uses.
        /// </summary>
        private async void DoOrderGuestClick(OrderGuestItemVm orderGuestViewModel)
        {
            CurrentOrderGuest = orderGuestViewModel;
            UpdateCurrentGuest();
            await Task.Delay(200).ConfigureAwait(false);
            DoScrollToOrderItem(new ScrollToOrderItemMessage(orderGuestViewModel));
        }
        #endregion
    }
}
