/*
 * Derives facts about payment items for order and cheque logic: processing state, sum limits,
 * discount classification, counteragent details and whether a set of payments can share one fiscal
 * cheque. Discount checks read the item's own flags for prepayments and the payment type's flags
 * otherwise. The three cheque-combination checks filter through GetClearPayments first, so
 * discount-type and donation payments never affect their result. Counteragent lookups go through
 * the shared ServiceFactory entity store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extensions for <see cref="IPaymentItem"/>
	/// </summary>
	public static class PaymentItemExtensions
	{
		/// <summary>
		/// An item counts as processed either by having the Processed status or by its
		/// external-processing flag, whatever its status is.
		/// </summary>
		public static bool IsProcessedPayment(this IPaymentItem p)
		{
			return p.Status == PaymentItemStatus.Processed || p.IsProcessedExternally;
		}

		/// <summary>
		/// Removed items, with or without printing, stay listed only while
		/// FailedToRemovePrepayOnStorno is set.
		/// </summary>
		public static bool IsVisibleInPrepayments(this IPaymentItem item)
		{
			return item.Status.NotIn(PaymentItemStatus.Removed, PaymentItemStatus.RemovedWithoutPrinting) || item.FailedToRemovePrepayOnStorno;
		}

		/// <summary>
		/// A prepayment is never a purchase, whatever its sign. Otherwise a negative sum marks a
		/// purchase; for example, Sum -100 with Prepay false gives true.
		/// </summary>
		public static bool IsPurchase(this IPaymentItem paymentItem)
		{
			if (paymentItem.Prepay)
				return false;
			return paymentItem.Sum < 0;
		}

		public static string GetCounteragentName(this IPaymentItem paymentItem)
		{
			return paymentItem.GetCounteragentStringProperty(user => user.Name);
		}

		public static string GetCounteragentCardNumber(this IPaymentItem paymentItem)
		{
			return paymentItem.GetCounteragentStringProperty(user => user.Card);
		}

		/// <summary>
		/// Only credit payment items carry a counteragent. Other items, or an id the entity store
		/// returns null for, give an empty string rather than null.
		/// </summary>
		private static string GetCounteragentStringProperty(this IPaymentItem paymentItem, Func<IUser, string> propertyAccessor)
		{
			var creditPaymentItem = paymentItem as ICreditPaymentItem;
			if (creditPaymentItem == null)
				return string.Empty;

			var counteragent = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(creditPaymentItem.CreditCounteragentId);
			return counteragent != null ? propertyAccessor(counteragent) : string.Empty;
		}

		/// <summary>
		/// External items still in New status have not yet been processed here.
		/// </summary>
		public static bool IsExternalNonProcessedInternally(this IPaymentItem paymentItem)
		{
			return paymentItem.IsExternal && paymentItem.Status == PaymentItemStatus.New;
		}

		public static decimal GetEffectiveMinSum(this IPaymentItem paymentItem)
		{
			if (paymentItem == null)
				throw new ArgumentNullException(nameof(paymentItem));
			return paymentItem.MinSum ?? 0;
		}

		public static decimal GetEffectiveMaxSum(this IPaymentItem paymentItem)
		{
			if (paymentItem == null)
				throw new ArgumentNullException(nameof(paymentItem));
			// With no MaxSum set, the cap falls back to a fixed large decimal, so callers always
			// get a concrete bound.
			return paymentItem.MaxSum ?? 9999999999.999999999m;
		}

		/// <summary>
		/// Clamps sum into [MinSum, MaxSum] and ignores any bound that is unset; with MinSum 10 and
		/// MaxSum 50, 5 gives 10, 70 gives 50 and 30 stays 30. The minimum is checked first.
		/// </summary>
		public static decimal CoerceSum(this IPaymentItem paymentItem, decimal sum)
		{
			if (paymentItem == null)
				throw new ArgumentNullException(nameof(paymentItem));
			if (paymentItem.MinSum.HasValue && sum < paymentItem.MinSum.Value) return paymentItem.MinSum.Value;
			if (paymentItem.MaxSum.HasValue && sum > paymentItem.MaxSum.Value) return paymentItem.MaxSum.Value;
			return sum;
		}

		/// <summary>
		/// True only for the statuses PaymentModuleFinished, Processed and ProcessedExternally.
		/// </summary>
		public static bool NeedProcessToRemove(this IPaymentItem item)
		{
			return item.Status.In(PaymentItemStatus.PaymentModuleFinished, PaymentItemStatus.Processed, PaymentItemStatus.ProcessedExternally);
		}

		public static bool IsSameTypeAndCurrency(this IPaymentItem first, IPaymentItem second)
		{
			// A missing CurrencyInfo counts as a null currency, so two items without currency info
			// match when their types are the same reference.
			return first.IsSameTypeAndCurrency(second.Type, second.CurrencyInfo?.Currency);
		}

		public static bool IsSameTypeAndCurrency(this IPaymentItem item, IPaymentType type, IAdditionalCurrency currency)
		{
			return item.Type == type && item.CurrencyInfo?.Currency == currency;
		}

		/// <summary>
		/// Debt is allowed only for non-prepay items whose type is cash and prints a cheque.
		/// </summary>
		public static bool IsCanDebt(this IPaymentItem paymentItem)
		{
			if (paymentItem == null)
				throw new ArgumentNullException(nameof(paymentItem));
			if (paymentItem.Prepay)
				return false;
			return paymentItem.Type.IsCash() && paymentItem.Type.PrintCheque;
		}

		public static bool CanDisplayChange(this IPaymentItem paymentItem)
		{
			if (paymentItem == null)
				throw new ArgumentNullException(nameof(paymentItem));
			return paymentItem.Type.CanDisplayChange && !paymentItem.IsProcessedExternally;
		}

		/// <summary>
		/// Produces one "type name - money" entry per item, formatted with the item's additional
		/// currency when there is one, and joins the entries with a comma and a newline.
		/// </summary>
		public static string GetString(this IReadOnlyCollection<IPaymentItem> paymentItems)
		{
			return paymentItems
				.Select(
					x =>
						x.Type.Name + " - " + x.Sum.MoneyToShortString(x.CurrencyInfo?.Currency.ConvertTo()))
				.Join("," + Environment.NewLine);
		}

		/// <summary>
		/// Prepayments keep their own discount flags, while other items take them from their
		/// payment type.
		/// </summary>
		public static bool IsProcessedAsDiscount(this IPaymentItem paymentItem)
		{
			return paymentItem.Prepay
				? paymentItem.IsProcessedAsDiscount
				: paymentItem.Type.ProcessAsDiscount;
		}

		public static bool IsFiscalizedAsDiscount(this IPaymentItem paymentItem)
		{
			return paymentItem.Prepay
				? paymentItem.IsFiscalizedAsDiscount
				: paymentItem.Type.FiscalizeAsDiscount;
		}

		public static bool IsDiscount(this IPaymentItem paymentItem)
		{
			return paymentItem.IsProcessedAsDiscount() || paymentItem.IsFiscalizedAsDiscount();
		}

		/// <summary>
		/// Проверяет, является ли платеж оплатой как BRARATRO КАРТОЙ 5.1 и был ли он авторизован.
		/// </summary>
		/// <param name="paymentItem">Оплата.</param>
		/// <returns>true, если платеж является оплатой как BRARATRO КАРТОЙ 5.1 и был авторизован.</returns>
		public static bool IsAuthorizedBraratroCard51Payment(this IPaymentItem paymentItem)
		{
			return paymentItem is IBraratroCard51PaymentItem braratroCard51PaymentItem && braratroCard51PaymentItem.AuthorizationData != null;
		}

		/// <summary>
		/// Проверяет, печатается ли список оплат в одном чеке.
		/// </summary>
		/// <param name="payments">Оплаты.</param>
		/// <returns>
		/// true, если все оплаты могут печататься в одном чеке.
		/// false, иначе.
		/// </returns>
		public static bool IsFiscallyCombinablePayments(this IReadOnlyCollection<IPaymentItem> payments)
		{
			// The clear payments must either all print a cheque or all not print one. A
			// cheque-printing item plus a non-printing item gives false; only non-printing items
			// give true.
			if (payments.Count == 0)
			{
				return true;
			}

			var clearPayments = payments.GetClearPayments().ToArray();
			var hasNonFiscalPayments = clearPayments.Any(pi => !pi.Type.PrintCheque);
			var hasFiscalPayments = clearPayments.Any(pi => pi.Type.PrintCheque);

			if (!hasFiscalPayments)
			{
				return true;
			}

			return !hasNonFiscalPayments;
		}

		/// <summary>
		/// Проверяет, печатается ли список предоплат в одном чеке.
		/// </summary>
		/// <param name="payments">Предоплаты.</param>
		/// <returns>
		/// true, если все предоплаты могут печататься в одном чеке.
		/// false, иначе.
		/// </returns>
		public static bool IsFiscallyCombinablePrepay(this IReadOnlyCollection<IPaymentItem> payments)
		{
			// Combinable when there is no clear prepayment, or when the clear payments are all
			// cheque-printing or all non-printing.
			if (!payments.Any())
			{
				return true;
			}

			var clearPayments = payments.GetClearPayments().ToArray();
			var firstPrepay = clearPayments.FirstOrDefault(p => p.Prepay);

			if (firstPrepay == null)
			{
				return true;
			}

			var allFiscal = clearPayments.All(p => p.Type.PrintCheque);
			var allNonFiscal = !firstPrepay.Type.PrintCheque && !clearPayments.Any(p => p.Type.PrintCheque);
			return allFiscal || allNonFiscal;
		}

		/// <summary>
		/// Проверяет, могут ли платежи печататься в одном чеке как при использовании указанной предоплаты.
		/// </summary>
		/// <param name="payments">Оплаты.</param>
		/// <param name="paymentType">Тип оплаты.</param>
		/// <returns>
		/// true, если платежи с учетом указанной предоплаты могут печататься в одном чеке.
		/// false, иначе.
		/// </returns>
		public static bool IsFiscallyCombinableWithPrepay(this IReadOnlyCollection<IPaymentItem> payments, IPaymentType paymentType)
		{
			// A prepay of paymentType is combinable when there is no clear prepayment, when the
			// type counts as a discount, or when its PrintCheque flag equals that of the existing
			// prepayment.
			if (payments.Count == 0)
			{
				return true;
			}

			var firstPrepay = payments.GetClearPayments().FirstOrDefault(p => p.Prepay);

			return firstPrepay == null || paymentType.IsDiscount() ||
				firstPrepay.Type.PrintCheque == paymentType.PrintCheque && !firstPrepay.Type.PrintCheque == !paymentType.PrintCheque;
		}

		/// <summary>
		/// Получает платежи, влияющие на фискализацию.
		/// </summary>
		/// <param name="payments">Платежи.</param>
		/// <returns>Платежи, влияющие на фискализацию.</returns>
		public static IEnumerable<IPaymentItem> GetClearPayments(this IEnumerable<IPaymentItem> payments)
		{
			// Drops donation items and items whose payment type counts as a discount.
			return payments.Where(p => !p.Type.IsDiscount() && p.DonationInfo == null);
		}
	}
}
