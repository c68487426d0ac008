/*
 * Runs end-to-end checks of the orders list and of the ways an order is opened from it: choosing
 * an order type, tables filtered by section, the guest count keypad, opening a listed order, and
 * opening by card. Each test starts its own App against the shared Server fixture and logs in by
 * PIN or through the demo login. It then drives commands on page view models and waits for the
 * next screen with app.Screen. Commands that open another screen are often started without await,
 * and the test then waits for that screen.
 */
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.CommonRecyclerView;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Enums;
using Xunit;

namespace MinoNia.Tests
{
    public class OrdersListTests : IClassFixture<Server>
    {
        private readonly Server _server;
        public OrdersListTests(Server server) => _server = server;

        /// <summary>
        /// Keeps only the order cards from MainCollection, leaving out section headers and any
        /// other rows.
        /// </summary>
        private static OrderShortItemVm[] Shown(OrdersPage page) => page.MainCollection.OfType<OrderShortItemVm>().ToArray();

        [Fact]
        public async Task J15_J13_a_qsr_waiter_gets_the_default_table_after_choosing_an_order_type_and_cancel_aborts()
        {
            var app = await App.Start(_server);
            // The waiter with PIN 1111 is sent to the order type choice when starting a new table.
            await app.LogIn("1111");
            var orders = await app.Screen<OrdersPage>(page => !page.IsRefreshing);

            _ = orders.NewTableCommand.ExecuteAsync();
            // Cancelling the type choice must leave this same orders page on top and let
            // NewTableCommand run again.
            await (await app.Screen<OrderTypesPage>()).CancelCommand.ExecuteAsync();
            await App.Until(() => orders.NewTableCommand.CanExecute());
            Assert.Same(orders, app.Presenter.Top);

            _ = orders.NewTableCommand.ExecuteAsync();
            var types = await app.Screen<OrderTypesPage>();
            // Picking the second type, Takeaway, skips table choice: the order opens on table 13.
            types.SelectOrderTypeCommand.Execute(types.OrderTypes[1]);
            _ = types.PositiveCommand.ExecuteAsync();
            var order = await app.Screen<OrderPage>(page => page.CurrentOrder != null);

            Assert.Equal(13, order.CurrentOrder.Table.Number);
            Assert.Equal("Takeaway", order.CurrentOrder.OrderType.Name);
            await App.Tap(order, "Tea");
            await app.Leave(order);
        }

        [Fact]
        public async Task J8_J14_orders_are_listed_mine_or_all_under_their_sections_newest_first()
        {
            var app = await App.Start(_server);
            await app.LogInDemo();
            // Creates orders on tables 4 and 5, each for 3 guests with one Bread, so the list
            // holds at least two cards.
            foreach (var table in new[] { 4, 5 })
            {
                var order = await app.NewOrder(table, "3");
                Assert.Equal(3, order.CurrentOrder.GuestCount);
                await App.Tap(order, "Bread");
                await app.Leave(order);
            }
            var orders = await app.Screen<OrdersPage>(page => !page.IsRefreshing);
            var mine = Shown(orders);
            Assert.True(mine.Length >= 2);
            // Every card shown, not only the two just made, must carry the HasNotPrintedProducts
            // status.
            Assert.All(mine, o => Assert.Equal(OrderStatusVisual.HasNotPrintedProducts, o.Status));
            // Within the first card's section, the numbers must already be in descending order.
            // The list is compared with its own copy sorted by number descending.
            Assert.Equal(mine.Where(o => o.SectionId == mine[0].SectionId).Select(o => o.Number).OrderByDescending(n => n),
                mine.Where(o => o.SectionId == mine[0].SectionId).Select(o => o.Number));
            // The list starts with a section header, so cards sit under their sections.
            Assert.IsType<SectionItemVm>(orders.MainCollection[0]);

            // The second table mode must show at least as many cards as before, each with subtitle
            // Anna or Boris. The test waits for the refiltered list before checking.
            orders.FilterOrdersTableModeCommand.Execute(orders.OrdersTableModes[1]);
            await App.Until(() => Shown(orders).All(o => o.Subtitle == "Anna" || o.Subtitle == "Boris"));
            Assert.True(Shown(orders).Length >= mine.Length);
            Assert.All(Shown(orders), o => Assert.Contains(o.Subtitle, new[] { "Anna", "Boris" }));
        }

