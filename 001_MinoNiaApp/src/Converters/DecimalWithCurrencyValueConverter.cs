/*
 * Formats a decimal as money with ConvertAsMoney and, when a currency symbol is configured,
 * appends that symbol after a space.
 */
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Services.Implementation;
using MvvmCross;
using MvvmCross.Converters;

using System;
using System.Globalization;

namespace MinoNia.App.Converters
{
   public  class DecimalWithCurrencyValueConverter:MvxValueConverter<decimal,string>
    {	
        protected override string Convert(decimal value, Type targetType, object parameter, CultureInfo culture)
        {
            // The repository service is resolved from the IoC container on every conversion, so
            // the symbol follows the current user's configuration. A symbol that is null, empty or
            // only whitespace adds no suffix.
            var sessionService = Mvx.IoCProvider.Resolve<RepositoryService>();
            if (!string.IsNullOrEmpty(sessionService?.CurrentUser.Configuration.CurrencySymbol) 
                && !string.IsNullOrWhiteSpace(sessionService.CurrentUser.Configuration.CurrencySymbol))
            {
                return $"{value.ConvertAsMoney()} {sessionService.CurrentUser.Configuration.CurrencySymbol}";
            }

            return value.ConvertAsMoney();
        }
        
    }
}
