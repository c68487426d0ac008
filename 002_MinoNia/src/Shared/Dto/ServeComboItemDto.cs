/*
 * Plain (non-protobuf) data holding an order id, a combo name and a list of order item ids.
 */
using System;
using System.Collections.Generic;

namespace MinoNia.Shared.Dto
{
    public class ServeComboItemDto
    {
        public Guid OrderId { get; set; }

        public string ComboName { get; set; }

        public List<Guid> OrderItemsIds { get; set; }
    }
}
