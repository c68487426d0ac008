/*
 * Runs end-to-end checks of the payment screen: splitting the bill across payment types, editing
 * one row with a keypad, Card-5 limits for a checked-in guest, change after the order total drops,
 * and saving payments without closing the order. Each test builds a fresh order through Payment,
 * which can check guest 777 in by a direct server call. It then opens the Pay action and waits
 * until all four payment rows are loaded. Rows are found by name with Row, and the checks read
 * Sum, LeftToPay, CanPay and InterlinearText.
 */
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Dialogs.ActionItems;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Enums;
using Xunit;

namespace MinoNia.Tests
{
    public class PaymentTests : IClassFixture<Server>
    {
        private readonly Server _server;
        public PaymentTests(Server server) => _server = server;

        /// <summary>An order of Steak-free dishes worth 10.50 (two bread, a borscht), on the payment screen.</summary>
        private async Task<(App app, PaymentsPage payments, int number)> Payment(bool checkedIn = false)
        {
            var (app, order) = await App.Ordering(_server, "Bread", "Bread", "Borscht");
            var number = order.CurrentOrder.Number;
            // When checkedIn is set, the order is left first, the guest is bound through the
            // server API, and the order is reopened by number so its page shows the new client.
            if (checkedIn)
            {
                // The guest checked in on another device.
                await app.Leave(order);
                await new System.Net.Http.HttpClient().PostAsync(_server.Url + "/api/op/checkin",
                    new System.Net.Http.StringContent($"{{\"ScannedValue\":\"777\",\"OrderId\":\"{order.CurrentOrder.Id}\",\"Pin\":\"0000\"}}"));
                order = await app.Open(number);
            }
            _ = (await app.Actions(order)).ActionsItems.OfType<PayActionItem>().Single().SafeButtonAction();
            // Waits for all four payment rows, because they load after the page appears. Callers
            // rely on that count.
            return (app, await app.Screen<PaymentsPage>(page => page.Payments?.Count == 4), number);
        }

        /// <summary>
        /// Single fails when no row, or more than one row, has the name.
        /// </summary>
        private static PaymentItemVm Row(PaymentsPage page, string name) => page.Payments.Single(p => p.Name == name);

        [Fact]
        public async Task J35_J36_the_payment_screen_splits_the_bill_and_the_keypad_only_lowers_a_row()
        {
            var (app, payments, number) = await Payment();
            Assert.Equal(new[] { "Cash", "Bank card", "Card-5 bonus", "Card-5 deposit" }, payments.Payments.Select(p => p.Name));
            // Nothing is assigned yet, so the whole 10.50 is left to pay and paying is not
            // allowed.
            Assert.Equal(10.5m, payments.LeftToPay);
            Assert.False(payments.CanPay);

            // Clicking a row fills it with the whole remainder, 10.50.
            payments.PaymentItemClick.Execute(Row(payments, "Cash"));
            Assert.Equal(10.5m, Row(payments, "Cash").Sum);
            _ = Row(payments, "Cash").EditPaymentSumCommand.ExecuteAsync();
            var keypad = await app.Screen<PaymentItemSumDialogViewModel>();
            // The separator key first gives a zero before it; a second separator is not taken.
            keypad.DigitClickCommand.Execute("comma");
            Assert.Equal("0" + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, keypad.AddedSum);
            // ValidateSum rejects text with two separators.
            Assert.False(keypad.ValidateSum("0..5"));
            // After clear, typing 4 then 0 leaves 4. The 40 would exceed the row's 10.50, and the
            // keypad only lowers a row.
            keypad.DigitClickCommand.Execute("clear");
            keypad.DigitClickCommand.Execute("4");
            keypad.DigitClickCommand.Execute("0");
            Assert.Equal("4", keypad.AddedSum);
            keypad.ApplyCommand.Execute();
            await app.Screen<PaymentsPage>();
            Assert.Equal(4m, Row(payments, "Cash").Sum);

            // The pay button is told each time paying becomes possible or impossible.
            var told = 0;
            payments.PayOrderCommand.CanExecuteChanged += (_, _) => told++;
            // Bank card takes the rest: 10.50 minus 4 is 6.50. That covers the bill, so CanPay
            // becomes true.
            payments.PaymentItemClick.Execute(Row(payments, "Bank card"));
            Assert.Equal(6.5m, Row(payments, "Bank card").Sum);
            Assert.True(payments.CanPay);
            Row(payments, "Bank card").RemovePaymentItemCommand.Execute();
            Assert.False(payments.CanPay);
            // One event fires when paying becomes possible and one when removing the card row
            // makes it impossible again, so exactly two.
            Assert.Equal(2, told);
        }

