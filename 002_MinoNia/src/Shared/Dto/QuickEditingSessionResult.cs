/*
 * Bundles an Order with messages, stop-list entries, ServiceInfo and OrderLoyalty. Its two lists
 * have no initialiser, so they may be null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class QuickEditingSessionResult
    {
        [ProtoMember(1)]
        public Order Order { get; set; }

        [ProtoMember(3)]
        public List<string> Messages { get; set; }

        [ProtoMember(4)]
        public List<StoplistItem> Stoplist { get; set; }

        [ProtoMember(6)]
        public ServiceInfo ServiceInfo { get; set; }

        [ProtoMember(7)]
        public OrderLoyalty Loyalty { get; set; }
    }
}
