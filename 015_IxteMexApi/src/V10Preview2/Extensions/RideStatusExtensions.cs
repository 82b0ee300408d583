extern alias IxteMexApiV10;
using System.Collections.Generic;
using System.Linq;

using CashServerData = Brarovo.CashServer.Services.Data;
using ApiData = IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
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
                    { CashServerData.Deliveries.RideStatus.None, ApiData.RideStatus.Ready },
                    { CashServerData.Deliveries.RideStatus.PendingOrdersDistribution, ApiData.RideStatus.Preparing },
                    { CashServerData.Deliveries.RideStatus.PendingCourierSelection, ApiData.RideStatus.NotSpecified },
                    { CashServerData.Deliveries.RideStatus.PendingOrdersConfirmation, ApiData.RideStatus.Successful },
                    { CashServerData.Deliveries.RideStatus.RetrieveOrders, ApiData.RideStatus.DeliveryApprovement },
                    { CashServerData.Deliveries.RideStatus.OnTheWay, ApiData.RideStatus.Approved },
                    { CashServerData.Deliveries.RideStatus.Finished, ApiData.RideStatus.ReceiptPrinted },
                    { CashServerData.Deliveries.RideStatus.Canceled, ApiData.RideStatus.Cooking },
                    { CashServerData.Deliveries.RideStatus.Closed, ApiData.RideStatus.Error },
                    { CashServerData.Deliveries.RideStatus.Exported, ApiData.RideStatus.None },
                    { CashServerData.Deliveries.RideStatus.Error, ApiData.RideStatus.Picking },
                    { CashServerData.Deliveries.RideStatus.OnTheWayToTakeAway, ApiData.RideStatus.Assembly },
                    { CashServerData.Deliveries.RideStatus.TransportWaiting, ApiData.RideStatus.AssemblyStart },
                    { CashServerData.Deliveries.RideStatus.TransportLoadConfirmation, ApiData.RideStatus.AssemblyEnd },
                    { CashServerData.Deliveries.RideStatus.TransportDeliveryCompleted, ApiData.RideStatus.AssemblyCancelled },
                    { CashServerData.Deliveries.RideStatus.TransportArrivedToRestaurant, ApiData.RideStatus.WaitCooking },
                    { CashServerData.Deliveries.RideStatus.TransportStarted, ApiData.RideStatus.CookingStarted },
                    { CashServerData.Deliveries.RideStatus.TransportFinished, ApiData.RideStatus.CookingCompleted },
                    { CashServerData.Deliveries.RideStatus.TransportCanceled, ApiData.RideStatus.OnWay },
                    { CashServerData.Deliveries.RideStatus.TransportTerminalNeedCommands, ApiData.RideStatus.Delivered },
                    { CashServerData.Deliveries.RideStatus.TransportCashPayment, ApiData.RideStatus.Closed },
                    { CashServerData.Deliveries.RideStatus.TransportCardPayment, ApiData.RideStatus.CookingCancelled },
                    { CashServerData.Deliveries.RideStatus.TransportTerminalPayment, ApiData.RideStatus.OutsideDeliveryCreated },
                    { CashServerData.Deliveries.RideStatus.TransportCourierCallDeliveryPoint, ApiData.RideStatus.OutsideDeliveryPreparing },
                    { CashServerData.Deliveries.RideStatus.TransportOrdersRetrieved, ApiData.RideStatus.OutsideDeliveryReady },
                    { CashServerData.Deliveries.RideStatus.TransportArrivedDeliveryPoint, ApiData.RideStatus.OutsideDeliveryClosed },
                    { CashServerData.Deliveries.RideStatus.TransportToRestaurant, ApiData.RideStatus.OutsideDeliveryCancelled },
                    { CashServerData.Deliveries.RideStatus.TransportToDeliveryPoint, ApiData.RideStatus.OutsideDeliveryOnWay },
                    { CashServerData.Deliveries.RideStatus.TransportPaymentCompleted, ApiData.RideStatus.OutsideDeliveryDelivered },
                    { CashServerData.Deliveries.RideStatus.TransportPaused, ApiData.RideStatus.Cancelled },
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
