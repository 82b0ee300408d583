/*
 * Builds the cash server's external company record from the API's company info, passing twelve
 * fields positionally to its constructor.
 */
namespace IxteMex.Api.V10.Extensions
{
    public static class ExternalCompanyInfoExtensions
    {
        public static Brarovo.CashServer.Services.Data.ExternalCompanyInfo ConvertToCashServer(this IxteMex.Api.Data.Brd.ExternalCompanyInfo apiCompanyInfo)
        {
            // A null argument throws ArgumentNullException before any member is read.
            if (apiCompanyInfo == null)
            {
                throw new System.ArgumentNullException("apiCompanyInfo");
            }

            // Arguments go by position, so their order must match the constructor's parameters:
            // company name, tax id, fiscal code, recipient code, email, then the address parts
            // from postcode to building, and last the financially responsible person. Swapping two
            // arguments of the same type here still compiles but stores the values in the wrong
            // fields.
            return new Brarovo.CashServer.Services.Data.ExternalCompanyInfo(apiCompanyInfo.CompanyName,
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
