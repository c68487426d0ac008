/*
 * Plain request tying a scanned QR code to an order and a client, with no serialization
 * attributes.
 */
using System;

namespace MinoNia.Shared.Dto
{
    public class LoyaltyPlantRequest
    {
        public string QrCode
        {
            get;
            set;
        }

        public Guid OrderId
        {
            get;
            set;
        }

        public Guid ClientId
        {
            get;
            set;
        }
    }
}
