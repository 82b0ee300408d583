extern alias IxteMexApiV7;
using System;

using ApiProcessingStatus = IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus;
using CashServerProcessingStatus = Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus;

namespace IxteMex.Api.V7.Extensions
{
	internal static class KitchenOrderItemExtensions
	{
		public static ApiProcessingStatus ToApi(this CashServerProcessingStatus status)
		{
			// Each status maps to the API value of the same name; an unknown value throws instead
			// of falling back to a default.
			switch (status)
			{
				case CashServerProcessingStatus.UNCONFIRMED:
					return ApiProcessingStatus.UNCONFIRMED;

				case CashServerProcessingStatus.COOKING_NOT_STARTED:
					return ApiProcessingStatus.COOKING_NOT_STARTED;

				case CashServerProcessingStatus.COOKING_IN_PROGRESS:
					return ApiProcessingStatus.COOKING_IN_PROGRESS;

				case CashServerProcessingStatus.PAUSED:
					return ApiProcessingStatus.PAUSED;

				// ReSharper disable once DeprecatedAttribute
				case CashServerProcessingStatus.COOKING_COMPLETED:
					return ApiProcessingStatus.COOKING_COMPLETED;

				case CashServerProcessingStatus.PASSED:
					return ApiProcessingStatus.PASSED;

				case CashServerProcessingStatus.PRODUCT_SERVED:
					return ApiProcessingStatus.PRODUCT_SERVED;

				default:
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}

		public static CashServerProcessingStatus FromApi(this ApiProcessingStatus status)
		{
			// Exact inverse of ToApi, so a status sent out and read back comes back unchanged.
			switch (status)
			{
				case ApiProcessingStatus.UNCONFIRMED:
					return CashServerProcessingStatus.UNCONFIRMED;

				case ApiProcessingStatus.COOKING_NOT_STARTED:
					return CashServerProcessingStatus.COOKING_NOT_STARTED;

				case ApiProcessingStatus.COOKING_IN_PROGRESS:
					return CashServerProcessingStatus.COOKING_IN_PROGRESS;

				case ApiProcessingStatus.PAUSED:
					return CashServerProcessingStatus.PAUSED;

				// ReSharper disable once DeprecatedAttribute
				case ApiProcessingStatus.COOKING_COMPLETED:
					return CashServerProcessingStatus.COOKING_COMPLETED;

				case ApiProcessingStatus.PASSED:
					return CashServerProcessingStatus.PASSED;

				case ApiProcessingStatus.PRODUCT_SERVED:
					return CashServerProcessingStatus.PRODUCT_SERVED;

				default:
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}
	}
}
