/*
 * Describes a kind of removal that a deletion record refers to: a name, a write-off type and
 * whether a comment is required. Its identity comes from the entity base through the Guid
 * constructor argument. Custom serialization stores the identifier and the three properties by
 * key. The private constructor restores them and passes the identifier to the base first.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
namespace IxteMex.Api.V4.Data.Orders
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    internal sealed class RemovalType : Api.Data.Entity, IRemovalType, ISerializable
    {
        public RemovalType(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public WriteoffType WriteoffType { get; set; }

        /// <summary>
        /// This flag is only stored; nothing in this class enforces that a comment is supplied.
        /// </summary>
        public bool CommentRequired { get; set; }

        private RemovalType(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            WriteoffType = (WriteoffType) info.GetValue("WriteoffType", typeof(WriteoffType));
            CommentRequired = (bool) info.GetValue("CommentRequired", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("WriteoffType", WriteoffType);
            info.AddValue("CommentRequired", CommentRequired);
        }
    }
}
