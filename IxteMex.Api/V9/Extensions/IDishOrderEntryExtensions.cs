/*
 * Converts a dish entry's groups of identifier codes into nested read-only lists of API codes,
 * keeping the group structure.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Api.V9.Extensions
{
	public static class IDishOrderEntryExtensions
	{
		public static IReadOnlyList<IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemIdentifierCode>> CodesConvertToApi(this IDishOrderEntry orderEntry)
		{
			// A null Codes gives null, but a null inner group becomes an empty list, so callers
			// still see one slot per group.
			return orderEntry.Codes?.Select(i => i?.Select(j => j.ConvertToApi()).ToList().AsReadOnly() ?? new List<IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemIdentifierCode>().AsReadOnly()).ToList().AsReadOnly();
		}
	}
}
