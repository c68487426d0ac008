/*
 * Names one product within one order by their two ids.
 */
using System;

namespace MinoNia.Shared.Dto
{
    public class CookProductDto
    {
        public Guid OrderId { get; set; }

        public Guid ProductId { get; set; }
    }
}
