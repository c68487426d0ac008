/*
 * Wraps one order with the prepayment and payment types copied in from a server result. It turns
 * the view-model payment lines into a request for that order. CreateRequest needs only the order
 * given to the constructor, not SetOrderPayments.
 */
using System.Collections.Generic;
using System.Linq;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.Domain
{
    public class OrderPayment
    {
        public Shared.Dto.Order Order { get; }

        public decimal Prepayment { get; private set; }

        public List<PaymentTypeDto> PaymentItems { get; private set; }

        public OrderPayment(Shared.Dto.Order order)
        {
            Order = order;
        }
        
        public void SetOrderPayments(OrderForPaymentDto dto)
        {
            Prepayment = dto.Prepayment;
            PaymentItems = dto.PaymentItems;
        }

        public OrderPaymentItemsRequest CreateRequest(IEnumerable<PaymentItemVm> paymentItems)
        {
            var request = new OrderPaymentItemsRequest();
            request.OrderId = Order.Id;
            // Only lines with a positive Sum become added payments. For example, sums 100, 0 and
            // -5 give a single PaymentItemDto of 100.
            request.AddedPayments = paymentItems.Where(x => x.Sum > 0).Select(x => new PaymentItemDto(x.PaymentType.Id, x.Sum)).ToList();
            return request;
        }
    }
}
