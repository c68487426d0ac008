/*
 * One entry in the menu grid, built by one of three constructors: a combo group header holding
 * child items, an empty placeholder, or a product or product-group entry. For products, the
 * stoplist decides the remaining-amount label and whether the entry can be used. Most properties
 * raise change notifications for binding.
 */
using System.Collections.Generic;
using System.Linq;
using MinoNia.App.Core.ViewModels.Combo;
using MinoNia.Shared.Dto;
using MvvmCross.ViewModels;
using static MinoNia.App.Core.Resources.Translate;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class MenuItemVm : MvxNotifyPropertyChanged
    {
        private ComboCategoryItemViewModel _comboCategoryItemViewModel;
        private ComboViewModel _comboViewModel;
        private bool _isEmpty;
        private bool _isUiEnabled;
        private string _name;
        private Product _product;
        private ProductGroup _productGroup;
        private string _remainingAmount = "";

        public MenuItemVm(List<MenuItemVm> comboItems)
        {
            IsComboGroup = true;
            ComboItems = comboItems;
            // The header's name is the translated combo text in upper case.
            Name = combo.ToUpper();
        }

        public MenuItemVm(bool isEmpty)
        {
            IsEmpty = isEmpty;
        }

        /// <summary>
        /// Either argument may be null; with both null only RemainingAmount and IsUiEnabled are
        /// set.
        /// </summary>
        public MenuItemVm(List<StoplistItem> stoplist, Product product = null, ProductGroup productGroup = null)
        {
            RemainingAmount = "";
            IsUiEnabled = true;
            if (product != null)
            {
                Product = product;
                Name = Product.Name;
                IsProductGroup = false;
                
                // A null stoplist is treated as no stoplist entry.
                var item = stoplist?.FirstOrDefault(s => s.Id == product.Id);
                // Writes into the Product object that was passed in. Items not on the stoplist get
                // 999.
                product.RemainingAmount = 999;
                if (item != null)
                {
                    product.RemainingAmount = item.Amount;
                    // An amount of 0 or less disables the entry and shows "STOP"; an amount of 3
                    // shows "3".
                    if (product.RemainingAmount <= 0)
                    {
                        IsUiEnabled = false;
                        RemainingAmount = "STOP";
                    }
                    else
                    {
                        RemainingAmount = product.RemainingAmount.ToString();
                    }
                }
            }

            // When both are given, the group's name replaces the product's and IsProductGroup ends
            // up true.
            if (productGroup != null)
            {
                ProductGroup = productGroup;
                Name = ProductGroup.Name;
                IsProductGroup = true;
            }
        }

        public bool IsEmpty
        {
            get => _isEmpty;
            set => SetProperty(ref _isEmpty, value);
        }

        public List<MenuItemVm> ComboItems { get; }

        public bool IsComboGroup { get; set; }

        public string RemainingAmount
        {
            get => _remainingAmount;
            set => SetProperty(ref _remainingAmount, value);
        }

        public bool IsProductGroup { get; set; }

        public ProductGroup ProductGroup
        {
            get => _productGroup;
            set => SetProperty(ref _productGroup, value);
        }

        public Product Product
        {
            get => _product;
            set => SetProperty(ref _product, value);
        }

        public ComboCategoryItemViewModel ComboCategoryItemViewModel
        {
            get => _comboCategoryItemViewModel;
            set => SetProperty(ref _comboCategoryItemViewModel, value);
        }

        public ComboViewModel ComboViewModel
        {
            get => _comboViewModel;
            set => SetProperty(ref _comboViewModel, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public bool IsUiEnabled
        {
            get => _isUiEnabled;
            set => SetProperty(ref _isUiEnabled, value);
        }

        public long UniqueId { get; set; }
    }
}
