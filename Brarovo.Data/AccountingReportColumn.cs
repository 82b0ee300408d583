/*
 * One report column made of an optional date and a per-account decimal balance map; the map starts
 * empty, and callers fill it through the Balance property.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("AccountingReportColumn")]
	public class AccountingReportColumn
	{
		private DateTime? date;
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<Account, decimal> balance = new Dictionary<Account, decimal>();

		protected AccountingReportColumn() {}

		public AccountingReportColumn(DateTime? date)
		{
			this.date = date;
		}

		public DateTime? Date
		{
			get { return date; }
			set { date = value; }
		}

		public Dictionary<Account, decimal> Balance
		{
			// Returns the live dictionary, not a copy; keys match by Account's own Equals and
			// GetHashCode.
			get { return balance; }
		}
	}
}
