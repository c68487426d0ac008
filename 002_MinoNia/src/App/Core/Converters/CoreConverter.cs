/*
 * Turns a code string into display text by trying MessageCode first, then FrontErrors, and returns
 * the input unchanged when neither enum parses it.
 */
using System;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MinoNia.Shared.Enums;

namespace MinoNia.App.Core.Converters
{
    public static class CoreConverter
    {
        public static string TryParseEnums(string text)
        {
            // MessageCode is tried first, so a name that is valid in both enums gets MessageCode's
            // text.
            if (Enum.TryParse(text, out MessageCode enumValue))
            {
                return enumValue.ToHumanText();
            }
            else if (Enum.TryParse(text, out FrontErrors errorValue))
            {
                return errorValue.ToHumanText();
            }
            else
            {
                return text;
            }
        }
    }
}
