/*
 * Tests order taking on `OrderPage`: menu browsing and search, tapping dishes, size and modifier
 * limits, combos, amounts and courses, and guests. Each test gets a new app and an open order from
 * `App.Ordering` on the shared `Server` fixture. Commands that open a dialog are often started
 * without `await`. The test then waits with `Screen<T>` for the dialog's view model, acts on it,
 * and closes it. `App.Until` waits for the guest's lines to change after a dialog closes, and
 * `FillCombo` builds a complete combo for the combo tests.
 */
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Combo;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Enums;
using Xunit;

namespace MinoNia.Tests
{
    public class TakingOrderTests : IClassFixture<Server>
    {
        private readonly Server _server;
        public TakingOrderTests(Server server) => _server = server;

        /// <summary>
        /// Shorthand for a fresh app with an order already open.
        /// </summary>
        private Task<(App app, OrderPage order)> Order() => App.Ordering(_server);

        /// <summary>
        /// Snapshot of the names shown at the menu's current level, in display order.
        /// </summary>
        private static string[] Names(OrderPage order) => order.MenuItems.Select(item => item.Name).ToArray();

        [Fact]
        public async Task J17_J18_the_menu_browses_by_groups_quick_pages_and_search()
        {
            var (_, order) = await Order();
            // The order opens on a quick page rather than on the group tree.
            Assert.Equal(new[] { "Borscht", "Steak", "Pizza Margherita" }, Names(order));

            await order.FooterHomeCommand.ExecuteAsync();
            Assert.Equal(new[] { "COMBO", "Kitchen", "Bar", "Bread" }, Names(order));
            // Index 1 is "Kitchen", which opens its subgroups; the next click on index 1 opens
            // "Mains".
            await order.MenuItemClickCommand.ExecuteAsync(order.MenuItems[1]);
            Assert.Equal(new[] { "Soups", "Mains" }, Names(order));
            await order.MenuItemClickCommand.ExecuteAsync(order.MenuItems[1]);
            Assert.Equal(new[] { "Steak", "Pizza Margherita", "Pizza Pepperoni" }, Names(order));
            // Back goes up one level, from the dishes of "Mains" to the subgroups of "Kitchen".
            order.BackNavigationCommand.Execute();
            Assert.Equal(new[] { "Soups", "Mains" }, Names(order));

            order.QuickSecondMenuNavigationCommand.Execute();
            Assert.Equal(new[] { "Coffee", "Tea", "Drinks" }, Names(order));
            order.QuickThirdMenuNavigationCommand.Execute();
            Assert.Equal(new[] { "Bread" }, Names(order));
            await order.FooterHomeCommand.ExecuteAsync();
            // Index 0 is "COMBO", listing the available combos.
            await order.MenuItemClickCommand.ExecuteAsync(order.MenuItems[0]);
            Assert.Equal(new[] { "Business lunch" }, Names(order));

            order.MenuState = MenuStates.SearchSection;
            // Matching ignores case: "SOUP" finds "Tomato soup".
            order.SearchQuery = "SOUP";
            Assert.Equal(new[] { "Tomato soup" }, Names(order));
            order.SearchQuery = "pasta";
            // A query with no match sets `IsSearchEmpty` and the no-results text.
            Assert.True(order.IsSearchEmpty);
            Assert.Equal(Translate.no_results, order.SearchResult);
        }

        [Fact]
        public async Task J19_a_tap_adds_or_merges_a_line_and_the_stop_list_is_kept()
        {
            var (_, order) = await Order();
            await App.Tap(order, "Bread");
            await App.Tap(order, "Bread");
            await App.Tap(order, "Lemonade");
            // The second "Bread" tap merges into the first line. "Lemonade" is on the stop list
            // and adds no line.
            await App.Tap(order, "Borscht");

            var lines = order.Guests[0].Items;
            Assert.Equal(new[] { "Bread", "Borscht" }, lines.Select(l => l.Name));
            Assert.Equal(2, lines[0].Amount);
            // Borscht costs 6.5 (see the amount test), so 10.5 − 6.5 = 4 for two breads, 2 each.
            Assert.Equal(10.5m, order.TotalSum);
            // Remaining stock is shown as text.
            Assert.Equal("3", order.AllCachedProductsMenuViewModels.Single(m => m.Name == "Orange juice").RemainingAmount);
            Assert.False(order.AllCachedProductsMenuViewModels.Single(m => m.Name == "Lemonade").IsUiEnabled);
        }

