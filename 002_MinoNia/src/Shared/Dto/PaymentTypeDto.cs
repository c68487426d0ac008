using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class PaymentTypeDto
    {
        /// <summary>
        /// protobuf-net sends these values as their numbers, so changing an assigned number changes
        /// the meaning of existing data. Unknown = 0 is also the default for an unset Kind.
        /// </summary>
        public enum PaymentTypeKind
        {
            Unknown = 0,
            Cash = 1,
            BankCard = 2,
            BraratroCard5 = 3,
            PrimeHill = 4
        }

        /// <summary>
        /// With private setters, protobuf-net can still fill Name and Id, while other code sets
        /// them only through the constructor.
        /// </summary>
        [ProtoMember(4)]
        public string Name { get; private set; }

        [ProtoMember(5)]
        public Guid Id { get; private set; }

        [ProtoMember(10)]
        public decimal Sum { get; set; }

        [ProtoMember(9)]
        public PaymentTypeKind Kind { get; set; }

        public PaymentTypeDto()
        {
        }

        public PaymentTypeDto(Guid id, string name, PaymentTypeKind paymentTypeKind)
        {
            Id = id;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Kind = paymentTypeKind;
        }
    }

    /// <summary>
    /// Has no ProtoContract attribute, so unlike the types around it, it is not a protobuf-net
    /// contract.
    /// </summary>
    public class OrderPaymentItemsRequest
    {
        public Guid OrderId { get; set; }

        public System.Collections.Generic.List<PaymentItemDto> AddedPayments { get; set; }
    }
}
