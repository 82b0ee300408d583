/*
 * Holds two helpers for kitchen cooking scenarios. One tests whether a cooking status is both
 * selected by a status filter and active in the product's scenario. The other maps a kitchen
 * cooking status to the API processing status of the same name.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Обертка для KitchenProductCookingScenarioExtensions.
	/// </summary>
	internal static class CookingScenarioExtensions
	{
		public static bool IsStatusActive(this IProductCookingScenario scenario, KitchenProductStatusFilter filter,
			(KitchenProductStatusFilter filter, KitchenProductCookingStatus status) current)
		{
			// The filter is treated as a set of flags: the status counts only if the two filters
			// share a flag and the scenario's settings for that status are active. The scenario is
			// not queried when no flags overlap.
			return (filter & current.filter) > 0 && scenario.GetStatusSettings(current.status).IsActive;
		}

		public static KitchenOrderItemProcessingStatus ToApi(this KitchenProductCookingStatus status)
		{
			switch (status)
			{
				case KitchenProductCookingStatus.FREE:
					return KitchenOrderItemProcessingStatus.FREE;
				case KitchenProductCookingStatus.PRINTED:
					return KitchenOrderItemProcessingStatus.PRINTED;
				case KitchenProductCookingStatus.COOKING:
					return KitchenOrderItemProcessingStatus.COOKING;
				case KitchenProductCookingStatus.PACKED:
					return KitchenOrderItemProcessingStatus.PACKED;
				case KitchenProductCookingStatus.BATCHED:
					return KitchenOrderItemProcessingStatus.BATCHED;
				case KitchenProductCookingStatus.BATCH:
					return KitchenOrderItemProcessingStatus.BATCH;
				case KitchenProductCookingStatus.COOKED:
					return KitchenOrderItemProcessingStatus.COOKED;
				default:
					// Any status outside the seven listed throws ArgumentOutOfRangeException.
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}
	}
}
