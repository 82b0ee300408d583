/*
 * Translates delivery ride statuses between the cash server enum and the API enum, in both
 * directions. Both directions use one hand-written table and its inverse, which is built when the
 * type is initialized.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data.Deliveries;
using ApiRideStatus = IxteMexApiV8::IxteMex.Api.Data.Brd.RideStatus;

namespace IxteMex.Api.V8.Extensions {
    internal static class RideStatusExtensions {
        /// <summary>
        /// Each status maps to the API member of the same name, except SendToDelivery, which maps
        /// to SendedToDelivery. A status missing from this table cannot be converted in either
        /// direction, so a new member in either enum needs an entry here.
        /// </summary>
        private static readonly Dictionary<RideStatus, ApiRideStatus> CashServerRideStatusToApiRideStatus =
            new Dictionary<RideStatus, ApiRideStatus> {
                { RideStatus.New, ApiRideStatus.New },
                { RideStatus.Assigned, ApiRideStatus.Assigned },
                { RideStatus.Delivered, ApiRideStatus.Delivered },
                { RideStatus.SendToDelivery, ApiRideStatus.SendedToDelivery },
                { RideStatus.Deleted, ApiRideStatus.Deleted },
                { RideStatus.Sent, ApiRideStatus.Sent },
                { RideStatus.Approved, ApiRideStatus.Approved },
                { RideStatus.Delivering, ApiRideStatus.Delivering },
                { RideStatus.Unassigned, ApiRideStatus.Unassigned },
                { RideStatus.NotDelivered, ApiRideStatus.NotDelivered },
                { RideStatus.CloseOrder, ApiRideStatus.CloseOrder },
                { RideStatus.AdjustCash, ApiRideStatus.AdjustCash },
                { RideStatus.WaitingForSender, ApiRideStatus.WaitingForSender },
                { RideStatus.SplitOrder, ApiRideStatus.SplitOrder },
                { RideStatus.CloseTransportSession, ApiRideStatus.CloseTransportSession },
                { RideStatus.UpdateOrder, ApiRideStatus.UpdateOrder },
                { RideStatus.PickUpFromStreet, ApiRideStatus.PickUpFromStreet },
                { RideStatus.ProcessedByStreetCourierSession, ApiRideStatus.ProcessedByStreetCourierSession },
                { RideStatus.UnassignedByStreetCourierSession, ApiRideStatus.UnassignedByStreetCourierSession },
                { RideStatus.DeliveredToCustomer, ApiRideStatus.DeliveredToCustomer },
                { RideStatus.RejectedByCourier, ApiRideStatus.RejectedByCourier },
                { RideStatus.ReadyForAssigning, ApiRideStatus.ReadyForAssigning },
                { RideStatus.AwaitingCourier, ApiRideStatus.AwaitingCourier },
                { RideStatus.DeliveredByCourier, ApiRideStatus.DeliveredByCourier },
                { RideStatus.ComplexMove, ApiRideStatus.ComplexMove },
                { RideStatus.ReturnedByCourier, ApiRideStatus.ReturnedByCourier },
                { RideStatus.CancelledByCourier, ApiRideStatus.CancelledByCourier },
                { RideStatus.ArrivedToCustomer, ApiRideStatus.ArrivedToCustomer },
                { RideStatus.PickedUp, ApiRideStatus.PickedUp },
                { RideStatus.Cancelled, ApiRideStatus.Cancelled }
            };

        /// <summary>
        /// Built by swapping keys and values. ToDictionary throws ArgumentException if two cash
        /// server statuses map to the same API status, and that would make initialization of the
        /// whole class fail. The values in the table above are all distinct.
        /// </summary>
        private static readonly Dictionary<ApiRideStatus, RideStatus> ApiRideStatusToCashServerRideStatus =
            CashServerRideStatusToApiRideStatus.ToDictionary( kv => kv.Value, kv => kv.Key );

        /// <summary>
        /// The indexer throws KeyNotFoundException for a status not in the table, such as a value
        /// cast from an integer outside the listed members.
        /// </summary>
        public static ApiRideStatus ToApiRideStatus( this RideStatus status ) {
            return CashServerRideStatusToApiRideStatus[ status ];
        }

        /// <summary>
        /// For example, ApiRideStatus.SendedToDelivery gives RideStatus.SendToDelivery. An unlisted
        /// API value throws KeyNotFoundException.
        /// </summary>
        public static RideStatus ToCashServerRideStatus( this ApiRideStatus status ) {
            return ApiRideStatusToCashServerRideStatus[ status ];
        }
    }
}
