/*
 * Represents one combo in an order as an entity with an id, plus source action and program ids,
 * name, amount, price, guest id, a map of combo groups to root item ids, and a size. It also
 * implements a stub interface from the editors namespace. Serialization goes through
 * ISerializable: GetObjectData writes the id and every property by name, and the private
 * constructor reads the id first to build the entity base, then reads the rest.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class OrderCombo : Api.Data.Entity, IOrderCombo, ISerializable, IOrderComboStub
    {
        public OrderCombo(Guid id) : base(id)
        {
        }
        
        /// <inheritdoc />
        public Guid SourceActionId { get; set; }

        /// <inheritdoc />
        public Guid ProgramId { get; set; }
        
        /// <inheritdoc />
        public string Name { get; set; }
        
        /// <inheritdoc />
        public int Amount { get; set; }
        
        /// <inheritdoc />
        public decimal Price { get; set; }
        
        /// <inheritdoc />
        public Guid GuestId { get; set; }
        
        /// <inheritdoc />
        public Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get; set; }

        /// <inheritdoc />
        public IProductSize Size { get; set; }

        #region Serialization

        /// <summary>
        /// The literal key "Id" must equal the nameof(Id) used in GetObjectData. The base
        /// constructor call runs before this body, so the id has to be read there rather than
        /// alongside the other fields.
        /// </summary>
        OrderCombo(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            SourceActionId = (Guid)info.GetValue(nameof(SourceActionId), typeof(Guid));
            ProgramId = (Guid)info.GetValue(nameof(ProgramId), typeof(Guid));
            Name = (string)info.GetValue(nameof(Name), typeof(string));
            Amount = (int)info.GetValue(nameof(Amount), typeof(int));
            Price = (decimal)info.GetValue(nameof(Price), typeof(decimal));
            GuestId = (Guid)info.GetValue(nameof(GuestId), typeof(Guid));
            // The map is restored as one object, so the dictionary and its ComboGroupIdAndName
            // keys must be serializable by the formatter.
            OrderRootItemsByGroups =
                (Dictionary<ComboGroupIdAndName, Guid>)info.GetValue(nameof(OrderRootItemsByGroups),
                    typeof(Dictionary<ComboGroupIdAndName, Guid>));
            Size = (IProductSize)info.GetValue(nameof(Size), typeof(IProductSize));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            // The id is written so the base-class value travels with the other fields. Without it
            // the deserialization constructor could not call base.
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

        #endregion
    }
}