        [Fact]
        public async Task J20_size_modifiers_and_comment_are_chosen_within_their_limits()
        {
            var (app, order) = await Order();
            // Steak opens the item dialog rather than adding a line directly. The predicate waits
            // until sizes and modifiers are loaded.
            _ = App.Tap(order, "Steak");
            var item = await app.Screen<OrderItemPage>(page => page.SimpleModifiers != null && page.AvaliableProductSizes != null);
            // Nothing can be collected until a size and a sauce are chosen.
            Assert.False(item.CanCollect);

            item.SelectCompoundProductSizeCommand.Execute(item.AvaliableProductSizes.Single(s => s.Size.Name == "300 g"));
            var sauces = item.GroupModifiers.Single().Modifiers;
            item.CommonGroupModifierClickCommand.Execute(sauces[0]);
            item.CommonGroupModifierClickCommand.Execute(sauces[1]);
            // The sauce group allows one choice in total, so the second click leaves the group's
            // total at 1.
            Assert.Equal(1, sauces.Sum(m => m.Amount));
            Assert.True(item.CanCollect);
            item.Comment = "medium rare";
            item.CloseAndSaveCommand.Execute();
            await app.Screen<OrderPage>();
            // The line is added only after the dialog closes, so the test waits for it.
            await App.Until(() => order.Guests[0].Items.Count == 1);
            var steak = order.Guests[0].Items.Single();
            Assert.Equal(20.5m, steak.Price);
            Assert.Equal("medium rare", steak.Comment);

            await App.Tap(order, "Coffee");
            var coffee = order.Guests[0].Items.Last();
            _ = order.OrderItemClickCommand.ExecuteAsync(coffee);
            item = await app.Screen<OrderItemPage>(page => page.SimpleModifiers?.Count == 2);
            var syrup = item.SimpleModifiers.Single(m => m.ModifierFixed.Product.Name == "Syrup");
            // Four clicks on syrup stop at its limit of 3.
            for (var i = 0; i < 4; i++) item.SelectSimpleModifierCommand.Execute(syrup);
            Assert.Equal(3, syrup.Amount);
            // One sugar of the two free ones costs nothing.
            item.SelectSimpleModifierCommand.Execute(item.SimpleModifiers.Single(m => m.ModifierFixed.Product.Name == "Sugar"));
            item.CloseAndSaveCommand.Execute();
            await app.Screen<OrderPage>();
            // A base of 3 plus three syrups at 0.8 each, with the sugar free, gives 5.4.
            Assert.Equal(3m + 3 * 0.8m, coffee.Price);

            // The server's total follows the same rules.
            var number = order.CurrentOrder.Number;
            // Leaving returns the orders list, which shows the server's sum for each order.
            var orders = await app.Leave(order);
            // 20.5 + 5.4 = 25.9, formatted as money, must match the server's sum for this order
            // number.
            Assert.Equal((20.5m + 5.4m).ConvertAsMoneyWithCurrency(), orders.MainCollection.OfType<OrderShortItemVm>().Single(o => o.Number == number).OrderSum);
        }

        [Fact]
        public async Task J21_J22_a_loyalty_combo_is_filled_group_by_group_priced_as_the_combo_and_repeated()
        {
            var (app, order) = await Order();
            var combo = await app.FillCombo(order);
            Assert.True(combo.CanCollect);
            combo.CloseCommand.Execute();
            // The combo line appears only after its dialog closes.
            await App.Until(() => order.Guests[0].Items.Count == 1);

            var line = order.Guests[0].Items.Single();
            Assert.True(line.IsCombo);
            // The line is priced as the combo, 15.
            Assert.Equal(15m, line.Price);

            // Repeating adds a second combo line rather than raising the amount, giving 2 × 15 =
            // 30.
            order.RepeatDish(line);
            Assert.Equal(2, order.Guests[0].Items.Count(i => i.IsCombo));
            Assert.Equal(30m, order.TotalSum);
        }

