/*
 * Maps a server kitchen product processing status onto the API kitchen order item status with a
 * switch over seven known values.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Api.V5.Data.Kitchen;
using IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen;

namespace IxteMex.Api.V5.Extensions
{
	internal static class KitchenOrderItemExtensions
	{
		public static KitchenOrderItemProcessingStatus ToApiProcessingStatus(this ProductProcessingStatus status)
		{
			switch ( status )
			{
				case ProductProcessingStatus.PAID:
					return KitchenOrderItemProcessingStatus.Paid;
				// Waiting becomes WaitingCook. The other cases keep their names apart from casing.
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
				// Any other value, including an undefined integer cast to the enum, throws
				// ArgumentOutOfRangeException rather than falling back to some status.
				default:
					throw new ArgumentOutOfRangeException(nameof(status));
			}
		}
	}
}
