/*
 * Loads each Roboto font file from the app's assets into a static Typeface field the first time
 * the class is used. It also adds extension methods that apply a Typeface and style to text
 * widgets. The fields read Application.Context during type initialization, so the application must
 * already exist before any of them is touched. Each font is loaded once and then shared by every
 * widget it is applied to.
 */
using Android.Graphics;
using Android.Widget;

namespace MinoNia.App.Extensions
{
    public static class TypeFaceExtensions
    {
        public static readonly Typeface RobotoBlack =
            Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/Roboto-Black.ttf");
        public static readonly Typeface RobotoBold =
            Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/Roboto-Bold.ttf");
        public static Typeface RobotoItalic =
            Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/Roboto-Italic.ttf");
        public static readonly Typeface RobotoLight =
            Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/Roboto-Light.ttf");
        public static readonly Typeface RobotoMedium =
            Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/Roboto-Medium.ttf");
        public static readonly Typeface RobotoRegular =
            Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/Roboto-Regular.ttf");
        public static readonly Typeface RobotoThin =
            Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/Roboto-Thin.ttf");

        public static readonly Typeface RobotoLightItalic = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/Roboto-LightItalic.ttf");

        public static void SetTypeFace(this EditText view, Typeface type, TypefaceStyle style = TypefaceStyle.Normal)
        {
            // Android merges the style with the given typeface; the default Normal keeps the font
            // exactly as loaded.
            view.SetTypeface(type, style);
        }

        /// <summary>
        /// EditText and Button both derive from TextView, so for them overload resolution picks the
        /// more specific method, and all three make the same call.
        /// </summary>
        public static void SetTypeFace(this TextView view, Typeface type, TypefaceStyle style = TypefaceStyle.Normal)
        {
            view.SetTypeface(type, style);
        }

        public static void SetTypeFace(this Button view, Typeface type,
            TypefaceStyle style = TypefaceStyle.Normal)
        {
            view.SetTypeface(type, style);
        }
    }
}
