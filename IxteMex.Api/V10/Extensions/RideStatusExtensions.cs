/*
 * Translates ride statuses between the cash server and the API in both directions, using two
 * lookup tables built once when the class is first used. The forward table pairs each cash server
 * status with the API status of the same name. The reverse table is derived from it by swapping
 * keys and values, so adding a pair to the forward table covers both directions.
 */
using System.Collections.Generic;
using System.Linq;
using CashServerRideStatus = Brarovo.CashServer.Services.Data.Deliveries.RideStatus;
using ApiRideStatus = IxteMex.Api.Data.Brd.RideStatus;

namespace IxteMex.Api.V10.Extensions
{
    internal static class RideStatusExtensions
    {
        /// <summary>
        /// A status with no entry here makes either conversion throw KeyNotFoundException rather
        /// than yield a default, so any new status member must be added here to be convertible.
        /// </summary>
        private static readonly Dictionary<CashServerRideStatus, ApiRideStatus> CashServerRideStatusToApiRideStatus =
            new Dictionary<CashServerRideStatus, ApiRideStatus>
            {
                {CashServerRideStatus.Ready, ApiRideStatus.Ready},
                {CashServerRideStatus.Preparing, ApiRideStatus.Preparing},
                {CashServerRideStatus.NotSpecified, ApiRideStatus.NotSpecified},
                {CashServerRideStatus.Successful, ApiRideStatus.Successful},
                {CashServerRideStatus.DeliveryApprovement, ApiRideStatus.DeliveryApprovement},
                {CashServerRideStatus.Approved, ApiRideStatus.Approved},
                {CashServerRideStatus.ReceiptPrinted, ApiRideStatus.ReceiptPrinted},
                {CashServerRideStatus.Cooking, ApiRideStatus.Cooking},
                {CashServerRideStatus.Error, ApiRideStatus.Error},
                {CashServerRideStatus.None, ApiRideStatus.None},
                {CashServerRideStatus.Picking, ApiRideStatus.Picking},
                {CashServerRideStatus.Assembly, ApiRideStatus.Assembly},
                {CashServerRideStatus.AssemblyStart, ApiRideStatus.AssemblyStart},
                {CashServerRideStatus.AssemblyEnd, ApiRideStatus.AssemblyEnd},
                {CashServerRideStatus.AssemblyCancelled, ApiRideStatus.AssemblyCancelled},
                {CashServerRideStatus.WaitCooking, ApiRideStatus.WaitCooking},
                {CashServerRideStatus.CookingStarted, ApiRideStatus.CookingStarted},
                {CashServerRideStatus.CookingCompleted, ApiRideStatus.CookingCompleted},
                {CashServerRideStatus.OnWay, ApiRideStatus.OnWay},
                {CashServerRideStatus.Delivered, ApiRideStatus.Delivered},
                {CashServerRideStatus.Closed, ApiRideStatus.Closed},
                {CashServerRideStatus.CookingCancelled, ApiRideStatus.CookingCancelled},
                {CashServerRideStatus.OutsideDeliveryCreated, ApiRideStatus.OutsideDeliveryCreated},
                {CashServerRideStatus.OutsideDeliveryPreparing, ApiRideStatus.OutsideDeliveryPreparing},
                {CashServerRideStatus.OutsideDeliveryReady, ApiRideStatus.OutsideDeliveryReady},
                {CashServerRideStatus.OutsideDeliveryClosed, ApiRideStatus.OutsideDeliveryClosed},
                {CashServerRideStatus.OutsideDeliveryCancelled, ApiRideStatus.OutsideDeliveryCancelled},
                {CashServerRideStatus.OutsideDeliveryOnWay, ApiRideStatus.OutsideDeliveryOnWay},
                {CashServerRideStatus.OutsideDeliveryDelivered, ApiRideStatus.OutsideDeliveryDelivered},
                {CashServerRideStatus.Cancelled, ApiRideStatus.Cancelled}
            };

        /// <summary>
        /// Static fields initialize in textual order, so this must stay below the forward table,
        /// which would otherwise still be null here. ToDictionary throws if two entries share an
        /// API value, so every API status in the forward table must be distinct.
        /// </summary>
        private static readonly Dictionary<ApiRideStatus, CashServerRideStatus> ApiRideStatusToCashServerRideStatus =
            CashServerRideStatusToApiRideStatus.ToDictionary(kv => kv.Value, kv => kv.Key);

        public static ApiRideStatus ToApiRideStatus(this CashServerRideStatus status) => CashServerRideStatusToApiRideStatus[status];

        /// <summary>
        /// Round trip example: CashServerRideStatus.OnWay becomes ApiRideStatus.OnWay, and
        /// converting that back returns CashServerRideStatus.OnWay.
        /// </summary>
        public static CashServerRideStatus ToCashServerRideStatus(this ApiRideStatus status) => ApiRideStatusToCashServerRideStatus[status];
    }
}
