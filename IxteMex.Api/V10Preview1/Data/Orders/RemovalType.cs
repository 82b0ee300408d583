/*
 * Holds a removal type as an entity keyed by a Guid, with a name, a write-off type and a flag for
 * whether a comment is required. Custom serialization writes the id and the three properties under
 * fixed string keys in GetObjectData, and the private constructor reads the same keys back, so the
 * two key sets must stay identical.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class RemovalType : Entity, IRemovalType, ISerializable
    {
        /// <summary>
        /// The id goes to the Entity base; the other properties keep their defaults (null, the
        /// enum's default member, false) until assigned.
        /// </summary>
        public RemovalType(Guid id) : base(id)
        {
        }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public WriteoffType WriteoffType { get; set; }

        /// <inheritdoc/>
        public bool CommentRequired { get; set; }

        // deserialization constructor
        private RemovalType(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            WriteoffType = (WriteoffType)info.GetValue("WriteoffType", typeof(WriteoffType));
            CommentRequired = (bool)info.GetValue("CommentRequired", typeof(bool));
        }

        /// <inheritdoc/>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("WriteoffType", WriteoffType);
            info.AddValue("CommentRequired", CommentRequired);
        }

        /// <summary>
        /// Explicit IEntity member that forwards to the Id inherited from Entity.
        /// </summary>
        Guid IEntity.Id
        {
            get
            {
                return Id;
            }
        }
    }
}
