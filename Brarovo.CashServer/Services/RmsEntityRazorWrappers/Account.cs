/*
 * Adapts an account from the service data model to the print template interface, exposing only its
 * name; a null account is rejected at construction.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Wrappers = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
	internal sealed class Account : Wrappers.IAccount
	{
		private readonly IAccount account;

		internal Account(IAccount account)
		{
			if(account == null)
				throw new ArgumentNullException("account");

			this.account = account;
		}

		public string Name
		{
			get { return account.Name; }
		}
	}
}
