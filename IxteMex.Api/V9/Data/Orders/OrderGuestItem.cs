/*
 * Represents a guest in an order as an entity with a name and a rank, and supports runtime
 * serialization of its id, name and rank.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class OrderGuestItem : Entity, IOrderGuestItem, ISerializable, IOrderGuestItemStub
    {
        public OrderGuestItem(Guid id): base(id)
        {
        }

        // <inheritdoc />
        public string Name { get; set; }

        // <inheritdoc />
        public int Rank { get; set; }

        #region Serialization

        /// <summary>
        /// The Id key is read in the base initializer, so the Entity base gets the id before Name
        /// and Rank are restored.
        /// </summary>
        private OrderGuestItem(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Rank = (int)info.GetValue("Rank", typeof(int));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Id must be written here because the constructor reads it first; a stream without it
            // fails to deserialize.
            info.AddValue("Id", this.Id);
            info.AddValue("Name", Name);
            info.AddValue("Rank", Rank);
        }

        /// <summary>
        /// Explicitly implements IEntity.Id from the base Id.
        /// </summary>
        Guid IEntity.Id => this.Id;

        #endregion
    }
}