        [Fact]
        public async Task J9_an_order_opens_from_the_list_and_a_deleted_one_gives_its_alert()
        {
            var app = await App.Start(_server);
            await app.LogInDemo();
            var order = await app.NewOrder();
            await App.Tap(order, "Borscht");
            var number = order.CurrentOrder.Number;
            var orders = await app.Leave(order);

            // The card keeps the order's id and number for the second open attempt, after the
            // order has been paid.
            var card = Shown(orders).First(o => o.Number == number);
            _ = orders.OpenOrderCommand.ExecuteAsync(card);
            var opened = await app.Screen<OrderPage>(page => page.CurrentOrder != null);
            Assert.Equal("Borscht", opened.Guests[0].Items.Single().Name);
            await app.Leave(opened);

            // Paid meanwhile on another device: the server no longer has it open.
            var paid = new System.Net.Http.StringContent($"{{\"OrderId\":\"{card.Id}\",\"AddedPayments\":[{{\"PaymentType\":\"c0000000-0000-0000-0000-000000000001\",\"Amount\":100}}]}}");
            // Posting the payment straight to the server API closes the order there while the list
            // still shows its card.
            await new System.Net.Http.HttpClient().PostAsync(_server.Url + "/api/op/payorder/0000", paid);
            // Opening the stale card gives the order-deleted alert instead of an order page.
            _ = orders.OpenOrderCommand.ExecuteAsync(card);
            var alert = await app.Screen<Alert>();
            Assert.Equal(Translate.fe_order_was_deleted, alert.Content);
        }

        [Fact]
        public async Task J10_J11_J12_tables_by_chosen_sections_and_a_guest_count_from_1_to_999()
        {
            var app = await App.Start(_server);
            var orders = await app.LogInDemo();
            _ = orders.NewTableCommand.ExecuteAsync();
            var tables = await app.Screen<TablesPage>();
            // Table numbers repeat, so the whole list is compared in display order.
            Assert.Equal(new[] { 1, 11, 1, 2, 3, 4, 5, 6, 11, 12, 13 }, tables.Sections.OfType<TableItemVm>().Select(t => t.Number));

            tables.ShowSectionsFilterDialogCommand.Execute(null);
            var filter = await app.Screen<SectionsFilter>();
            filter.Sections.Single(s => s.Name == "Terrace").SelectCommand.Execute();
            // Selecting Terrace in the filter and applying it removes the last three tables, 11,
            // 12 and 13, from the list.
            filter.ApplyCommand.Execute();
            await app.Screen<TablesPage>();
            Assert.Equal(new[] { 1, 11, 1, 2, 3, 4, 5, 6 }, tables.Sections.OfType<TableItemVm>().Select(t => t.Number));

            // Opening a table row asks for a guest count before any order opens.
            _ = tables.OpenTableCommand.ExecuteAsync(tables.Sections[4]);
            var count = await app.Screen<GuestsCountPage>();
            // The count starts at 1. Typing 0 into an empty field is refused, which keeps 1 and
            // shows the minimum error.
            Assert.Equal("1", count.GuestsCount);
            count.GuestsCount = "";
            count.DigitClickCommand.Execute("0");
            Assert.Equal("1", count.GuestsCount);
            Assert.Equal(Translate.min.ToUpper() + " 1", count.ErrorText);
            count.GuestsCount = "";
            // Typing four nines stops at 999, the upper bound named in the test.
            foreach (var digit in "9999") count.DigitClickCommand.Execute(digit.ToString());
            Assert.Equal("999", count.GuestsCount);
            // Closing the count dialog returns to the tables without opening an order.
            count.CloseCommand.Execute();
            await app.Screen<TablesPage>();

            // The choice is kept for this waiter.
            tables.CloseCommand.Execute();
            _ = (await app.Screen<OrdersPage>()).NewTableCommand.ExecuteAsync();
            var again = await app.Screen<TablesPage>(page => page != tables);
            // A new tables page, opened after leaving and coming back, still leaves out table 12,
            // so the section filter was kept.
            Assert.DoesNotContain(again.Sections.OfType<TableItemVm>(), t => t.Number == 12);
        }

        [Fact]
        public async Task J16_card_on_enter_opens_the_guests_order_and_refuses_an_unknown_format()
        {
            var app = await App.Start(_server);
            // The waiter with PIN 2222 starts on the order scanner.
            await app.LogIn("2222");
            var scanner = await app.Screen<OrderScannerPage>();

            // "CARD-001!" is refused for its format, while "CARD001" below is accepted.
            scanner.OpenOrderCommand.Execute("CARD-001!");
            var alert = await app.Screen<Alert>();
            Assert.Equal(Translate.unknown_id_format, alert.Content);
            await alert.PrimaryCommand.ExecuteAsync();
            // Waits until the scanner can take input again after the alert is dismissed.
            await App.Until(() => scanner.OpenOrderCommand.CanExecute());

            scanner.OpenOrderCommand.Execute("CARD001");
            var order = await app.Screen<OrderPage>(page => page.CurrentOrder != null);
            // A known card opens that guest's order, with the guest bound as its only client.
            Assert.Equal("Maria Petrova", order.CurrentOrder.Clients.Single().Name);
        }
    }
}
