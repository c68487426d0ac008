/*
 * Holds one NeedUpdateMenu flag and is carried inside QuickEditingSessionResult.
 */
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class ServiceInfo
    {
        [ProtoMember(1)]
        public bool NeedUpdateMenu { get; set; }
    }
}
