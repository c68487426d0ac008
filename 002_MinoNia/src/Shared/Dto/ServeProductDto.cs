/*
 * Plain (non-protobuf) data holding an order id and an order item id.
 */
using System;

namespace MinoNia.Shared.Dto
{
    public class ServeProductDto
    {
        public Guid OrderId { get; set; }

        public Guid OrderItemId { get; set; }
    }
}
