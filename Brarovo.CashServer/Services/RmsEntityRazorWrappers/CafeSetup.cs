/*
 * Builds the cafe settings seen by print templates from several sources: headers, footer and
 * display flags from the cafe setup, company, legal and contact details from the corporate
 * properties, currency names from the global currency helper, and the VAT flag from the service
 * factory's configuration. Both constructor arguments are required. Every property reads its
 * source at access time, so a template sees the values current when it renders, not when the
 * wrapper was made.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Currency;
using Wrappers = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
	internal sealed class CafeSetup : Wrappers.ICafeSetup
	{
		private readonly ICafeSetup cafeSetup;
		private readonly IFrontCorporatedProperties corporatedProps;

		internal CafeSetup(ICafeSetup cafeSetup, IFrontCorporatedProperties corporatedProps)
		{
			if(cafeSetup == null)
				throw new ArgumentNullException("cafeSetup");
			if(corporatedProps == null)
				throw new ArgumentNullException("corporatedProps");

			this.cafeSetup = cafeSetup;
			this.corporatedProps = corporatedProps;
		}

		public string ReportHeader
		{
			get { return cafeSetup.ReportHeader; }
		}

		public string BillHeader
		{
			get { return cafeSetup.BillHeader; }
		}

		public string BillFooter
		{
			get { return cafeSetup.BillFooter; }
		}

		public string CafeName
		{
			get { return corporatedProps.CompanyName; }
		}

		public string CafeAddress
		{
			get { return corporatedProps.Address; }
		}

		public string LegalName
		{
			get { return corporatedProps.LegalName; }
		}

		public string LegalAddress
		{
			get { return corporatedProps.LegalAddress; }
		}

		public string TaxId
		{
			get { return corporatedProps.TaxId; }
		}

		public string Phone
		{
			// A missing phone becomes an empty string so templates can print it without a null
			// check; the other corporate values are passed through unchanged.
			get { return corporatedProps.Phone ?? string.Empty; }
		}

		public string AccountingReasonCode
		{
			get { return corporatedProps.AccountingReasonCode; }
		}

		public string DepartmentCode
		{
			get { return corporatedProps.DepartmentCode; }
		}

		public string CurrencyName
		{
            // The currency name is taken in the nominative case and upper-cased, unlike the short
            // and ISO names below, which are returned as stored.
            get { return CurrencyHelper.GetCurrencyNameType(CurrencyHelper.Case.Nominative).ToUpper(); }
		}

		public string CurrencyIsoName
		{
			get { return CurrencyHelper.CurrencyProvider.Currency.IsoName; }
		}

		public string CurrencyShortName
		{
			get { return CurrencyHelper.CurrencyProvider.Currency.ShortName; }
		}

		public string ShortCurrencyName
		{
			get { return CurrencyHelper.GuiCurrencyName; }
		}

		public bool IncludeVatInDishPrice
		{
			// Read from the global service factory configuration on each access, not from the cafe
			// setup passed in.
			get { return ServiceFactory.Instance.Config.IncludeNdsInDishPrice; }
		}

		public bool DisplayWaiterRevenueByDishes
		{
			get { return cafeSetup.DisplayWaiterRevenueByDishes; }
		}

		public bool DisplayRelativeNumberOfModifiers { get { return cafeSetup.DisplayRelativeNumberOfModifiers; } }

		public IReadOnlyDictionary<int, string> CourseCustomNames => corporatedProps.CourseCustomNames;
	}
}
