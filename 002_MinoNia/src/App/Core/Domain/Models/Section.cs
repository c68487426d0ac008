/*
 * Describes a dining section with its tables and feature flags, and stores a per-waiter visibility
 * flag in device preferences keyed by the section Id.
 */
using System;
using Xamarin.Essentials;
using System.Collections.Generic;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.Domain.Models
{
    public class Section
    {
        private const string _preferencesHalfKey = "section_visibility_";

        /// <summary>
        /// The key is the prefix plus the Guid's text, so each section has its own preference
        /// entry.
        /// </summary>
        private string PreferencesKey => _preferencesHalfKey + Id;

        public Guid Id { get; }

        public string Name { get; }

        public List<Table> Tables { get; }

        public bool OrderItemCommentsEnabled { get; }

        public bool KitchenCoursesEnabled { get; }

        public Section(Guid id, string name, List<Table> tables, bool orderItemCommentsEnabled, bool kitchecnCoursesEnabled)
        {
            Id = id;
            Name = name;
            Tables = tables ?? throw new ArgumentNullException(nameof(tables));
            OrderItemCommentsEnabled = orderItemCommentsEnabled;
            KitchenCoursesEnabled = kitchecnCoursesEnabled;
        }

        /// <summary>
        /// Reads from a preferences container named by the waiter's Id, so each waiter's visibility
        /// is kept separately; a section that was never saved counts as visible.
        /// </summary>
        internal bool VisibileToUser(Waiter waiter) => Preferences.Get(PreferencesKey, defaultValue: true, waiter.IdString);

        internal void SaveVisibileToUser(Waiter waiter, bool visible) => Preferences.Set(PreferencesKey, visible, waiter.IdString);

        public (string Name, Guid Id) GetShortInfo() => (Name, Id);
    }
}
