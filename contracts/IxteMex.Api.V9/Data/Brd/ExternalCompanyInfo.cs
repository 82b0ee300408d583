using System;

namespace IxteMex.Api.Data.Brd
{
    [Serializable]
    public class ExternalCompanyInfo
    {
        public string CompanyName { get; set; }
        public string TaxId { get; set; }
        public string FiscalCode { get; set; }
        public string RecipientCode { get; set; }
        public string Email { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
        public string Region { get; set; }
        public string City { get; set; }
        public string Street { get; set; }
        public string Building { get; set; }
        public string FinanciallyResponsiblePerson { get; set; }
    }
}
