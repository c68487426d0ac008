/*
 * Protobuf reply to loading an order, carrying either the order, stop list, service info and
 * loyalty, or an error message. Tags 3 to 5 are unused.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class LoadOrderDto
    {
        public LoadOrderDto()
        {

        }

        /// <summary>
        /// A null error throws NullReferenceException from ToString.
        /// </summary>
        public LoadOrderDto(object error) => ErrorMessage = error.ToString();



        [ProtoMember(1)]
        public Order Order { get; set; }

        [ProtoMember(2)]
        public List<StoplistItem> Stoplist { get; set; }

        [ProtoMember(6)]
        public ServiceInfo ServiceInfo { get; set; }

        [ProtoMember(7)]
        public string ErrorMessage { get; set; }

        [ProtoMember(8)]
        public OrderLoyalty Loyalty { get; set; }
    }
}
