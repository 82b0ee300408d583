/*
 * Pairs a courier with the delivery orders on their route. Both values are set only by the
 * constructor.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMex.Localization;

namespace Brarovo.CashServer.Services.Data
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public sealed class CourierRouteList
    {
        public CourierRouteList(IUser courier, ICollection<IDeliveryOrderEntity> deliveries)
        {
            this.Courier = courier;
            // The collection reference is stored as given, without a copy, so changes the caller
            // makes to it show up here.
            this.Deliveries = deliveries;
        }

        public IUser Courier { get; private set; }

        public ICollection<IDeliveryOrderEntity> Deliveries { get; private set; }
    }
}
