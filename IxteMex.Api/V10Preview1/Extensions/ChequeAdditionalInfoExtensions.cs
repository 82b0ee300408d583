/*
 * Copies the cheque's additional receipt info between the cash-server and API types in both
 * directions, carrying the same six fields each way.
 */
extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal static class ChequeAdditionalInfoExtensions
	{
		/// <summary>
		/// Конвертировать в АПИ
		/// </summary>
		public static ChequeAdditionalInfo ConvertToApi(this Brarovo.CashServer.Services.Data.ChequeAdditionalInfo info)
		{
			// Null maps to null rather than throwing, so missing info stays missing on the API
			// side.
			if (info != null) return new ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
			return null;
		}

		/// <summary>
		/// Конвертировать из АПИ
		/// </summary>
		public static Brarovo.CashServer.Services.Data.ChequeAdditionalInfo ConvertFromApi(this ChequeAdditionalInfo info)
		{
			// Null passes through the same way in the reverse direction.
			if (info != null) return new Brarovo.CashServer.Services.Data.ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
			return null;
		}
	}
}
