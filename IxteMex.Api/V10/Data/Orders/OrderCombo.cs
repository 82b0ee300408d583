/*
 * Represents one combo in an order as an entity with source action and program ids, name, amount,
 * price, guest id, a map from combo group to Guid, and a product size. The id is written by
 * GetObjectData and read in the constructor initializer, because the base Entity takes it before
 * any property is assigned. The other values follow under their property names.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;
using System.Collections.Generic;

namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    sealed class OrderCombo : Entity, IOrderCombo, ISerializable, IEntity, IOrderComboStub
    {
        public OrderCombo(Guid id) : base(id)
        {
        }

        public Guid SourceActionId { get; set; }
        public Guid ProgramId { get; set; }
        public string Name { get; set; }
        public int Amount { get; set; }
        public decimal Price { get; set; }
        public Guid GuestId { get; set; }
        /// <summary>
        /// Maps each ComboGroupIdAndName to a Guid. GetObjectData stores the dictionary as one
        /// object, so it is restored together with its entries rather than rebuilt.
        /// </summary>
        public Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get;  set; }
        public IProductSize Size { get; set; }

        OrderCombo(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue(nameof(Id), typeof(Guid)))
        {
            SourceActionId = (Guid)info.GetValue(nameof(SourceActionId), typeof(Guid));
            ProgramId = (Guid)info.GetValue(nameof(ProgramId), typeof(Guid));
            Name = (string)info.GetValue(nameof(Name), typeof(string));
            Amount = (int)info.GetValue(nameof(Amount), typeof(int));
            Price = (decimal)info.GetValue(nameof(Price), typeof(decimal));
            GuestId = (Guid)info.GetValue(nameof(GuestId), typeof(Guid));
            OrderRootItemsByGroups = (Dictionary<ComboGroupIdAndName, Guid>)info.GetValue(nameof(OrderRootItemsByGroups), typeof(Dictionary<ComboGroupIdAndName, Guid>));
            Size = (IProductSize)info.GetValue(nameof(Size), typeof(IProductSize));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            // The key nameof(Id) is read by the deserializing constructor before all other keys,
            // to build the base entity.
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(SourceActionId), SourceActionId);
            info.AddValue(nameof(ProgramId), ProgramId);
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(Amount), Amount);
            info.AddValue(nameof(Price), Price);
            info.AddValue(nameof(GuestId), GuestId);
            info.AddValue(nameof(OrderRootItemsByGroups), OrderRootItemsByGroups);
            info.AddValue(nameof(Size), Size);
        }

        /// <summary>
        /// The explicit IEntity.Id returns the inherited Id, so callers going through IEntity see
        /// the same value that GetObjectData writes.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
