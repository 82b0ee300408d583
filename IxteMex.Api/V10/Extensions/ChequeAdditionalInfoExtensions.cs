using ChequeAdditionalInfo = Brarovo.CashServer.Services.Data.ChequeAdditionalInfo;
using ChequeAdditionalInfoApi = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения для работы с информацией чека
	/// </summary>
	internal static class ChequeAdditionalInfoExtensions
	{
		/// <summary>
		/// Конвертация в апи-данные информацию чека
		/// </summary>
		public static ChequeAdditionalInfoApi ConvertToApi(this ChequeAdditionalInfo info)
		{
			// Null maps to null; all six fields are copied unchanged in both directions.
			return info == null ? null
				: new ChequeAdditionalInfoApi(info.NeedReceipt, info.Phone, info.Email,
					info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
		}

		/// <summary>
		/// Конвертация из апи-данных в модель информации чека
		/// </summary>
		public static ChequeAdditionalInfo ConvertFromApi(this ChequeAdditionalInfoApi info)
		{
			return info == null ? null
				: new ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email,
					info.RetailAddress, info.SettlementPlace, info.IsInternetPayment);
		}
	}
}
