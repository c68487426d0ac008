/*
 * Holds a combo category's Id and Name with a selection flag, each raising change notifications
 * through SetProperty when its value changes.
 */
using System;
using MinoNia.App.Core.Domain.Order;
using MinoNia.Shared.Dto;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.Combo
{
    public class ComboCategoryViewModel : MvxViewModel
    {
        private Guid _id;
        private bool _isSelected;
        private string _name;

        /// <summary>
        /// Id and Name are copied once here, so later reassignments on the DTO are not reflected.
        /// </summary>
        public ComboCategoryViewModel(ComboCategory category)
        {
            Id = category.Id;
            Name = category.Name;
        }

        public Guid Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