        [Fact]
        public async Task J37_card5_rows_show_the_guests_limits_or_that_no_guest_is_linked()
        {
            var (_, payments, _) = await Payment();
            // Without a checked-in guest, every Card-5 row says that no guest is linked.
            Assert.All(payments.Payments.OfType<BraraTroCard5PaymentItemVm>(), row => Assert.Equal(Translate.no_guest_linked_to_order, row.InterlinearText));

            var (_, linked, _) = await Payment(checkedIn: true);
            // Limits arrive after the rows, so the test waits for the bonus text to show 25.
            await App.Until(() => Row(linked, "Card-5 bonus").InterlinearText.Contains("25"));
            Assert.Equal(Translate.available + ": " + 25m.ConvertAsMoneyWithCurrency(), Row(linked, "Card-5 bonus").InterlinearText);
            Assert.Equal(Translate.available + ": " + 100m.ConvertAsMoneyWithCurrency(), Row(linked, "Card-5 deposit").InterlinearText);

            // Paying with the bonus takes it from the guest's wallet.
            linked.PaymentItemClick.Execute(Row(linked, "Card-5 bonus"));
            Assert.Equal(10.5m, Row(linked, "Card-5 bonus").Sum);
            _ = linked.PayOrderCommand.ExecuteAsync();
            // A new order for the same guest shows the bonus lowered by the 10.50 paid: 25 minus
            // 10.50 is 14.50. The deposit stays at 100.
            var (_, next, _) = await Payment(checkedIn: true);
            await App.Until(() => Row(next, "Card-5 bonus").InterlinearText.Contains("14"));
            Assert.Equal(Translate.available + ": " + 14.5m.ConvertAsMoneyWithCurrency(), Row(next, "Card-5 bonus").InterlinearText);
            Assert.Equal(Translate.available + ": " + 100m.ConvertAsMoneyWithCurrency(), Row(next, "Card-5 deposit").InterlinearText);
        }

        [Fact]
        public async Task J38_payments_saved_earlier_above_a_lowered_total_give_change_and_paying_closes_the_order()
        {
            var (app, payments, number) = await Payment();
            payments.PaymentItemClick.Execute(Row(payments, "Bank card"));
            // Saving the 10.50 card payment returns to the order without closing it.
            _ = payments.SavePaymentsCommand.ExecuteAsync();
            var order = await app.Screen<OrderPage>();
            // Lowering the first item by one drops the total by 2, as the change below shows.
            order.Guests[0].Items[0].OrderItem.DecreaseAmountCommand.Execute();

            _ = (await app.Actions(order)).ActionsItems.OfType<PayActionItem>().Single().SafeButtonAction();
            // Waits for a new payments page, not the earlier one, with its rows loaded.
            var again = await app.Screen<PaymentsPage>(page => page != payments && page.Payments?.Count == 4);
            // The saved 10.50 stays on the card row although the total is now lower. The 2 above
            // the total is given as change, and paying is allowed.
            Assert.Equal(10.5m, Row(again, "Bank card").Sum);
            Assert.True(again.HasChange);
            Assert.Equal(2m.ConvertAsMoneyWithCurrency(), again.ChangeSum);
            Assert.True(again.CanPay);

            _ = again.PayOrderCommand.ExecuteAsync();
            // After paying, the order is gone from the refreshed list.
            var orders = await app.Screen<OrdersPage>(page => !page.IsRefreshing);
            await orders.RefreshCommand.ExecuteAsync();
            Assert.DoesNotContain(orders.MainCollection.OfType<OrderShortItemVm>(), o => o.Number == number);
        }

        [Fact]
        public async Task J39_payments_are_saved_without_closing_unless_the_server_is_too_old()
        {
            var (app, payments, number) = await Payment();
            payments.PaymentItemClick.Execute(Row(payments, "Cash"));
            _ = payments.SavePaymentsCommand.ExecuteAsync();
            var orders = await app.Leave(await app.Screen<OrderPage>());
            // Saving cash leaves the order open and marked Prepaid in the list.
            Assert.Equal(OrderStatusVisual.Prepaid, orders.MainCollection.OfType<OrderShortItemVm>().Single(o => o.Number == number).Status);

            // The server is set to report plugin version 7.6.9, where saving payments is refused.
            // The finally block restores 7.7.0 so later tests on the shared fixture see the usual
            // version.
            await _server.Step("plugin-version/7.6.9");
            try
            {
                var (old, page, _) = await Payment();
                _ = page.SavePaymentsCommand.ExecuteAsync();
                var alert = await old.Screen<Alert>();
                Assert.Equal(Translate.UnsupportedFeatureForPluginVersion, alert.Content);
            }
            finally
            {
                await _server.Step("plugin-version/7.7.0");
            }
        }
    }
}
