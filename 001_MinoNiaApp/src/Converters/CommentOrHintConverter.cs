/*
 * Shows the dish comment when it has text; a null or empty comment shows the translated
 * comments_to_the_dish hint instead, so the field never appears blank.
 */
using System;
using System.Globalization;
using MinoNia.App.Core.Resources;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class CommentOrHintConverter:MvxValueConverter<string,string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value))
                return Translate.comments_to_the_dish;
            return value;
        }
    }
}
