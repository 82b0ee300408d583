/*
 * Represents a restaurant section: its name, its tables, three feature switches for item comments,
 * item grouping and kitchen courses, and a default order type. The public constructor gives it an
 * empty table list whose reference cannot be replaced from outside but which can be filled.
 * GetObjectData writes the identifier and all six values by key. The private constructor reads
 * them back, so the table list then comes from the serialized data.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
namespace IxteMex.Api.V4.Data.Organization.Sections
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    internal sealed class RestaurantSection : Api.Data.Entity, IRestaurantSection, ISerializable
    {
        public RestaurantSection(Guid id) : base(id)
        {
            Tables = new List<ITable>();
        }

        public string Name { get; set; }

        public List<ITable> Tables { get; private set; }

        public bool OrderItemCommentsEnabled { get; set; }

        public bool OrderItemsGroupingEnabled { get; set; }

        public bool KitchenCoursesEnabled { get; set; }

        /// <summary>
        /// This holds a reference to an order type object, which is serialized together with the
        /// section as part of the same object graph.
        /// </summary>
        public IOrderType DefaultOrderType { get; set; }

        private RestaurantSection(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            // If a null list was written, Tables is null after deserialization rather than the
            // empty list the public constructor creates.
            Tables = (List<ITable>) info.GetValue("Tables", typeof(List<ITable>));
            OrderItemCommentsEnabled = (bool) info.GetValue("OrderItemCommentsEnabled", typeof(bool));
            OrderItemsGroupingEnabled = (bool) info.GetValue("OrderItemsGroupingEnabled", typeof(bool));
            KitchenCoursesEnabled = (bool) info.GetValue("KitchenCoursesEnabled", typeof(bool));
            DefaultOrderType = (IOrderType) info.GetValue("DefaultOrderType", typeof(IOrderType));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Tables", Tables);
            info.AddValue("OrderItemCommentsEnabled", OrderItemCommentsEnabled);
            info.AddValue("OrderItemsGroupingEnabled", OrderItemsGroupingEnabled);
            info.AddValue("KitchenCoursesEnabled", KitchenCoursesEnabled);
            info.AddValue("DefaultOrderType", DefaultOrderType);
        }
    }
}
