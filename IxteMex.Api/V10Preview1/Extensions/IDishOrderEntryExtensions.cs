/*
 * Converts a dish entry's grouped identifier codes into nested read-only lists of API codes.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    public static class IDishOrderEntryExtensions
    {
        public static IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> CodesConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry orderEntry)
        {
            // A null Codes gives null, while a null inner group becomes an empty list, keeping one
            // slot per group.
            return orderEntry.Codes?.Select(i => i?.Select(j => j.ConvertToApi()).ToList().AsReadOnly() ?? new List<OrderItemIdentifierCode>().AsReadOnly()).ToList().AsReadOnly();
        }
    }
}
