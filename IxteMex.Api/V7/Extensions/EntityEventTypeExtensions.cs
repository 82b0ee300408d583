/*
 * Translates the cash server's entity event kinds (created, updated, removed) into the API's
 * INSERT, UPDATE and DELETE values through one fixed lookup table.
 */
extern alias IxteMexApiV7;
using System.Collections.Generic;

using ApiEntityEventType = IxteMexApiV7::IxteMex.Api.Data.Common.EntityEventType;
using CashServerEntityEventType = Brarovo.CashServer.Services.EntityEventType;

namespace IxteMex.Api.V7.Extensions
{
	internal static class EntityEventTypeExtensions
	{
		private static readonly Dictionary<CashServerEntityEventType, ApiEntityEventType> FrontEntityEventTypeToApiEntityEventType = new Dictionary<CashServerEntityEventType, ApiEntityEventType>
		{
			{ CashServerEntityEventType.Created, ApiEntityEventType.INSERT },
			{ CashServerEntityEventType.Updated, ApiEntityEventType.UPDATE },
			{ CashServerEntityEventType.Removed, ApiEntityEventType.DELETE },
		};

		public static ApiEntityEventType ToApi(this CashServerEntityEventType entityEventType)
		{
			// The indexer throws KeyNotFoundException for any server value outside the three
			// mapped ones, rather than returning a default.
			return FrontEntityEventTypeToApiEntityEventType[entityEventType];
		}
	}
}
