/*
 * End-to-end tests against one Server process shared by the whole class cover how order lines move
 * through kitchen statuses, what leaving an order saves, and what the action sheet, service print
 * and guest bill do. Each test starts its own App with the demo waiter and builds an order through
 * view-model commands. It then usually leaves and reopens the order, so the asserted statuses are
 * those the server sent back. Orders are found by their number, since earlier tests leave orders
 * on the shared server. Kitchen progress that the app cannot cause is driven through the server's
 * replacement steps.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Dialogs.ActionItems;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.ConsoleHost;
using MinoNia.Shared.Enums;
using MvvmCross;
using Xunit;

namespace MinoNia.Tests
{
    public class KitchenAndSavingTests : IClassFixture<Server>
    {
        private readonly Server _server;
        public KitchenAndSavingTests(Server server) => _server = server;

        private Task<(App app, OrderPage order)> Order(params string[] dishes) => App.Ordering(_server, dishes);

        /// <summary>
        /// These are the statuses of the first guest's lines, in display order.
        /// </summary>
        private static OrderItemStatusInternal[] Statuses(OrderPage order) => order.Guests[0].Items.Select(i => i.Status).ToArray();

        /// <summary>Puts an unsent line in the second course through its dialog.</summary>
        private static async Task SecondCourse(App app, MinoNia.App.Core.ViewModels.VmItems.OrderDishItemVm line)
        {
            // An unsent line opens the NotPrinted dialog; course "2" is chosen there, and closing
            // the dialog returns to the order.
            _ = line.ActionClickCommand.ExecuteAsync();
            await app.Screen<NotPrinted>();
            line.SelectCourseCommand.Execute("2");
            (await app.Screen<NotPrinted>()).CloseCommand.Execute();
            await app.Screen<OrderPage>();
        }

        [Fact]
        public async Task J28_selected_dishes_go_to_the_kitchen_when_the_order_is_left()
        {
            var (app, order) = await Order("Bread", "Borscht");
            var number = order.CurrentOrder.Number;
            // Only Borscht (index 1) is selected and scheduled, so after leaving Bread stays Added
            // while Borscht has started cooking and has a start time.
            order.SelectDishCommand.Execute(order.Guests[0].Items[1]);
            order.ScheduleToPrintSelected.Execute();
            await app.Leave(order);

            order = await app.Open(number);
            Assert.Equal(new[] { OrderItemStatusInternal.Added, OrderItemStatusInternal.CookingStarted }, Statuses(order));
            Assert.NotNull(order.Guests[0].Items[1].OrderItem.CookingStartTime);
        }

        [Fact]
        public async Task J29_J30_a_course_or_one_dish_is_fired_then_served_and_unserved_as_the_server_keeps_them()
        {
            var (app, order) = await Order("Borscht", "Tomato soup", "Tea");
            var number = order.CurrentOrder.Number;
            // Borscht and Tomato soup go to course 2 while Tea stays in the first course; after
            // the print the expected statuses are two PrintedNotCooking lines and Tea
            // CookingStarted.
            foreach (var line in order.Guests[0].Items.Take(2)) await SecondCourse(app, line);
            await (await app.Actions(order)).ActionsItems.OfType<PrintActionItem>().Single().SafeButtonAction();
            order = await app.Open(number);
            Assert.Equal(new[] { OrderItemStatusInternal.PrintedNotCooking, OrderItemStatusInternal.PrintedNotCooking, OrderItemStatusInternal.CookingStarted }, Statuses(order));

            _ = order.Guests[0].Items[0].ActionClickCommand.ExecuteAsync();
            // ServeOne fires only the tapped Borscht line, so Tomato soup is still waiting in
            // course 2 afterwards.
            await (await app.Screen<PrintedAndNotServed>()).ServeOne.ExecuteAsync();
            await App.Until(() => order.Guests[0].Items[0].Status == OrderItemStatusInternal.CookingStarted);
            Assert.Equal(OrderItemStatusInternal.PrintedNotCooking, order.Guests[0].Items[1].Status);
            _ = order.Guests[0].Items[1].ActionClickCommand.ExecuteAsync();
            // ServeAllCourse on the soup fires what remains of its course.
            await (await app.Screen<PrintedAndNotServed>()).ServeAllCourse.ExecuteAsync();
            await App.Until(() => order.Guests[0].Items[1].Status == OrderItemStatusInternal.CookingStarted);

            // A cooking line's click is awaited and needs no dialog: it marks the line Served at
            // once.
            await order.Guests[0].Items[2].ActionClickCommand.ExecuteAsync();
            Assert.Equal(OrderItemStatusInternal.Served, order.Guests[0].Items[2].Status);
            await app.Leave(order);
            // The replacement kitchen finishes the order and answers 2, matching the two lines
            // that then read CookingCompleted while Tea stays Served.
            Assert.Equal("2", await _server.Step($"kitchen/{order.CurrentOrder.Id}/ready"));

            order = await app.Open(number);
            Assert.Equal(new[] { OrderItemStatusInternal.CookingCompleted, OrderItemStatusInternal.CookingCompleted, OrderItemStatusInternal.Served }, Statuses(order));
            // Clicking the served Tea again unserves it, and once reopened it reads
            // CookingCompleted because the kitchen had finished.
            await order.Guests[0].Items[2].ActionClickCommand.ExecuteAsync();
            await app.Leave(order);
            order = await app.Open(number);
            Assert.Equal(OrderItemStatusInternal.CookingCompleted, order.Guests[0].Items[2].Status);
        }

        [Fact]
        public async Task J30_a_combo_is_served_and_unserved_as_a_whole()
        {
            // No dishes are ordered; the only line will be the combo.
            var (app, order) = await Order();
            var number = order.CurrentOrder.Number;
            (await app.FillCombo(order)).CloseCommand.Execute();
            // Closing the combo screen adds it to the order as a single line.
            await App.Until(() => order.Guests[0].Items.Count == 1);
            await (await app.Actions(order)).ActionsItems.OfType<PrintActionItem>().Single().SafeButtonAction();

            order = await app.Open(number);
            var combo = order.Guests[0].Items.Single();
            Assert.Equal(OrderItemStatusInternal.CookingStarted, combo.Status);
            // One click serves the combo, and after reopening every part in its Skeleton reads
            // Served.
            await combo.ActionClickCommand.ExecuteAsync();
            await app.Leave(order);
            order = await app.Open(number);
            combo = order.Guests[0].Items.Single();
            Assert.All(combo.ComboInOrder.Skeleton.Values, part => Assert.Equal(OrderItemStatusInternal.Served, part.Status));

            // A second click unserves the whole combo, which then reads CookingCompleted.
            await combo.ActionClickCommand.ExecuteAsync();
            await app.Leave(order);
            order = await app.Open(number);
            Assert.Equal(OrderItemStatusInternal.CookingCompleted, order.Guests[0].Items.Single().Status);

            // A combo of the second course waits after printing and is fired with its course.
            (await app.FillCombo(order)).CloseCommand.Execute();
            // The second combo becomes line index 1 and is moved to course 2 before printing.
            await App.Until(() => order.Guests[0].Items.Count == 2);
            await SecondCourse(app, order.Guests[0].Items[1]);
            await (await app.Actions(order)).ActionsItems.OfType<PrintActionItem>().Single().SafeButtonAction();
            order = await app.Open(number);
            // Single picks the one line still waiting after the print, which is the second-course
            // combo.
            var second = order.Guests[0].Items.Single(i => i.Status == OrderItemStatusInternal.PrintedNotCooking);
            _ = second.ActionClickCommand.ExecuteAsync();
            await (await app.Screen<PrintedAndNotServed>()).ServeAllCourse.ExecuteAsync();
            await App.Until(() => second.Status == OrderItemStatusInternal.CookingStarted);
            // This repeats the condition because Until does not fail on timeout.
            Assert.Equal(OrderItemStatusInternal.CookingStarted, second.Status);
        }

        [Fact]
        public async Task J31_leaving_saves_offers_repeat_or_exit_when_the_order_changed_elsewhere_and_drops_an_empty_one()
        {
            var (app, order) = await Order("Bread");
            var number = order.CurrentOrder.Number;
            var orders = await app.Leave(order);
            // The saved order shows Bread's price of 2 as its sum.
            Assert.Equal("2 €", orders.MainCollection.OfType<MinoNia.App.Core.ViewModels.VmItems.OrderShortItemVm>().Single(o => o.Number == number).OrderSum);

            order = await app.Open(number);
            await App.Tap(order, "Tea");
            // Another device changes the order meanwhile.
            await new HttpClient().PostAsync(_server.Url + "/api/op/checkin",
                new StringContent($"{{\"ScannedValue\":\"777\",\"OrderId\":\"{order.CurrentOrder.Id}\",\"Pin\":\"0000\"}}"));
            _ = order.ExitFromOrderCommand.ExecuteAsync();
            // The failure screen offers to repeat or exit; exiting discards the local change.
            var failed = await app.Screen<BottomTwoActions>();
            Assert.Equal(Translate.fe_order_was_changed, failed.DraftAlertMessage);
            failed.ExitCommand.Execute();
            await app.Screen<OrdersPage>(page => !page.IsRefreshing);
            order = await app.Open(number);
            // Only Bread is left, because the unsaved Tea was dropped on exit.
            Assert.Equal(new[] { "Bread" }, order.Guests[0].Items.Select(i => i.Name));
            await app.Leave(order);

            // A new order left without any dishes must not remain on the server after a refresh.
            order = await app.NewOrder();
            var empty = order.CurrentOrder.Number;
            orders = await app.Leave(order);
            await orders.RefreshCommand.ExecuteAsync();
            Assert.DoesNotContain(orders.MainCollection.OfType<MinoNia.App.Core.ViewModels.VmItems.OrderShortItemVm>(), o => o.Number == empty);
        }

        [Fact]
        public async Task J32_J33_the_action_sheet_totals_the_order_and_service_print_sends_new_dishes()
        {
            var (app, order) = await Order("Bread", "Bread", "Tea");
            var number = order.CurrentOrder.Number;
            var actions = await app.Actions(order);
            // The total is 2 + 2 for the two Breads plus 2.5 for Tea, which is 6.5.
            Assert.Equal(6.5m.ConvertAsMoneyWithCurrency(), actions.Total);
            // Placeholder entries are ignored, and names are sorted so the check does not depend
            // on the sheet's order.
            Assert.Equal(new[] { "CheckinActionItem", "GuestBillActionItem", "LoyaltyPlantActionItem", "PayActionItem", "PrintActionItem" },
                actions.ActionsItems.Where(a => a is not PlaceHolderActionItem).Select(a => a.GetType().Name).OrderBy(n => n));

            await actions.ActionsItems.OfType<PrintActionItem>().Single().SafeButtonAction();
            order = await app.Open(number);
            // Service print sends every new line, so every line reads CookingStarted afterwards.
            Assert.All(order.Guests[0].Items, line => Assert.Equal(OrderItemStatusInternal.CookingStarted, line.Status));
        }

        [Fact]
        public async Task J34_the_guest_bill_is_printed_by_the_server_and_locks_the_order()
        {
            var (app, order) = await Order("Bread", "Tea");
            var number = order.CurrentOrder.Number;
            await (await app.Actions(order)).ActionsItems.OfType<GuestBillActionItem>().Single().SafeButtonAction();
            // Ordering the guest bill leaves the order and returns to the orders list.
            await app.Screen<OrdersPage>();

            // The server writes the bill under the bills folder set by RESTAURANT_BILLS; 4.50 is
            // Bread 2 plus Tea 2.5.
            var bill = File.ReadAllText(Path.Combine(_server.Folder, "bills", $"bill-{number}.txt"));
            Assert.Contains("1 x Bread", bill);
            Assert.Contains("4.50", bill);
            order = await app.Open(number);
            Assert.True(order.GuestBillPrinted);
            Assert.Equal(OrderStatusInternal.Bill, order.Status);
            await order.FooterHomeCommand.ExecuteAsync();
            // In Bill status the order refuses the tap, so it still has its two lines.
            await App.Tap(order, "Bread");
            Assert.Equal(2, order.Guests[0].Items.Count);
            // The phone printer is off, so nothing has been written to the printer file.
            Assert.False(File.Exists(app.PrinterFile));

            // With the phone's printer on, the server hands the bill to it.
            await app.Leave(order);
            // Selecting the virtual Bluetooth printer at 40 characters per line makes the next
            // guest bill go to the printer file.
            Mvx.IoCProvider.Resolve<IPlatformSpecificSettings>().SaveMobilePrinterSettings(new MobilePrinterSettings
                { IsModeEnabled = true, SelectedAddress = VirtualBluetoothService.Address, SelectedName = VirtualBluetoothService.Name, ChartersPerLine = "40" });
            order = await app.NewOrder();
            await App.Tap(order, "Borscht");
            await (await app.Actions(order)).ActionsItems.OfType<GuestBillActionItem>().Single().SafeButtonAction();
            await app.Screen<OrdersPage>();
            // Latin1 maps each byte to one character, so printer control bytes cannot upset the
            // text search.
            var printed = Encoding.Latin1.GetString(File.ReadAllBytes(app.PrinterFile));
            // Each name is padded to 36 characters and the amount adds 4, which fills the
            // 40-character line set above.
            Assert.Contains("1 x Borscht".PadRight(36) + "6.50", printed);
            Assert.Contains("Total".PadRight(36) + "6.50", printed);
        }
    }
}
