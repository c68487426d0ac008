// Stand-in for the restaurant's server: the unit price of an order line, by the same rules the app
// shows it with, so that the sums the server keeps agree with the order screen.
using System;
using System.Collections.Generic;
using System.Linq;
using MinoNia.Shared.Dto;

namespace RestaurantServer
{
    public static class Prices
    {
        /// <summary>
        /// The size's price (or the line's), plus paid modifiers: units above their own free
        /// count and their group's shared free count, and common modifiers above their default.
        /// A dish made of two halves costs half of each, its modifiers at half price.
        /// </summary>
        public static decimal Line(ProductInOrder line, Menu menu)
        {
            var size = line.AssignedSize;
            if (line.SecondaryProduct == null)
                return line.Price + Modifiers(line.PrimaryAssignedModifiers, line.PrimaryProduct, false, size, menu, 1m)
                       + Common(line, size, menu);

            var secondSize = Sizes(menu, line.SecondaryProduct).FirstOrDefault(s => size != null && s.Id == size.Id);
            return line.Price / 2m + (secondSize?.Price ?? line.SecondaryProduct.Price) / 2m
                   + Modifiers(line.PrimaryAssignedModifiers, line.PrimaryProduct, true, size, menu, 0.5m)
                   + Modifiers(line.SecondaryAssignedModifiers, line.SecondaryProduct, true, size, menu, 0.5m)
                   + Common(line, size, menu);
        }

        private static decimal Modifiers(List<ModifierInOrder> modifiers, Product product, bool partible, ProductSize size, Menu menu, decimal share)
        {
            var total = 0m;
            foreach (var group in (modifiers ?? new List<ModifierInOrder>()).GroupBy(m => m.ModifierGroupFixedId))
            {
                var groupFree = Groups(menu, product).FirstOrDefault(g => g.Id == group.Key && g.IsPartible == partible)?.FreeChargeAmount ?? 0;
                foreach (var modifier in group)
                {
                    var ownFree = Simple(menu, product, group.Key, modifier.Product.Id)?.FreeChargeAmount ?? 0;
                    var units = modifier.Amount > ownFree ? modifier.Amount - ownFree - (group.Key == Guid.Empty ? 0 : groupFree) : group.Key == Guid.Empty ? 0 : modifier.Amount - groupFree;
                    if (units > 0) total += units * UnitPrice(modifier, size, menu) * share;
                    groupFree = Math.Max(0, groupFree - (modifier.Amount > ownFree ? modifier.Amount - ownFree : modifier.Amount));
                }
            }
            return total;
        }

        private static decimal Common(ProductInOrder line, ProductSize size, Menu menu) =>
            (line.CommonAssignedModifiers ?? new List<ModifierInOrder>()).Sum(modifier =>
            {
                var units = modifier.Amount - (Simple(menu, line.PrimaryProduct, modifier.ModifierGroupFixedId, modifier.Product.Id)?.DefaultAmount ?? 0);
                return units > 0 ? units * UnitPrice(modifier, size, menu) : 0m;
            });

        private static decimal UnitPrice(ModifierInOrder modifier, ProductSize size, Menu menu) =>
            Sizes(menu, modifier.Product).FirstOrDefault(s => size != null && s.Id == size.Id && s.Price > 0)?.Price ?? modifier.Price;

        private static IEnumerable<ProductSize> Sizes(Menu menu, Product product) =>
            menu.ProductsSizes.TryGetValue(product.Id, out var sizes) ? sizes : Enumerable.Empty<ProductSize>();

        private static IEnumerable<ModifierGroup> Groups(Menu menu, Product product) =>
            menu.ProductGroupModifiers.TryGetValue(product.Id, out var groups) ? groups : Enumerable.Empty<ModifierGroup>();

        private static Modifier Simple(Menu menu, Product product, Guid groupId, Guid modifierProductId)
        {
            var candidates = groupId == Guid.Empty
                ? (menu.ProductSimpleModifiers.TryGetValue(product.Id, out var simple) ? simple : Enumerable.Empty<Modifier>())
                : Groups(menu, product).Where(g => g.Id == groupId).SelectMany(g => g.Items);
            return candidates.FirstOrDefault(m => m.ProductId == modifierProductId);
        }
    }
}
