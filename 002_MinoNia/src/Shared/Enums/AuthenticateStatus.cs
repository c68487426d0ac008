/*
 * Defines authentication results as a protobuf-net enum. UnknownError is 0, so it is the default
 * value.
 */
using ProtoBuf;

namespace MinoNia.Shared.Enums
{
    [ProtoContract]
    public enum AuthenticateStatus
    {
        [ProtoEnum] UnknownError = 0,
        [ProtoEnum] Success = 1,
        [ProtoEnum] Fail = 2,
        [ProtoEnum] LicenseError = 4,
        [ProtoEnum] MenuNotReady = 8
    }
}
