/*
 * Records a Weldelix card operation in the FrontDataTransaction table. The card's number, PIN and
 * type live in columns that read and write straight through the held WeldelixCard. A transaction
 * is either built fresh for a new operation or rebuilt from a back-office WeldelixCardTransaction,
 * and SetCompleted later fills in the operation time and transaction id. ConvertTo produces the
 * back-office form through WriteFields.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Common.Extensions;
using BrarovoEvent = Brarovo.CashServer.Data.BrarovoEvent;

namespace Brarovo.CashServer.PaymentSystem.Weldelix
{
	/// <summary>
	/// Weldelix card transaction.
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
	public sealed class WeldelixCardTransaction : Brarovo.CashServer.Data.CardTransaction
	{
		#region Constants

		internal const string Code = "PlastCT";

		#endregion

		/// <summary>
		/// Initialized so that the parameterless constructor still has a card for the column
		/// setters to write into; as a readonly field it can be replaced only inside a constructor.
		/// </summary>
		private readonly WeldelixCard card = new WeldelixCard();

		public WeldelixCard Card {
			get { return card; }
		}

		/// <summary>
		/// There is no separate storage: setting this column changes the held card, and a null card
		/// passed to the second constructor makes these accessors throw NullReferenceException.
		/// </summary>
		[Column("ptCardNumber", DbType = "nvarchar(4000)")]
		public string PtCardNumber {
			get { return card.Number; }
			set { card.Number = value; }
		}

		[Column("ptCardPin", DbType = "nvarchar(4000)")]
		public string CardPin {
			get { return card.Pin; }
			set { card.Pin = value; }
		}

		[Column("ptCardType", CanBeNull = true)]
		public int PtCardType {
			get { return card.Type; }
			set { card.Type = value; }
		}

		[Column("ptOperationTime", DbType = "nvarchar(4000)")]
		public string OperationTime { get; set; }

		[Column("ptTransactionId", CanBeNull = true)]
		public int PtTransactionId { get; set; }

		[Column("ptTerminalId", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string TerminalId { get; set; }

		public WeldelixCardTransaction() {
			EventCode = Code;
		}

		public WeldelixCardTransaction(DateTime date, IPaymentSystem paymentSystem,
			CardTransactionType type, Guid? sessionId, decimal? sum,
			WeldelixCard card, string terminalId) :
				base(date, paymentSystem, type, sessionId, sum) {
			this.card = card;
			// Starts at -1 until SetCompleted stores the real transaction id.
			this.PtTransactionId = -1;
			this.TerminalId = terminalId;
			EventCode = Code;
		}

		/// <summary>
		/// The session is not carried over, since sessionId is passed as null.
		/// </summary>
		public WeldelixCardTransaction(Brarovo.Data.WeldelixCardTransaction source, IDeserializationContext cache) :
			base(source.Date, cache.GetServerEntityForIfNotNull<global::Brarovo.CashServer.PaymentSystem.PaymentSystem, Brarovo.Data.PaymentSystem>(source.PaymentSystem), source.Type, null, source.Sum) {
			Id = source.Id;
			Revision = source.Revision;
			// Executed, Accepted and Verified pass through GetValueOrFakeDefault, as does the
			// transaction id below.
			Executed = source.Executed.GetValueOrFakeDefault();
			Accepted = source.Accepted.GetValueOrFakeDefault();
			Verified = source.Verified.GetValueOrFakeDefault();
			OriginalTransactionId = source.OriginalTransactionId;

			// This replaces the card built by the field initializer. ConvertFrom dereferences
			// source.WeldelixCard, so a null card there throws NullReferenceException.
			card = new WeldelixCard();
			card.ConvertFrom(source.WeldelixCard);
			OperationTime = source.WeldelixOperationTime;
			PtTransactionId = source.WeldelixTransactionId.GetValueOrFakeDefault();
			TerminalId = source.TerminalId;
			EventCode = Code;
		}

		public void SetCompleted(string operationTime, int transactionId) {
			OperationTime = operationTime;
			PtTransactionId = transactionId;
		}

		protected override void WriteFields(Brarovo.Data.BrarovoEvent destination) {
			base.WriteFields(destination);

			var rmsEvent = (Brarovo.Data.WeldelixCardTransaction) destination;

			// The null check lets a missing card produce a null WeldelixCard.
			rmsEvent.WeldelixCard = card?.ConvertTo();
			rmsEvent.WeldelixOperationTime = OperationTime;
			rmsEvent.WeldelixTransactionId = PtTransactionId;
			rmsEvent.TerminalId = TerminalId;
		}

		public Brarovo.Data.WeldelixCardTransaction ConvertTo() {
			var rmsEvent = new Brarovo.Data.WeldelixCardTransaction();
			WriteFields(rmsEvent);
			return rmsEvent;
		}
	}
}
