/*
 * Loads a font from the app's assets by file name and keeps each loaded Typeface in a static cache
 * that every converter instance shares.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class StringToFontConverter : MvxValueConverter<string, Typeface>
    {
        public static Dictionary<string, Typeface> Cache = new Dictionary<string, Typeface>();
        
        protected override Typeface Convert(string fontName, Type targetType, object parameter, CultureInfo culture)
        {
            // Appending .ttf when it is missing makes "Bold" and "Bold.ttf" resolve to one asset
            // file and one cache entry.
            if (!fontName.EndsWith(".ttf"))
            {
                fontName += ".ttf";
            }

            // Only the first request for a name reads the asset; later calls reuse the cached
            // Typeface.
            if (!Cache.ContainsKey(fontName))
            {
                Cache[fontName] = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, fontName);
            }

            return Cache[fontName];
        }
    }
}
