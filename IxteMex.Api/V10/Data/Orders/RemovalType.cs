/*
 * Describes a removal type entity with a name, a write-off type and a CommentRequired flag. It
 * saves and restores them, with the id, through ISerializable; the id passes through the Entity
 * base constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Serialization;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    sealed class RemovalType : Entity, IRemovalType, ISerializable, IEntity
    {
        public RemovalType(Guid id) : base(id)
        {
        }

        public string Name { get; set; }
        public WriteoffType WriteoffType { get; set; }
        public bool CommentRequired { get; set; }

        RemovalType(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue(nameof(Id), typeof(Guid)))
        {
            Name = (string) info.GetValue(nameof(Name), typeof(string));
            // The enum is stored boxed and cast back. Its key is the property name, so renaming
            // the property stops data written under the old name from being read.
            WriteoffType = (WriteoffType) info.GetValue(nameof(WriteoffType), typeof(WriteoffType));
            CommentRequired = (bool) info.GetValue(nameof(CommentRequired), typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(WriteoffType), WriteoffType);
            info.AddValue(nameof(CommentRequired), CommentRequired);
        }

        /// <summary>
        /// An explicit interface member that returns the inherited Id.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
