/*
 * Converts bank transaction details between the cash-server interface and the API data class in
 * both directions. Every field is copied one to one except two: the initiation time and the
 * extensions map. ConvertToApi parses the time from the cash-server value. ConvertFromApi formats
 * it back as ISO 8601 and builds the cash-server object through the service factory. Both
 * directions return null for null input.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10.Extensions
{
	static class BankTransactionDetailsExtensions
	{
		/// <summary>
		/// Преобразует значение из CashServer в значение из Api
		/// </summary>
		public static BankTransactionDetails ConvertToApi(this IBankTransactionDetails details)
		{
			if (details == null)
				return null;

			// If the initiation time cannot be parsed, InitiatedAt gets default(DateTime) instead
			// of failing the conversion.
			return new BankTransactionDetails
			{
				Amount = details.Amount,
				CurrencyCode = details.CurrencyCode,
				InitiatedAt = details.InitiatedAt.TryParseDateTime(out var initiatedAt) ? initiatedAt : default,
				OperationKind = details.OperationKind,
				ProviderTransactionId = details.ProviderTransactionId,
				Rrn = details.Rrn,
				AuthCode = details.AuthCode,
				TerminalId = details.TerminalId,
				AcquirerId = details.AcquirerId,
				MerchantId = details.MerchantId,
				PaymentChannel = details.PaymentChannel,
				PaymentMethod = details.PaymentMethod,
				PaymentSystem = details.PaymentSystem,
				PaymentInitiationMethod = details.PaymentInitiationMethod,
				Extensions = details.Extensions,
			};
		}

		/// <summary>
		/// Преобразует значение из Api в значение из CashServer
		/// </summary>
		public static IBankTransactionDetails ConvertFromApi(this BankTransactionDetails details)
		{
			if (details == null)
				return null;

			var initiatedAt = details.InitiatedAt.ToIso8601();
			// The extensions map is handed over as a new dictionary copied from the API object, so
			// later edits to the API map do not touch it; a null map stays null.
			return ServiceFactory.Instance.DataFactory.CreateBankTransactionDetails(
				details.Amount,
				details.CurrencyCode,
				initiatedAt,
				details.OperationKind,
				details.ProviderTransactionId,
				details.Rrn,
				details.AuthCode,
				details.TerminalId,
				details.AcquirerId,
				details.MerchantId,
				details.PaymentChannel,
				details.PaymentMethod,
				details.PaymentSystem,
				details.PaymentInitiationMethod,
				details.Extensions == null ? null : new System.Collections.Generic.Dictionary<string, string>(details.Extensions)
			);
		}
	}
}
