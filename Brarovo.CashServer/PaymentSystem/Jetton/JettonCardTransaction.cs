/*
 * Records a jetton card operation as a row of the shared FrontDataTransaction table and converts
 * it to the back-office Brarovo.Data.JettonCardTransaction. Every constructor stamps EventCode
 * with the JetCT code. A transaction is created with its card, and later SetCompleted or the
 * mapped setters fill in the operation time and transaction id. ConvertTo writes the base fields
 * through WriteFields, followed by the card, the time and the id.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using JettonCard = Brarovo.CashServer.PaymentSystem.Jetton.Cards.JettonCard;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using BrarovoEvent = Brarovo.CashServer.Data.BrarovoEvent;

namespace Brarovo.CashServer.PaymentSystem.Jetton
{
	/// <summary>
	/// Jetton card transaction. CashServer part.
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
	public sealed class JettonCardTransaction : Brarovo.CashServer.Data.CardTransaction, IRmsCompatible<Brarovo.Data.JettonCardTransaction>
	{
		#region Constants

		internal const string Code = "JetCT";

		#endregion

		#region Properties

		/// <summary>
		/// Null when built by the parameterless constructor; WriteFields then leaves the back-office card unset.
		/// </summary>
		private readonly JettonCard card;
		/// <summary>
		/// Both stay null until SetCompleted or the column setters assign them, and WriteFields
		/// passes them on unchanged, nulls included.
		/// </summary>
		private DateTime? operationTime;
		private Guid? transactionId;

		[Column("JettonOperationType", DbType = "datetime", CanBeNull = true)]
		public DateTime? JeOperationTime {
			get { return operationTime; }
			set { operationTime = value; }
		}

		/// <summary>
		/// The second attribute applies only under the SQLite configuration: there the Guid is
		/// stored as TEXT in a column created with COLLATE NOCASE, so text forms that differ only
		/// in letter case compare equal.
		/// </summary>
		[Column("JettonTransactionId", DbType = "uniqueidentifier", CanBeNull = true)]
		[Column("JettonTransactionId", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", CanBeNull = true, Configuration = "SQLite")]
		public Guid? JeTransactionId {
			get { return transactionId; }
			set { transactionId = value; }
		}

		#endregion

		#region Constructors

		public JettonCardTransaction() {
			EventCode = Code;
		}

		public JettonCardTransaction(DateTime date, IPaymentSystem paymentSystem, CardTransactionType type,
			Guid? sessionId, decimal? sum, JettonCard card) :
				base(date, paymentSystem, type, sessionId, sum) {
			this.card = card;
			EventCode = Code;
		}

		#endregion

		public void SetCompleted(DateTime operationTime, Guid? transactionId) {
			this.operationTime = operationTime;
			this.transactionId = transactionId;
		}

		#region IRmsCompatible

		protected override void WriteFields(Brarovo.Data.BrarovoEvent destination) {
			base.WriteFields(destination);

			// The cast throws InvalidCastException if destination is not a back-office
			// JettonCardTransaction; ConvertTo always passes one.
			var rmsEvent = (Brarovo.Data.JettonCardTransaction) destination;

			// A new back-office card is built from ExternalId alone.
			rmsEvent.JettonCard = card != null ? new Brarovo.Data.JettonCard(card.ExternalId) : null;
			rmsEvent.JettonOperationTime = operationTime;
			rmsEvent.JettonTransactionId = transactionId;
		}

		Brarovo.Data.JettonCardTransaction IRmsCompatible<Brarovo.Data.JettonCardTransaction>.ConvertTo() {
			var rmsEvent = new Brarovo.Data.JettonCardTransaction();
			WriteFields(rmsEvent);
			return rmsEvent;
		}

		#endregion

		public override string ToString() {
			return $"{{{GetType().Name}: Date={Date}, Type={Type}, Sum={Sum}, Card={card}, OperationTime={JeOperationTime}, TransactionId={JeTransactionId}}}";
		}
	}
}
