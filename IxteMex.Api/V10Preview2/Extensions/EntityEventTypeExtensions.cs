/*
 * Maps the three server entity event kinds to their V10 API counterparts through a static
 * dictionary lookup.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using EntityEventTypeDto = IxteMexApiV10::IxteMex.Api.Data.Common.EntityEventType;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class EntityEventTypeExtensions
	{
		/// <summary>
		/// Removed becomes Deleted on the API side, while Created and Updated keep their names.
		/// </summary>
		private static readonly IDictionary<EntityEventType, EntityEventTypeDto> FrontEntityEventTypeToApiEntityEventType = new Dictionary<EntityEventType, EntityEventTypeDto>()
		{
			{ EntityEventType.Created, EntityEventTypeDto.Created},
			{ EntityEventType.Removed, EntityEventTypeDto.Deleted},
			{ EntityEventType.Updated, EntityEventTypeDto.Updated}
		};

		/// <exception cref="KeyNotFoundException">Value is not defined in <see cref="EntityEventType"/> enum.</exception>
		public static EntityEventTypeDto ToApi(this EntityEventType entityEventType)
		{
			// Any value outside the three keys throws KeyNotFoundException.
			return FrontEntityEventTypeToApiEntityEventType[entityEventType];
		}
	}
}
