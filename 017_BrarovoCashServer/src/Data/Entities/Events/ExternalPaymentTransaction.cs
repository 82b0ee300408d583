/*
 * Payment-transaction entity stored in the FrontDataTransaction table; both constructors stamp
 * EventCode with the "ExtT" code, so rows built either way carry the same type marker.
 */
using System;

using LinqToDB.Mapping;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.Events
{
	[Table("FrontDataTransaction")]
	public sealed class ExternalPaymentTransaction : CardTransaction
	{
		internal const string Code = "ExtT";

		public ExternalPaymentTransaction()
		{
			EventCode = Code;
		}

		public ExternalPaymentTransaction(DateTime date, IPaymentSystem paymentSystem, CardTransactionType type, Guid sessionId, decimal? sum)
			: base(date, paymentSystem, type, sessionId, sum)
		{
			EventCode = Code;
		}
	}
}
