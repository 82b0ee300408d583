using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extensions for <see cref="IOrderPaymentTransaction"/>.
	/// </summary>
	public static class OrderPaymentTransactionExtensions
	{
		/// <summary>
		/// Check that prepayment transaction is returning.
		/// </summary>
		/// <param name="prepayTransaction">Prepayment transaction.</param>
		/// <returns>True if payment transaction is returning.</returns>
		public static bool IsPrepayReturning(this IOrderPrepayTransaction prepayTransaction)
		{
			// A negative sum means a returning prepayment; a zero sum is not returning.
			return prepayTransaction.Sum < 0;
		}

		/// <summary>
		/// Проверяет, является ли эта транзакция фактической скидкой.
		/// Может возвращать false даже для транзакций с типом оплаты, у которого свойство <see cref="IPaymentType.ProcessAsDiscount"/> равно true.
		/// </summary>
		/// <param name="t">Транзакция.</param>
		/// <returns>
		/// Является ли эта транзакция фактической скидкой.
		/// True, если <see cref="IOrderPrepayClosedTransaction"/> или <see cref="IOrderPrepayTransaction"/> и <see cref="IOrderPaymentTransaction.IsProcessedAsDiscount"/> равно true;
		/// иначе, <see cref="IPaymentType.ProcessAsDiscount"/> у типа оплаты.
		/// </returns>
		public static bool IsProcessedAsDiscount(this IOrderPaymentTransaction t)
		{
			// Prepayment transactions use their own flag, while all other transactions use the
			// payment type setting. This is why the result can differ from ProcessAsDiscount.
			return t is IOrderPrepayClosedTransaction || t is IOrderPrepayTransaction
				? t.IsProcessedAsDiscount
				: t.PaymentType.ProcessAsDiscount;
		}

		private static bool IsFiscalizedAsDiscount(this IOrderPaymentTransaction t)
		{
			// Follows the same split as IsProcessedAsDiscount, but for how the transaction is
			// fiscalized.
			return t is IOrderPrepayClosedTransaction || t is IOrderPrepayTransaction
				? t.IsFiscalizedAsDiscount
				: t.PaymentType.FiscalizeAsDiscount;
		}

		/// <summary>
		/// Проверяет, является ли транзакция платежем.
		/// </summary>
		/// <param name="t">Транзакция.</param>
		/// <returns>
		/// true, если платеж
		/// false, иначе.
		/// </returns>
		public static bool IsPayable(this IOrderPaymentTransaction t)
		{
			// Anything that is not a discount counts as a payment.
			return !IsDiscount(t);
		}

		/// <summary>
		/// Проверяет, является ли транзакция скидкой.
		/// </summary>
		/// <param name="t">Транзакция.</param>
		/// <returns>
		/// true, если скидка
		/// false, иначе.
		/// </returns>
		public static bool IsDiscount(this IOrderPaymentTransaction t)
		{
			// Either flag is enough to make the transaction a discount.
			return
				t.IsProcessedAsDiscount() ||
				t.IsFiscalizedAsDiscount();
		}
	}
}
