/*
 * Translates delivery ride statuses between the cash server enum and the API enum in both
 * directions. A static constructor fills one forward table by hand and derives the reverse table
 * from it, so both always hold the same pairs and the forward table is the single place to edit.
 * Each conversion is a plain dictionary lookup with no fallback value.
 */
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
        /// Forward lookup from server status to API status; it is filled once in the static
        /// constructor and only read afterwards.
        /// </summary>
        private static readonly Dictionary<CashServerData.Deliveries.RideStatus, ApiData.RideStatus> CashServerRideStatusToApiRideStatus;
        /// <summary>
        /// Reverse lookup built by inverting the forward table, so it never needs separate upkeep.
        /// </summary>
        private static readonly Dictionary<ApiData.RideStatus, CashServerData.Deliveries.RideStatus> ApiRideStatusToCashServerRideStatus;

        /// <summary>
        /// Runs once before either conversion is first used. The reverse table is built after the
        /// forward table is complete, because the ToDictionary call reads it.
        /// </summary>
        static RideStatusExtensions()
        {
            // Prepare mapper: each server status maps to the API status of its name (as V10's table)
            CashServerRideStatusToApiRideStatus = new Dictionary<CashServerData.Deliveries.RideStatus, ApiData.RideStatus>
                {
                    { CashServerData.Deliveries.RideStatus.Ready, ApiData.RideStatus.Ready },
                    { CashServerData.Deliveries.RideStatus.Preparing, ApiData.RideStatus.Preparing },
                    { CashServerData.Deliveries.RideStatus.NotSpecified, ApiData.RideStatus.NotSpecified },
                    { CashServerData.Deliveries.RideStatus.Successful, ApiData.RideStatus.Successful },
                    { CashServerData.Deliveries.RideStatus.DeliveryApprovement, ApiData.RideStatus.DeliveryApprovement },
                    { CashServerData.Deliveries.RideStatus.Approved, ApiData.RideStatus.Approved },
                    { CashServerData.Deliveries.RideStatus.ReceiptPrinted, ApiData.RideStatus.ReceiptPrinted },
                    { CashServerData.Deliveries.RideStatus.Cooking, ApiData.RideStatus.Cooking },
                    { CashServerData.Deliveries.RideStatus.Error, ApiData.RideStatus.Error },
                    { CashServerData.Deliveries.RideStatus.None, ApiData.RideStatus.None },
                    { CashServerData.Deliveries.RideStatus.Picking, ApiData.RideStatus.Picking },
                    { CashServerData.Deliveries.RideStatus.Assembly, ApiData.RideStatus.Assembly },
                    { CashServerData.Deliveries.RideStatus.AssemblyStart, ApiData.RideStatus.AssemblyStart },
                    { CashServerData.Deliveries.RideStatus.AssemblyEnd, ApiData.RideStatus.AssemblyEnd },
                    { CashServerData.Deliveries.RideStatus.AssemblyCancelled, ApiData.RideStatus.AssemblyCancelled },
                    { CashServerData.Deliveries.RideStatus.WaitCooking, ApiData.RideStatus.WaitCooking },
                    { CashServerData.Deliveries.RideStatus.CookingStarted, ApiData.RideStatus.CookingStarted },
                    { CashServerData.Deliveries.RideStatus.CookingCompleted, ApiData.RideStatus.CookingCompleted },
                    { CashServerData.Deliveries.RideStatus.OnWay, ApiData.RideStatus.OnWay },
                    { CashServerData.Deliveries.RideStatus.Delivered, ApiData.RideStatus.Delivered },
                    { CashServerData.Deliveries.RideStatus.Closed, ApiData.RideStatus.Closed },
                    { CashServerData.Deliveries.RideStatus.CookingCancelled, ApiData.RideStatus.CookingCancelled },
                    { CashServerData.Deliveries.RideStatus.OutsideDeliveryCreated, ApiData.RideStatus.OutsideDeliveryCreated },
                    { CashServerData.Deliveries.RideStatus.OutsideDeliveryPreparing, ApiData.RideStatus.OutsideDeliveryPreparing },
                    { CashServerData.Deliveries.RideStatus.OutsideDeliveryReady, ApiData.RideStatus.OutsideDeliveryReady },
                    { CashServerData.Deliveries.RideStatus.OutsideDeliveryClosed, ApiData.RideStatus.OutsideDeliveryClosed },
                    { CashServerData.Deliveries.RideStatus.OutsideDeliveryCancelled, ApiData.RideStatus.OutsideDeliveryCancelled },
                    { CashServerData.Deliveries.RideStatus.OutsideDeliveryOnWay, ApiData.RideStatus.OutsideDeliveryOnWay },
                    { CashServerData.Deliveries.RideStatus.OutsideDeliveryDelivered, ApiData.RideStatus.OutsideDeliveryDelivered },
                    { CashServerData.Deliveries.RideStatus.Cancelled, ApiData.RideStatus.Cancelled },
                };
            // Swaps each pair so the API value becomes the key; for example, the pair (server
            // OnWay, API OnWay) becomes (API OnWay, server OnWay). ToDictionary throws if two
            // server statuses map to the same API value, and that failure would surface as a
            // TypeInitializationException on the first use of this class.
            ApiRideStatusToCashServerRideStatus = CashServerRideStatusToApiRideStatus.ToDictionary(kv => kv.Value, kv => kv.Key);
        }

        /// <summary>
        /// Converts <see cref="CashServerData.Deliveries.RideStatus"/> to corresponding <see cref="ApiData.RideStatus"/> value. 
        /// </summary>
        /// <param name="status"><see cref="CashServerData.Deliveries.RideStatus"/> instance.</param>
        /// <returns>Corresponding API RideStatus value.</returns>
        public static ApiData.RideStatus ToApiRideStatus(this CashServerData.Deliveries.RideStatus status)
        {
            // A status with no entry in the table throws KeyNotFoundException instead of mapping
            // to a default such as NotSpecified. A new enum member therefore needs a matching pair
            // in the static constructor.
            return CashServerRideStatusToApiRideStatus[status];
        }

        /// <summary>
        /// Converts <see cref="ApiData.RideStatus"/> to corresponding <see cref="CashServerData.Deliveries.RideStatus"/> value. 
        /// </summary>
        /// <param name="status"><see cref="ApiData.RideStatus"/> instance.</param>
        /// <returns>Corresponding cash server RideStatus value.</returns>
        public static CashServerData.Deliveries.RideStatus ToCashServerRideStatus(this ApiData.RideStatus status)
        {
            // The same rule holds in reverse: an API value absent from the table throws
            // KeyNotFoundException. With the present table, both directions cover the same thirty
            // pairs, so any listed value round-trips to itself.
            return ApiRideStatusToCashServerRideStatus[status];
        }
    }
}
