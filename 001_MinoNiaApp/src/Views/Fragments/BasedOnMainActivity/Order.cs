/*
 * Runs the order screen: a fragment that shows the ordered dishes grouped by guest in an
 * expandable list, a menu grid, a search bar and a contextual action bar for multi-selection, and
 * passes user actions to the bound OrderPage view model. OnCreateView looks up the views, wires
 * click handlers, subscribes to messenger messages on the main thread and gives the view model
 * delegates so it can drive this UI back (scroll to an item, scroll the menu to top, set the
 * action-mode title, toggle the remove and print buttons, clear the search text). Search mode is
 * shared state: this class holds the view visibility and the view model holds MenuState,
 * LastMenuState, SearchQuery and the footer flags. OnClick sets up search, and CleanSearch,
 * HideSearchLayout and the back handlers undo it. Selection mode starts with a long press on a
 * dish and ends through the InSelectionMode binding, the action-mode callbacks or the cancel and
 * print buttons.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MinoNia.App.Core.ViewModels.Pages;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Messages;
using MinoNia.App.Core.Resources;
using MinoNia.App.Extensions;
using MinoNia.App.Views.Activities;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Text;
using MvvmCross;
using AndroidX.RecyclerView.Widget;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.Core.Content;
using MinoNia.App.Core;
using Serilog;
using MinoNia.App.Core.ViewModels.Main;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.ViewModels;
using MinoNia.App.Core.ViewModels.VmItems;
using Microsoft.AppCenter.Crashes;

namespace MinoNia.App.Views.Fragments.BasedOnMainActivity
{
    /// <summary>
    /// Shows the fragment in content_frame of the activity that hosts MainViewModel, adds it to the
    /// back stack and lets the presenter reuse a cached instance.
    /// </summary>
    [MvxFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel), FragmentContentId = Resource.Id.content_frame,
        AddToBackStack = true, IsCacheableFragment = true,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive,
        PopBackStackImmediateName = null)]
    [Register("Order")]
    public class Order : BaseFragment<OrderPage>, View.IOnClickListener, ActionMode.ICallback, IFragmentNavigation
    {
        /// <summary>
        /// Static, so one value is shared by every instance: it is false only between OnResume and
        /// the next OnPause.
        /// </summary>
        public static bool InBackground { get; set; } = true;

        private bool _inSelectionMode;
        /// <summary>
        /// Target of the binding to the view model's InSelectionMode. Setting it to true only
        /// stores the flag. Setting it to false while an action mode is open unselects all items
        /// and closes the action bar.
        /// </summary>
        public bool InSelectionMode
        {
            get => _inSelectionMode;
            set
            {
                _inSelectionMode = value;
                if (!_inSelectionMode && _actionMode != null)
                {
                    try
                    {
                        // Finish makes Android call OnDestroyActionMode, which nulls the field and
                        // unselects again. The assignment below keeps the field null either way.
                        ViewModel.UnselectedAllItemsCommand.Execute();
                        _actionMode.Finish();
                        _actionMode = null;
                    }
                    catch (Exception e)
                    {
                        // The error goes to App Center crash tracking and is swallowed, so the
                        // setter never throws back into the binding.
                        Crashes.TrackError(e);
                    }
                }
            }
        }
        /// <summary>
        /// Contextual action bar started by the first long press on a dish. It is null whenever no
        /// selection is shown, and the click handlers check it.
        /// </summary>
        private ActionMode _actionMode;
        private ImageButton _backButton;
        private Button _cancelSelectionModeBtn;
        private InputMethodManager _inputMethodManager;
        private ImageButton _menuActionButton;
        private MvxGridView _menuGridView;
        private ImageButton _menuQuickMenuButton;
        private ImageButton _menuSearchButton;
        private LinearLayoutManager _mLayoutManager;
        private LinearLayout _orderFooterContent;
        private LinearLayout _orderFooterToolbar;
        private Button _printSelectedBtn;
        private MvxAdvancedExpandableRecyclerView _productsRecyclerView;
        private TextView _quickMenuText;
        /// <summary>
        /// Remove item of the action bar's menu, looked up again on every long press. It stays null
        /// until the first selection, so callers use the null-conditional.
        /// </summary>
        private IMenuItem _removeActionButton;
        private EditText _searchBar;
        private ImageButton _searchBarClear;
        private LinearLayout _searchLayout;
        private TextView _searchMessage;
        private RelativeLayout _titleLayout;
        /// <summary>
        /// Both tokens are kept only so OnDestroyView can dispose them and end the messenger
        /// subscriptions.
        /// </summary>
        private MvxSubscriptionToken _itemAmountClickToken;
        private MvxSubscriptionToken _cleanSearchToken;
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        public string SearchQuery { get; set; }
        /// <summary>
        /// Gate for SearchBarOnTextChanged. ClearSearchTextAction turns it off while it writes the
        /// EditText, so that text change is not copied back into ViewModel.SearchQuery.
        /// </summary>
        public bool NeedChangeText { get; set; }
        public Action ShowBraratroCard5Action { get; set; }
        protected override int LayoutId => Resource.Layout.Pages_Order;

        /// <summary>
        /// Returns true for every item, ids not listed included, which marks the click as handled.
        /// Removing the selection also closes the action mode, while adding a guest keeps it open.
        /// </summary>
        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_add_guest:
                    ViewModel.AddGuestCommand.Execute();
                    break;
                case Resource.Id.menu_remove_selected:
                    ViewModel.RemoveSelectedItemsCommand.Execute();
                    _actionMode?.Finish();
                    break;
            }

            return true;
        }


        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            // Returning true lets the action mode start with the inflated subselection menu.
            mode.MenuInflater.Inflate(Resource.Menu.subselection_action_menu, menu);
            return true;
        }

        /// <summary>
        /// Runs however the action mode ends, through Finish or the user closing it. Clearing the
        /// field makes the next long press start a fresh action mode.
        /// </summary>
        public void OnDestroyActionMode(ActionMode mode)
        {
            _actionMode = null;
            ViewModel.UnselectedAllItemsCommand.Execute();
            ViewModel.UpdateInSelectionMode(true);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // The tokens are disposed after the base teardown, so the message handlers, which
            // touch views, stop receiving messages.
            _itemAmountClickToken?.Dispose();
            _cleanSearchToken?.Dispose();
        }

        public override void OnPause()
        {
            InBackground = true;
            base.OnPause();
            // Hides any open soft keyboard so it does not outlive the paused screen.
            HideKeyboard();
        }

        public override void OnResume()
        {
            InBackground = false;
            base.OnResume();
            // If the search bar was open when the screen left, search is reset and the saved menu
            // is restored on return. The quick menu bar is shown again when the restored state is
            // one of the three quick sections.
            if (_searchLayout.Visibility == ViewStates.Visible)
            {
                CleanSearch(true);
                if (ViewModel.MenuState == MenuStates.QuickFirstSection || ViewModel.MenuState == MenuStates.QuickSecondSection ||
                    ViewModel.MenuState == MenuStates.QuickThirdSection)
                {
                    ViewModel.QuickMenuBarVisible = true;
                }
            }
        }

        /// <summary>
        /// Handles back in priority order: with no current order it exits; with search open it
        /// closes search; with the footer content visible it collapses the footer; otherwise it
        /// exits. It always returns true, so the activity never applies its own back behaviour.
        /// </summary>
        public override bool OnBackPressed()
        {
            if (ViewModel.CurrentOrder == null)
            {
                ViewModel.ExitFromOrderCommand.Execute();
                return true;
            }

            if (_searchLayout.Visibility == ViewStates.Visible)
            {
                HideSearchLayout();
                CleanSearch(true);
                if (ViewModel.MenuState == MenuStates.QuickFirstSection || ViewModel.MenuState == MenuStates.QuickSecondSection ||
                    ViewModel.MenuState == MenuStates.QuickThirdSection)
                {
                    ViewModel.QuickMenuBarVisible = true;
                }
                return true;
            }

            if (_orderFooterContent.Visibility != ViewStates.Gone)
            {
                ViewModel.QuickMenuBarVisible = false;
                ViewModel.FooterContentVisible = false;
                return true;
            }
            ViewModel.ExitFromOrderCommand.Execute();
            return true;
        }

        /// <summary>
        /// Reverses the layout changes made when search opens: toolbar and title shown again, the
        /// guest-linked icon set from whether the order has clients, and the footer content height
        /// reset to order_footer_height. It reads CurrentOrder.Clients, so both callers reach it
        /// only after checking that CurrentOrder is not null.
        /// </summary>
        private void HideSearchLayout()
        {
            HideKeyboard();
            _searchLayout.Visibility = ViewStates.Gone;
            _orderFooterToolbar.Visibility = ViewStates.Visible;
            _titleLayout.Visibility = ViewStates.Visible;
            ViewModel.GuestLinkedIconVisibility = ViewModel.CurrentOrder.Clients.Any();
            _orderFooterContent.LayoutParameters = new LinearLayout.LayoutParams(
                _orderFooterContent.LayoutParameters.Width, Resources.GetDimensionPixelSize(Resource.Dimension.order_footer_height));
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            // Returning false tells Android the menu was not changed.
            return false;
        }

        /// <summary>
        /// Only the search button registers this listener. Search opens only when its layout is
        /// hidden, so repeated taps while it is open do nothing.
        /// </summary>
        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.menu_search:
                    AppcenterAnalytics.TrackEvent("Order", "MenuToolbar", "Search");
                    Log.Information("[OrderPage] - Search button clicked.");
                    if (_searchLayout.Visibility == ViewStates.Gone)
                    {
                        ViewModel.InSelectionMode = false;
                        // The new list copies the current NavigationStack entries and appends the
                        // current MenuItems. It is built before MenuState changes, and the view
                        // model keeps it as LastMenuCache for returning from search.
                        var lastMenuCache = new List<MvxObservableCollection<MenuItemVm>>(ViewModel.NavigationStack) { ViewModel.MenuItems };
                        // Saved so that CleanSearch(true) can restore this state when search
                        // closes.
                        ViewModel.LastMenuState = ViewModel.MenuState;
                        ViewModel.MenuState = MenuStates.SearchSection;
                        if (ViewModel.FooterContentVisible == false)
                        {
                            ViewModel.FooterContentVisible = true;
                        }
                        ViewModel.QuickMenuBarVisible = false;
                        ViewModel.HaveQuickMenuError = false;
                        ViewModel.LastMenuCache = lastMenuCache;
                        ViewModel.SearchQuery = string.Empty;
                        ViewModel.MenuState = MenuStates.SearchSection;
                        _searchLayout.Visibility = ViewStates.Visible;
                        _titleLayout.Visibility = ViewStates.Gone;
                        ViewModel.GuestLinkedIconVisibility = false;
                        _orderFooterToolbar.Visibility = ViewStates.Gone;
                        _searchBar.RequestFocus();
                        // The search bar gets focus first, so the implicit soft-input request
                        // opens the keyboard for it.
                        _inputMethodManager.ShowSoftInput(_searchBar, ShowFlags.Implicit);
                        // While searching, the footer content grows to the height returned by
                        // GetSearchPanelHeight instead of the fixed footer dimension.
                        _orderFooterContent.LayoutParameters = new LinearLayout.LayoutParams(
                            _orderFooterContent.LayoutParameters.Width, GetSearchPanelHeight());
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Subtracts fixed 24, 32 and 144 dp allowances from the current display height. For
        /// example, if DpToPx returns 48, 64 and 288 and the display is 1920 px tall, the result is
        /// 1920 − 48 − 288 − 64 = 1520.
        /// </summary>
        public int GetSearchPanelHeight()
        {
            var metrics = new Android.Util.DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            var displayHeightPixels = metrics.HeightPixels;

            var statusHeightPixels = this.Activity.DpToPx(24);
            var headerHeightPixels = this.Activity.DpToPx(32);
            var footerHeightPixels = this.Activity.DpToPx(144);

            var height = displayHeightPixels - statusHeightPixels - footerHeightPixels - headerHeightPixels;
            return (int)height;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Keeps the fragment instance across configuration changes, while the view and the
            // lookups below are still rebuilt on every OnCreateView.
            RetainInstance = true;

            _toolbar = InflatedView.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _inputMethodManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);

            // Must run early: the later handlers read _searchLayout and _searchBar, and it also
            // gives the view model ClearSearchTextAction.
            InitSearch();

            _menuActionButton = InflatedView.FindViewById<ImageButton>(Resource.Id.menu_actions);
            _menuActionButton.Click += ActionsButtonOnClick;

            _menuQuickMenuButton = InflatedView.FindViewById<ImageButton>(Resource.Id.menu_quick);
            _menuQuickMenuButton.Click += MenuQuickMenuButtonOnClick;

            _menuSearchButton = InflatedView.FindViewById<ImageButton>(Resource.Id.menu_search);
            _menuSearchButton.SetOnClickListener(this);

            _orderFooterContent = InflatedView.FindViewById<LinearLayout>(Resource.Id.order_footer_content);
            _orderFooterToolbar = InflatedView.FindViewById<LinearLayout>(Resource.Id.order_footer_toolbar);

            // Lets the view model ask for a scroll to a guest or dish. ScrollToItemAction computes
            // the flat list position itself.
            ViewModel.ScrollToItemAction = ScrollToItemAction;

            // Delivered on the main thread. ItemAmountClicked still posts its work through
            // RunOnUiThread.
            _itemAmountClickToken =
                Mvx.IoCProvider.Resolve<IMvxMessenger>()
                    .SubscribeOnMainThread<ItemAmountClickMessage>(ItemAmountClicked);

            // The view model can ask for search to be cleared, but it takes effect only while the
            // menu is in the search section.
            _cleanSearchToken =
                Mvx.IoCProvider.Resolve<IMvxMessenger>()
                    .SubscribeOnMainThread<CleanSearchIfNeededMessage>(message =>
                    {
                        if (ViewModel.MenuState == MenuStates.SearchSection)
                            CleanSearch(true);
                    });

            _productsRecyclerView = InflatedView.FindViewById<MvxAdvancedExpandableRecyclerView>(Resource.Id.ordered_items);
            _productsRecyclerView.ChildItemClick = ViewModel.OrderItemClickCommand;
            // Group clicks pass the group key as OrderGuestItemVm. A key of any other type is
            // passed as null.
            _productsRecyclerView.GroupItemClick = new MvxCommand<MvxGroupedData>(group => ViewModel.OrderGuestClickCommand.Execute(group.Key as OrderGuestItemVm));

            // The same layout manager is used later to turn flat adapter positions into row views
            // and scroll targets.
            _mLayoutManager = new MvxGuardedLinearLayoutManager(Context);

            _productsRecyclerView.SetLayoutManager(_mLayoutManager);

            var dividerItemDecoration = new DividerItemDecoration(Activity, _mLayoutManager.Orientation)
            {
                Drawable = AndroidX.Core.Content.ContextCompat.GetDrawable(Activity, Resource.Drawable.line_divider)
            };
            _productsRecyclerView.AddItemDecoration(dividerItemDecoration);
            _productsRecyclerView.SetItemAnimator(new DefaultItemAnimator());

            // A long press on a dish starts or extends selection mode.
            _productsRecyclerView.ChildItemLongClick = new MvxCommand<OrderDishItemVm>(DoChildItemLongClick);

            _backButton = InflatedView.FindViewById<ImageButton>(Resource.Id.back_button_image);
            _backButton.Click += BackButton_Click;

            _quickMenuText = InflatedView.FindViewById<TextView>(Resource.Id.quick_menu_text_view);
            _quickMenuText.Text = Translate.check_quick_menu_settings;
            // Inflated without a parent and shown by the grid when it has no items.
            var empty = LayoutInflater.Inflate(Resource.Layout.Pages_Menu_EmptyList, null, false);

            _menuGridView = InflatedView.FindViewById<MvxGridView>(Resource.Id.menu_grid_view);
            _menuGridView.EmptyView = empty;
            // Scrolling the menu grid hides the keyboard.
            _menuGridView.ScrollStateChanged += MenuGridViewOnScrollStateChanged;

            TranslateContent();

            ViewModel.MenuScrollToTopAction = MenuScrollToTopAction;
            // Binds the fragment's InSelectionMode to the view model's, so the setter above runs
            // when the view model's flag changes.
            var set = this.CreateBindingSet<Order, OrderPage>();
            set.Bind(this).For(t => t.InSelectionMode).To(vm => vm.InSelectionMode);
            set.Apply();

            ViewModel.SetActionModeTitleAction = SetActionModeTitleAction;
            // The view model can show or hide the remove and print buttons as its selection
            // changes.
            ViewModel.ChangeRemoveActionButtonVisibility = ChangeRemoveAndPrintSelectedButtonsVisibility;
            return InflatedView;
        }

        /// <summary>
        /// Возвращает поля поиска в исходное состояние
        /// </summary>
        ///  <param name="returnToMenu">Выходить ли на экран меню</param>
        public void CleanSearch(bool returnToMenu)
        {
            // Text is reset only when the view model holds a query. Writing the EditText fires
            // SearchBarOnTextChanged, which stores the empty text again because NeedChangeText is
            // true here.
            if (!string.IsNullOrEmpty(ViewModel.SearchQuery))
            {
                ViewModel.SearchQuery = string.Empty;
                _searchBar.Hint = Translate.search_dish;
                _searchBar.Text = string.Empty;
            }
            // With false, only the query is cleared and the search panel stays open (the clear
            // button case). With true, the footer, menu state, menu items and toolbar are also
            // restored.
            if (returnToMenu)
            {
                HideKeyboard();
                _orderFooterContent.LayoutParameters = new LinearLayout.LayoutParams(
                    _orderFooterContent.LayoutParameters.Width,
                    Resources.GetDimensionPixelSize(Resource.Dimension.order_footer_height));
                // If no state was saved before search (Collapsed), the screen falls back to the quick
                // menu.
                ViewModel.MenuState = (ViewModel.LastMenuState == MenuStates.Collapsed) ? MenuStates.QuickFirstSection : ViewModel.LastMenuState;
                ViewModel.OpenLastCommand.Execute();
                // Flags a quick menu error when the restored menu has no items.
                ViewModel.HaveQuickMenuError = ViewModel.MenuItems.Count == 0;
                _searchLayout.Visibility = ViewStates.Gone;
                _titleLayout.Visibility = ViewStates.Visible;
                ViewModel.GuestLinkedIconVisibility = ViewModel.CurrentOrder.Clients.Any();
                _orderFooterToolbar.Visibility = ViewStates.Visible;
            }
        }

        public void ChangeRemoveAndPrintSelectedButtonsVisibility(bool visible)
        {
            // Posted to the UI thread so the view model can call it from any thread.
            Activity.RunOnUiThread(() =>
            {
                _removeActionButton?.SetVisible(visible);
                // Print selected is shown or hidden together with the remove action.
                _printSelectedBtn.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
        }

        /// <summary>
        /// Wires the search views. NeedChangeText starts true, so typed text reaches the view model
        /// from the first keystroke.
        /// </summary>
        private void InitSearch()
        {
            _titleLayout = InflatedView.FindViewById<RelativeLayout>(Resource.Id.title_layout);
            _searchLayout = InflatedView.FindViewById<LinearLayout>(Resource.Id.search_bar_layout);
            _searchBar = InflatedView.FindViewById<EditText>(Resource.Id.search_et);
            _searchBar.Hint = Translate.search_dish;
            _searchBarClear = InflatedView.FindViewById<ImageButton>(Resource.Id.search_clear);
            _searchBarClear.Click += _searchBarClear_Click;
            _searchMessage = InflatedView.FindViewById<TextView>(Resource.Id.search_message);
            _searchMessage.Text = Translate.search_results;
            _searchBar.TextChanged += SearchBarOnTextChanged;
            NeedChangeText = true;
            ViewModel.ClearSearchTextAction = ClearSearchTextAction;
        }

        /// <summary>
        /// Empties the EditText without changing ViewModel.SearchQuery and shows the current query
        /// as the hint, so the last search stays visible. It falls back to the default hint when
        /// the query is empty.
        /// </summary>
        private void ClearSearchTextAction()
        {
            NeedChangeText = false;
            _searchBar.Text = string.Empty;
            _searchBar.Hint = (!string.IsNullOrEmpty(ViewModel.SearchQuery))
                ? ViewModel.SearchQuery
                : Translate.search_dish;
            NeedChangeText = true;
        }

        private void SearchBarOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (NeedChangeText)
            {
                // Every text change, deletions included, replaces the view model's query with the
                // full current text.
                ViewModel.SearchQuery = textChangedEventArgs.Text.ToString();
            }
        }

        private void _searchBarClear_Click(object sender, EventArgs e)
        {
            // Clears the query but stays in search mode, because returnToMenu is false.
            CleanSearch(false);
        }

        private void MenuQuickMenuButtonOnClick(object sender, EventArgs eventArgs)
        {
            // Selection mode is turned off before the quick menu opens.
            ViewModel.InSelectionMode = false;
            ViewModel.QuickMenuNavigationCommand.Execute();
        }

        private void ActionsButtonOnClick(object sender, EventArgs eventArgs)
        {
            // Selection mode is turned off before the actions are shown.
            ViewModel.InSelectionMode = false;
            ViewModel.ShowActionsCommand.Execute();
        }

        /// <summary>
        /// Does nothing once the guest bill is printed. Otherwise it closes search if it is open,
        /// collapses the footer, then opens the action bar once and selects the dish. Errors are
        /// reported to App Center and logged, never rethrown.
        /// </summary>
        private void DoChildItemLongClick(OrderDishItemVm item)
        {
            try
            {
                if (ViewModel.GuestBillPrinted)
                {
                    return;
                }
                if (_searchLayout.Visibility == ViewStates.Visible)
                {
                    HideKeyboard();
                    _orderFooterToolbar.Visibility = ViewStates.Visible;
                    _searchLayout.Visibility = ViewStates.Gone;
                    _titleLayout.Visibility = ViewStates.Visible;
                    ViewModel.GuestLinkedIconVisibility = ViewModel.CurrentOrder.Clients.Any();
                    _orderFooterContent.LayoutParameters = new LinearLayout.LayoutParams(
                        _orderFooterContent.LayoutParameters.Width,
                        Resources.GetDimensionPixelSize(Resource.Dimension.order_footer_height));
                    // Called after the layout is already restored, with false, so only the query
                    // is cleared and the menu state is left alone for the quick-section check
                    // below.
                    CleanSearch(false);

                    if (ViewModel.MenuState == MenuStates.QuickFirstSection || ViewModel.MenuState == MenuStates.QuickSecondSection ||
                        ViewModel.MenuState == MenuStates.QuickThirdSection)
                    {
                        ViewModel.QuickMenuBarVisible = true;
                    }


                }
                if (_orderFooterContent.Visibility != ViewStates.Gone)
                {
                    ViewModel.QuickMenuBarVisible = false;
                    ViewModel.FooterContentVisible = false;
                }
                
                // A null item or guest list returns after the footer is collapsed but before any
                // action mode starts.
                if (item == null || ViewModel.Guests == null) return;
                
                // An existing action mode is reused, so further long presses add to the same
                // selection.
                if (_actionMode == null)
                {
                    _actionMode = _toolbar.StartActionMode(this);
                }
                
                // Looked up again from the current action mode's menu, so
                // ChangeRemoveAndPrintSelectedButtonsVisibility targets the live item.
                _removeActionButton = _actionMode.Menu.FindItem(Resource.Id.menu_remove_selected);
                ViewModel.SelectDishCommand.Execute(item);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Log.Error(e, "[OrderPage:ItemLongClick]");
            }

        }

        /// <summary>
        /// Unlike OnBackPressed, it has no separate footer step: with search open it closes search
        /// and collapses the footer in one go, otherwise it exits. The asynchronous exit is started
        /// without being awaited.
        /// </summary>
        private void BackButton_Click(object sender, EventArgs e)
        {
            if (ViewModel.CurrentOrder == null)
            {
                ViewModel.ExitFromOrderCommand.ExecuteAsync();
                return;
            }

            if (_searchLayout.Visibility == ViewStates.Visible)
            {
                HideSearchLayout();
                // MenuState is set to Collapsed before the check below. Because of that, the quick menu
                // bar branch cannot match after this assignment.
                ViewModel.MenuState = MenuStates.Collapsed;
                ViewModel.FooterContentVisible = false;
                CleanSearch(false);

                if (ViewModel.MenuState == MenuStates.QuickFirstSection || ViewModel.MenuState == MenuStates.QuickSecondSection ||
                    ViewModel.MenuState == MenuStates.QuickThirdSection)
                {
                    ViewModel.QuickMenuBarVisible = true;
                }
            }
            else
            {
                ViewModel.ExitFromOrderCommand.Execute();
            }
        }

        private void MenuGridViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs args)
        {
            HideKeyboard();
        }

        private void MenuScrollToTopAction()
        {
            // Scrolls the menu grid back to its first item with no top offset.
            _menuGridView.SmoothScrollToPositionFromTop(0, 0);
        }

        private void SetActionModeTitleAction(string title)
        {
            // The title is set on the UI thread and ignored when no action mode is open.
            Activity.RunOnUiThread(() =>
            {
                if (_actionMode != null)
                {
                    _actionMode.Title = title;
                }
            });
        }

        /// <summary>
        /// Stores the message's dish as CurrentRootItem, then either shows the repeat popup for it
        /// or opens the amount dialog. The dialog path leaves search first, and runs only while the
        /// activity is not finishing.
        /// </summary>
        private void ItemAmountClicked(ItemAmountClickMessage message)
        {
            Activity.RunOnUiThread(() =>
            {
                var item = message.Item;
                ViewModel.CurrentRootItem = item;
                if (message.ShowRepeatDialog)
                {
                    ShowRepeatDishPopup(ViewModel.CurrentRootItem);
                }
                else if (!Activity.IsFinishing)
                {
                    if (ViewModel.MenuState == MenuStates.SearchSection)
                    {
                        CleanSearch(true);
                    }
                    ViewModel.ShowAmountOrderItemDialogCommand.Execute();
                }
            });
        }

        /// <summary>
        /// Finds the flat adapter position of the dish, where each guest is a header row followed
        /// by its items. Example: guest A has 3 items and guest B has 2, and the dish is B's
        /// second. A gives counter 1, then 4; B gives counter 5, so pos = 5 + 1 = 6, matching rows
        /// A 0, A items 1–3, B 4, B items 5–6. If the dish is not found, pos stays 1.
        /// </summary>
        public void ShowRepeatDishPopup(OrderDishItemVm item)
        {
            var pos = 1;

            try
            {
                var counter = 0;
                foreach (var guest in ViewModel.Guests)
                {
                    counter++;
                    // A guest with null Items still counts one header row.
                    if (guest.Items != null)
                    {
                        var position = guest.Items.GetPosition(item);
                        // A result of -1 is treated as not belonging to this guest, so all of its
                        // rows are skipped.
                        if (position == -1)
                        {
                            counter += guest.Items.Count;
                        }
                        else
                        {
                            pos = counter + position;
                            break;
                        }
                    }
                }

                Activity.RunOnUiThread(() =>
                {
                    var view = this.BindingInflate(Resource.Layout.Component_RepeatDishPopup, null);
                    // The popup is anchored to the repeat icon inside the row laid out at pos.
                    var holder = _mLayoutManager.FindViewByPosition(pos).FindViewById<ImageView>(Resource.Id.dish_repeat);

                    var popupWindow = new PopupWindow(Activity)
                    {
                        ContentView = view,
                        OutsideTouchable = true,
                        Elevation = Activity.DpToPx(8),
                    };

                    popupWindow.SetBackgroundDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.popup_window_background));

                    var repeatDish = view.FindViewById<TextView>(Resource.Id.menu_repeat_order);
                    repeatDish.Text = Translate.repeat_the_dish;
                    // Dismisses the popup before repeating the dish, so one tap gives one repeat.
                    repeatDish.Click += (object sender, EventArgs args) => {
                        popupWindow.Dismiss();

                        ViewModel.RepeatDish(item);
                    };

                    // Offset by half the icon's width and minus half its height, so the popup
                    // opens from the icon's centre.
                    popupWindow.ShowAsDropDown(holder, holder.Width / 2, -holder.Height / 2);
                });
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Log.Error(e, "[OrderPage:RepeatItem]");
            }
        }

        /// <summary>
        /// Uses the same header-plus-items counting as ShowRepeatDishPopup, but starts from 0, and
        /// runs 500 ms later on the UI thread. A null item is ignored. An item of any other type,
        /// or a guest not in the list, leaves pos at 0.
        /// </summary>
        private void ScrollToItemAction(object item)
        {
            if (item == null)
            {
                return;
            }

            // Captured by the closure and computed once, so each call makes a single scroll.
            var pos = 0;
            Task.Run(async () =>
            {
                // The wait runs on a pool thread, and the counting happens afterwards against the
                // guest list as it is then.
                await Task.Delay(500).ConfigureAwait(false);
                Activity.RunOnUiThread(() =>
                {
                    try
                    {
                        // A guest's header position is the sum of (1 + item count) over the guests
                        // before it. With two earlier guests of 3 and 2 items, this gives 1+3+1+2
                        // = 7.
                        if (item is OrderGuestItemVm guestItemVm)
                        {
                            var index = ViewModel.Guests.IndexOf(guestItemVm);
                            for (var i = 0; i < index; i++)
                            {
                                pos++;
                                pos += ViewModel.Guests[i].Items.Count;
                            }
                        }
                        else
                        {
                            foreach (var guest in ViewModel.Guests)
                            {
                                if (item is OrderDishItemVm orderDishItemVm)
                                {
                                    pos++;
                                    if (guest.Items.Contains(orderDishItemVm))
                                    {
                                        pos += guest.Items.IndexOf(orderDishItemVm);
                                        break;
                                    }

                                    pos += guest.Items.Count;
                                }
                            }
                        }

                        // Puts the target row 10 px below the top of the list.
                        _mLayoutManager.ScrollToPositionWithOffset(pos, 10);
                    }
                    catch (Exception e)
                    {
                        Crashes.TrackError(e);
                        Log.Error(e, "[OrderPage:ScrollToItem]");
                    }
                });
            });
        }

        /// <summary>
        /// Sets the translated button texts and wires the cancel and print-selected buttons that
        /// show during selection.
        /// </summary>
        private void TranslateContent()
        {
            _cancelSelectionModeBtn = InflatedView.FindViewById<Button>(Resource.Id.cancel_selection_mode);
            _cancelSelectionModeBtn.Text = Translate.cancel;
            _cancelSelectionModeBtn.Click += CancelSelectionModeBtnOnClick;

            _printSelectedBtn = InflatedView.FindViewById<Button>(Resource.Id.print_selected);
            _printSelectedBtn.Text = Translate.print_selected;
            _printSelectedBtn.Click += PrintSelectedBtnClick;

            var guests = InflatedView.FindViewById<TextView>(Resource.Id.guest_toolbar_label);
            guests.Text = Translate.guests;
        }

        /// <summary>
        /// Unselects everything and updates selection mode before closing the action bar. Errors
        /// are reported to App Center and swallowed.
        /// </summary>
        private void CancelSelectionModeBtnOnClick(object sender, EventArgs e)
        {
            try
            {
                ViewModel.UnselectedAllItemsCommand.Execute();
                ViewModel.UpdateInSelectionMode(true);
                _actionMode.Finish();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        /// <summary>
        /// The print command runs before Finish because Finish triggers OnDestroyActionMode, which
        /// unselects all items. The screen then exits the order.
        /// </summary>
        private void PrintSelectedBtnClick(object sender, EventArgs e)
        {
            Log.Information("[Order:Navigation] - Printing selected items.");
            ViewModel.ScheduleToPrintSelected.Execute();
            _actionMode.Finish();
            ViewModel.ExitFromOrderCommand.Execute();
        }
    }
}
