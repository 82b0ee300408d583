/*
 * Represents a guest in an order as an entity with a name and an integer rank. It round-trips the
 * id, name and rank through ISerializable.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    sealed class OrderGuestItem : Entity, IOrderGuestItem, ISerializable, IEntity, IOrderGuestItemStub
    {
        public OrderGuestItem(Guid id) : base(id)
        {
        }

        public string Name { get; set; }
        public int Rank { get; set; }

        /// <summary>
        /// The id read here goes straight to the base constructor, so the entity's identity is
        /// fixed before Name and Rank are set. A missing Rank key makes GetValue throw instead of
        /// defaulting to zero.
        /// </summary>
        OrderGuestItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue(nameof(Id), typeof(Guid)))
        {
            Name = (string)info.GetValue(nameof(Name), typeof(string));
            Rank = (int)info.GetValue(nameof(Rank), typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(Rank), Rank);
        }

        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
