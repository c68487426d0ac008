/*
 * Wraps a LoyaltyResult that is fixed at construction. The parameterless constructor leaves it
 * null.
 */
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class OrderLoyalty
    {
        [ProtoMember(1)]
        public LoyaltyResult LoyaltyResult { get; }

        public OrderLoyalty(LoyaltyResult loyaltyResult)
        {
            LoyaltyResult = loyaltyResult;
        }

        public OrderLoyalty()
        {
        }
    }
}
