/*
 * Holds a tax ID with its validity, an error flag, LastProblemTaxId and a read-only country type.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IExternalCompanySearchModel
	{
		string TaxId { get; set; }
		bool IsValidTaxId { get; }
		bool IsError { get; set; }
		string LastProblemTaxId { get; set; }
		EInvoiceCountryType EInvoiceCountryType { get; }
	}
}