        [Fact]
        public async Task J23_J24_J25_amount_course_and_removal_of_unsent_dishes()
        {
            var (app, order) = await Order();
            await App.Tap(order, "Borscht");
            await App.Tap(order, "Tea");
            var borscht = order.Guests[0].Items[0];

            borscht.AmountClickCommand.Execute();
            var amount = await app.Screen<Amount>();
            amount.CurrentOrderItem.Amount = 3;
            amount.CloseCommand.Execute();
            await app.Screen<OrderPage>();
            // 3 × 6.5 for borscht plus 2.5 for tea = 22.
            Assert.Equal(3 * 6.5m + 2.5m, order.TotalSum);
            for (var i = 0; i < 5; i++) borscht.OrderItem.DecreaseAmountCommand.Execute();
            // Five decreases from 3 stop at 1, never 0.
            Assert.Equal(1, borscht.Amount);

            _ = borscht.ActionClickCommand.ExecuteAsync();
            // On an unsent dish, the action opens the not-printed dialog, where the course is
            // chosen.
            var notPrinted = await app.Screen<NotPrinted>();
            borscht.SelectCourseCommand.Execute("2");
            notPrinted.CloseCommand.Execute();
            Assert.Equal(OrderItemCourseInternal.Second, borscht.Course);
            Assert.Equal(Translate.course_2, borscht.FunctionText);

            // Index 1 is the tea; removing it leaves only the borscht.
            order.Guests[0].RemoveOrderItemCommand.Execute(order.Guests[0].Items[1]);
            Assert.Equal(new[] { "Borscht" }, order.Guests[0].Items.Select(i => i.Name));

            // A combo's amount set in the dialog moves its dishes with it, up and down.
            var number = order.CurrentOrder.Number;
            await app.Screen<OrderPage>();
            (await app.FillCombo(order)).CloseCommand.Execute();
            // Two lines: the borscht and the new combo.
            await App.Until(() => order.Guests[0].Items.Count == 2);
            foreach (var value in new[] { 3, 2 })
            {
                order.Guests[0].Items.Single(i => i.IsCombo).AmountClickCommand.Execute();
                amount = await app.Screen<Amount>();
                amount.CurrentOrderItem.Amount = value;
                amount.CloseCommand.Execute();
                // Leaving saves the order and reopening it by number reloads it, so the check runs
                // on the stored state.
                await app.Leave(await app.Screen<OrderPage>());
                order = await app.Open(number);
                var parts = order.Guests[0].Items.Single(i => i.IsCombo).ComboInOrder.Skeleton.Values;
                // Every dish inside the combo takes the combo's amount, first 3 and then 2.
                Assert.All(parts, part => Assert.Equal(value, part.Amount));
            }
        }

        [Fact]
        public async Task J26_J27_guests_are_added_selected_removed_and_dishes_moved_between_them()
        {
            var (app, order) = await Order();
            _ = order.RemoveGuestCommand.ExecuteAsync(order.Guests[0]);
            var alert = await app.Screen<Alert>();
            // The only guest cannot be removed; the alert says so.
            Assert.Equal(Translate.cant_remove_only_one_guest, alert.Content);
            await alert.PrimaryCommand.ExecuteAsync();

            await App.Tap(order, "Bread");
            await App.Tap(order, "Tea");
            order.AddGuestCommand.Execute();
            Assert.Equal(new[] { "Guest 1", "Guest 2" }, order.Guests.Select(g => g.Name));
            // A newly added guest becomes the current one.
            Assert.Same(order.Guests[1], order.CurrentOrderGuest);
            order.OrderGuestClickCommand.Execute(order.Guests[0]);
            Assert.Same(order.Guests[0], order.CurrentOrderGuest);

            var tea = order.Guests[0].Items[1];
            order.SelectDishCommand.Execute(tea);
            // Selecting a dish switches the order into selection mode, and the target guest's move
            // command takes the selected dish.
            Assert.True(order.InSelectionMode);
            order.Guests[1].MoveToThisGuestCommand.Execute(null);
            Assert.Equal(new[] { "Bread" }, order.Guests[0].Items.Select(i => i.Name));
            Assert.Equal(new[] { "Tea" }, order.Guests[1].Items.Select(i => i.Name));

            // A combo moves as a dish does.
            order.OrderGuestClickCommand.Execute(order.Guests[0]);
            (await app.FillCombo(order)).CloseCommand.Execute();
            await App.Until(() => order.Guests[0].Items.Count == 2);
            var combo = order.Guests[0].Items.Single(i => i.IsCombo);
            order.SelectDishCommand.Execute(combo);
            order.Guests[1].MoveToThisGuestCommand.Execute(null);
            Assert.Equal(new[] { "Bread" }, order.Guests[0].Items.Select(i => i.Name));
            // Guest 2 now holds the tea and combo lines themselves, in the order they were moved.
            Assert.Equal(new[] { tea, combo }, order.Guests[1].Items);

            order.AddGuestCommand.Execute();
            _ = order.RemoveGuestCommand.ExecuteAsync(order.Guests[2]);
            alert = await app.Screen<Alert>();
            // Removing a guest other than the only one asks for confirmation, and accepting it
            // removes the guest.
            await alert.PrimaryCommand.ExecuteAsync();
            await App.Until(() => order.Guests.Count == 2);
            Assert.Equal(2, order.Guests.Count);
        }
    }
}
