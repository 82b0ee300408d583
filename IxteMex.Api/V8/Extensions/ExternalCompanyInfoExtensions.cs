/*
 * Builds the cash-server company info from the V8 API one, and a null input throws
 * ArgumentNullException.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services.Data;
using ApiExternalCompanyInfo = IxteMexApiV8::IxteMex.Api.Data.Brd.ExternalCompanyInfo;

namespace IxteMex.Api.V8.Extensions
{
    public static class ExternalCompanyInfoExtensions
    {
        public static ExternalCompanyInfo ConvertToCashServer(this ApiExternalCompanyInfo apiCompanyInfo)
        {
            if (apiCompanyInfo == null)
                throw new ArgumentNullException("apiCompanyInfo");

            // The eleven API fields go in by position in constructor order, so that order must
            // match. The twelfth argument has no API counterpart and is always null.
            return new ExternalCompanyInfo(
                apiCompanyInfo.CompanyName,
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
                null);
        }
    }
}
