/*
 * Maps the API's fiscal payment type group onto the server's ExternalFiscalPaymentTypeGroup, each
 * member onto its like-named counterpart.
 */
using System;
using Brarovo.CashServer.Services.Data.Payment;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V9Preview1.Extensions
{
	internal static class ExternalFiscalPaymentTypeExtensions
	{
		public static ExternalFiscalPaymentTypeGroup ToBrarovoType( this FiscalPaymentTypeGroup paymentTypeGroup )
		{
			switch( paymentTypeGroup )
			{
				case FiscalPaymentTypeGroup.OfflineCredit: return ExternalFiscalPaymentTypeGroup.OfflineCredit;
				case FiscalPaymentTypeGroup.OnlineCredit: return ExternalFiscalPaymentTypeGroup.OnlineCredit;
				case FiscalPaymentTypeGroup.Electron: return ExternalFiscalPaymentTypeGroup.Electron;

				// Any other value, including an undefined cast integer, throws rather than falling
				// back to a default group.
				default: throw new ArgumentOutOfRangeException( nameof( paymentTypeGroup ), paymentTypeGroup, null );
			}
		}
	}
}
