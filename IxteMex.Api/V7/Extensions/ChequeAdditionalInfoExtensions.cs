extern alias IxteMexApiV7;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V7.Extensions
{
	internal static class ChequeAdditionalInfoExtensions
	{
		/// <summary>
		/// Null maps to null in both directions.
		/// </summary>
		public static IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo ConvertToApi(this ChequeAdditionalInfo info)
		{
			if (info != null)
			{
				return new IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, info.SettlementPlace);
			}
			return null;
		}

		public static ChequeAdditionalInfo ConvertFromApi(this IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo info)
		{
			if (info != null)
			{
				// The fourth argument has no API counterpart and is passed as null, and the
				// last flag is always false, so a round trip loses both.
				return new ChequeAdditionalInfo(info.NeedReceipt, info.Phone, info.Email, null, info.SettlementPlace, false);
			}
			return null;
		}
	}
}
