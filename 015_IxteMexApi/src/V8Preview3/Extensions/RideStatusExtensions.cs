/*
 * Translates delivery ride statuses both ways between the server enum and the API enum. One static
 * table lists every server-to-API pair, and the reverse table is made from it by swapping keys and
 * values, so the two directions always agree. Both conversions throw for a status that is not in
 * the tables.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static class RideStatusExtensions
    {
        /// <summary>
        /// Most names match. Partly_ready becomes PartlyReady and Courier_complete becomes
        /// CourierComplete. A new status has to be added here to work in either direction.
        /// </summary>
        private static readonly Dictionary<RideStatus, IxteMex.Api.Data.Brd.RideStatus> CashServerRideStatusToApiRideStatus =
            new Dictionary<RideStatus, IxteMex.Api.Data.Brd.RideStatus>
            {
                {RideStatus.New, IxteMex.Api.Data.Brd.RideStatus.New},
                {RideStatus.Preparing, IxteMex.Api.Data.Brd.RideStatus.Preparing},
                {RideStatus.Partly_ready, IxteMex.Api.Data.Brd.RideStatus.PartlyReady},
                {RideStatus.OnRoute, IxteMex.Api.Data.Brd.RideStatus.OnRoute},
                {RideStatus.Arrived, IxteMex.Api.Data.Brd.RideStatus.Arrived},
                {RideStatus.ReturnAccepted, IxteMex.Api.Data.Brd.RideStatus.ReturnAccepted},
                {RideStatus.Closed, IxteMex.Api.Data.Brd.RideStatus.Closed},
                {RideStatus.Cancelled, IxteMex.Api.Data.Brd.RideStatus.Cancelled},
                {RideStatus.WaitingCustomer, IxteMex.Api.Data.Brd.RideStatus.WaitingCustomer},
                {RideStatus.Courier_complete, IxteMex.Api.Data.Brd.RideStatus.CourierComplete},
                {RideStatus.ReleaseFailed, IxteMex.Api.Data.Brd.RideStatus.ReleaseFailed},
                {RideStatus.Fast, IxteMex.Api.Data.Brd.RideStatus.Fast},
                {RideStatus.FastDeliveryCompleted, IxteMex.Api.Data.Brd.RideStatus.FastDeliveryCompleted},
                {RideStatus.ExpectingResponseFromCooksWhileWaiting, IxteMex.Api.Data.Brd.RideStatus.ExpectingResponseFromCooksWhileWaiting},
                {RideStatus.WaitingResponseFromCooksOnAgreement, IxteMex.Api.Data.Brd.RideStatus.WaitingResponseFromCooksOnAgreement},
                {RideStatus.ExpectingResponseFromCooksOnAgreement, IxteMex.Api.Data.Brd.RideStatus.ExpectingResponseFromCooksOnAgreement},
                {RideStatus.ReadyForConfirmation, IxteMex.Api.Data.Brd.RideStatus.ReadyForConfirmation},
                {RideStatus.AwaitingDeliveryConfirmation, IxteMex.Api.Data.Brd.RideStatus.AwaitingDeliveryConfirmation},
                {RideStatus.Transferred, IxteMex.Api.Data.Brd.RideStatus.Transferred},
                {RideStatus.TransferAccepted, IxteMex.Api.Data.Brd.RideStatus.TransferAccepted},
                {RideStatus.NewReadyForDispatcher, IxteMex.Api.Data.Brd.RideStatus.NewReadyForDispatcher},
                {RideStatus.NewWithoutDateReadyForDispatcher, IxteMex.Api.Data.Brd.RideStatus.NewWithoutDateReadyForDispatcher},
                {RideStatus.Estimated1, IxteMex.Api.Data.Brd.RideStatus.Estimated1},
                {RideStatus.Estimated2, IxteMex.Api.Data.Brd.RideStatus.Estimated2},
                {RideStatus.Estimated3, IxteMex.Api.Data.Brd.RideStatus.Estimated3}
            };

        /// <summary>
        /// Static fields are initialized in textual order, so the forward table already exists when
        /// this runs. ToDictionary throws if two server statuses map to the same API status, and
        /// that failure would stop the whole class from initializing.
        /// </summary>
        private static readonly Dictionary<IxteMex.Api.Data.Brd.RideStatus, RideStatus> ApiRideStatusToCashServerRideStatus =
            CashServerRideStatusToApiRideStatus.ToDictionary(kv => kv.Value, kv => kv.Key);
        
        public static IxteMex.Api.Data.Brd.RideStatus ToApiRideStatus(this RideStatus status)
        {
            // The indexer throws KeyNotFoundException for a server status that has no entry.
            return CashServerRideStatusToApiRideStatus[status];
        }


        public static RideStatus ToCashServerRideStatus(this IxteMex.Api.Data.Brd.RideStatus status)
        {
            // This throws KeyNotFoundException for an API value that is not listed in the forward
            // table.
            return ApiRideStatusToCashServerRideStatus[status];
        }
    }
}
