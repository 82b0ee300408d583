extern alias IxteMexApiV9;
using ChequeAdditionalInfo = Brarovo.CashServer.Services.Data.ChequeAdditionalInfo;
using ChequeAdditionalInfoApi = IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;

namespace IxteMex.Api.V9.Extensions
{
	/// <summary>
	/// The cheque's additional info between the server and V9's API (V10's converter).
	/// </summary>
	internal static class ChequeAdditionalInfoExtensions
	{
		public static ChequeAdditionalInfoApi ConvertToApi(this ChequeAdditionalInfo info)
		{
			// Null maps to null; all six fields are copied unchanged in both directions.
			return info == null ? null
				: new ChequeAdditionalInfoApi(info.NeedReceipt, info.Phone, info.Email,
					info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
		}

		public static ChequeAdditionalInfo ConvertFromApi(this ChequeAdditionalInfoApi info)
		{
			return info == null ? null
				: new ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email,
					info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
		}
	}
}
