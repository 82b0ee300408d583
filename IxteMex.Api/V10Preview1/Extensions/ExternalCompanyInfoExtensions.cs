/*
 * Builds the cash server's ExternalCompanyInfo from the API's company info. It passes each API
 * field to the server constructor unchanged.
 */
extern alias IxteMexApiV10Preview1;
using System;

using Brarovo.CashServer.Services.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

using BrarovoExternalCompanyInfo = Brarovo.CashServer.Services.Data.ExternalCompanyInfo;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Содержит методы расширения для <see cref="Data.Brd.ExternalCompanyInfo"/>
	/// </summary>
	public static class ExternalCompanyInfoExtensions
	{
		/// <summary>
		/// Конвертирует информацию о компании в тип серверной модели
		/// </summary>
		/// <param name="apiCompanyInfo">Информация о компании для конвертации</param>
		public static BrarovoExternalCompanyInfo ConvertToCashServer(this IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ExternalCompanyInfo apiCompanyInfo)
		{
			// Null input is rejected before any field is read.
			if (apiCompanyInfo == null)
				throw new ArgumentNullException("apiCompanyInfo");

			// Twelve positional arguments go in without conversion or checks. Their order must
			// match the constructor's parameter order, since adjacent string fields could be
			// swapped without any compile error.
			return new BrarovoExternalCompanyInfo(apiCompanyInfo.CompanyName,
			                         	apiCompanyInfo.TaxId,
			                         	apiCompanyInfo.FiscalCode,
			                         	apiCompanyInfo.RecipientCode,
			                         	apiCompanyInfo.Email,
			                         	apiCompanyInfo.Postcode,
			                         	apiCompanyInfo.Country,
			                         	apiCompanyInfo.Region,
			                         	apiCompanyInfo.City,
			                         	apiCompanyInfo.Street,
			                         	apiCompanyInfo.Building,
			                         	apiCompanyInfo.FinanciallyResponsiblePerson);
		}
	}
}
