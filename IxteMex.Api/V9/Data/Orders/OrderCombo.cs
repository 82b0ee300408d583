/*
 * Represents a combo in an order as an entity with a Guid id. It also holds the source action,
 * program, name, amount, price, guest, size and a map from combo groups to root item ids.
 * GetObjectData writes the id under Id along with every property. The private constructor hands Id
 * to the Entity base before restoring the rest, so both sides must keep the same nine keys.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using System.Collections.Generic;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class OrderCombo : Entity, IOrderCombo, ISerializable, IOrderComboStub
    {
        /// <summary>
        /// The id goes to the Entity base. All other properties start at their defaults, with Name,
        /// OrderRootItemsByGroups and Size null.
        /// </summary>
        public OrderCombo(Guid id): base(id)
        {
        }

        // <inheritdoc />
        public Guid SourceActionId { get; set; }

        // <inheritdoc />
        public Guid ProgramId { get; set; }

        // <inheritdoc />
        public string Name { get; set; }

        // <inheritdoc />
        public int Amount { get; set; }

        // <inheritdoc />
        public decimal Price { get; set; }

        // <inheritdoc />
        public Guid GuestId { get; set; }

        // <inheritdoc />
        public Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get; set; }

        // <inheritdoc />
        public IProductSize Size { get; set; }

        #region Serialization

        /// <summary>
        /// The id has to be read in the base initializer, because the Entity base receives it
        /// before this body runs.
        /// </summary>
        private OrderCombo(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            SourceActionId = (Guid)info.GetValue("SourceActionId", typeof(Guid));
            ProgramId = (Guid)info.GetValue("ProgramId", typeof(Guid));
            Name = (string)info.GetValue("Name", typeof(string));
            Amount = (int)info.GetValue("Amount", typeof(int));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            GuestId = (Guid)info.GetValue("GuestId", typeof(Guid));
            // The dictionary's entries are filled in by its deserialization callback after this
            // constructor returns, and the key type ComboGroupIdAndName must itself be
            // serializable.
            OrderRootItemsByGroups = (Dictionary<ComboGroupIdAndName, Guid>)info.GetValue("OrderRootItemsByGroups", typeof(Dictionary<ComboGroupIdAndName, Guid>));
            Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", this.Id);
            info.AddValue("SourceActionId", this.SourceActionId);
            info.AddValue("ProgramId", this.ProgramId);
            info.AddValue("Name", Name);
            info.AddValue("Amount", Amount);
            info.AddValue("Price", Price);
            info.AddValue("GuestId", this.GuestId);
            info.AddValue("OrderRootItemsByGroups", OrderRootItemsByGroups);
            info.AddValue("Size", Size);
        }

        /// <summary>
        /// Explicitly implements IEntity.Id by returning the Id inherited from the Entity base.
        /// </summary>
        Guid IEntity.Id => this.Id;

        #endregion
    }
}
