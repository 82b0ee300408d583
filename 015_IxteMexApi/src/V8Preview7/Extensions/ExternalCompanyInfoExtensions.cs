/*
 * Converts a company record from the API's Brd data into the cash server's ExternalCompanyInfo.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8Preview7.Extensions {
    public static class ExternalCompanyInfoExtensions {
        public static ExternalCompanyInfo ConvertToCashServer(this IxteMex.Api.Data.Brd.ExternalCompanyInfo apiCompanyInfo) {
            // Null input throws instead of producing an empty company.
            if (apiCompanyInfo == null) {
                throw new ArgumentNullException(nameof(apiCompanyInfo));
            }

            // The constructor arguments are positional. Name, tax id, fiscal code, recipient code,
            // email and postcode come first, then the address from country down to building, so
            // this order must match the constructor exactly.
            return new ExternalCompanyInfo(apiCompanyInfo.CompanyName, apiCompanyInfo.TaxId, apiCompanyInfo.FiscalCode,
                apiCompanyInfo.RecipientCode, apiCompanyInfo.Email, apiCompanyInfo.Postcode, apiCompanyInfo.Country,
                apiCompanyInfo.Region, apiCompanyInfo.City, apiCompanyInfo.Street, apiCompanyInfo.Building);
        }
    }
}
