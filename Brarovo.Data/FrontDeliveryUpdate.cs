/*
 * Bundles one update of delivery data: a required stop list, optional terminal workload and
 * delivery-duration objects, the delivery orders included, and the ids of deliveries left out. The
 * collection fields are readonly and created at declaration, so they are never null. Callers fill
 * them through the getters rather than replacing them. The one- and three-argument constructors
 * are for C# code, and the parameterless one is for the RPC mapper. Only the StopList setter
 * checks for null; the constructors assign whatever they are given.
 */
namespace Brarovo.Data {

    #region

    using System;
    using System.Collections.Generic;

    using Brarovo.Framework.Data;
    #endregion

    /// <summary>
    /// Содержит в себе апдейт об отсутствующих продуктах + апдейт на уровне доставок. 
    /// Нужна для того, чтобы разграничить апдейты, идущие из UI фронта, и апдейты от продуктовых листов.
    /// </summary>
    [DataClass("FrontDeliveryUpdate")]
    public class FrontDeliveryUpdate {

        /// <summary>
        /// NotNullField marks this as required in the data-class contract; the StopList setter
        /// enforces that for assignments after construction.
        /// </summary>
        [NotNullField]
        StopListDto stopList;

        /// <summary>
        /// Optional; the single-argument constructor leaves it null.
        /// </summary>
        DeliveryTerminalWorkloadDto deliveryTerminalWorkload;

        TerminalDeliveryDurationDto terminalDeliveryDuration;

        [Obsolete("Deprecated in Java code")]
        [NotNullField, HasDefaultValue]
        readonly ICollection<StreetDto> streets = new List<StreetDto>();

        [Obsolete("Deprecated in Java code")]
        [NotNullField, HasDefaultValue]
        readonly ICollection<CustomerDto> customers = new List<CustomerDto>();

        [Obsolete("Deprecated in Java code")]
        [NotNullField, HasDefaultValue]
        readonly Dictionary<Guid, DateTime> cookingStartTimeDates = new Dictionary<Guid, DateTime>();

        /// <summary>
        /// HasDefaultValue pairs with the initializer, so an empty list rather than null is the
        /// starting state.
        /// </summary>
        [NotNullField, HasDefaultValue]
        readonly ICollection<DeliveryOrderDto> deliveryOrders = new List<DeliveryOrderDto>();

        /// <summary>
        /// Ids доставок, которые не вошли в текущий апдейт.
        /// </summary>
        [NotNullField, HasDefaultValue]
        readonly ICollection<Guid> notUpdatedDeliveries = new List<Guid>();

        /// <summary>
        /// Public паблик только для маппера RPC.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public FrontDeliveryUpdate() {
        }

        public FrontDeliveryUpdate(StopListDto stopList, DeliveryTerminalWorkloadDto deliveryTerminalWorkload, TerminalDeliveryDurationDto terminalDeliveryDuration) {
            this.stopList = stopList;
            this.deliveryTerminalWorkload = deliveryTerminalWorkload;
            this.terminalDeliveryDuration = terminalDeliveryDuration;
        }

        /// <summary>
        /// Workload and duration stay null here; the property setters can add them later.
        /// </summary>
        public FrontDeliveryUpdate(StopListDto stopList) {
            this.stopList = stopList;
        }

        [Obsolete("Deprecated in Java code")]
        public ICollection<StreetDto> Streets {
            get { return streets; }
        }

        [Obsolete("Deprecated in Java code")]
        public ICollection<CustomerDto> Customers {
            get { return customers; }
        }

        [Obsolete("Deprecated in Java code")]
        public Dictionary<Guid, DateTime> CookingStartTimeDates {
            get { return cookingStartTimeDates; }
        }

        public ICollection<DeliveryOrderDto> DeliveryOrders {
            get { return deliveryOrders; }
        }

        public ICollection<Guid> NotUpdatedDeliveries {
            get { return notUpdatedDeliveries; }
        }

        public StopListDto StopList {
            get { return stopList; }
            set {
                // The throw happens before the assignment, so assigning null leaves the previous
                // stop list in place.
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                stopList = value;
            }
        }

        public DeliveryTerminalWorkloadDto DeliveryTerminalWorkload {
            get { return deliveryTerminalWorkload; }
            set { deliveryTerminalWorkload = value; }
        }

        public TerminalDeliveryDurationDto TerminalDeliveryDuration {
            get { return terminalDeliveryDuration; }
            set { terminalDeliveryDuration = value; }
        }
    }
}
