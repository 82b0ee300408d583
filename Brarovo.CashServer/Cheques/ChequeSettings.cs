/*
 * Supplies the cheque header, footer, user name, group, enterprise name and time to print
 * templates, reading each one from a ChequeCommonData snapshot; the currency names come from
 * CurrencyHelper instead.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using Brarovo.Common;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;

namespace Brarovo.CashServer.Cheques
{
	public sealed class ChequeSettings : IChequeSettings
	{
		private readonly ChequeCommonData data;

		public ChequeSettings(ChequeCommonData data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(nameof(data));
			}
			this.data = data;
		}

		public string ChequeHeader => data.CafeSetup.BillHeader;

		public string ChequeFooter => data.CafeSetup.BillFooter;

		/// <summary>
		/// Null when the snapshot holds no user, for example when it was built without an active
		/// session.
		/// </summary>
		public string UserName => data.CurrentUser?.Name;

		public string GroupName => data.Group.Name;

		/// <summary>
		/// Nominative form of the currency name, converted to upper case.
		/// </summary>
		public string CurrencyName => CurrencyHelper.GetCurrencyNameType(CurrencyHelper.Case.Nominative).ToUpper();

		public string ShortCurrencyName => CurrencyHelper.GuiCurrencyName;

		public DateTime Now => data.CurrentTime;

		public string EnterpriseName => data.CorporatedProps.LegalName;
	}
}
