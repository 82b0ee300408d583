/*
 * Converts the server's order service type into the API's OrderServiceType using a fixed lookup
 * table.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Collections.Generic;

using IxteMex.Api.V6.Data.Organization;

namespace IxteMex.Api.V6.Extensions
{
    internal static class OrderTypeExtensions
    {
        public static OrderServiceType ToApiOrderServiceType(this Brarovo.CashServer.Services.Data.OrderServiceTypes orderServiceType)
        {
            // A server value missing from the table makes the dictionary indexer throw
            // KeyNotFoundException instead of returning a default.
            return ServerOrderServiceTypeToApiOrderServiceType[orderServiceType];
        }

        /// <summary>
        /// Delivery, table and bar orders map to API values of the same name.
        /// </summary>
        private static readonly Dictionary<Brarovo.CashServer.Services.Data.OrderServiceTypes, OrderServiceType> ServerOrderServiceTypeToApiOrderServiceType = new Dictionary<Brarovo.CashServer.Services.Data.OrderServiceTypes, OrderServiceType>
        {
            {Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryOrder, OrderServiceType.DeliveryOrder},
            {Brarovo.CashServer.Services.Data.OrderServiceTypes.TableOrder, OrderServiceType.TableOrder},
            {Brarovo.CashServer.Services.Data.OrderServiceTypes.BarOrder, OrderServiceType.BarOrder},
        };
    }
}
