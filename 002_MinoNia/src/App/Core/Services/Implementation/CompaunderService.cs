/*
 * Holds the order item currently being composed and the index of the product being worked on,
 * raising property-changed notifications so bound views refresh. It also exposes the signed-in
 * user's stoplist and the size and modifier lookups taken from the repository. The repository is
 * resolved from the MvvmCross IoC container in the constructor, so it must be registered before
 * this service is created. ComboViewModel sets CurrentOrderItem here when a combo group containing
 * a combinable product is chosen.
 */
using MinoNia.App.Core.Domain.Order;
using MinoNia.Shared.Dto;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MinoNia.App.Core.Services.Implementation
{
    public class CompaunderService : MvxNotifyPropertyChanged, IDisposable
    {
        private readonly RepositoryService _repository;
        private OrderItem _currentOrderItem;
        private int _currentProductIndex;

        public CompaunderService()
        {
            _repository = Mvx.IoCProvider.Resolve<RepositoryService>();
        }

        /// <summary>
        /// Stoplist.
        /// </summary>
        public List<StoplistItem> Stoplist => _repository.CurrentUser.Stoplist;

        public OrderItem CurrentOrderItem
        {
            get => _currentOrderItem;
            set
            {
                _currentOrderItem = value;
                // The expression form lets the compiler check the property name; a notification is
                // raised on every set, even when the value is unchanged.
                RaisePropertyChanged(() => CurrentOrderItem);
            }
        }

        public int CurrentProductIndex
        {
            get => _currentProductIndex;
            set
            {
                _currentProductIndex = value;
                RaisePropertyChanged(() => CurrentProductIndex);
            }
        }

        public void Dispose()
        {
        }

        internal ProductGroup GetParentProductGroup(Product product)
        {
            return _repository?.GetParentProductGroup(product);
        }

        internal IEnumerable<ModifierFixed> GetSimpleModifiers(Product product, bool isPartible)
        {
            return _repository?.GetSimpleModifiersForProduct(product, isPartible);
        }

        internal IEnumerable<ModifierGroupFixed> GetGroupModifiers(Product product, bool isPartible)
        {
            return _repository?.GetGroupModifiersForProduct(product, isPartible);
        }

        internal IEnumerable<ModifierGroupFixed> GetAllGroupModifiers(Product product)
        {
            // Yields null when the repository is missing; otherwise it yields both partible
            // variants joined, with duplicates removed by default equality.
            return _repository?.GetGroupModifiersForProduct(product, isPartible: true).Union(_repository?.GetGroupModifiersForProduct(product, isPartible: false));
        }

        /// <summary>
        /// Get available sizes.
        /// </summary>
        /// <param name="product">Product data.</param>
        /// <returns>List with available sizes for products.</returns>
        public IEnumerable<ProductSize> GetSizesForProduct(Product product)
        {
            // Unlike the lookups above, this one has no null guard on the repository.
            return _repository.GetSizesForProduct(product);
        }
    }
}
