/*
 * Event name strings for app push notifications. As consts they are compiled into callers, so
 * callers must be rebuilt after a change.
 */
namespace MinoNia.Shared
{
	public class PushNotificationToAppConstants
	{
		public const string ItemsAreReady = "itemsAreReady";
		public const string CompletedProducts = "completedproducts";
		public const string SberfoodOrderPaid = "sberfood_orderpaid";
	}
}
