/*
 * One selectable language entry in a list. It holds a culture, a display name built from it, and a
 * bindable Selected flag. Instances come only from Create, which passes the culture to the private
 * constructor.
 */
using System;
using System.Globalization;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class LanguageItemViewModel : MvxViewModel
    {
        private string _name;
        private bool _selected;
        
        public CultureInfo Culture { get; }

        public string Name
        {
            get => _name;
            private set => SetProperty(ref _name, value);
        }

        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        private LanguageItemViewModel(CultureInfo culture)
        {
            Culture = culture ?? throw new ArgumentNullException(nameof(culture));
            // Only a culture whose English name is exactly "English" is shown bare. Any other
            // culture, including a regional English one, gets its native name in parentheses.
            Name = culture.EnglishName == "English" ? culture.EnglishName : culture.EnglishName + $" ({Resources.CultureLoader.ToNativeLanguageTitleCase(culture)})";
        }

        public static LanguageItemViewModel Create(CultureInfo culture)
        {
            return new LanguageItemViewModel(culture);
        }
    }
}
