/*
 * Print template view of an accounting category that forwards only the name of the wrapped
 * category, which must not be null.
 */
using System;
using Wrappers = IxteMex.PrintTemplates.RmsEntityWrappers;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
	internal sealed class AccountingCategory : Wrappers.IAccountingCategory
	{
		private readonly IAccountingCategory accountingCategory;

		internal AccountingCategory(IAccountingCategory accountingCategory)
		{
			if(accountingCategory == null)
				throw new ArgumentNullException("accountingCategory");

			this.accountingCategory = accountingCategory;
		}

		public string Name { get { return accountingCategory.Name; } }
	}
}
