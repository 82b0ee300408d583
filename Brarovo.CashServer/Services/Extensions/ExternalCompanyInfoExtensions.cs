/*
 * Turns external company details into a Counteragent, reshaping the tax id and choosing fiscal
 * fields by e-invoice country type.
 */
using System;
using System.Security;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class ExternalCompanyInfoExtensions
	{
		public static Counteragent ToCounteragent(
			this ExternalCompanyInfo externalCompanyInfo, EInvoiceCountryType eInvoiceCountryType)
		{
			// Details marked empty yield null rather than a Counteragent.
			if (externalCompanyInfo.IsEmpty)
			{
				return null;
			}

			// For It, a tax id already starting with IT (any case, current culture) is uppercased,
			// otherwise IT is prefixed: "it999" gives "IT999", "12345" gives "IT12345", and a null
			// id gives "IT".
			var taxId = eInvoiceCountryType switch
			{
				EInvoiceCountryType.It =>
					!string.IsNullOrEmpty(externalCompanyInfo.TaxId)
						&& externalCompanyInfo.TaxId.StartsWith("IT", StringComparison.CurrentCultureIgnoreCase)
							? externalCompanyInfo.TaxId.ToUpper()
							: "IT" + externalCompanyInfo.TaxId,
				_ => externalCompanyInfo.TaxId
			};

			// Pl drops fiscal code, recipient code and region. Any country type without a branch
			// here throws.
			var (fiscalCode, recipientCode, region) = eInvoiceCountryType switch
			{
				EInvoiceCountryType.Pl => (null, null, null),
				EInvoiceCountryType.Bg => (externalCompanyInfo.FiscalCode, externalCompanyInfo.RecipientCode,
					externalCompanyInfo.Region),
				EInvoiceCountryType.It => (externalCompanyInfo.FiscalCode, externalCompanyInfo.RecipientCode,
					externalCompanyInfo.Region),
				_ => throw new ArgumentOutOfRangeException()
			};

			// A null company name becomes empty, and the positional nulls leave those Counteragent
			// fields unset.
			return new Counteragent(
				externalCompanyInfo.CompanyName ?? string.Empty,
				taxId,
				null,
				fiscalCode,
				recipientCode,
				null,
				null,
				externalCompanyInfo.Postcode,
				externalCompanyInfo.Country,
				region,
				externalCompanyInfo.City,
				externalCompanyInfo.Street,
				externalCompanyInfo.Building,
				externalCompanyInfo.FinanciallyResponsiblePerson);
		}
	}
}
