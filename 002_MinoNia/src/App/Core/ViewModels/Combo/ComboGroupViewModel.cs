/*
 * Builds the display model for one combo group. The constructor looks up each product code in the
 * cached product list and collects the sizes each found product may be ordered in. The text
 * properties are computed on every read from the ComboService's ApprovedItems entry whose key is
 * this group's Id, and fall back to empty text or the stored group name when there is none.
 * Nothing in this class raises PropertyChanged for those properties when ApprovedItems changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MinoNia.App.Core.Domain.Order;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Services.Implementation;
using MvvmCross;
using MvvmCross.ViewModels;
using MinoNia.Shared.Dto;
using static MinoNia.Shared.Dto.ComboSpecification;

namespace MinoNia.App.Core.ViewModels.Combo
{
    public class ComboGroupViewModel : MvxViewModel
    {
        private readonly ComboService _comboService;
        private string _dishName;
        private Guid _id;
        private int _number;
        private List<Product> _products;

        public ComboGroupViewModel(ComboGroup comboGroup)
        {
            GroupName = comboGroup.Name;
            _comboService = Mvx.IoCProvider.Resolve<ComboService>();
            Sizes = new Dictionary<string, List<ProductSize>>();
            var repositoryService = Mvx.IoCProvider.Resolve<RepositoryService>();
            DishName = comboGroup.Name;
            Id = comboGroup.Id;
            var products = new List<Product>();

            foreach (var comboProduct in comboGroup.Products)
            {
                // A combo product is matched by product Number against its Code, and the first
                // match wins; codes with no cached product are skipped and get no Sizes entry.
                var product = repositoryService.AllCachedProducts.FirstOrDefault(pr => pr.Number == comboProduct.Code);

                if (product == null)
                    continue;

                products.Add(product);

                if (!string.IsNullOrEmpty(comboProduct.Size))
                {
                    // The size match is a case-insensitive substring test, and only the first hit
                    // is kept: a requested size "L" also matches "Small", so whichever size comes
                    // first in the list is used.
                    var size = repositoryService.GetSizesForProduct(product).FirstOrDefault(productSize =>
                        productSize.Name.ToLower().Contains(comboProduct.Size.ToLower()));
                    if (size != null)
                    {
                        // The same product number can appear more than once in a group, so later
                        // sizes are appended to the existing list rather than replacing it, and
                        // duplicates are possible.
                        if (!Sizes.ContainsKey(product.Number))
                            Sizes.Add(product.Number, new List<ProductSize> {size});
                        else
                            Sizes[product.Number].Add(size);
                    }
                }
                else
                {
                    // When the combo names no size, every size of the product is offered; a null
                    // or empty size list adds no entry.
                    var productSizes = repositoryService.GetSizesForProduct(product);
                    if (productSizes != null && productSizes.Any())
                    {
                        if (!Sizes.ContainsKey(product.Number))
                            Sizes.Add(product.Number, new List<ProductSize>(productSizes));
                        else
                            Sizes[product.Number].AddRange(productSizes);
                    }
                }
            }

            Products = new List<Product>(products);
            RaisePropertyChanged(() => Products);
        }

        public string GroupName { get; set; }

        /// <summary>
        /// True once the ComboService holds an approved order item for this group's Id.
        /// </summary>
        public bool IsAdded => _comboService.ApprovedItems.ContainsKey(Id);

        public Dictionary<string, List<ProductSize>> Sizes { get; set; }

        public List<Product> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        public int Number
        {
            get => _number;
            set => SetProperty(ref _number, value);
        }

        public string CommonAssignedModifiers
        {
            get
            {
                if (_comboService.ApprovedItems.ContainsKey(Id))
                {
                    var orderItem = _comboService.ApprovedItems[Id];
                    var modifiersInComboItem = orderItem.CommonAssignedModifiers;

                    // For a single-product item the primary modifiers are merged into the common
                    // ones, and Union drops equal entries. With a second product only the common
                    // list is used here, because the primary and secondary lists have their own
                    // properties.
                    if (orderItem.SecondaryProduct == null)
                        modifiersInComboItem = new List<ModifierInOrder>(
                            orderItem.CommonAssignedModifiers.Union(orderItem.PrimaryAssignedModifiers));

                    return GetModifiersText(orderItem.Comment, modifiersInComboItem);
                }

                return string.Empty;
            }
        }

        public string PrimaryAssignedModifiers
        {
            get
            {
                if (_comboService.ApprovedItems.ContainsKey(Id))
                {
                    var orderItem = _comboService.ApprovedItems[Id];
                    var modifiersInComboItem = orderItem.PrimaryAssignedModifiers;
                    return GetModifiersText(orderItem.Comment, modifiersInComboItem);
                }

                return string.Empty;
            }
        }

        public string SecondaryAssignedModifiers
        {
            get
            {
                if (_comboService.ApprovedItems.ContainsKey(Id))
                {
                    var orderItem = _comboService.ApprovedItems[Id];
                    var modifiersInComboItem = orderItem.SecondaryAssignedModifiers;
                    return GetModifiersText(orderItem.Comment, modifiersInComboItem);
                }

                return string.Empty;
            }
        }

        public string DishName
        {
            get
            {
                if (_comboService.ApprovedItems.ContainsKey(Id))
                {
                    // An approved single-product item shows its name with size, and an approved
                    // two-product item shows a fixed literal. Otherwise the name stored by the
                    // setter is used, which the constructor sets to the group name.
                    if (_comboService.ApprovedItems[Id].SecondaryProduct == null)
                        return _comboService.ApprovedItems[Id].NameWithSize;
                    return "Имя compaund темплэйта с плагина";
                }

                return _dishName;
            }
            set
            {
                // The field is written and the notification raised even when the value is
                // unchanged, unlike the SetProperty-based properties.
                _dishName = value;
                RaisePropertyChanged(() => DishName);
            }
        }

        public string PrimaryDishName
        {
            get
            {
                // Empty unless the approved item has a secondary product, so the primary and
                // secondary names only show in the two-product case.
                if (_comboService.ApprovedItems.ContainsKey(Id) &&
                    _comboService.ApprovedItems[Id].SecondaryProduct != null)
                    return _comboService.ApprovedItems[Id].PrimaryProduct?.Name;

                return string.Empty;
            }
        }

        public string SecondaryDishName
        {
            get
            {
                if (_comboService.ApprovedItems.ContainsKey(Id) &&
                    _comboService.ApprovedItems[Id].SecondaryProduct != null)
                    return _comboService.ApprovedItems[Id].SecondaryProduct?.Name;

                return string.Empty;
            }
        }

        public Guid Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string GetModifiersText(string comment, List<ModifierInOrder> modifierInOrders)
        {
            // Returns empty text when there are neither modifiers nor a comment; either one alone
            // is enough to build text.
            if (modifierInOrders != null && modifierInOrders.Count > 0 || !string.IsNullOrEmpty(comment))
            {
                var text = "";

                // A whitespace-only comment adds no line.
                if (!string.IsNullOrEmpty(comment) && !string.IsNullOrWhiteSpace(comment))
                    text += comment + "\n";

                // With only a comment, a null modifier list adds no lines.
                foreach (var modifier in modifierInOrders ?? Enumerable.Empty<ModifierInOrder>())
                {
                    var modificator = $@"x{modifier.Amount} {modifier.Product.Name}";
                    // Each line is cut to 24 characters: amount 2 with "Extra cheese sauce large"
                    // gives "x2 Extra cheese sauce large" (27 characters), shown as "x2 Extra
                    // cheese sauce la".
                    text += (modificator.Length <= 24 ? modificator : modificator.Substring(0, 24)) + "\n";
                }

                // Removes the trailing line break after the last modifier, and any leading or
                // trailing breaks of the comment.
                text = text.Trim('\n');
                return text;
            }

            return string.Empty;
        }
    }
}
