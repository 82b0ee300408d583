/*
 * Builds numbered report rows for a courier route list's deliveries, pairing each order with its
 * customer once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Views.Cheques.Reports.DataModels;

namespace IxteMex.Views.Cheques.Reports.ReportModels
{
    public sealed class CourierRouteList
    {
        private readonly ICollection<DeliveryInRouteListInfo> deliveriesInfo;
        public CourierRouteList(Brarovo.CashServer.Services.Data.CourierRouteList routeList)
        {
            // Row numbers start at 1 from Select's zero-based index; ToList fixes the rows at
            // construction, so later route changes aren't reflected.
            deliveriesInfo =
                routeList.Deliveries
                    .Select((order, i) => new DeliveryInRouteListInfo(
                        i + 1,
                        (IDeliveryOrder)order,
                        ((IDeliveryOrder)order).Delivery.GetCustomer()))
                    .ToList();
        }

        public ICollection<DeliveryInRouteListInfo> DeliveriesInfo => deliveriesInfo;
    }
}
