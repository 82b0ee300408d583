/*
 * Maps the API's FiscalPaymentTypeGroup to the server's ExternalFiscalPaymentTypeGroup with a
 * switch. Unknown values are rejected.
 */
extern alias IxteMexApiV10Preview1;
using System;

using Brarovo.CashServer.Services.Data.Payment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Методы расширения для <see cref="FiscalPaymentTypeGroup"/>
	/// </summary>
	internal static class ExternalFiscalPaymentTypeExtensions
	{
		/// <summary>
		/// Возвращает значение <see cref="ExternalFiscalPaymentTypeGroup"/>, соответствующее <see cref="FiscalPaymentTypeGroup"/>
		/// </summary>
		public static ExternalFiscalPaymentTypeGroup ToBrarovoType(this FiscalPaymentTypeGroup paymentTypeGroup)
		{
			// Three groups are mapped. CREDIT_CARD becomes Card, and CASH and OTHER keep their
			// meaning.
			switch (paymentTypeGroup)
			{
				case FiscalPaymentTypeGroup.CASH:
					return ExternalFiscalPaymentTypeGroup.Cash;
				case FiscalPaymentTypeGroup.CREDIT_CARD:
					return ExternalFiscalPaymentTypeGroup.Card;
				case FiscalPaymentTypeGroup.OTHER:
					return ExternalFiscalPaymentTypeGroup.OTHER;
				default:
					// Any other value throws, and the offending value is reported in the
					// exception.
					throw new ArgumentOutOfRangeException("paymentTypeGroup", paymentTypeGroup, null);
			}
		}
	}
}
