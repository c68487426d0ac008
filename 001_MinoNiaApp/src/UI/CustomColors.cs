/*
 * Holds app-wide Android colors as public static fields, filled once when the class is first used.
 * Most are parsed from hex strings and a few are built from RGB or ARGB values. The fields are not
 * readonly, so a reassignment from anywhere changes the color for every later reader. Style reads
 * OrderStatusBill from here in its static constructor.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Color = Android.Graphics.Color;

namespace MinoNia.App.UI
{
	public static class CustomColors
	{
		/// <summary>
		/// ParseColor gets #RRGGBB strings here; a malformed string would throw during type
		/// initialization and make the whole class unusable.
		/// </summary>
		public static Color AccentColor = Color.ParseColor("#007AFF");
		/// <summary>
		/// Rgb sets alpha to 255, so 200, 199, 204 gives an opaque light gray.
		/// </summary>
		public static Color SeparatorColor = Color.Rgb(200, 199, 204);
		public static Color OrderStatusNew = Color.ParseColor("#ba8be9");
		public static Color OrderStatusBill = Color.ParseColor("#cf3734");

		public static Color OrderStatusPrepaid = Color.ParseColor("#038052");

		/// <summary>
		/// The Color constructor takes red, green, blue and alpha, so this is black at alpha 1 of
		/// 255, which is almost fully transparent.
		/// </summary>
		public static Color Turtoise = new Color(0, 0, 0, 1);

		public static Color GreenSea = Color.ParseColor("#16A085");
		public static Color Emerland = Color.ParseColor("#2ECC71");
		public static Color Nephritis = Color.ParseColor("#27AE60");
		public static Color PeterRiver = Color.ParseColor("#3498DB");
		public static Color BelizeHole = Color.ParseColor("#2980B9");
		public static Color Amethyst = Color.ParseColor("#9B59B6");
		public static Color Wisteria = Color.ParseColor("#8E44AD");
		public static Color WetAsphalt = Color.ParseColor("#34495E");
		public static Color MidnightBlue = Color.ParseColor("#2C3E50");
		public static Color Sunflower = Color.ParseColor("#F1C40F");
		public static Color Tangerine = Color.ParseColor("#F39C12");
		public static Color Carrot = Color.ParseColor("#E67E22");
		public static Color Pumpkin = Color.ParseColor("#D35400");
		public static Color Alizarin = Color.ParseColor("#E74C3C");
		public static Color Pomegranate = Color.ParseColor("#C0392B");
		public static Color Clouds = Color.ParseColor("#ECF0F1");
		public static Color Silver = Color.ParseColor("#BDC3C7");
		public static Color Concrete = Color.ParseColor("#95A5A6");
		public static Color Asbestos = Color.ParseColor("#7F8C8D");

		/// <summary>
		/// Gray20 through Gray90 use the same red 0, green 0, blue 0, alpha 1 values as Turtoise,
		/// so all of them are the same color.
		/// </summary>
		public static Color Gray20 = new Color(0, 0, 0, 1);

		public static Color Gray40 = new Color(0, 0, 0, 1);
		public static Color Gray60 = new Color(0, 0, 0, 1);
		public static Color Gray70 = new Color(0, 0, 0, 1);
		public static Color Gray80 = new Color(0, 0, 0, 1);
		public static Color Gray90 = new Color(0, 0, 0, 1);
		/// <summary>
		/// Alpha 0 makes this fully transparent.
		/// </summary>
		public static Color Gray95 = new Color(0, 0, 0, 0);
		public static Color SecondBackgroundColor = Color.ParseColor("#F7F7F7");
	}
}
