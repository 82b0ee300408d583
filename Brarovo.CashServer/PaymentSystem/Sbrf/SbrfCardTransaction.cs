/*
 * Records an Sbrf card operation in the shared FrontDataTransaction table, with eight extra
 * nullable columns for terminal details: date, time, terminal number, authorization code, RRN,
 * card name, card type and client card. The constructors set only the common fields and the SbrfCT
 * event code, so the extra values arrive through the property setters. ConvertTo builds a new
 * back-office SbrfCardTransaction and fills it through WriteFields.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Data;

namespace Brarovo.CashServer.PaymentSystem.Sbrf
{
	[Table(Name = "FrontDataTransaction")]
	public sealed class SbrfCardTransaction : Brarovo.CashServer.Data.CardTransaction
	{
		internal const string Code = "SbrfCT";

		/// <summary>
		/// Date and time are kept as strings and never parsed, and each field stays null until its
		/// setter runs.
		/// </summary>
		private string trxDate;
		private string trxTime;
		private string termNum;
		private string authCode;
		private string rrn;
		private string cardName;
		private int? cardType;
		private string clientCard;

		[Column("sbrfTrxDate", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string TrxDate {
			get { return trxDate; }
			set { trxDate = value; }
		}

		[Column("sbrfTrxTime", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string TrxTime {
			get { return trxTime; }
			set { trxTime = value; }
		}

		[Column("sbrfTermNum", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string TermNum {
			get { return termNum; }
			set { termNum = value; }
		}

		[Column("sbrfAuthCode", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string AuthCode {
			get { return authCode; }
			set { authCode = value; }
		}

		/// <summary>
		/// The column and the property carry the Sbrf prefix, while the back-office field this
		/// value feeds in WriteFields is Rrn.
		/// </summary>
		[Column("sbrfRRN", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string SbrfRRN {
			get { return rrn; }
			set { rrn = value; }
		}

		[Column("sbrfCardName", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string CardName {
			get { return cardName; }
			set { cardName = value; }
		}

		[Column("sbrfCardType", CanBeNull = true)]
		public int? SbrfCardType {
			get { return cardType; }
			set { cardType = value; }
		}

		[Column("sbrfClientCard", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string ClientCard {
			get { return clientCard; }
			set { clientCard = value; }
		}

		public SbrfCardTransaction() {
			EventCode = Code;
		}

		public SbrfCardTransaction(System.DateTime date, IPaymentSystem paymentSystem,
			CardTransactionType type, System.Guid sessionId, decimal? sum) :
				base(date, paymentSystem, type, sessionId, sum) {
			EventCode = Code;
		}

		protected override void WriteFields(BrarovoEvent destination) {
			base.WriteFields(destination);

			// The cast throws InvalidCastException for any other event type. The base fields are
			// written first, then all eight values are copied unchanged, nulls included.
			var rmsEvent = (Brarovo.Data.SbrfCardTransaction) destination;

			rmsEvent.TrxDate = trxDate;
			rmsEvent.TrxTime = trxTime;
			rmsEvent.TermNum = termNum;
			rmsEvent.AuthCode = authCode;
			rmsEvent.Rrn = rrn;
			rmsEvent.CardName = cardName;
			rmsEvent.CardType = cardType;
			rmsEvent.ClientCard = clientCard;
		}

		public Brarovo.Data.SbrfCardTransaction ConvertTo() {
			var rmsEvent = new Brarovo.Data.SbrfCardTransaction();
			WriteFields(rmsEvent);
			return rmsEvent;
		}
	}
}
