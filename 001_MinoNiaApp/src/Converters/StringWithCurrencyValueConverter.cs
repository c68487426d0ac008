/*
 * Appends the current user's currency symbol after a space to an already formatted string. The
 * string is returned unchanged when the symbol is null, empty or whitespace.
 */
using MinoNia.App.Core.Services.Implementation;
using MvvmCross;
using MvvmCross.Converters;

using System;
using System.Globalization;

namespace MinoNia.App.Converters
{
    public class StringWithCurrencyValueConverter:MvxValueConverter<string,string>
    {
        protected override string Convert(string @string, Type targetType, object parameter, CultureInfo culture)
        {
            // The service is resolved on each call, so a changed user configuration shows on the
            // next conversion.
            var sessionService = Mvx.IoCProvider.Resolve<RepositoryService>();
            if (!string.IsNullOrEmpty(sessionService?.CurrentUser.Configuration.CurrencySymbol)
                && !string.IsNullOrWhiteSpace(sessionService.CurrentUser.Configuration.CurrencySymbol))
            {
                return $"{@string} {sessionService.CurrentUser.Configuration.CurrencySymbol}";
            }

            return @string;
        }
    }
}
