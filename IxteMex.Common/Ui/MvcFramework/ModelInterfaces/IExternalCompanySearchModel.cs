/*
 * Declares search-by-tax-id state: the tax id, its validity, an error flag and the last problem
 * tax id.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IExternalCompanySearchModel : IDisposable {
        string TaxId { get; set; }
        bool IsValidTaxId { get; }
        bool IsError { get; set; }
        string LastProblemTaxId { get; set; }
        EInvoiceCountryType EInvoiceCountryType { get; }
    }
}
