/*
 * Converts kitchen item processing statuses between the server enum and the API enum in both
 * directions. The two switches mirror each other over the same seven pairs, so a value converted
 * one way and back comes out unchanged. A new status must be added to both switches, or the
 * direction that lacks it will throw ArgumentOutOfRangeException.
 */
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
			// Each status maps to the API value of the same meaning; an unknown value throws instead
			// of falling back to a default.
			switch (status)
			{
				case CashServerProcessingStatus.Unconfirmed:
					return ApiProcessingStatus.UNCONFIRMED;

				case CashServerProcessingStatus.Idle:
					// Idle is reported to the API as cooking not yet started.
					return ApiProcessingStatus.COOKING_NOT_STARTED;

				case CashServerProcessingStatus.Processing1:
					return ApiProcessingStatus.COOKING_IN_PROGRESS;

				case CashServerProcessingStatus.Paused:
					return ApiProcessingStatus.PAUSED;

				// ReSharper disable once DeprecatedAttribute
				case CashServerProcessingStatus.Processed:
					// Processed carries a deprecation attribute, and the suppression above keeps
					// this mapping without a warning.
					return ApiProcessingStatus.COOKING_COMPLETED;

				case CashServerProcessingStatus.Passed:
					return ApiProcessingStatus.PASSED;

				case CashServerProcessingStatus.Served:
					return ApiProcessingStatus.PRODUCT_SERVED;

				default:
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}

		/// <summary>
		/// Inverse of ToApi over the same seven pairs; for example, COOKING_IN_PROGRESS returns
		/// Processing1.
		/// </summary>
		public static CashServerProcessingStatus FromApi(this ApiProcessingStatus status)
		{
			switch (status)
			{
				case ApiProcessingStatus.UNCONFIRMED:
					return CashServerProcessingStatus.Unconfirmed;

				case ApiProcessingStatus.COOKING_NOT_STARTED:
					return CashServerProcessingStatus.Idle;

				case ApiProcessingStatus.COOKING_IN_PROGRESS:
					return CashServerProcessingStatus.Processing1;

				case ApiProcessingStatus.PAUSED:
					return CashServerProcessingStatus.Paused;

				// ReSharper disable once DeprecatedAttribute
				case ApiProcessingStatus.COOKING_COMPLETED:
					return CashServerProcessingStatus.Processed;

				case ApiProcessingStatus.PASSED:
					return CashServerProcessingStatus.Passed;

				case ApiProcessingStatus.PRODUCT_SERVED:
					return CashServerProcessingStatus.Served;

				default:
					// An API value outside the seven known ones throws here rather than falling
					// back to a default.
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}
	}
}
