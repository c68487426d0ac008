/*
 * Holds app-wide helpers: a Roboto style enumeration with a settable static map from style to
 * Typeface, a call that clears every notification the app has posted, and a conversion from
 * density-independent pixels to physical pixels.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using AMenu = Android.Views.IMenu;
using AColor = Android.Graphics.Color;

namespace MinoNia.App.Extensions
{
    public class Tools
    {
        public enum RobotoTypeFace
        {
            Black,
            Bold,
            Italic,
            Light,
            LightItalic,
            Medium,
            Regular,
            Thin
        }

        public static Dictionary<RobotoTypeFace, Typeface> Typefaces { get; set; }

        /// <summary>
        /// Стирает весь стэк уведомлений на экране
        /// </summary>
        public static void ClearAllNotifications(Context c)
        {
            (c.GetSystemService(Context.NotificationService) as Android.App.NotificationManager).CancelAll();
        }

        public static float DpToPx(Context c, float dp)
        {
            // Scales by the screen density, so 16 dp at density 2.0 gives 32 px.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, c.Resources.DisplayMetrics);
        }
    }
}
