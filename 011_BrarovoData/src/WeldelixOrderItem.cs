/*
 * Abstract order item with no fields of its own. Its three constructors only forward to
 * CardOperationOrderItem, so any extra state belongs in concrete subclasses.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("WeldelixOrderItem")]
	public abstract class WeldelixOrderItem : CardOperationOrderItem
	{
		protected WeldelixOrderItem()
	{
	}

		/// <summary>
		/// Passes all sixteen values on unchanged and does nothing else.
		/// </summary>
		protected WeldelixOrderItem(Guid id, Product dish, decimal? amount, decimal? fixedPrice, OrderDeletionMethod delMethod,
			RemovalType removalType, OrderItemStatus status, CookingCourse cookingCourse, bool delivered, bool printed,
			DateTime? cookingStartTime, OrderGuest guest, decimal? price, PaymentSystem paymentSystem, CardTransaction transaction, Cheque cheque)
			: base(id, dish, amount, fixedPrice, delMethod, removalType, status, cookingCourse, delivered, printed, cookingStartTime, guest, price, paymentSystem, transaction, cheque)
	{
	}

		protected WeldelixOrderItem(Guid id)
			: base(id) {}
	}
}
