/*
 * Converts organization details between the server and API forms in both directions. Each
 * direction passes the same eleven fields by position to the other type's constructor and builds a
 * new object. Null input gives null output in both directions instead of throwing. The two
 * argument lists must keep the order each constructor expects: most fields are strings, so
 * swapping two of them would compile but put the data in the wrong fields.
 */
extern alias IxteMexApiV8;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV8::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V8.Extensions
{
	using Api = IxteMexApiV8::IxteMex.Api; // the contract's types, not the global V10 ones
	/// <summary>
	/// Методы преобразования OrganizationDetailsInfo CS-Массива к API-формату
	/// </summary>
	internal static class OrganizationDetailsInfoExtensions
	{
		/// <summary>
		/// Конвертирование OrganizationDetailsInfo заданий из формата Brarovo.CS.Library в Brarovo.API
		/// </summary>
		public static Api.Data.Payments.OrganizationDetailsInfo ConvertToApi(this Brarovo.CashServer.Services.Data.OrganizationDetailsInfo info)
		{
			// When info is null, the method falls through to return null, so a missing
			// organization stays missing in the API object.
			if(info != null)
			    return new Api.Data.Payments.OrganizationDetailsInfo(info.CustomerId,
			                                       info.Name,
			                                       info.Code,
			                                       info.AccountingReasonCode,
			                                       info.Address,
			                                       info.FullAddressIndex,
			                                       info.FullAddressCountry,
			                                       info.FullAddressRegion,
			                                       info.FullAddressCity,
			                                       info.FullAddressStreet,
			                                       info.FullAddressHouse);
			return null;
		}

		/// <summary>
		/// Конвертирование OrganizationDetailsInfo заданий из формата Brarovo.API в Brarovo.CS.Library
		/// </summary>
		public static Brarovo.CashServer.Services.Data.OrganizationDetailsInfo ConvertFromApi(this IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo info)
		{
			// Mirrors ConvertToApi with the same field order, so a change to one argument list
			// usually needs the same change in the other.
			if(info != null)
				return new Brarovo.CashServer.Services.Data.OrganizationDetailsInfo(info.CustomerId,
													info.Name,
													info.Code,
													info.AccountingReasonCode,
			                                        info.Address,
													info.FullAddressIndex,
													info.FullAddressCountry,
													info.FullAddressRegion,
													info.FullAddressCity,
													info.FullAddressStreet,
													info.FullAddressHouse);
			// The reverse direction also passes null through rather than building an empty object.
			return null;
		}
	}
}
