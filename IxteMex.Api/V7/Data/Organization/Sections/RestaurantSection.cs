/*
 * Describes a restaurant section: its name, tables, terminals group, switches for order item
 * comments, item grouping and kitchen courses, and its default order type and price category.
 * Every property is serialized under its nameof key and rebuilt from those keys in a private
 * constructor, with Id passed to the base constructor. Each table refers back to its section, so a
 * section and its tables form a cycle that the formatter has to carry.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Organization.Sections
{
    [Serializable]
    sealed class RestaurantSection : Entity, IRestaurantSection, ISerializable
    {
        RestaurantSection() : base(Guid.Empty)
        {
        }

        public RestaurantSection(Guid id) : base(id)
        {
        }

        public string Name { get; set; }
        /// <summary>
        /// The setter is internal, so only code in this assembly can replace the list; callers
        /// outside see it read-only.
        /// </summary>
        public IReadOnlyList<ITable> Tables { get; internal set; }
        public ITerminalsGroup TerminalsGroup { get; set; }
        public bool OrderItemCommentsEnabled { get; set; }
        public bool OrderItemsGroupingEnabled { get; set; }
        public bool KitchenCoursesEnabled { get; set; }
        public IOrderType DefaultOrderType { get; set; }
        public IPriceCategory DefaultPriceCategory { get; set; }

        /// <summary>
        /// The formatter calls this constructor. Objects pulled out of info, such as tables that
        /// point back to this section, may not be fully rebuilt yet, so the constructor only stores
        /// the references and reads nothing from them.
        /// </summary>
        RestaurantSection(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue(nameof(Id), typeof (Guid)))
        {
            Name = (string) info.GetValue(nameof(Name), typeof (string));
            Tables = (IReadOnlyList<ITable>) info.GetValue(nameof(Tables), typeof (IReadOnlyList<ITable>));
            TerminalsGroup = (ITerminalsGroup) info.GetValue(nameof(TerminalsGroup), typeof (ITerminalsGroup));
            OrderItemCommentsEnabled = (bool) info.GetValue(nameof(OrderItemCommentsEnabled), typeof (bool));
            OrderItemsGroupingEnabled = (bool) info.GetValue(nameof(OrderItemsGroupingEnabled), typeof (bool));
            KitchenCoursesEnabled = (bool) info.GetValue(nameof(KitchenCoursesEnabled), typeof (bool));
            DefaultOrderType = (IOrderType) info.GetValue(nameof(DefaultOrderType), typeof (IOrderType));
            DefaultPriceCategory = (IPriceCategory) info.GetValue(nameof(DefaultPriceCategory), typeof (IPriceCategory));
        }

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(Tables), Tables);
            info.AddValue(nameof(TerminalsGroup), TerminalsGroup);
            info.AddValue(nameof(OrderItemCommentsEnabled), OrderItemCommentsEnabled);
            info.AddValue(nameof(OrderItemsGroupingEnabled), OrderItemsGroupingEnabled);
            info.AddValue(nameof(KitchenCoursesEnabled), KitchenCoursesEnabled);
            info.AddValue(nameof(DefaultOrderType), DefaultOrderType);
            info.AddValue(nameof(DefaultPriceCategory), DefaultPriceCategory);
        }

        Guid IEntity.Id => Id;
    }
}
