/*
 * Converts delivery statuses both ways between the cash server and the V8 API. The forward table
 * is written out by hand and the reverse table is derived from it, so the two always agree.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using System.Linq;
using ApiDeliveryStatus = IxteMexApiV8::IxteMex.Api.Data.Brd.DeliveryStatus;
using ServerDeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V8.Extensions
{
    internal static class DeliveryStatusExtensions
    {
        private static readonly IDictionary<ServerDeliveryStatus, ApiDeliveryStatus> CashServerDeliveryStatusToApiDeliveryStatus =
            new Dictionary<ServerDeliveryStatus, ApiDeliveryStatus>
            {
                { ServerDeliveryStatus.New, ApiDeliveryStatus.New },
                { ServerDeliveryStatus.CookingStarted, ApiDeliveryStatus.CookingStarted },
                { ServerDeliveryStatus.CookingCompleted, ApiDeliveryStatus.CookingCompleted },
                { ServerDeliveryStatus.Waiting, ApiDeliveryStatus.Waiting },
                { ServerDeliveryStatus.OnWay, ApiDeliveryStatus.OnWay },
                { ServerDeliveryStatus.Delivered, ApiDeliveryStatus.Delivered },
                { ServerDeliveryStatus.Cancelled, ApiDeliveryStatus.Cancelled }
            };

        /// <summary>
        /// Static fields initialize in textual order, so this must stay below the forward table,
        /// which would otherwise still be null here. ToDictionary would throw if two server
        /// statuses mapped to the same API status.
        /// </summary>
        private static readonly IDictionary<ApiDeliveryStatus, ServerDeliveryStatus> ApiDeliveryStatusToCashServerDeliveryStatus =
            CashServerDeliveryStatusToApiDeliveryStatus.ToDictionary(kv => kv.Value, kv => kv.Key);

        public static ApiDeliveryStatus ToApiDeliveryStatus(this ServerDeliveryStatus status)
        {
            // A status missing from the table, in either direction, throws KeyNotFoundException.
            return CashServerDeliveryStatusToApiDeliveryStatus[status];
        }

        public static ServerDeliveryStatus ToCashServerDeliveryStatus(this ApiDeliveryStatus status)
        {
            return ApiDeliveryStatusToCashServerDeliveryStatus[status];
        }
    }
}
