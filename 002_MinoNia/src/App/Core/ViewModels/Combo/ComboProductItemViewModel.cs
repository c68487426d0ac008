/*
 * Wraps a product as a selectable row in a combo group list; the name is copied once at
 * construction, so later changes to Product.Name are not reflected.
 */
using MinoNia.Shared.Dto;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.Combo
{
    public class ComboProductItemViewModel : MvxViewModel
    {
        private bool _isSelected;
        private string _name;

        public ComboProductItemViewModel(Product product)
        {
            Product = product;
            Name = Product.Name;
        }

        public Product Product { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
    }
}
