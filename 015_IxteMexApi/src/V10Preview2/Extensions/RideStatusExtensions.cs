using System.Collections.Generic;
using System.Linq;

using CashServerData = Brarovo.CashServer.Services.Data;
using ApiData = IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Extensions
{
    static partial class RideStatusExtensions
    {
        /// <summary>
        /// The reverse map is built from this one, so every API value must appear here exactly
        /// once; a repeated API value makes ToDictionary throw and the type initializer fails,
        /// after which every call on this class throws TypeInitializationException.
        /// </summary>
        static RideStatusExtensions()
        {
            // Prepare mapper
            CashServerRideStatusToApiRideStatus = new Dictionary<CashServerData.Deliveries.RideStatus, ApiData.RideStatus>
                {
                    { CashServerData.Deliveries.RideStatus.None, ApiData.RideStatus.None },
                    { CashServerData.Deliveries.RideStatus.PendingOrdersDistribution, ApiData.RideStatus.PendingOrdersDistribution },
                    { CashServerData.Deliveries.RideStatus.PendingCourierSelection, ApiData.RideStatus.PendingCourierSelection },
                    { CashServerData.Deliveries.RideStatus.PendingOrdersConfirmation, ApiData.RideStatus.PendingOrdersConfirmation },
                    { CashServerData.Deliveries.RideStatus.RetrieveOrders, ApiData.RideStatus.RetrieveOrders },
                    { CashServerData.Deliveries.RideStatus.OnTheWay, ApiData.RideStatus.OnTheWay },
                    { CashServerData.Deliveries.RideStatus.Finished, ApiData.RideStatus.Finished },
                    { CashServerData.Deliveries.RideStatus.Canceled, ApiData.RideStatus.Canceled },
                    { CashServerData.Deliveries.RideStatus.Closed, ApiData.RideStatus.Closed },
                    { CashServerData.Deliveries.RideStatus.Exported, ApiData.RideStatus.Exported },
                    { CashServerData.Deliveries.RideStatus.Error, ApiData.RideStatus.Error },
                    { CashServerData.Deliveries.RideStatus.OnTheWayToTakeAway, ApiData.RideStatus.OnTheWayToTakeAway },
                    { CashServerData.Deliveries.RideStatus.TransportWaiting, ApiData.RideStatus.TransportWaiting },
                    { CashServerData.Deliveries.RideStatus.TransportLoadConfirmation, ApiData.RideStatus.TransportLoadConfirmation },
                    { CashServerData.Deliveries.RideStatus.TransportDeliveryCompleted, ApiData.RideStatus.TransportDeliveryCompleted },
                    { CashServerData.Deliveries.RideStatus.TransportArrivedToRestaurant, ApiData.RideStatus.TransportArrivedToRestaurant },
                    { CashServerData.Deliveries.RideStatus.TransportStarted, ApiData.RideStatus.TransportStarted },
                    { CashServerData.Deliveries.RideStatus.TransportFinished, ApiData.RideStatus.TransportFinished },
                    { CashServerData.Deliveries.RideStatus.TransportCanceled, ApiData.RideStatus.TransportCanceled },
                    { CashServerData.Deliveries.RideStatus.TransportTerminalNeedCommands, ApiData.RideStatus.TransportTerminalNeedCommands },
                    { CashServerData.Deliveries.RideStatus.TransportCashPayment, ApiData.RideStatus.TransportCashPayment },
                    { CashServerData.Deliveries.RideStatus.TransportCardPayment, ApiData.RideStatus.TransportCardPayment },
                    { CashServerData.Deliveries.RideStatus.TransportTerminalPayment, ApiData.RideStatus.TransportTerminalPayment },
                    { CashServerData.Deliveries.RideStatus.TransportCourierCallDeliveryPoint, ApiData.RideStatus.TransportCourierCallDeliveryPoint },
                    { CashServerData.Deliveries.RideStatus.TransportOrdersRetrieved, ApiData.RideStatus.TransportOrdersRetrieved },
                    { CashServerData.Deliveries.RideStatus.TransportArrivedDeliveryPoint, ApiData.RideStatus.TransportArrivedDeliveryPoint },
                    { CashServerData.Deliveries.RideStatus.TransportToRestaurant, ApiData.RideStatus.TransportToRestaurant },
                    { CashServerData.Deliveries.RideStatus.TransportToDeliveryPoint, ApiData.RideStatus.TransportToDeliveryPoint },
                    { CashServerData.Deliveries.RideStatus.TransportPaymentCompleted, ApiData.RideStatus.TransportPaymentCompleted },
                    { CashServerData.Deliveries.RideStatus.TransportPaused, ApiData.RideStatus.TransportPaused },
                };
            // Keys become values and values keys, so both directions stay consistent with a single
            // list to maintain.
            ApiRideStatusToCashServerRideStatus = CashServerRideStatusToApiRideStatus.ToDictionary(kv => kv.Value, kv => kv.Key);
        }

        /// <summary>
        /// Converts <see cref="CashServerData.Deliveries.RideStatus"/> to corresponding <see cref="ApiData.RideStatus"/> value. 
        /// </summary>
        /// <param name="status"><see cref="CashServerData.Deliveries.RideStatus"/> instance.</param>
        /// <returns>Corresponding API RideStatus value.</returns>
        public static ApiData.RideStatus ToApiRideStatus(this CashServerData.Deliveries.RideStatus status)
        {
            // A cash server status missing from the map throws KeyNotFoundException instead of
            // mapping to a default, so a new enum member must be added to the table above.
            return CashServerRideStatusToApiRideStatus[status];
        }

        /// <summary>
        /// Converts <see cref="ApiData.RideStatus"/> to corresponding <see cref="CashServerData.Deliveries.RideStatus"/> value. 
        /// </summary>
        /// <param name="status"><see cref="ApiData.RideStatus"/> instance.</param>
        /// <returns>Corresponding cash server RideStatus value.</returns>
        public static CashServerData.Deliveries.RideStatus ToCashServerRideStatus(this ApiData.RideStatus status)
        {
            // An API status with no entry throws KeyNotFoundException, including any undefined
            // numeric value cast to the enum.
            return ApiRideStatusToCashServerRideStatus[status];
        }
    }
}
