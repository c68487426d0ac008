/*
 * Shows orders grouped by table section and keeps that list in step with the server. Showing the
 * page or picking another filter mode runs RefreshCommand. RefreshOrders fetches the waiter's main
 * view data, stores it on the repository's current user, and then UpdateOrdersCollection builds or
 * patches MainCollection on the UI thread. SortByType sets the display order: each section header
 * followed by its orders. The filter modes are a static list shared by every instance, and a new
 * page starts on that list's first entry. The remaining commands open an order, start a new one
 * and hide the error banner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Domain.NavigationParams;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.CommonRecyclerView;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using Mvx = MvvmCross.Mvx;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class OrdersPage : BaseViewModel
    {
        public readonly RepositoryService _repository;
        /// <summary>
        /// Resolved from the IoC container during field initialization, so IPluginHttpContext must
        /// be registered before the page is constructed.
        /// </summary>
        private readonly IPluginHttpContext _plugin = Mvx.IoCProvider.Resolve<IPluginHttpContext>().Strategy<ProtobufStrategy>();

        public OrdersPage(RepositoryService repository)
        {
            _repository = repository;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Not awaited, so ViewAppeared returns while the refresh is still running; every
            // appearance reloads the orders.
            RefreshCommand.ExecuteAsync();
        }

        private IMvxAsyncCommand _showTablesCommand;
        /// <summary>
        /// Static, so assigning OrdersTableModes on any instance replaces the list seen by all
        /// instances.
        /// </summary>
        private static MvxObservableCollection<OrderFilterModeItemVm> _ordersTableModes;
        private IMvxAsyncCommand _refreshCommand;
        private IMvxAsyncCommand<MvxNotifyPropertyChanged> _openOrderCommand;

        private string _errorBannerText;
        private bool _ordersIsEmpty;
        private bool _showErrorBanner;
        private bool _isRefreshing;

        static OrdersPage()
        {
            _ordersTableModes = new MvxObservableCollection<OrderFilterModeItemVm>
            {
                new OrderFilterModeItemVm("onlymyorders") { Name = Translate.my_orders },
                new OrderFilterModeItemVm("allorders") { Name = Translate.all_orders },
            };
        }
        /// <summary>
        /// Instance initializers run after the static constructor, so every page starts in the
        /// "onlymyorders" mode.
        /// </summary>
        private OrderFilterModeItemVm _ordersTableMode = _ordersTableModes.FirstOrDefault();

        public MvxObservableCollection<OrderFilterModeItemVm> OrdersTableModes
        {
            get => _ordersTableModes;
            set => SetProperty(ref _ordersTableModes, value);
        }

        /// <summary>
        /// A new command object is built on each read, unlike the cached commands below.
        /// </summary>
        public MvxCommand<OrderFilterModeItemVm> FilterOrdersTableModeCommand => new MvxCommand<OrderFilterModeItemVm>(DoFilterOrdersTableMode);

        public IMvxAsyncCommand<MvxNotifyPropertyChanged> OpenOrderCommand => _openOrderCommand ?? (_openOrderCommand = new MvxAsyncCommand<MvxNotifyPropertyChanged>(DoOpenOrderCommand));

        public IMvxAsyncCommand NewTableCommand => _showTablesCommand ?? (_showTablesCommand = new MvxAsyncCommand(NewTable));

        public IMvxAsyncCommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new MvxAsyncCommand(RefreshOrders));

       

        public System.Windows.Input.ICommand HideErrorBannerCommand => _hideErrorBannerCommand ?? (_hideErrorBannerCommand = new MvxCommand(DoHideErrorBanner));

        public OrderFilterModeItemVm OrdersTableMode
        {
            get => _ordersTableMode;
            set
            {
                // A new value both raises the change and reloads the orders; selecting the current
                // mode again does nothing.
                if(_ordersTableMode != value)
                {                    
                    SetProperty(ref _ordersTableMode, value);
                    RefreshCommand.ExecuteAsync();
                }
            }
        }

        private MvxObservableCollection<MvxNotifyPropertyChanged> _mainCollection;
        public MvxObservableCollection<MvxNotifyPropertyChanged> MainCollection
        {
            get => _mainCollection;
            set => SetProperty(ref _mainCollection, value);
        }

        MvxCommand _hideErrorBannerCommand;
        private void DoHideErrorBanner()
        {
            ShowErrorBanner = false;
        }

        private void DoFilterOrdersTableMode(OrderFilterModeItemVm obj)
        {
            OrdersTableMode = obj;
        }

        /// <summary>
        /// These are live filters over MainCollection, re-run on every enumeration, so they see
        /// items added or removed moments earlier.
        /// </summary>
        IEnumerable<SectionItemVm> SectionHeaders => MainCollection.OfType<SectionItemVm>();
        IEnumerable<OrderShortItemVm> OrderShorts => MainCollection.OfType<OrderShortItemVm>();

        private async Task RefreshOrders()
        {
            IsRefreshing = true;

            Log.Information("OrdersPage - Refreshing orders.");

            // The delay starts before the request, so on success the spinner lasts at least 1.5 s
            // in total; a 400 ms response waits about 1100 ms more.
            var waiting = Task.Delay(1500);

            (MessageCode result, MainViewDataDto body) = await _plugin
                .Get<MainViewDataDto>($"op/mainviewdata/{_repository.CurrentUser.Waiter.Id}", cancellationToken: CancellationToken)
                .ConfigureAwait(false);

            // After cancellation it returns without touching the repository or the collection.
            if (CancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (result == MessageCode.Ok)
            {
                // This has to run before UpdateOrdersCollection, which reads orders and sections
                // from the repository rather than from body.
                _repository.CurrentUser.SetOrdersAndFavoriteTables(body.OrderShortsAndPostions);
                UpdateOrdersCollection();
                await waiting.ConfigureAwait(false);
            }
            else
            {
                // On failure the list keeps its previous content and the minimum delay is skipped.
                Log.Warning($"OrdersPage - Updating orders failed '{result}'");
            }

            IsRefreshing = false;
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public bool OrdersIsEmpty
        {
            get => _ordersIsEmpty;
            set => SetProperty(ref _ordersIsEmpty, value);
        }

        public bool ShowErrorBanner
        {
            get => _showErrorBanner;
            set => SetProperty(ref _showErrorBanner, value);
        }

        public string ErrorBannerText
        {
            get => _errorBannerText;
            set => SetProperty(ref _errorBannerText, value);
        }

        private void UpdateOrdersCollection()
        {
            // ConfigureAwait(false) above can leave the continuation off the UI thread, so changes
            // to bound collections are marshalled here.
            InvokeOnMainThread(() => {
                var ordersAndSections = new Dictionary<(string Name, Guid Id), List<OrderShort>>();

                var ordersForCurrentWaiterOnly = OrdersTableMode.Mode == "onlymyorders";

                // In "onlymyorders" mode an order passes when its waiter id equals the current
                // waiter's id; an order with no waiter passes only if the current user has no
                // waiter too. In any other mode, every order that has a waiter passes.
                bool ordersSelector(OrderShort o)
                    => ordersForCurrentWaiterOnly
                        ? o.Waiter?.Id == _repository.CurrentUser.Waiter?.Id
                        : o.Waiter != null;
            
                // The query is deferred and runs again on each Any or Where below.
                var orders = _repository.CurrentUser.Orders.Where(ordersSelector);

                foreach (var section in _repository.CurrentUser.Sections)
                {
                    // Sections with no matching order get no entry. An order whose table belongs
                    // to two sections is listed under both.
                    if (orders.Any(o => section.Tables.Exists(t => t.Id == o.Table.Id)))
                        ordersAndSections.Add(
                            section.GetShortInfo(),
                            orders.Where(o => section.Tables.Exists(t => t.Id == o.Table.Id)).ToList()
                        );
                }

                // The first load creates the collection in one step. Later loads patch the same
                // instance, so bound views keep their rows and receive only incremental change
                // notifications.
                if (MainCollection == null)
                {
                    var rows = new List<MvxNotifyPropertyChanged>();
                    foreach (var section in ordersAndSections)
                    {
                        rows.Add(new SectionItemVm(section.Key.Name, section.Key.Id));
                        foreach (var order in section.Value)
                        {
                            rows.Add(new OrderShortItemVm(section.Key.Id, order, OrdersTableMode, _repository.CurrentUser.Configuration.QsrMode));
                        }
                    }

                    MainCollection = new MvxObservableCollection<MvxNotifyPropertyChanged>(SortByType(rows));
                }
                else
                {
                    // ToList takes a snapshot because removing items changes the live
                    // SectionHeaders and OrderShorts queries. A vanished section is removed along
                    // with its rows.
                    foreach (var oldSection in SectionHeaders.Where(x => !ordersAndSections.Keys.Any(n => x.SectionId == n.Id)).ToList())
                    {
                        MainCollection.Remove(oldSection);
                        OrderShorts.Where(x => x.SectionId == oldSection.SectionId).ToList().ForEach(x => MainCollection.Remove(x));
                    }

                    // Removes rows whose order id no longer appears in any section. This step must
                    // come before the update, where First would throw for an order that has gone.
                    OrderShorts.Where(x => !ordersAndSections.Values.SelectMany(c => c).Any(n => x.Id == n.Id)).ToList().ForEach(o => MainCollection.Remove(o));
                    // Surviving rows are updated in place with the fresh order data and the
                    // current mode.
                    OrderShorts.ToList().ForEach(o => o.UpdateInfo(ordersAndSections.Values.SelectMany(x => x).First(n => n.Id == o.Id), OrdersTableMode));

                    // Sections that are new since the last load are appended together with all
                    // their orders.
                    foreach (var section in ordersAndSections.Keys.Where(x => !SectionHeaders.Any(y => x.Id == y.SectionId)).ToList())
                    {
                        MainCollection.Add(new SectionItemVm(section.Name, section.Id));
                        ordersAndSections[section].ForEach(x => MainCollection.Add(new OrderShortItemVm(section.Id, x, OrdersTableMode, _repository.CurrentUser.Configuration.QsrMode)));
                    }

                    foreach (var x in ordersAndSections)
                    {
                        // OrderShorts is live, so orders added just above for new sections are
                        // already present and are not added twice.
                        foreach (var n in x.Value.Where(n => !OrderShorts.Any(y => n.Id == y.Id)))
                        {
                            MainCollection.Add(new OrderShortItemVm(x.Key.Id, n, OrdersTableMode, _repository.CurrentUser.Configuration.QsrMode));
                        }
                    }

                    // The target order is computed once, and then each item is moved into position
                    // i. For example, [a1, A, a2] with target [A, a2, a1] becomes [A, a1, a2]
                    // after Move(1,0) and [A, a2, a1] after Move(2,1).
                    var notBlocksItems = SortByType(MainCollection).ToList();
                    //sort
                    for (var i = 0; i < notBlocksItems.Count; i++)
                    {
                        MainCollection.Move(MainCollection.IndexOf(notBlocksItems[i]), i);
                    }
                }

                // Drives the empty-state view; this is true when no section has a matching order.
                OrdersIsEmpty = !MainCollection.Any();
            });
        }

        private async Task DoOpenOrderCommand(MvxNotifyPropertyChanged viewModel)
        {
            // Other row types, such as section headers, are ignored when tapped.
            if(viewModel is OrderShortItemVm orderViewModel)
            {
                Log.Information($"[OrdersPage] - Open order ({orderViewModel.Id})");

                if (ShowErrorBanner)
                {
                    ShowErrorBanner = false;
                }

                await NavigationService.Navigate<OrderPage, OrderNavigationParams>(new OrderNavigationParams(orderViewModel.Id, OpenOrderSource.OrdersPage));
            }
        }

        private async Task NewTable()
        {
            Log.Information("[OrdersPage] - Create order button clicked.");

            if (ShowErrorBanner)
            {
                ShowErrorBanner = false;
            }

            // In QSR mode an order is created directly, without choosing a table; otherwise the
            // user goes to the tables page to choose one.
            if (_repository.CurrentUser.Configuration.QsrMode)
            {
                OrderTypeDto orderType = null;
                if(_repository.CurrentUser.Configuration.OrderTypeRequirement == OrderTypeRequirement.OnCreateOrder)
                {
                    // A null result means the order-type chooser closed without a choice, so no
                    // order is created.
                    orderType = await NavigationService.Navigate<OrderTypesPage, string, OrderTypeDto>(OpenOrderSource.OrdersPageQsr.ToString());
                    if (orderType == null)
                    {
                        return;
                    }
                }

                await NavigationService.Navigate<OrderPage, OrderNavigationParams>(new OrderNavigationParams(OpenOrderSource.OrdersPageQsr, orderType));
            }
            else
            {
                await NavigationService.Navigate<TablesPage>();
            }
        }
    
        /// <summary>
        /// Copies the input once when enumeration starts, then yields sections in ascending
        /// TextValue order, each followed by its orders with the highest Number first. Items of any
        /// other type, and orders whose SectionId has no header, are left out.
        /// </summary>
        internal static IEnumerable<MvxNotifyPropertyChanged> SortByType(IEnumerable<MvxNotifyPropertyChanged> collectionToSort)
        {
            var listToSort = new List<MvxNotifyPropertyChanged>(collectionToSort);
            foreach (var item in listToSort.OfType<SectionItemVm>().OrderBy(x => x.TextValue))
            {
                yield return item;
                foreach (var orderShortItemVm in listToSort.OfType<OrderShortItemVm>().Where(x => x.SectionId == item.SectionId).OrderByDescending(x => x.Number))
                {
                    yield return orderShortItemVm;
                }
            }
        }      
    }      
}
