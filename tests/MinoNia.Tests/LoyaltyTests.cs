/*
 * Runs end-to-end checks of guest loyalty on an open order: checking a guest in by a typed code,
 * showing their wallets and gifts, unbinding them, and redeeming a LoyaltyPlant code. Each test
 * gets an order through Order, opens the order's actions and fires one action item to reach the
 * scanner, then feeds it a code. Results are read from whichever screen app.Screen waits for, so
 * each step waits for its screen before touching it. xUnit shares one Server instance across all
 * tests in the class through IClassFixture.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Dialogs.ActionItems;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.VmItems;
using Xunit;

namespace MinoNia.Tests
{
    public class LoyaltyTests : IClassFixture<Server>
    {
        private readonly Server _server;
        public LoyaltyTests(Server server) => _server = server;

        /// <summary>
        /// Starts the app on an order built with "Bread". J42 relies on that order holding exactly
        /// one Bread line, which the gift later raises to amount 2.
        /// </summary>
        private Task<(App app, OrderPage order)> Order() => App.Ordering(_server, "Bread");

        /// <summary>
        /// Opens the order's actions, fires the one action item of type T and waits for the
        /// check-in scanner. Single fails the test if there is no such item or more than one. The
        /// action's task is discarded so the helper can go on to wait for the screen.
        /// </summary>
        private static async Task<CheckinPage> Scanner<T>(App app, OrderPage order) where T : BaseActionItem
        {
            _ = (await app.Actions(order)).ActionsItems.OfType<T>().Single().SafeButtonAction();
            return await app.Screen<CheckinPage>();
        }

        /// <summary>
        /// Waits for a GuestInfoPage whose GuestName is set, so callers read a page whose guest
        /// data has already arrived.
        /// </summary>
        private static async Task<GuestInfoPage> CheckIn(App app, OrderPage order, string code)
        {
            (await Scanner<CheckinActionItem>(app, order)).ProcessQrCode(code);
            return await app.Screen<GuestInfoPage>(page => page.GuestName != null);
        }

        [Fact]
        public async Task J41_J42_a_typed_code_checks_the_guest_in_shows_wallets_and_a_gift_joins_the_order()
        {
            var (app, order) = await Order();
            (await Scanner<CheckinActionItem>(app, order)).ProcessQrCode("000");
            var alert = await app.Screen<Alert>();
            // The unknown code "000" gives an alert whose content is the name of the GuestNotFound
            // error itself.
            Assert.Equal(nameof(MinoNia.Shared.Enums.FrontErrors.GuestNotFound), alert.Content);
            // After the alert is dismissed, the next line closes any screens left above the order
            // page, so the second check-in starts from the order again.
            await alert.PrimaryCommand.ExecuteAsync();
            while (app.Presenter.Top is not OrderPage) await MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Close(app.Presenter.Top);

            var guest = await CheckIn(app, order, "777");
            Assert.Equal("Maria Petrova", guest.GuestName);
            Assert.Equal("Likes the window table", guest.GuestComment);
            // Wallets fill in after the page shows, so the test waits for them. At first only two
            // are listed, and ShowAllWalletsCommand adds the third, Deposit.
            await App.Until(() => guest.Wallets?.Count > 0);
            Assert.Equal(new[] { "Birthday points", "Bonus" }, guest.Wallets.Select(w => w.Name));
            guest.ShowAllWalletsCommand.Execute();
            Assert.Equal(new[] { "Birthday points", "Bonus", "Deposit" }, guest.Wallets.Select(w => w.Name));

            // ProductsCollection mixes menu items with a text heading. Each entry is mapped to its
            // display text, so the gifts heading comes first, then the offered dishes. The cast
            // fails on any other kind of entry.
            var offers = guest.ProductsCollection.Select(item => item is MenuItemVm menu ? menu.Name : ((MinoNia.App.Core.ViewModels.CommonRecyclerView.TextItemVm)item).TextValue).ToArray();
            Assert.Equal(new[] { Translate.gifts, "Bread", "Welcome", "Coffee", "Tea" }, offers);
            // Choosing the gifted Bread returns to the order and adds to the existing Bread line,
            // giving a single line with amount 2 rather than a second line.
            await guest.FreeProductClickCommand.ExecuteAsync(guest.ProductsCollection.OfType<MenuItemVm>().First(m => m.Name == "Bread"));
            await app.Screen<OrderPage>();
            var bread = order.Guests[0].Items.Single();
            Assert.Equal(2, bread.Amount);
        }

        [Fact]
        public async Task J43_the_guest_is_unbound_after_a_confirmation()
        {
            var (app, order) = await Order();
            var guest = await CheckIn(app, order, "CARD001");
            // Not awaited; the test answers the confirmation alert that follows.
            _ = guest.UncheckinCommand.ExecuteAsync();
            var confirm = await app.Screen<Alert>();
            Assert.Equal(Translate.you_want_unbind_guest, confirm.Content);
            await confirm.PrimaryCommand.ExecuteAsync();
            await app.Screen<OrderPage>();
            // The client list updates after the order page shows, so the test waits for it to
            // empty before asserting.
            await App.Until(() => order.CurrentOrder.Clients.Count == 0);
            Assert.Empty(order.CurrentOrder.Clients);

            // A gift whose code the menu lacks is left out of the gifts.
            var gifted = await CheckIn(app, order, "888");
            // Gifts load after the guest page appears, so the test waits for them before reading
            // names.
            await App.Until(() => gifted.ProductsCollection?.Count > 0);
            Assert.Equal(new[] { "Bread" }, gifted.ProductsCollection.OfType<MenuItemVm>().Select(m => m.Name));
        }

        [Fact]
        public async Task J44_a_loyaltyplant_code_is_accepted_once_with_the_servers_message()
        {
            var (app, order) = await Order();
            // The toast is checked through console output. Standard out is redirected to a
            // StringWriter and restored in finally, so later code gets the real console back even
            // if an assertion fails.
            var console = new StringWriter();
            var before = Console.Out;
            Console.SetOut(console);
            try
            {
                (await Scanner<LoyaltyPlantActionItem>(app, order)).ProcessQrCode("LP2026");
                // Waits for a line tagged [toast], then checks that the server's message names 50
                // points and this order's number.
                await App.Until(() => console.ToString().Contains("[toast]"));
                Assert.Contains($"50 points added to order {order.CurrentOrder.Number}", console.ToString());
            }
            finally
            {
                Console.SetOut(before);
            }

            // Before the second scan, waits until the order page is on top and its actions can
            // open again, so Scanner does not start while the first scan is still returning.
            await App.Until(() => app.Presenter.Top is OrderPage && order.ShowActionsCommand.CanExecute());
            (await Scanner<LoyaltyPlantActionItem>(app, order)).ProcessQrCode("LP2026");
            // Scanning the same code a second time gives an alert with the server's refusal text
            // instead of a toast.
            var alert = await app.Screen<Alert>();
            Assert.Equal("LoyaltyPlant: code 'LP2026' is unknown or already used", alert.Content);
        }
    }
}
