/*
 * Holds static UI colors for highlights and order item states. Most of them are assigned in the
 * static constructor, which runs on first use of Style.
 */
using Color = Android.Graphics.Color;

namespace MinoNia.App.UI
{
	public class Style
	{
		public static Color HighlightColor { get; set; }

		public static Color SelectorBackground = Color.Rgb(247, 247, 247);

		public static Color TextColorDark;
		public static Color TextColorLight;
		public static Color ColorServed;
		public static Color ColorCookingCompleted;
		public static Color ColorCookingStarted;
		public static Color ColorPrintedNotCooking;
		public static Color ColorAdded;

		static Style()
		{
			HighlightColor = Color.ParseColor("#C6DEF9");

			ColorAdded = Color.Rgb(33, 105, 156);
			ColorPrintedNotCooking = Color.Black;
			ColorCookingStarted = Color.Black;
			// Reading OrderStatusBill makes CustomColors initialize first, so this color takes
			// whatever that field holds at that moment.
			ColorCookingCompleted = CustomColors.OrderStatusBill;
			ColorServed = Color.LightGray;
		}
	}
}
