using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Controllers
{
    public sealed partial class CourierOperationsController
    {
        /// <summary>
        /// Offers the couriers on shift (each with its open deliveries count) and the active external
        /// courier services. A user who may assign only himself is offered himself alone. The popup's
        /// custom button (reset / do not assign) answers a null courier, which counts as a choice;
        /// cancelling answers no courier at all.
        /// </summary>
        public Pair<ICourier, SearchCourierState> SearchCourier(SearchCourierViewMode searchCourierViewMode, IDeliveryModel delivery)
        {
            var workloads = Services.Deliveries.GetCourierWorkload();
            var canAssignAnyone = CurrentUser.Allowed(Permission.CAN_ASSIGN_COURIERS);
            var couriers = workloads
                .Where(cw => canAssignAnyone || cw.Courier.Id == CurrentUser.Id)
                .Select(cw => (ICourier)new Courier(cw.Courier, cw.DeliveriesCount))
                .ToList();

            if (canAssignAnyone && Services.ApiExtensions.HasActiveExternalCourierService)
            {
                couriers.AddRange(Services.ApiExtensions.GetExternalCourierServices().Select(ParseExternalCourierService));
            }

            var deliveriesCounts = workloads.ToDictionary(cw => cw.Courier.Id, cw => cw.DeliveriesCount);
            var result = ViewManager.ShowCommonCourierSearchPopup(
                couriers,
                delivery,
                courierSearchAlgorithm,
                user => deliveriesCounts.TryGetValue(user.Id, out var count) ? count : 0,
                searchCourierViewMode != SearchCourierViewMode.ShowOnlyCancelButton,
                null);

            return result.HasValue && result.Value != null
                ? new Pair<ICourier, SearchCourierState>(result.Value.Object, SearchCourierState.Selected)
                : new Pair<ICourier, SearchCourierState>(null, SearchCourierState.NotSelected);
        }
    }
}
