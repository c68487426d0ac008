/*
 * Converts a string that names a FrontErrors value into its human-readable text, and returns the
 * input unchanged when it does not parse.
 */
using System;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MinoNia.Shared.Enums;

namespace MinoNia.App.Core.Converters
{
    public static class FrontErrorConverter
    {
        public static string TryParseEnumError(string text)
        {
            if (Enum.TryParse(text, out FrontErrors errorValue))
            {
                return errorValue.ToHumanText();
            }

            return text;
        }
    }
}
