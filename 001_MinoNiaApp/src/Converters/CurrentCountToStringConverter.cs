/*
 * Formats a modifier group's selection progress as CurrentCount, the translated Translate.of word
 * and MaxCount, separated by spaces. For example, 2 chosen out of at most 5 gives 2, the word,
 * then 5.
 */
using System;
using System.Globalization;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace MinoNia.App.Converters
{
    public class CurrentCountToStringConverter:MvxValueConverter<ModifierGroupItemVm,string>
    {
        protected override string Convert(ModifierGroupItemVm value, Type targetType, object parameter, CultureInfo culture)
        {
            return $"{value.CurrentCount.ToString()} {Translate.of} {value.MaxCount.ToString()}";
        }
    }
}
