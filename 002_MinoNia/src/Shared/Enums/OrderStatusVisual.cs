using ProtoBuf;

namespace MinoNia.Shared.Enums
{
    [ProtoContract]
    public enum OrderStatusVisual
    {
        /// <summary>
        /// The values from 0 to 5 travel over protobuf. The colour converters map every member,
        /// including Free.
        /// </summary>
        [ProtoEnum] AllProductsPrinted = 0,
        [ProtoEnum] HasNotPrintedProducts = 1,
        [ProtoEnum] HasCompletedProducts = 2,
        [ProtoEnum] AllProductsServed = 3,
        [ProtoEnum] AwaitPayment = 4,
        [ProtoEnum] Prepaid = 5,
        /// <summary>
        /// Free is marked ProtoIgnore and is not part of the protobuf contract, so it is used only
        /// on the client side.
        /// </summary>
        [ProtoIgnore] Free = 6,
        /// <summary>
        /// Kitchen states that the Android UI colours its own way: cooking has started, or the
        /// order is printed on the bar.
        /// </summary>
        [ProtoEnum] IsTakenToCooking = 7,
        [ProtoEnum] IsPrintedOnBar = 8
    }
}
