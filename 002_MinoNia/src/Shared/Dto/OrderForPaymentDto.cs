/*
 * Carries the payment items and the prepayment for an order, or an error message in their place.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class OrderForPaymentDto
    {
        [ProtoMember(3)]
        public List<PaymentTypeDto> PaymentItems { get; set; } = new List<PaymentTypeDto>();

        [ProtoMember(7)]
        public string ErrorMessage { get; set; }

        public OrderForPaymentDto()
        {
        }

        public OrderForPaymentDto(object error)
        {
            // Stores the error's ToString text and throws NullReferenceException when error is
            // null.
            ErrorMessage = error.ToString();
        }

        [ProtoMember(9)]
        public decimal Prepayment { get; set; }
    }
}
