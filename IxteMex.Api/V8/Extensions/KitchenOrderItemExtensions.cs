/*
 * Translates kitchen item processing statuses between the server and API enums in both directions.
 * The two switches mirror each other, so ToApi followed by FromApi gives back the starting value
 * for each of the seven listed statuses. Any other value throws ArgumentOutOfRangeException rather
 * than falling back to a default.
 */
extern alias IxteMexApiV8;
using System;
using ApiStatus = IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus;
using ServerStatus = Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus;

namespace IxteMex.Api.V8.Extensions
{
	internal static class KitchenOrderItemExtensions
	{
		public static ApiStatus ToApi(this ServerStatus status)
		{
			switch(status)
			{
				case ServerStatus.Idle:
					return ApiStatus.AwaitingCooking;
				// Processing1 is the only server status that becomes Cooking, and Processed
				// becomes FinallyCooked, so the names do not line up one to one.
				case ServerStatus.Processing1:
					return ApiStatus.Cooking;
				case ServerStatus.Deleted:
					return ApiStatus.Deleted;
				case ServerStatus.Processed:
					return ApiStatus.FinallyCooked;
				case ServerStatus.Ready:
					return ApiStatus.Ready;
				case ServerStatus.Served:
					return ApiStatus.Served;
				case ServerStatus.Closed:
					return ApiStatus.Closed;
				default:
					// An unlisted value, such as a member added to the server enum but not to this
					// switch, fails here.
					throw new ArgumentOutOfRangeException("status", status, null);
			}
		}

		public static ServerStatus FromApi(this ApiStatus status)
		{
			switch(status)
			{
				case ApiStatus.AwaitingCooking:
					return ServerStatus.Idle;
				case ApiStatus.Cooking:
					return ServerStatus.Processing1;
				case ApiStatus.Deleted:
					return ServerStatus.Deleted;
				case ApiStatus.FinallyCooked:
					return ServerStatus.Processed;
				case ApiStatus.Ready:
					return ServerStatus.Ready;
				case ApiStatus.Served:
					return ServerStatus.Served;
				case ApiStatus.Closed:
					return ServerStatus.Closed;
				default:
					throw new ArgumentOutOfRangeException("status", status, null);
			}
		}
	}
}
