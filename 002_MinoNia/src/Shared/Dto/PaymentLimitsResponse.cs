/*
 * Bonus and deposit sums, each with the payment type id it belongs to.
 */
using System;

namespace MinoNia.Shared.Dto
{
    public class PaymentLimitsResponse
    {
        public Guid BonusPaymentTypeId { get; set; }

        public decimal BonusSum { get; set; }

        public Guid DepositPaymentTypeId { get; set; }

        public decimal DepositSum { get; set; }
    }
}
