/*
 * Converts the V10 API fiscal payment type group into the server's payment group enum with a
 * switch over three cases.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data.Payment;
using IxteMexApiV10::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class ExternalFiscalPaymentTypeExtensions
	{
		/// <exception cref="ArgumentOutOfRangeException">Value is not defined in <see cref="FiscalPaymentTypeGroup"/> enum.</exception>
		public static ExternalFiscalPaymentTypeGroup ToBrarovoType(this FiscalPaymentTypeGroup paymentTypeGroup)
		{
			switch (paymentTypeGroup)
			{
				case FiscalPaymentTypeGroup.CASH:
					return ExternalFiscalPaymentTypeGroup.Cash;
				// MONEY is the only case whose name changes: it becomes NonCash, while CASH and
				// CARD map to Cash and Card.
				case FiscalPaymentTypeGroup.MONEY:
					return ExternalFiscalPaymentTypeGroup.NonCash;
				case FiscalPaymentTypeGroup.CARD:
					return ExternalFiscalPaymentTypeGroup.Card;
				default:
					// Any other value throws ArgumentOutOfRangeException carrying the parameter
					// name and the offending value.
					throw new ArgumentOutOfRangeException(nameof(paymentTypeGroup), paymentTypeGroup, null);
			}
		}
	}
}
