/*
 * A CardTransaction that also records a card secret string, a device id, a payment method, and an
 * operation time and transaction id. The long constructor hands the common transaction data to
 * CardTransaction and stores the five extra values; the short one sets only id and date and leaves
 * the extras at their field defaults.
 */
using System;
using System.Xml.Serialization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Карта для фиксации денег на ней
	/// </summary>
	[DataClass("LuckyTicketCardTransaction")]
	public class LuckyTicketCardTransaction : CardTransaction
	{
		/// <summary>Конструктор для RPC</summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.", false)]
		public LuckyTicketCardTransaction() // for rpc
		{
		}

		/// <summary>
		/// The nullable flags executed, accepted and verified, together with originalTransactionId,
		/// go straight to the base; this constructor neither checks nor combines them.
		/// </summary>
		public LuckyTicketCardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type, decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId, string cardSecret, Guid? deviceId, LuckyTicketPaymentMethod method, DateTime? luckyTicketOperationTime, int? luckyTicketTransactionId) : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
		{
			this.cardSecret = cardSecret;
			this.deviceId = deviceId;
			this.method = method;
			this.luckyTicketOperationTime = luckyTicketOperationTime;
			this.luckyTicketTransactionId = luckyTicketTransactionId;
		}

		public LuckyTicketCardTransaction(Guid id, DateTime date) : base(id, date)
		{
		}
		
		public string CardSecret
		{
			get { return cardSecret; }
			set { cardSecret = value; }
		}
		
		public Guid? DeviceId
		{
			get { return deviceId; }
			set { deviceId = value; }
		}
		
		public LuckyTicketPaymentMethod Method
		{
			get { return method; }
			set { method = value; }
		}

		public DateTime? LuckyTicketOperationTime
		{
			get { return luckyTicketOperationTime; }
			set { luckyTicketOperationTime = value; }
		}

		/// <summary>
		/// Nullable, so an absent transaction number stays null instead of reading as 0.
		/// </summary>
		public int? LuckyTicketTransactionId
		{
			get { return luckyTicketTransactionId; }
			set { luckyTicketTransactionId = value; }
		}

		private string cardSecret;
		private Guid? deviceId;
		private LuckyTicketPaymentMethod method;
		private DateTime? luckyTicketOperationTime;
		private int? luckyTicketTransactionId;
	}
}
