/*
 * Holds the state of the combo being edited so the combo screens can read and write it between
 * navigations: its specification, group view models, approved items, display name and owning
 * guest. It also passes product size and modifier lookups through to the repository.
 * ComboViewModel fills CurrentComboItems from CurrentComboSpecification, recreates ApprovedItems
 * when Clear has left it null, and calls Clear when it closes.
 */
using MinoNia.App.Core.ViewModels.Combo;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using MinoNia.App.Core.Domain.Order;

namespace MinoNia.App.Core.Services.Implementation
{
    public class ComboService : MvxNotifyPropertyChanged, IDisposable
    {
        private readonly RepositoryService _repository;
        private IMvxMessenger _messenger;

        public ComboService(RepositoryService repositoryService, IMvxMessenger mvxMessenger)
        {
            _repository = repositoryService;
            _messenger = mvxMessenger;
            // Starts with an empty map so the first combo can add items without a null check.
            ApprovedItems = new Dictionary<Guid, OrderItem>();
        }

        /// <summary>
        /// Keyed by combo group Id, with one approved order item per group; ComboViewModel compares
        /// its count with the number of groups to decide whether the combo can be collected.
        /// </summary>
        public Dictionary<Guid, OrderItem> ApprovedItems { get; set; }

        public ComboSpecification CurrentComboSpecification { get; set; }

        public ComboGroupViewModel CurrentComboGroup { get; set; }

        public string Name { get; set; }

        public List<ComboGroupViewModel> CurrentComboItems { get; set; }

        /// <summary>
        /// Throws if no specification is set, because CurrentComboSpecification is dereferenced
        /// without a check.
        /// </summary>
        public int GroupsCount => CurrentComboSpecification.Groups.Length;

        public OrderGuestItemVm CurrentOrderGuestViewModel { get; set; }

        public Guid ComboProgramId { get; set; }

        public Guid CurrentItemId { get; set; }

        public void Dispose()
        {
        }

        public IEnumerable<ProductSize> GetSizesForProduct(Product product)
        {
            return _repository.GetSizesForProduct(product);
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
            // Union joins the partible and non-partible modifier groups and drops duplicates by
            // default equality; a null repository makes the whole chain yield null.
            return _repository?.GetGroupModifiersForProduct(product, isPartible: true).Union(_repository?.GetGroupModifiersForProduct(product, isPartible: false));
        }

        /// <summary>
        /// ApprovedItems becomes null rather than empty, so readers must recreate or null-check it,
        /// and Name becomes empty rather than null; CurrentOrderGuestViewModel, ComboProgramId and
        /// CurrentItemId keep their values.
        /// </summary>
        public void Clear()
        {
            ApprovedItems = null;
            CurrentComboSpecification = null;
            CurrentComboGroup = null;
            Name = string.Empty;
            CurrentComboItems = null;
        }
    }
}
