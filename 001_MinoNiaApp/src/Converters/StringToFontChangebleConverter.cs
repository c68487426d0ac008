/*
 * Chooses a Roboto typeface from a bool, so bound text switches between bold and regular weight.
 */
using System;
using System.Globalization;
using Android.Graphics;
using MinoNia.App.Extensions;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class StringToFontChangebleConverter : MvxValueConverter<bool, Typeface>
    {
        protected override Typeface Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both faces are read from the shared Tools.Typefaces table, keyed by the
            // RobotoTypeFace values.
            return value
                ? Tools.Typefaces[Tools.RobotoTypeFace.Bold]
                : Tools.Typefaces[Tools.RobotoTypeFace.Regular];
        }
    }
}
