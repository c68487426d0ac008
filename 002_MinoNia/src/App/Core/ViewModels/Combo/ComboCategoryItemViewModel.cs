/*
 * Wraps a ComboCategory DTO for binding and reads its Id and Name straight from the wrapped
 * object, so replacing Category changes both.
 */
using System;
using MvvmCross.ViewModels;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.ViewModels.Combo
{
    public class ComboCategoryItemViewModel : MvxViewModel
    {
        public ComboCategoryItemViewModel(ComboCategory category)
        {
            Category = category;
        }

        public ComboCategory Category { get; set; }

        public Guid Id => Category.Id;

        public string Name => Category.Name;
    }
}
