/*
 * Represents a restaurant section entity: a name, a terminals group reference, four feature flags,
 * and a default order type and price category. The private constructor takes the Guid from the
 * "Id" entry for the Entity base, then restores the other eight values that GetObjectData writes
 * under their property names.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Data.Organization.Sections
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class RestaurantSection : Entity, IRestaurantSection
    {
        public RestaurantSection(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// The group is stored as an object reference, so it is serialized inside this section's
        /// graph rather than looked up by id.
        /// </summary>
        public ITerminalsGroup TerminalsGroup { get; set; }

        public bool OrderItemCommentsEnabled { get; set; }

        public bool OrderItemsGroupingEnabled { get; set; }

        public bool KitchenCoursesEnabled { get; set; }

        /// <summary>
        /// The four feature flags are plain booleans with no dependency between them. Each is false
        /// on a new section until set.
        /// </summary>
        public bool FiscalChequeBeforePaymentEnabled { get; set; }
        
        /// <summary>
        /// The default order type and default price category may be null, and a null written here
        /// reads back as null. A non-null stored value must implement the matching interface, or
        /// the cast in the constructor fails.
        /// </summary>
        public IOrderType DefaultOrderType { get; set; }

        public IPriceCategory DefaultPriceCategory { get; set; }

        #region Serialization

        private RestaurantSection(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            TerminalsGroup = (ITerminalsGroup) info.GetValue("TerminalsGroup", typeof (ITerminalsGroup));
            OrderItemCommentsEnabled = (bool) info.GetValue("OrderItemCommentsEnabled", typeof (bool));
            OrderItemsGroupingEnabled = (bool) info.GetValue("OrderItemsGroupingEnabled", typeof (bool));
            KitchenCoursesEnabled = (bool)info.GetValue("KitchenCoursesEnabled", typeof(bool));
            FiscalChequeBeforePaymentEnabled = (bool) info.GetValue("FiscalChequeBeforePaymentEnabled", typeof (bool));
            DefaultOrderType = (IOrderType)info.GetValue("DefaultOrderType", typeof(IOrderType));
            DefaultPriceCategory = (IPriceCategory)info.GetValue("DefaultPriceCategory", typeof(IPriceCategory));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The null check guards only info. Passing null makes this method throw
            // ArgumentNullException before any entry is written.
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("TerminalsGroup", TerminalsGroup);
            info.AddValue("OrderItemCommentsEnabled", OrderItemCommentsEnabled);
            info.AddValue("OrderItemsGroupingEnabled", OrderItemsGroupingEnabled);
            info.AddValue("KitchenCoursesEnabled", KitchenCoursesEnabled);
            info.AddValue("FiscalChequeBeforePaymentEnabled", FiscalChequeBeforePaymentEnabled);
            info.AddValue("DefaultOrderType", DefaultOrderType);
            info.AddValue("DefaultPriceCategory", DefaultPriceCategory);
        }

        #endregion
    }
}
