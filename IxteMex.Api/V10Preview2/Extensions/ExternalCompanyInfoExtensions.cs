/*
 * Builds a cash-server external company record from the V10 API company info DTO. A null input
 * throws ArgumentNullException.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data;
using CompanyInfo = IxteMexApiV10::IxteMex.Api.Data.Brd.ExternalCompanyInfo;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	public static class ExternalCompanyInfoExtensions
	{
		/// <exception cref="ArgumentNullException"><paramref name="apiCompanyInfo"/> is <see langword="null" />.</exception>
		public static ExternalCompanyInfo ConvertToCashServer(this CompanyInfo apiCompanyInfo)
		{
			if (apiCompanyInfo == null)
				throw new ArgumentNullException(nameof(apiCompanyInfo));

			// The twelve values are passed to the constructor by position, so their order must
			// match its parameter list exactly. Swapping two values of the same type would still
			// compile but store them in the wrong fields.
			return new ExternalCompanyInfo(apiCompanyInfo.CompanyName, apiCompanyInfo.TaxId, apiCompanyInfo.FiscalCode, 
				apiCompanyInfo.RecipientCode, apiCompanyInfo.Email, apiCompanyInfo.Postcode, apiCompanyInfo.Country, apiCompanyInfo.Region, apiCompanyInfo.City, apiCompanyInfo.Street, apiCompanyInfo.Building,
				apiCompanyInfo.FinanciallyResponsiblePerson);
		}
	}
}
