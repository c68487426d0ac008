/*
 * Formats decimals as money text without a currency symbol. It drops a ".00"-style fraction and
 * uses spaces as group separators. A second method appends the current user's currency symbol,
 * resolved through MvvmCross IoC.
 */
using System;
using System.Globalization;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Services.Implementation;
using MvvmCross;

namespace MinoNia.App.Core.Extensions
{
    public static class DecimalExtensions
    {
        public static string ConvertAsMoney(this decimal value)
        {
            // Zero short-circuits to "0", whatever the culture.
            if (value == decimal.Zero)
            {
                return "0";
            }

            var numberFormat = CultureInfo.CurrentCulture.NumberFormat;
            // The clone lets the symbol and separators change without touching the culture's own
            // format object, which may be read-only.
            numberFormat = (NumberFormatInfo)numberFormat.Clone();
            numberFormat.CurrencySymbol = "";
            numberFormat.CurrencyDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            numberFormat.CurrencyGroupSeparator = " ";//WhiteSpace (Char.32)
            numberFormat.CurrencyDecimalDigits = 2;
            // With a "," separator, 1234 formats as "1 234,00" plus any trailing pattern space,
            // and the Replace and TrimEnd calls leave "1 234". A value of 1234,5 keeps "1 234,50".
            return value.ToString("C", numberFormat)
                .Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "00", "")
                .TrimEnd()
                .TrimEnd(',')
                .TrimEnd(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray());
        }

        public static string ConvertAsMoneyWithCurrency(this decimal value)
        {
            var repository = Mvx.IoCProvider.Resolve<RepositoryService>();
            string converted = ConvertAsMoney(value);
            // The symbol is added after a space only when it is not blank. For example, 5 with "€"
            // gives "5 €", and no user or configuration gives "5".
            if (!string.IsNullOrEmpty(repository?.CurrentUser?.Configuration?.CurrencySymbol))
            {
                if (!string.IsNullOrWhiteSpace(repository?.CurrentUser?.Configuration?.CurrencySymbol))
                {
                    return converted + " " + repository.CurrentUser.Configuration.CurrencySymbol;
                }
            }

            return converted;
        }
    }
}
