/*
 * Translates kitchen order processing statuses between the cash server and the API, and fetches an
 * order's current status through the shared service factory. Both directions read
 * PackedStatusOnCookingEnabled from the cafe setup on every call, so the mapping follows the
 * configuration as it is at the moment of conversion. Several server statuses collapse into one
 * API status, so a round trip does not always return the starting value.
 */
extern alias IxteMexApiV9;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V9.Extensions
{
	internal static class KitchenExtensions
	{
		/// <summary>
		/// Resolved from ServiceFactory.Instance on each access rather than cached.
		/// </summary>
		[NotNull]
		private static IServiceFactory Services => ServiceFactory.Instance;

		[NotNull]
		public static KitchenOrderProcessingStatus GetKitchenOrderProcessingStatus([NotNull] this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order)
		{
			// Asks the kitchen service for the status by order Id, then maps it with ToApi below.
			return Services.Kitchen.GetKitchenOrderProcessingStatus(order.Id).ToApi();
		}

		[NotNull]
		public static KitchenOrderProcessingStatus ToApi(this OrderProcessingStatus status)
		{
			switch (status)
			{
				case OrderProcessingStatus.Invalid:
					return KitchenOrderProcessingStatus.Invalid;

				// Created, Sent and ConfirmedOrInProcess all become Sent; FromApi turns Sent back
				// into Created.
				case OrderProcessingStatus.Created:
				case OrderProcessingStatus.Sent:
				case OrderProcessingStatus.ConfirmedOrInProcess:
					return KitchenOrderProcessingStatus.Sent;

				case OrderProcessingStatus.Cooking:
					// With the setting off, Cooking is reported as Sent and Packed as Cooking, so
					// every API status from Cooking upward sits one step lower.
					return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled ? KitchenOrderProcessingStatus.Cooking : KitchenOrderProcessingStatus.Sent;

				case OrderProcessingStatus.Packed:
					return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled ? KitchenOrderProcessingStatus.Packed : KitchenOrderProcessingStatus.Cooking;

				case OrderProcessingStatus.Done:
					return KitchenOrderProcessingStatus.Done;

				default:
					throw new System.ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}

		[CanBeNull]
		public static OrderProcessingStatus? FromApi([CanBeNull] this KitchenOrderProcessingStatus? status)
		{
			// A null input gives null, leaving the caller free to treat a missing status as no
			// filter.
			if (status == null)
				return null;

			switch (status.Value)
			{
				case KitchenOrderProcessingStatus.Invalid:
					return OrderProcessingStatus.Invalid;

				case KitchenOrderProcessingStatus.Sent:
					return OrderProcessingStatus.Created;

				case KitchenOrderProcessingStatus.Cooking:
					// Reverses the shift in ToApi: with the setting off, API Cooking means server
					// Packed, just as server Packed was sent out as Cooking.
					return Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled ? OrderProcessingStatus.Cooking : OrderProcessingStatus.Packed;

				case KitchenOrderProcessingStatus.Packed:
					return OrderProcessingStatus.Packed;

				case KitchenOrderProcessingStatus.Done:
					return OrderProcessingStatus.Done;

				default:
					throw new System.ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}
	}
}
