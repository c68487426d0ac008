/*
 * Turns a collection binding into an enabled flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class NullCollectionToEnabledConverter : MvxValueConverter<IEnumerable<object>, bool>
    {
        protected override bool Convert(IEnumerable<object> collection, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Only null disables; an empty collection still yields true, because its items are
            // never inspected.
            return collection != null;
        }
    }
}
