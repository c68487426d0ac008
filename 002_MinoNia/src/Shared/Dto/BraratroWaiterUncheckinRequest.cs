/*
 * Holds an order id and a waiter PIN for undoing a check-in. The constructor checks for an empty
 * order id before it checks for a null PIN, and the parameterless constructor serves Json.NET.
 */
using System;
using Newtonsoft.Json;

namespace MinoNia.Shared.Dto
{
    [Serializable]
    public class BraratroWaiterUncheckinRequest
    {
        public BraratroWaiterUncheckinRequest(Guid order, string waiterPin)
        {
            if (order == Guid.Empty)
            {
                throw new ArgumentException("Empty order id was provided.");
            }
            OrderId = order;
            Pin = waiterPin ?? throw new ArgumentNullException("waiterPin");
        }

        public BraratroWaiterUncheckinRequest()
        {
        }


        [JsonProperty]
        public Guid OrderId { get; private set; }

        [JsonProperty]
        public string Pin { get; private set; }
    }
}
