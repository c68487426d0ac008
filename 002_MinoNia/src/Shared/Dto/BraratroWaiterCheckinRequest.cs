/*
 * Holds an order id, a scanned value and a waiter PIN. The validating constructor builds it in
 * code, while the parameterless one and [JsonProperty] on private setters let Json.NET fill it.
 */
using System;
using Newtonsoft.Json;

namespace MinoNia.Shared.Dto
{
    [Serializable]
    public class BraratroWaiterCheckinRequest
    {
        public BraratroWaiterCheckinRequest()
        {
        }

        public BraratroWaiterCheckinRequest(Guid order, string scannedValue, string waiterPin)
        {
            // Checks run in order, so an empty order id fails before any null check. Empty strings
            // pass.
            if (order == Guid.Empty)
            {
                throw new ArgumentException("Empty order id was provided.");
            }
            OrderId = order;
            ScannedValue = scannedValue ?? throw new ArgumentNullException("scannedValue");
            Pin = waiterPin ?? throw new ArgumentNullException("waiterPin");
        }

        [JsonProperty]
        public string ScannedValue { get; private set; }

        [JsonProperty]
        public Guid OrderId { get; private set; }

        [JsonProperty]
        public string Pin { get; private set; }
    }
}
