/*
 * Collapses the server's payment item statuses into the smaller API PaymentStatus set with a
 * switch in which several server values share one API value.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using CashServerPaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using ApiPaymentItemStatus = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.PaymentStatus;

namespace IxteMex.Api.V5.Extensions
{
	internal static class PaymentItemStatusExtensions
	{
		public static ApiPaymentItemStatus ToApiPaymentStatus(this CashServerPaymentItemStatus status)
		{
			switch (status)
			{
				// Processing and executed component items count as Active, along with the active
				// states.
				case CashServerPaymentItemStatus.ACTIVE:
				case CashServerPaymentItemStatus.ACTIVE_COMPONENT:
				case CashServerPaymentItemStatus.Processing:
				case CashServerPaymentItemStatus.EXECUTED_COMPONENT:
					return ApiPaymentItemStatus.Active;
				case CashServerPaymentItemStatus.Removed:
				case CashServerPaymentItemStatus.REMOVED_COMPONENT:
					return ApiPaymentItemStatus.Removed;
				// Deleted and DETACHING both map to Deleting, while DISBACK_NOTCONFIRMED alone
				// maps to Disabling.
				case CashServerPaymentItemStatus.Deleted:
				case CashServerPaymentItemStatus.DETACHING:
					return ApiPaymentItemStatus.Deleting;
				case CashServerPaymentItemStatus.DISBACK_NOTCONFIRMED:
					return ApiPaymentItemStatus.Disabling;
				default:
					// The message carries the status as text, which is the enum name or, for an
					// undefined value, its number.
					throw new ArgumentOutOfRangeException(nameof(status), status.ToString());
			}
		}
	}
}
