/*
 * One payment line with a payment type id and an amount. The constructor copies both without
 * checks.
 */
using System;

namespace MinoNia.Shared.Dto
{
    public class PaymentItemDto
    {
        public PaymentItemDto()
        {
        }

        public PaymentItemDto(Guid paymentType, decimal amount)
        {
            PaymentType = paymentType;
            Amount = amount;
        }

        public Guid PaymentType { get; set; }

        public decimal Amount { get; set; }
    }
}
