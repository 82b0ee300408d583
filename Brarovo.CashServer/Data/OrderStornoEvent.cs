/*
 * Immutable record of an order storno whose date, authorization data and cashier are fixed by the
 * constructor. The parameterless constructor leaves a default date and null references.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mapping.Conversion;
using Brarovo.Framework.Data.Mapping.LinqToDB;
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Data
{
	public sealed class OrderStornoEvent : IOrderStornoEvent
	{
		private readonly DateTime date;
		[DefaultType(typeof(AuthData))]
		private readonly IAuthData auth;
		[DefaultType(typeof(User))]
		private readonly IUser cashier;

		public DateTime Date => date;

		public IAuthData Auth => auth;

		public IUser Cashier => cashier;

		public OrderStornoEvent()
		{
		}

		public OrderStornoEvent(IAuthData auth, IUser cashier, DateTime date)
		{
			this.auth = auth;
			this.date = date;
			this.cashier = cashier;
		}
	}
}
