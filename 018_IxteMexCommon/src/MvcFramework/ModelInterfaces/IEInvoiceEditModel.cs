/*
 * Declares a disposable edit-model contract for electronic invoice company data: settable
 * organization, tax, contact and address strings, each paired with a get-only validity flag. A
 * second group holds PA data, such as document type and number, CIG and CUP codes and a split VAT
 * switch, again with validity flags and visibility switches. The country type and the button flags
 * are read-only, while the linked customer can be replaced. UpdateModel is the only method.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;


namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IEInvoiceEditModel : IDisposable
	{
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
		bool IsExternalCompanyInfoSearchEnabled { get; set; }
		bool IsExistingCompany { get; set; }
		bool PrintReceiptCheque { get; set; }
		bool IsPrintReceiptChequeVisible { get; set; }
		bool IsValidOrganization { get; }
		bool IsValidTaxId { get; }
		bool IsValidFiscalCode { get; }
		bool IsValidRecipientCode { get; }
		bool IsValidPostCode { get; }
		bool IsValidEmail { get; }
		bool IsValidCountry { get; }
		bool IsValidRegion { get; }
		bool IsValidCity { get; }
		bool IsValidStreet { get; }
		bool IsValidHouse { get; }
		bool UseTextBoxToEditEmails { get; }
		/// <summary>
		/// Aggregate check, kept next to the per-field validity flags.
		/// </summary>
		bool IsValidInput { get; }
		bool CanShowCustomersButton { get; }
		bool CanShowCancelEinvoiceButton { get; }
		bool IsPaVisible { get; }
		bool IsSplitVatVisible { get; }
		EInvoiceCountryType EInvoiceCountryType { get; }
		ICustomerModel Customer { get; set; }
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
		void UpdateModel();
	}
}
