/*
 * Two abstract bases, one derived from ServiceOrderItem and one from PaymentItem, each add a card
 * transaction and a cheque reference. The order item also adds a PaymentSystem. The full
 * constructors forward every base argument unchanged and store only their own extra fields, and
 * every property is an unchecked get and set.
 */
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
	[DataClass("CardOperationOrderItem")]
	public abstract class CardOperationOrderItem : ServiceOrderItem
	{
		private PaymentSystem paymentSystem;
		private CardTransaction transaction;
		private Cheque cheque;

		protected CardOperationOrderItem()
		{
		}

		/// <summary>
		/// The first thirteen arguments go to the ServiceOrderItem base in the same order. Only the
		/// final three are kept here, with no null checks.
		/// </summary>
		protected CardOperationOrderItem(Guid id, Product dish, decimal? amount, decimal? fixedPrice, OrderDeletionMethod delMethod, RemovalType removalType, OrderItemStatus status, CookingCourse cookingCourse, bool delivered, bool printed, DateTime? cookingStartTime, OrderGuest guest, decimal? price, PaymentSystem paymentSystem, CardTransaction transaction, Cheque cheque) : base(id, dish, amount, fixedPrice, delMethod, removalType, status, cookingCourse, delivered, printed, cookingStartTime, guest, price)
		{
			this.paymentSystem = paymentSystem;
			this.transaction = transaction;
			this.cheque = cheque;
		}

		/// <summary>
		/// PaymentSystem, Transaction and Cheque all stay null until assigned.
		/// </summary>
		protected CardOperationOrderItem(Guid id) : base(id)
		{
		}

		public PaymentSystem PaymentSystem
		{
			get { return paymentSystem; }
			set { paymentSystem = value; }
		}

		public CardTransaction Transaction
		{
			get { return transaction; }
			set { transaction = value; }
		}

		public Cheque Cheque
		{
			get { return cheque; }
			set { cheque = value; }
		}
	}

	/// <summary>
	/// Because it derives from PaymentItem rather than ServiceOrderItem, it repeats the transaction
	/// and cheque fields instead of sharing them with CardOperationOrderItem, and it has no
	/// PaymentSystem.
	/// </summary>
	[DataClass("CardPaymentItem")]
	public abstract class CardPaymentItem : PaymentItem
	{
		private CardTransaction transaction;
		private Cheque cheque;

		protected CardPaymentItem()
		{
		}

		/// <summary>
		/// Status through cardInfo go to the PaymentItem base, and only transaction and cheque are
		/// stored here.
		/// </summary>
		protected CardPaymentItem(Guid id, PaymentItemStatus status, PaymentType type, bool prepay, decimal? amount, bool rollBackOnFinish, Guid? counteragentId, AuthCardInfo cardInfo, CardTransaction transaction, Cheque cheque) : base(id, status, type, prepay, amount, rollBackOnFinish, counteragentId, cardInfo)
		{
			this.transaction = transaction;
			this.cheque = cheque;
		}

		protected CardPaymentItem(Guid id) : base(id)
		{
		}

		public CardTransaction Transaction
		{
			get { return transaction; }
			set { transaction = value; }
		}

		public Cheque Cheque
		{
			get { return cheque; }
			set { cheque = value; }
		}
	}
}
