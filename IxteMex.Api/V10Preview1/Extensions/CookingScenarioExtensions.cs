/*
 * Helpers for kitchen cooking statuses. One tests whether a status is both selected by a flag
 * filter and active in a product's cooking scenario. The other maps cash-server cooking statuses
 * to the API processing status.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal static class CookingScenarioExtensions
	{
		public static bool IsStatusActive(this IProductCookingScenario scenario, KitchenProductStatusFilter filter, (KitchenProductStatusFilter, KitchenProductCookingStatus) current)
		{
			// current pairs a filter flag with its cooking status. If the flag shares no bits with
			// the filter, the AND is zero and the scenario settings are never queried. Otherwise
			// the settings' IsActive decides the result.
			return (filter & current.Item1) > 0 && scenario.GetStatusSettings(current.Item2).IsActive;
		}
		
		public static KitchenOrderItemProcessingStatus ToApi(this KitchenProductCookingStatus status)
		{
			switch (status)
			{
				case KitchenProductCookingStatus.NoDelivered: return KitchenOrderItemProcessingStatus.None;
				case KitchenProductCookingStatus.Queued: return KitchenOrderItemProcessingStatus.New;
				case KitchenProductCookingStatus.InProcessing: return KitchenOrderItemProcessingStatus.Cooking;
				case KitchenProductCookingStatus.Paused: return KitchenOrderItemProcessingStatus.Interrupted;
				case KitchenProductCookingStatus.Ready: return KitchenOrderItemProcessingStatus.Done;
				// Ready and ReadyAndCalled both map to Done, so the API cannot tell them apart.
				case KitchenProductCookingStatus.ReadyAndCalled: return KitchenOrderItemProcessingStatus.Done;
				case KitchenProductCookingStatus.Served: return KitchenOrderItemProcessingStatus.Served;
				// Any status not listed above throws.
				default: throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}
	}
}
