/*
 * Helpers for kitchen cooking scenarios. One decides whether a cooking status is active under a
 * bit-flag filter and the scenario's own settings. The other maps cash-server cooking statuses to
 * API processing statuses through a fixed switch.
 */
extern alias IxteMexApiV7;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using System;

namespace IxteMex.Api.V7.Extensions
{
	internal static class CookingScenarioExtensions
	{
		public static bool IsStatusActive(this IProductCookingScenario scenario, KitchenProductStatusFilter filter, (KitchenProductStatusFilter StatusFilter, KitchenProductCookingStatus Status) current)
		{
			// The bitwise AND is nonzero when the filter shares at least one flag with the
			// status's flag. Because && short-circuits, the scenario's settings are looked up only
			// when the flags match.
			return (filter & current.StatusFilter) > 0 && scenario.GetStatusSettings(current.Status).IsActive;
		}

		public static KitchenOrderItemProcessingStatus ToApi(this KitchenProductCookingStatus status)
		{
			// Each of the seven listed statuses maps to one fixed API value, exactly as written in
			// the cases.
			switch (status)
			{
			case KitchenProductCookingStatus.FINISHED:
				return KitchenOrderItemProcessingStatus.NEW;
			case KitchenProductCookingStatus.FINISH_COMPLETED:
				return KitchenOrderItemProcessingStatus.STARTED;
			case KitchenProductCookingStatus.NEW:
				return KitchenOrderItemProcessingStatus.READY;
			case KitchenProductCookingStatus.Completed:
				return KitchenOrderItemProcessingStatus.SERVED;
			case KitchenProductCookingStatus.UNKNOWN:
				return KitchenOrderItemProcessingStatus.WAITING;
			case KitchenProductCookingStatus.PRINTED:
				return KitchenOrderItemProcessingStatus.CANCELLED;
			case KitchenProductCookingStatus.BLOCKED:
				return KitchenOrderItemProcessingStatus.UNKNOWN;
			default:
				// A status outside the seven listed cases throws ArgumentOutOfRangeException
				// carrying the offending value.
				throw new ArgumentOutOfRangeException("status", status, null);
			}
		}
	}
}
