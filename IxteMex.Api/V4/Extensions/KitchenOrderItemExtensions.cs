extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen;

namespace IxteMex.Api.V4.Extensions
{
	/// <summary>
	/// The server's processing status as V4's, as V5's converter does it (V4's Projector calls it).
	/// </summary>
	internal static class KitchenOrderItemExtensions
	{
		public static KitchenOrderItemProcessingStatus ToApiProcessingStatus(this ProductProcessingStatus status)
		{
			switch (status)
			{
				case ProductProcessingStatus.PAID:
					return KitchenOrderItemProcessingStatus.Paid;
				case ProductProcessingStatus.Waiting:
					return KitchenOrderItemProcessingStatus.WaitingCook;
				case ProductProcessingStatus.Cooking:
					return KitchenOrderItemProcessingStatus.Cooking;
				case ProductProcessingStatus.Cooked:
					return KitchenOrderItemProcessingStatus.Cooked;
				case ProductProcessingStatus.Sent:
					return KitchenOrderItemProcessingStatus.Sent;
				case ProductProcessingStatus.Delivered:
					return KitchenOrderItemProcessingStatus.Delivered;
				case ProductProcessingStatus.DELAYED:
					return KitchenOrderItemProcessingStatus.Delayed;
				default:
					throw new ArgumentOutOfRangeException(nameof(status));
			}
		}
	}
}
