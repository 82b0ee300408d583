extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using CashServerPaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using ApiPaymentStatus = IxteMexApiV4::IxteMex.Api.V4.Data.Payments.PaymentStatus;

namespace IxteMex.Api.V4.Extensions
{
	/// <summary>
	/// The server's payment item status as V4's, as V5's converter does it (V4's Projector calls it).
	/// </summary>
	internal static class PaymentItemStatusExtensions
	{
		public static ApiPaymentStatus ToApiPaymentStatus(this CashServerPaymentItemStatus status)
		{
			switch (status)
			{
				case CashServerPaymentItemStatus.ACTIVE:
				case CashServerPaymentItemStatus.ACTIVE_COMPONENT:
				case CashServerPaymentItemStatus.Processing:
				case CashServerPaymentItemStatus.EXECUTED_COMPONENT:
					return ApiPaymentStatus.Active;
				case CashServerPaymentItemStatus.Removed:
				case CashServerPaymentItemStatus.REMOVED_COMPONENT:
					return ApiPaymentStatus.Removed;
				case CashServerPaymentItemStatus.Deleted:
				case CashServerPaymentItemStatus.DETACHING:
					return ApiPaymentStatus.Deleting;
				case CashServerPaymentItemStatus.DISBACK_NOTCONFIRMED:
					return ApiPaymentStatus.Disabling;
				default:
					throw new ArgumentOutOfRangeException(nameof(status), status.ToString());
			}
		}
	}
}
