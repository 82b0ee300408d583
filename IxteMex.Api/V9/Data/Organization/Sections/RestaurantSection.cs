/*
 * An entity for one section of a restaurant, holding its tables, its terminals group, per-section
 * order options, and a default order type and price category. Serialization writes the Id and all
 * nine properties by name. The nested objects (the table list, terminals group, order type and
 * price category) are written into the same object graph, so deserializing a section restores them
 * too.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Data.Organization.Sections
{
    [Serializable]
	internal sealed class RestaurantSection : Entity, IRestaurantSection, ISerializable, IEntity
    {
		public RestaurantSection(Guid id) : base(id) {}

        public string Name {get; set;}

        /// <summary>
        /// Tables can be replaced only from inside this assembly, while callers see a read-only
        /// list.
        /// </summary>
        public IReadOnlyList<ITable> Tables {get; internal set;}

        public ITerminalsGroup TerminalsGroup {get; set; }

        public bool OrderItemCommentsEnabled {get; set;}

		public bool OrderItemsGroupingEnabled { get; set; }

        public bool KitchenCoursesEnabled {get; set;}

        public bool FiscalChequeBeforePaymentEnabled {get; set;}

        public IOrderType DefaultOrderType {get; set;}

        public IPriceCategory DefaultPriceCategory {get; set;}

        #region Serialization

        private RestaurantSection(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			// When the listed tables are Table instances, each one also stores its
			// RestaurantSection, so the graph can point back to this section. The formatter tracks
			// objects by reference and writes each one once.
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			TerminalsGroup = (ITerminalsGroup)info.GetValue("TerminalsGroup", typeof(ITerminalsGroup));
			OrderItemCommentsEnabled = (bool)info.GetValue("OrderItemCommentsEnabled", typeof(bool));
			OrderItemsGroupingEnabled = (bool)info.GetValue("OrderItemsGroupingEnabled", typeof(bool));
			KitchenCoursesEnabled = (bool)info.GetValue("KitchenCoursesEnabled", typeof(bool));
			FiscalChequeBeforePaymentEnabled = (bool)info.GetValue("FiscalChequeBeforePaymentEnabled", typeof(bool));
			// The default order type and price category come back as the concrete objects that
			// were written, or null if none was set.
			DefaultOrderType = (IOrderType)info.GetValue("DefaultOrderType", typeof(IOrderType));
			DefaultPriceCategory = (IPriceCategory)info.GetValue("DefaultPriceCategory", typeof(IPriceCategory));
		}

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			// A null Tables list is stored as null, not as an empty list.
			info.AddValue("Tables", Tables);
			info.AddValue("TerminalsGroup", TerminalsGroup);
			info.AddValue("OrderItemCommentsEnabled", OrderItemCommentsEnabled);
			info.AddValue("OrderItemsGroupingEnabled", OrderItemsGroupingEnabled);
			info.AddValue("KitchenCoursesEnabled", KitchenCoursesEnabled);
			info.AddValue("FiscalChequeBeforePaymentEnabled", FiscalChequeBeforePaymentEnabled);
			info.AddValue("DefaultOrderType", DefaultOrderType);
			info.AddValue("DefaultPriceCategory", DefaultPriceCategory);
		}

        #endregion

        private RestaurantSection() : base(Guid.Empty) { }

		Guid IEntity.Id => Id;
    }
}
