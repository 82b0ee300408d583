/*
 * Maps the server's detailed payment item status onto the four coarser API payment statuses. Any
 * value not listed throws instead of being guessed.
 */
extern alias IxteMexApiV9;
using System;

using Brarovo.Data;

namespace IxteMex.Api.V9.Extensions
{
	/// <summary>
	/// Holds a single extension method with no state.
	/// </summary>
	static class PaymentItemStatusExtensions
	{
		public static IxteMexApiV9::IxteMex.Api.Data.Orders.PaymentStatus ToApiPaymentStatus(this PaymentItemStatus status)
		{
			switch (status)
			{
				// Aborted and not-yet-started payments all report as New.
				case PaymentItemStatus.NotPaid:
				case PaymentItemStatus.PaymentOrdered:
				case PaymentItemStatus.BeingPrinted:
				case PaymentItemStatus.PaymentAborted:
					return IxteMexApiV9::IxteMex.Api.Data.Orders.PaymentStatus.New;
				// A payment still being authorized already counts as Authorized.
				case PaymentItemStatus.BeingAuthorized:
				case PaymentItemStatus.Authorized:
					return IxteMexApiV9::IxteMex.Api.Data.Orders.PaymentStatus.Authorized;
				// Manual and automatic completion are not distinguished in the API.
				case PaymentItemStatus.PaymentFinished:
				case PaymentItemStatus.PaymentFinishedManually:
					return IxteMexApiV9::IxteMex.Api.Data.Orders.PaymentStatus.Paid;
				case PaymentItemStatus.ErrorType:
					return IxteMexApiV9::IxteMex.Api.Data.Orders.PaymentStatus.Error;
				// The exception message carries the status name, so an unmapped value is
				// identifiable in logs.
				default:
					throw new ArgumentOutOfRangeException(nameof(status), status.ToString());
			}
		}
	}
}
