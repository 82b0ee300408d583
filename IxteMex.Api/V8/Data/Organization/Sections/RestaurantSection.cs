/*
 * Describes a restaurant section: its name, its tables, terminals group, three order-item feature
 * flags, and a default order type and price category, all serialized through ISerializable.
 * GetObjectData and the private constructor use the same nine keys, with Id read first so the base
 * Entity can be built from it. Tables has an internal setter, so only code in this assembly can
 * replace the list.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Organization.Sections
{
    [Serializable]
    internal sealed class RestaurantSection : IxteMex.Api.Data.Entity, IRestaurantSection, ISerializable, IEntity
    {
        private RestaurantSection()
            : base(Guid.Empty)
        {
        }

        public RestaurantSection(Guid id)
            : base(id)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// Each Table in this list holds a RestaurantSection reference of its own, so serializing a
        /// section also writes those tables and whatever sections they point to into the same
        /// object graph.
        /// </summary>
        public IReadOnlyList<ITable> Tables { get; internal set; }

        public ITerminalsGroup TerminalsGroup { get; set; }

        public bool OrderItemCommentsEnabled { get; set; }

        public bool OrderItemsGroupingEnabled { get; set; }

        public bool KitchenCoursesEnabled { get; set; }

        public IOrderType DefaultOrderType { get; set; }
        
        public IPriceCategory DefaultPriceCategory { get; set; }

        /// <summary>
        /// The list is read back under the declared type IReadOnlyList&lt;ITable&gt;, so the stored
        /// object must implement that interface or the cast throws.
        /// </summary>
        private RestaurantSection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
            TerminalsGroup = (ITerminalsGroup)info.GetValue("TerminalsGroup", typeof(ITerminalsGroup));
            OrderItemCommentsEnabled = (bool)info.GetValue("OrderItemCommentsEnabled", typeof(bool));
            OrderItemsGroupingEnabled = (bool)info.GetValue("OrderItemsGroupingEnabled", typeof(bool));
            KitchenCoursesEnabled = (bool)info.GetValue("KitchenCoursesEnabled", typeof(bool));
            DefaultOrderType = (IOrderType)info.GetValue("DefaultOrderType", typeof(IOrderType));
            DefaultPriceCategory = (IPriceCategory)info.GetValue("DefaultPriceCategory", typeof(IPriceCategory));
        }

        /// <summary>
        /// Adding a property means adding a key here and a matching read in the constructor above;
        /// streams written before the change lack the key, and GetValue throws when reading them.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Tables", Tables);
            info.AddValue("TerminalsGroup", TerminalsGroup);
            info.AddValue("OrderItemCommentsEnabled", OrderItemCommentsEnabled);
            info.AddValue("OrderItemsGroupingEnabled", OrderItemsGroupingEnabled);
            info.AddValue("KitchenCoursesEnabled", KitchenCoursesEnabled);
            info.AddValue("DefaultOrderType", DefaultOrderType);
            info.AddValue("DefaultPriceCategory", DefaultPriceCategory);
        }

        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
