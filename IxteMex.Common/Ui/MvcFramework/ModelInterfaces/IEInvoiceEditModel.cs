/*
 * Declares the form state for electronic invoice recipient data: organization, tax and address
 * fields, an email, print options and a linked customer. Each IsValid member except IsValidInput
 * is read-only and matches an editable field by name. A further group, marked for Italian
 * invoices, covers document type, document number and two codes, with their own validity flags.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {

    public interface IEInvoiceEditModel : IDisposable {
        bool CanShowCustomersButton { get; }
        bool CanShowCancelEinvoiceButton { get; }
        bool IsPaVisible { get; }
        bool IsSplitVatVisible { get; }
        EInvoiceCountryType EInvoiceCountryType { get; }

        void UpdateModel();

        // read / write props

        string Organization { get; set; }
        string TaxId { get; set; }
        string FiscalCode { get; set; }
        string RecipientCode { get; set; }
        string Email { get; set; }
        string PostCode { get; set; }
        string Country { get; set; }
        string Region { get; set; }
        string City { get; set; }
        string Street { get; set; }
        string House { get; set; }
        string FinanciallyResponsiblePerson { get; set; }
        bool IsExternalCompanyInfoSearchEnabled { get; set; }
        bool IsExistingCompany { get; set; }
        bool PrintReceiptCheque { get; set; }
        bool IsPrintReceiptChequeVisible { get; set; }

        // read only props

        bool IsValidOrganization { get; }
        bool IsValidTaxId { get; }
        bool IsValidFiscalCode { get; }
        bool IsValidRecipientCode { get; }
        bool IsValidPostCode { get; }
        bool IsValidEmail { get; }
        bool IsValidCountry { get; }
        bool IsValidRegion { get;  }
        bool IsValidCity { get; }
        bool IsValidStreet { get; }
        bool IsValidHouse { get; }
        bool UseTextBoxToEditEmails { get; }
        bool IsValidInput { get; }

        /// <summary>
        /// Settable; the customer contract in this document carries counteragent fields with
        /// matching names, such as post code, country, region, city, street, house and financially
        /// responsible person.
        /// </summary>
        ICustomerModel Customer { get; set; }

        // italian electronic invoices

        PaCompanyDocumentType PaDocumentType { get; set; }
        string PaDocumentNumber { get; set; }
        string CigCode { get; set; }
        string CupCode { get; set; }
        bool IsPA { get; set; }
        bool IsSplitVat { get; set; }

        bool IsPaDocumentTypeSelected { get; }
        bool IsValidPaDocumentNumber { get; }
        bool IsValidCigCode { get; }
        bool IsValidCupCode { get; }
    }
}
