/*
 * Asks for loyalty data of one order. The constructor rejects Guid.Empty, while the parameterless
 * one lets Json.NET fill OrderId through its private setter.
 */
using System;
using Newtonsoft.Json;

namespace MinoNia.Shared.Dto
{
    [Serializable]
    public class BraratroWaiterLoyaltyRequest
    {
        public BraratroWaiterLoyaltyRequest()
        {
        }

        public BraratroWaiterLoyaltyRequest(Guid order)
        {
            if (order == Guid.Empty)
            {
                throw new ArgumentException("Empty order id was provided.");
            }
            OrderId = order;
        }

        [JsonProperty]
        public Guid OrderId { get; private set; }
    }
}
