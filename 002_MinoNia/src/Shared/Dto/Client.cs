/*
 * Protobuf description of a client: name, birth date, blacklist flag, card number and comment.
 */
using ProtoBuf;
using System;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class Client
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        /// <summary>
        /// Nullable, so an unknown birth date stays null.
        /// </summary>
        [ProtoMember(2)]
        public DateTime? BirthDate { get; set; }

        [ProtoMember(3)]
        public bool InBlacklist { get; set; }

        [ProtoMember(4)]
        public string CardNumber { get; set; }

        [ProtoMember(5)]
        public string Comment { get; set; }
    }
}
