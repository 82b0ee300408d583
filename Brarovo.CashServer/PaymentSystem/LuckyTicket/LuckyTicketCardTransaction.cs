/*
 * Records a LuckyTicket card operation in the FrontDataTransaction table. It adds the card secret
 * and the payment method to the common card transaction fields and converts to the back-office
 * LuckyTicketCardTransaction. Both constructors stamp EventCode with LuckyTT.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Common.Extensions;

namespace Brarovo.CashServer.PaymentSystem.LuckyTicket
{
	/// <summary>
	/// LuckyTicket card transaction.
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
	public sealed class LuckyTicketCardTransaction : Brarovo.CashServer.Data.CardTransaction
	{
		internal const string Code = "LuckyTT";

		private string cardSecret;
		private LuckyTicketPaymentMethod method;

		public LuckyTicketCardTransaction() {
			EventCode = Code;
		}

		public LuckyTicketCardTransaction(DateTime date, IPaymentSystem paymentSystem,
			CardTransactionType type, Guid sessionId, decimal? sum,
			string cardSecret, LuckyTicketPaymentMethod method) :
				base(date, paymentSystem, type, sessionId, sum) {
			this.cardSecret = cardSecret;
			this.method = method;
			EventCode = Code;
		}

		[Column("ltct_card_secret", DbType = "nvarchar(4000)")]
		public string CardSecret {
			get { return cardSecret; }
			set { cardSecret = value; }
		}

		[Column("ltct_payment_method", CanBeNull = true)]
		public LuckyTicketPaymentMethod Method {
			get { return method; }
			set { method = value; }
		}

		/// <summary>
		/// This class does not override WriteFields, so the secret and the method reach the
		/// back-office object only here, assigned after the base fields are written.
		/// </summary>
		public Brarovo.Data.LuckyTicketCardTransaction ConvertTo() {
			var rmsEvent = new Brarovo.Data.LuckyTicketCardTransaction();
			WriteFields(rmsEvent);
			rmsEvent.Method = method;
			rmsEvent.CardSecret = cardSecret;
			return rmsEvent;
		}
	}
}
