/*
 * Holds one side of an accounting transaction, an account plus an optional counteragent, and
 * converts it into the Brarovo.Data form by converting each member in turn.
 */
using System.Security.Permissions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data.Mapping.Conversion;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data
{
	public sealed class AccountingTransactionPart : IRmsCompatible<Brarovo.Data.AccountingTransactionPart>, IAccountingTransactionPart
	{
		private readonly IAccount account;
		private readonly IUser counteragent;
		private readonly IProduct product;
		private readonly decimal? amount;

		public IAccount Account
		{
			get { return account; }
		}

		public IUser Counteragent
		{
			get { return counteragent; }
		}

		public AccountingTransactionPart()
		{
		}

		/// <summary>
		/// Both public constructors leave product and amount null; only the private constructor
		/// accepts them.
		/// </summary>
		public AccountingTransactionPart(IAccount account, IUser counteragent = null) : this(account, counteragent, null, null)
		{ }

		private AccountingTransactionPart(IAccount account, IUser counteragent, IProduct product, decimal? amount)
		{
			// An account is required whenever a part is built with arguments; the parameterless
			// constructor leaves every field null.
			if (account == null)
			{
				throw new BrarovoException("accountFrom == null");
			}
			this.account = account;
			this.counteragent = counteragent;
			this.product = product;
			this.amount = amount;
		}

		Brarovo.Data.AccountingTransactionPart IRmsCompatible<Brarovo.Data.AccountingTransactionPart>.ConvertTo()
		{
			// Each member is cast to its concrete Data class before conversion, so any other
			// implementation of these interfaces fails the cast.
			return new Brarovo.Data.AccountingTransactionPart(((Data.Account)Account).NullSafeConvertTo<Brarovo.Data.Account>(),
				((User)Counteragent).NullSafeConvertTo<Brarovo.Data.User>(), ((Product)product).NullSafeConvertTo<Brarovo.Data.Product>(), amount);
		}
	}
}
