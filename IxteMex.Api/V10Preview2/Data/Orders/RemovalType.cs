/*
 * Describes a removal type as an entity with a name, a write-off type and a CommentRequired flag.
 * It round-trips these values plus the id through ISerializable by named keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class RemovalType : Api.Data.Entity, IRemovalType, ISerializable
    {
        public RemovalType(Guid id) : base(id)
        {
        }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public WriteoffType WriteoffType { get; set; }

        /// <inheritdoc />
        public bool CommentRequired { get; set; }

        #region Serialization

        /// <summary>
        /// The id is read first because the base Entity constructor needs it. The key "Id" has to
        /// stay equal to the nameof(Id) written in GetObjectData.
        /// </summary>
        RemovalType(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue(nameof(Name), typeof(string));
            WriteoffType = (WriteoffType)info.GetValue(nameof(WriteoffType), typeof(WriteoffType));
            CommentRequired = (bool)info.GetValue(nameof(CommentRequired), typeof(bool));
        }

        /// <summary>
        /// LinkDemand requires the immediate caller to hold serialization formatter permission
        /// before it can pull field values out through this method.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(WriteoffType), WriteoffType);
            info.AddValue(nameof(CommentRequired), CommentRequired);
        }

        #endregion
    }
}
