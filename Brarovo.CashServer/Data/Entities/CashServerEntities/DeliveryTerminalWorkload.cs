/*
 * Workload snapshot for one delivery terminal. It combines the kitchen workload handled by the
 * RestaurantWorkload base with a collection of per-courier workloads. ConvertTo builds the
 * data-layer object by casting each kitchen and courier entry to its IRmsCompatible interface and
 * converting it, then copies the peak flag and counts the couriers.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using BrarovoData = Brarovo.Data;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [CashServerDataClass]
    public sealed class DeliveryTerminalWorkload : RestaurantWorkload, CashServerData.IDeliveryTerminalWorkload, IRmsCompatible<BrarovoData.DeliveryTerminalWorkload>
    {
        private readonly IReadOnlyCollection<ICourierWorkload> courierWorkload;

        public DeliveryTerminalWorkload(
            CashServerData.IRestaurantWorkload kitchenWorkload,
            IReadOnlyCollection<ICourierWorkload> courierWorkload)
            : base(kitchenWorkload)
        {  
            // Stored without a null check; ConvertTo and CourierWorkload read this same
            // collection.
            this.courierWorkload = courierWorkload;
        }

        #region IDeliveryTerminalWorkload Members

        public IReadOnlyCollection<ICourierWorkload> CourierWorkload
        {
            get { return courierWorkload; }
        }

        #endregion

        public BrarovoData.DeliveryTerminalWorkload ConvertTo()
        {
            // Each entry must implement the matching IRmsCompatible interface, or the cast throws
            // InvalidCastException. CouriersCount is the number of courier entries, so three
            // entries give 3 even if some of them have zero deliveries.
            return new BrarovoData.DeliveryTerminalWorkload
            {
                KitchenWorkload = KitchenWorkload.Select(kw => ((IRmsCompatible<BrarovoData.KitchenWorkload>)kw).ConvertTo()).ToList(),
                CourierWorkload = CourierWorkload.Select(cw => ((IRmsCompatible<BrarovoData.CourierWorkload>)cw).ConvertTo()).ToList(),
                IsTimePeak = IsTimePeak,
                CouriersCount = CourierWorkload.Count
            };
        }
    }
}
