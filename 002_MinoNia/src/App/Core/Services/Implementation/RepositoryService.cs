/*
 * Keeps the downloaded menu, the current waiter and flat caches of every product and product
 * group. UpdateMenu fetches the menu over HTTP with protobuf and counts its products through all
 * nested groups. It assigns Menu only when that count is positive, and the Menu setter rebuilds
 * both caches. The lookup methods read Menu's dictionaries keyed by product Id. They return
 * filtered, ordered sequences, or an empty sequence or null when a product has no entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Infrastructure;
using MinoNia.Shared.Dto;
using Serilog;

namespace MinoNia.App.Core.Services.Implementation
{
    public class RepositoryService
    {
        private Menu _menu;
        public Menu Menu
        {
            get => _menu;
            set
            {
                _menu = value;
                // Every assignment rebuilds the caches, so the assigned value must be non-null;
                // UpdateCachedMenu reads its lists directly.
                UpdateCachedMenu();
            }
        }
        public AuthorizedWaiter CurrentUser { get; set; }
        public List<ProductGroup> AllCachedProductGroups { get; set; } = new List<ProductGroup>();
        public List<Product> AllCachedProducts { get; set; } = new List<Product>();

        /// <summary>
        /// Adds the top-level products and groups, then walks each group depth-first. For example,
        /// a menu with 2 products and group A, which holds 3 products and child group B with 1
        /// product, yields 6 cached products and the groups A and B.
        /// </summary>
        private void UpdateCachedMenu()
        {
            AllCachedProducts.Clear();
            AllCachedProducts.AddRange(Menu.Products);
            AllCachedProductGroups.Clear();
            AllCachedProductGroups.AddRange(Menu.ProductGroups);

            Menu.ProductGroups
                .ForEach(productGroup => AddCachedProduct(productGroup));
        }

        private void AddCachedProduct(ProductGroup productGroup)
        {
            AllCachedProducts.AddRange(productGroup.Products);
            AllCachedProductGroups.AddRange(productGroup.ProductGroups);
            foreach (var pg in productGroup.ProductGroups)
            {
                AddCachedProduct(pg);
            }
        }

        public void ClearCurrentUser() => CurrentUser = null;

        public async Task<MessageCode> UpdateMenu()
        {
            Log.Information($"Updating menu...");
            var context = new PluginHttpContext()
                .Strategy<ProtobufStrategy>();
            var (updateStatus, menu) = await context.Get<Menu>("op/menu");
            if (updateStatus != MessageCode.Ok)
            {
                Log.Warning($"MenuUpdating failed: Status: '{updateStatus}'");
                return updateStatus;
            }
            // An empty menu is rejected and the previous Menu and caches stay in place.
            var productsCount = CalculateProductCounts(menu);
            if (productsCount > 0)
            {
                Menu = menu;
                Log.Information($"Menu Products count {productsCount}.");
                return MessageCode.Ok;
            }
            else
            {
                Log.Warning($"Menu is empty: there are no available products in menu.");
                return MessageCode.MenuIsEmpty;
            }
        }

        /// <summary>
        /// A null menu counts as 0. The ProductGroup overload below has no such check, so it relies
        /// on each group being non-null.
        /// </summary>
        internal static int CalculateProductCounts(Menu menu)
        {
            var count = 0;
            if (menu == null)
                return count;
            count += menu.Products.Count;
            foreach (var productGroup in menu.ProductGroups)
                count += CalculateProductCounts(productGroup);
            return count;
        }

        internal static int CalculateProductCounts(ProductGroup productGroup)
        {
            var count = 0;
            count += productGroup.Products.Count;
            foreach (var childGroup in productGroup.ProductGroups)
                count += CalculateProductCounts(childGroup);
            return count;
        }

        /// <summary>
        /// Searches Menu.ProductGroups level by level, breadth-first, and returns the first group
        /// whose Products contain an item with the same Id. Products listed only at the menu's top
        /// level have no group, so the search returns null after the last level comes back empty.
        /// </summary>
        public ProductGroup GetParentProductGroup(Product product)
        {
            static ProductGroup GetProductGroup(List<ProductGroup> groups, Product searched)
            {
                if (groups.Count == 0)
                    return null;
                var newProductGroups = new List<ProductGroup>();
                foreach (var productGroup in groups)
                {
                    if (productGroup?.Products != null &&
                        productGroup.Products.Any(groupProduct => groupProduct?.Id == searched?.Id))
                    {
                        return productGroup;
                    }
                    newProductGroups.AddRange(productGroup?.ProductGroups);
                }
                return GetProductGroup(newProductGroups, searched);
            }
            return GetProductGroup(Menu.ProductGroups, product);
        }

        /// <summary>
        /// Keeps modifiers whose product is active and whose partibility matches, ordering them by
        /// MinimumAmount descending and then by product name. The query is lazy, so FixModifier
        /// runs on each enumeration.
        /// </summary>
        public IEnumerable<ModifierFixed> GetSimpleModifiersForProduct(Product product, bool isPartible = false)
        {
            if (Menu.ProductSimpleModifiers.ContainsKey(product.Id) &&
                null != Menu.ProductSimpleModifiers[product.Id])
            {
                var simpleModifiers = Menu.ProductSimpleModifiers[product.Id]
                    .Where(p => Menu.ProductsForSimpleModifiers[p.ProductId].IsActive && p.IsPartible == isPartible)
                    .Select(FixModifier)

                    .OrderByDescending(sm => sm.MinimumAmount)
                    .ThenBy(p => p.Product.Name);
                return simpleModifiers;
            }
            return new List<ModifierFixed>().AsEnumerable();
        }

        private ModifierFixed FixModifier(Modifier mod)
        {
            var product = Menu.ProductsForSimpleModifiers[mod.ProductId];
            // This mutates the shared product object in ProductsForSimpleModifiers, so the last
            // modifier converted for that product decides its AllowProductsCombining.
            product.AllowProductsCombining = mod.IsPartible;

            return new ModifierFixed
            {
                FreeChargeAmount = mod.FreeChargeAmount,
                Product = product,
                AmountIndependentOfParentAmount = mod.AmountIndependentOfParentAmount,
                DefaultAmount = mod.DefaultAmount,
                HideIfDefaultAmount = mod.HideIfDefaultAmount,
                MaximumAmount = mod.MaximumAmount,
                MinimumAmount = mod.MinimumAmount
            };
        }

        public IEnumerable<ProductSize> GetSizesForProduct(Product product)
        {
            // Sizes with an empty Name are dropped and the rest are ordered by MenuIndex. A
            // missing or null entry gives an empty ordered sequence.
            return Menu.ProductsSizes.ContainsKey(product.Id) &&
                   null != Menu.ProductsSizes[product.Id]
                ? (Menu.ProductsSizes[product.Id]
                    .Where(i => i.Name != string.Empty)
                    .AsEnumerable())
                .OrderBy(size => size.MenuIndex)
                : new List<ProductSize>().AsEnumerable().OrderBy(size => size.MenuIndex);
        }

        /// <summary>
        /// Groups with null Items or the other partibility are skipped. Each group's items are
        /// filtered to active products and converted with ToList when the outer lazy sequence is
        /// enumerated.
        /// </summary>
        public IEnumerable<ModifierGroupFixed> GetGroupModifiersForProduct(Product product, bool isPartible = false)
        {
            if (Menu.ProductGroupModifiers.ContainsKey(product.Id) &&
                null != Menu.ProductGroupModifiers[product.Id])
            {
                var groupModifiers = Menu.ProductGroupModifiers[product.Id]
                    .Where(i => (null != i.Items) && i.IsPartible == isPartible)
                    .Select(group => new ModifierGroupFixed
                    {
                        FreeChargeAmount = group.FreeChargeAmount,
                        Id = group.Id,
                        MaximumAmount = group.MaximumAmount,
                        MenuIndex = group.MenuIndex,
                        MinimumAmount = group.MinimumAmount,
                        Name = group.Name,
                        Items = group.Items
                            .Where(i => Menu.ProductsForSimpleModifiers[i.ProductId].IsActive)
                            .Select(FixModifier)
                            .ToList()
                    });

                return groupModifiers;
            }
            return new List<ModifierGroupFixed>().AsEnumerable();
        }

        /// <summary>
        /// Returns null both when the product has no entry and when its entry is null.
        /// </summary>
        public ProductScale GetScaleForProduct(Product product)
        {
            if (Menu.ProductScales.ContainsKey(product.Id) &&
                null != Menu.ProductScales[product.Id])
            {
                return Menu.ProductScales[product.Id];
            }
            return null;
        }
    }
}
