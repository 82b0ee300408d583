/*
 * Maps kitchen order item statuses one to one between the server enum and the API enum, in both
 * directions. Each member maps to the member of the same name, so a round trip returns the
 * original value. Any value not listed throws ArgumentOutOfRangeException.
 */
extern alias IxteMexApiV9;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V9.Extensions
{
	internal static class KitchenOrderItemExtensions
	{
		/// <summary>
		/// A member added to ProductProcessingStatus needs a case here and in FromApi, or
		/// converting it will throw.
		/// </summary>
		public static KitchenOrderItemProcessingStatus ToApi(this ProductProcessingStatus status)
		{
			switch (status)
			{
				case ProductProcessingStatus.New:
					return KitchenOrderItemProcessingStatus.New;

				case ProductProcessingStatus.ConfirmedOrInProcess:
					return KitchenOrderItemProcessingStatus.ConfirmedOrInProcess;

				case ProductProcessingStatus.ReadyToCook:
					return KitchenOrderItemProcessingStatus.ReadyToCook;

				case ProductProcessingStatus.Cooking:
					return KitchenOrderItemProcessingStatus.Cooking;

				case ProductProcessingStatus.CookingCompleted:
					return KitchenOrderItemProcessingStatus.CookingCompleted;

				case ProductProcessingStatus.Served:
					return KitchenOrderItemProcessingStatus.Served;

				case ProductProcessingStatus.Invalid:
					return KitchenOrderItemProcessingStatus.Invalid;

				// Also reached by numeric casts to values that have no named member.
				default:
					throw new System.ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}

		/// <summary>
		/// Exact inverse of ToApi; both switches must stay in step so that a status survives a
		/// round trip.
		/// </summary>
		public static ProductProcessingStatus FromApi(this KitchenOrderItemProcessingStatus status)
		{
			switch (status)
			{
				case KitchenOrderItemProcessingStatus.New:
					return ProductProcessingStatus.New;

				case KitchenOrderItemProcessingStatus.ConfirmedOrInProcess:
					return ProductProcessingStatus.ConfirmedOrInProcess;

				case KitchenOrderItemProcessingStatus.ReadyToCook:
					return ProductProcessingStatus.ReadyToCook;

				case KitchenOrderItemProcessingStatus.Cooking:
					return ProductProcessingStatus.Cooking;

				case KitchenOrderItemProcessingStatus.CookingCompleted:
					return ProductProcessingStatus.CookingCompleted;

				case KitchenOrderItemProcessingStatus.Served:
					return ProductProcessingStatus.Served;

				case KitchenOrderItemProcessingStatus.Invalid:
					return ProductProcessingStatus.Invalid;

				// Throws for any API value that has no server counterpart, including values cast
				// from raw numbers.
				default:
					throw new System.ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}
	}
}
