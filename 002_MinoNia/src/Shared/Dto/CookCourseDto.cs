/*
 * Names one course of one order, with no serialization attributes.
 */
using MinoNia.Shared.Enums;
using System;

namespace MinoNia.Shared.Dto
{
    public class CookCourseDto
    {
        public Guid OrderId { get; set; }

        public OrderItemCourseInternal Course { get; set; }
    }
}
