/*
 * An edit action that sets the sum, minimum sum and maximum sum of one payment item.
 * PreCheckArguments validates the raw numbers on the stubs: sign, the upper limit, currency
 * precision, and whether the sum lies inside its bounds. WriteChanges then resolves the order and
 * item, checks their state in CheckArguments, and writes the values in Apply. When the item
 * carries currency info and the order has a nonzero rate for that currency, Apply treats the
 * inputs as amounts in that currency and stores converted values. For discount-type items on an
 * order in BILL status, it also refixes the round discounts.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
[Serializable]
internal sealed class ChangePaymentItemSum : IEditActionBase
{
	/// <summary>
	/// The ceiling for the maximum sum, which also stands in for the maximum when MaxPaymentSum is
	/// null. It allows ten integer digits and nine fractional digits.
	/// </summary>
	private const decimal MaxSumLimit = 9999999999.999999999m;

	private static void Apply(
		decimal paymentSum,
		decimal? minPaymentSum,
		decimal? maxPaymentSum,
		[NotNull] IPaymentItem paymentItem,
		[NotNull] IBaseOrderBuilder order,
		SessionContext context)
	{
		// The values are first stored unconverted. They remain so when the item has no currency
		// info or no usable rate is found.
		paymentItem.Sum = paymentSum;
		paymentItem.MinSum = minPaymentSum;
		paymentItem.MaxSum = maxPaymentSum;
	    
        if (paymentItem.CurrencyInfo != null)
	    {
		    var currentOrderCurrencyRates = ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order);
		    // If no rate matches the item's currency, FirstOrDefault returns a default pair whose
		    // Key is null. The next check rejects that pair and also a zero rate, so the
		    // unconverted values stand.
		    var orderCurrencyRate = currentOrderCurrencyRates.FirstOrDefault(x => x.Key.Id == paymentItem.CurrencyInfo.Currency.Id);
		    if (orderCurrencyRate.Key != null && orderCurrencyRate.Value != 0)
		    {
                // CurrencyInfo.Sum keeps the amount as entered, while Sum, MinSum and MaxSum
                // receive the converted amounts. A null min or max stays null from the assignments
                // above.
                paymentItem.CurrencyInfo.Sum = paymentSum;
                paymentItem.Sum = CurrencyHelper.GetSumInCurrentCurrency(orderCurrencyRate.Value, paymentSum);
                if (minPaymentSum.HasValue)
                {
	                paymentItem.MinSum = CurrencyHelper.GetSumInCurrentCurrency(orderCurrencyRate.Value, minPaymentSum.Value);
                }
                if (maxPaymentSum.HasValue)
                {
	                paymentItem.MaxSum = CurrencyHelper.GetSumInCurrentCurrency(orderCurrencyRate.Value, maxPaymentSum.Value);
                }
		    }
	    }

		// Only discount-type items on an order in BILL status trigger the round-discount refix.
		if (order.Status == Brarovo.CashServer.Services.Data.OrderStatus.BILL && paymentItem.Type.IsDiscount())
		{
			order.Discounts.RefixRoundDiscounts(order);
		}
	}

	public decimal PaymentSum { get; set; }
	public decimal? MinPaymentSum { get; set; }
	public decimal? MaxPaymentSum { get; set; }
	public IPaymentItemStub PaymentItem { get; set; }
	public IOrderStub Order { get; set; }

	string IEditActionBase.Description => GetType().Name;

	IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
	{
		var orderId = (Order as IEntity)?.Id;
		if (orderId != null)
		{
			yield return orderId.Value;
		}
	}

	IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
	{
		return Array.Empty<Permission>();
	}

	void IEditActionBase.PreCheckArguments(SessionContext context)
	{
		if (PaymentItem == null)
		{
			throw new ArgumentNullException(nameof(ChangePaymentItemSum) + "." + nameof(PaymentItem));
		}

		if (Order == null)
		{
			throw new ArgumentNullException(nameof(ChangePaymentItemSum) + "." + nameof(Order));
		}

		PreCheckArguments(PaymentSum, MinPaymentSum, MaxPaymentSum, PaymentItem, Order);
	}

	private void PreCheckArguments(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum, [NotNull] IPaymentItemStub paymentItem, [NotNull] IOrderStub order)
	{
		// A negative sum is reported as a constraint violation. The other range failures use
		// argument exceptions.
		if (paymentSum < 0)
		{
			throw new ConstraintViolationException("Cannot edit payment item with negative payment sum {0}.", paymentSum);
		}
		// A lifted comparison with null is false, so a null min or max passes both this check and
		// the limit check below.
		if (minPaymentSum < decimal.Zero)
		{
			throw new ArgumentOutOfRangeException(nameof(minPaymentSum), minPaymentSum, "Min payment sum cannot be less than zero.");
		}
		if (maxPaymentSum > MaxSumLimit)
		{
			throw new ArgumentOutOfRangeException(nameof(maxPaymentSum), maxPaymentSum, "Max payment sum cannot be greater than " + MaxSumLimit);
		}
		if (!CurrencyHelper.IsValidMoneyValue(paymentSum))
		{
			throw new ArgumentOutOfRangeException(nameof(paymentSum), paymentSum, "Payment sum doesn't satisfy the currency requirements.");
		}
		if (minPaymentSum != null && !CurrencyHelper.IsValidMoneyValue(minPaymentSum.Value))
		{
			throw new ArgumentOutOfRangeException(nameof(minPaymentSum), minPaymentSum, "Min payment sum doesn't satisfy the currency requirements.");
		}
		if (maxPaymentSum != null && !CurrencyHelper.IsValidMoneyValue(maxPaymentSum.Value))
		{
			throw new ArgumentOutOfRangeException(nameof(maxPaymentSum), maxPaymentSum, "Max payment sum doesn't satisfy the currency requirements.");
		}
		// Null bounds default to 0 and MaxSumLimit, so a single set of range checks covers every
		// combination. For example, with min null, max 100 and sum 150: minSum is 0, maxSum is
		// 100, 0 ≤ 100 passes, and 150 > 100 throws.
		var minSum = minPaymentSum ?? decimal.Zero;
		var maxSum = maxPaymentSum ?? MaxSumLimit;
		// Equal min and max are accepted, which pins the sum to that one value.
		if (minSum > maxSum)
		{
			throw new ArgumentException(string.Format("Min payment sum ({0}) must be less than max payment sum ({1})", minSum, maxSum), nameof(maxPaymentSum));
		}
		if (paymentSum < minSum)
		{
			throw new ArgumentOutOfRangeException(nameof(paymentSum), paymentSum, string.Format("Payment sum cannot be less than min payment sum ({0})", minSum));
		}
		if (paymentSum > maxSum)
		{
			throw new ArgumentOutOfRangeException(nameof(paymentSum), paymentSum, string.Format("Payment sum cannot be greater than max payment sum ({0})", maxSum));
		}
	}

		/// <summary>
		/// Unlike the custom-data action, there is no payment-type check, so the sum of any New,
		/// not externally processed item can be edited.
		/// </summary>
		private void CheckArguments(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum, [NotNull] IPaymentItem paymentItem, [NotNull] IBaseOrderBuilder order, SessionContext context)
	{
		if (paymentItem.Status != PaymentItemStatus.New)
		{
			throw new ConstraintViolationException("Cannot edit payment item in status {0}", paymentItem.Status);
		}
		if (paymentItem.IsProcessedExternally)
		{
			throw new ConstraintViolationException("Cannot edit sum of processed external payment item");
		}
		EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
		EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
	}

	/// <summary>
	/// Argument values are read into locals before the entities are resolved. The checks and Apply
	/// then run in that order, and the order is registered as changed only when neither throws.
	/// </summary>
	void IEditActionBase.WriteChanges(
		SessionContext context,
		IDictionary<int, object> createdEntities,
		IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
		int i)
	{
		var paymentSum = PaymentSum;
		var minPaymentSum = MinPaymentSum;
		var maxPaymentSum = MaxPaymentSum;
		var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
		// The conversion lambda captures the order resolved just above, so that line must come
		// first.
		var paymentItem = EditSessionWriter.GetPaymentItem(createdEntities, PaymentItem, () => EditSessionWriter.ConvertPaymentItem(PaymentItem, order));

		CheckArguments(paymentSum, minPaymentSum, maxPaymentSum, paymentItem, order, context);

		// Currency rates are looked up inside Apply, after all checks have passed.
		Apply(paymentSum, minPaymentSum, maxPaymentSum, paymentItem, order, context);

		context.CachedEntities.AddChangedOrder(order);
	}

	/// <summary>
	/// New stubs are checked against the session number and action index. Only an existing order
	/// stub gets the entity-type check.
	/// </summary>
	void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
	{
		if (PaymentItem is INewEntityStub)
		{
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)PaymentItem, sessionNumber, actionIndex);
		}

		if (Order is INewEntityStub)
		{
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
		}
		else
		{
			EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
		}
	}

	/// <summary>
	/// Nullable bounds format as empty text when null. Stubs appear as their entity id, their own
	/// ToString, or "null".
	/// </summary>
	public override string ToString() => string.Format(
		"{0}: PaymentSum=\"{1}\", MinPaymentSum=\"{2}\", MaxPaymentSum=\"{3}\", PaymentItem=\"{4}\", Order=\"{5}\"",
		GetType().Name,
		PaymentSum,
		MinPaymentSum,
		MaxPaymentSum,
		(PaymentItem as IEntity)?.Id.ToString() ?? PaymentItem?.ToString() ?? "null",
		(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
}

}
