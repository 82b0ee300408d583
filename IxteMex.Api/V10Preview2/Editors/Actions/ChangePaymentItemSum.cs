/*
 * Changes the sum of a payment item in an order, together with its optional minimum and maximum
 * sums. PreCheckArguments validates the requested values using only the stubs, and
 * CheckEntityStubs validates the stubs themselves. WriteChanges then resolves the real order and
 * payment item from created or cached entities, checks their state, applies the values and
 * registers the order as changed. If the payment has currency info with a matching nonzero rate,
 * the given values are treated as amounts in that currency and converted. Changing a discount
 * payment on a new order also refixes the order's round discounts.
 */
extern alias IxteMexApiV10;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class ChangePaymentItemSum : IEditActionBase
    {
        /// <summary>
        /// Writes the requested values unchanged first. They are replaced by converted amounts only
        /// when a usable rate for the payment's currency is found among the order's current or
        /// fixed rates.
        /// </summary>
        private static void Apply(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum, IPaymentItem paymentItem, IBaseOrderBuilder order, SessionContext context)
        {
            paymentItem.Sum = paymentSum;
            paymentItem.MinSum = minPaymentSum;
            paymentItem.MaxSum = maxPaymentSum;
            if (paymentItem.CurrencyInfo != null)
            {
                var additionalCurrencyInfo = ServiceFactory.Instance.CurrencyRates
                    .GetCurrentOrFixedCurrencyRates(order)
                    .FirstOrDefault(x => x.Key.Id == paymentItem.CurrencyInfo.Currency.Id);
                // FirstOrDefault over key/value pairs returns a default pair with a null Key when
                // no currency matches. A zero rate is also skipped, so in both cases the values
                // stay as written above.
                if (additionalCurrencyInfo.Key != null && additionalCurrencyInfo.Value != 0)
                {
                    // The raw input is kept as the amount in the payment's currency, while Sum
                    // holds its converted equivalent.
                    paymentItem.CurrencyInfo.Sum = paymentSum;
                    paymentItem.Sum = CurrencyHelper.GetSumInCurrentCurrency(additionalCurrencyInfo.Value, paymentSum);

                    // A null bound stays null, and only a present bound is converted with the same
                    // rate.
                    if (minPaymentSum.HasValue)
                    {
                        paymentItem.MinSum = CurrencyHelper.GetSumInCurrentCurrency(additionalCurrencyInfo.Value, minPaymentSum.Value);
                    }

                    if (maxPaymentSum.HasValue)
                    {
                        paymentItem.MaxSum = CurrencyHelper.GetSumInCurrentCurrency(additionalCurrencyInfo.Value, maxPaymentSum.Value);
                    }
                }
            }

            // Only a discount payment on an order in NEW status triggers refixing of the order's
            // round discounts.
            if (order.Status == OrderStatus.NEW && paymentItem.Type.IsDiscount())
            {
                order.Discounts.RefixRoundDiscounts(order);
            }
        }

        #region Generated
        /// <summary>
        /// Новый номинал платежа
        /// </summary>
        public decimal PaymentSum { get; set; }

        /// <summary>
        /// Новый минимальный номинал платежа
        /// </summary>
        public decimal? MinPaymentSum { get; set; }

        /// <summary>
        /// Новый максимальный номинал платежа
        /// </summary>
        public decimal? MaxPaymentSum { get; set; }

        /// <summary>
        /// Платеж, номинал которого изменяется
        /// </summary>
        public IPaymentItemStub PaymentItem { get; set; }

        /// <summary>
        /// Заказ, в котором имеется платеж
        /// </summary>
        public IOrderStub Order { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Only an Order stub that is an IEntity yields an id to lock. Any other stub yields
        /// nothing.
        /// </summary>
        System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity entity)
            {
                yield return entity.Id;
            }
        }

        System.Collections.Generic.IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // The action requires no permissions.
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// The null checks run first so the value checks below always receive non-null stubs.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (PaymentItem == null)
            {
                throw new ArgumentNullException("ChangePaymentItemSum.PaymentItem");
            }

            if (Order == null)
            {
                throw new ArgumentNullException("ChangePaymentItemSum.Order");
            }

            PreCheckArguments(PaymentSum, MinPaymentSum, MaxPaymentSum, PaymentItem, Order);
        }

        void PreCheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] decimal? minPaymentSum, [AutoGenerated] decimal? maxPaymentSum, [AutoGenerated] IPaymentItemStub paymentItem, [AutoGenerated] IOrderStub order)
        {
            if (paymentSum < 0)
            {
                throw new ConstraintViolationException(@"Cannot edit payment item with negative payment sum {0}.", paymentSum);
            }

            // Lifted comparison: a null minimum compares false and passes. The same applies to a
            // null maximum in the next check.
            if (minPaymentSum < decimal.Zero)
            {
                throw new ArgumentOutOfRangeException(@"minPaymentSum", minPaymentSum, @"Min payment sum cannot be less than zero.");
            }
            if (maxPaymentSum > 9999999999.999999999m)
            {
                throw new ArgumentOutOfRangeException(@"maxPaymentSum", maxPaymentSum, @"Max payment sum cannot be greater than " + 9999999999.999999999m);
            }
            // Each supplied value must also pass the currency format check. Null bounds skip it.
            if (!CurrencyHelper.IsValidMoneyValue(paymentSum))
            {
                throw new ArgumentOutOfRangeException(@"paymentSum", paymentSum, @"Payment sum doesn't satisfy the currency requirements.");
            }
            if (minPaymentSum != null && !CurrencyHelper.IsValidMoneyValue(minPaymentSum.Value))
            {
                throw new ArgumentOutOfRangeException(@"minPaymentSum", minPaymentSum, @"Min payment sum doesn't satisfy the currency requirements.");
            }
            if (maxPaymentSum != null && !CurrencyHelper.IsValidMoneyValue(maxPaymentSum.Value))
            {
                throw new ArgumentOutOfRangeException(@"maxPaymentSum", maxPaymentSum, @"Max payment sum doesn't satisfy the currency requirements.");
            }

            // Missing bounds default to zero and the largest allowed sum. For example, min 10 with
            // no max and sum 5 becomes min 10, max 9999999999.999999999, and 5 < 10 throws.
            var min = minPaymentSum ?? decimal.Zero;
            var max = maxPaymentSum ?? 9999999999.999999999m;
            // For example, min 20 and max 10 throw here, naming maxPaymentSum, before the sum
            // itself is compared.
            if (min > max)
            {
                throw new ArgumentException($"Min payment sum ({min}) must be less than max payment sum ({max})", nameof(maxPaymentSum));
            }
            if (paymentSum < min)
            {
                throw new ArgumentOutOfRangeException(nameof(paymentSum), paymentSum, $"Payment sum cannot be less than min payment sum ({min})");
            }
            if (paymentSum > max)
            {
                throw new ArgumentOutOfRangeException(nameof(paymentSum), paymentSum, $"Payment sum cannot be greater than max payment sum ({max})");
            }
        }

        /// <summary>
        /// Unlike PreCheckArguments, these checks need the resolved entities, so they run inside
        /// WriteChanges.
        /// </summary>
        void CheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] decimal? minPaymentSum, [AutoGenerated] decimal? maxPaymentSum, [AutoGenerated] IPaymentItem paymentItem, [AutoGenerated] IBaseOrderBuilder order, SessionContext context)
        {
            // Only New payments can change their sum, and an externally processed one is
            // refused next.
            if (paymentItem.Status != PaymentItemStatus.New)
            {
                throw new ConstraintViolationException("Cannot edit payment item in status {0}", paymentItem.Status);
            }

            if (paymentItem.IsProcessedExternally)
            {
                throw new ConstraintViolationException("Cannot edit sum of processed external payment item");
            }

            // The order must be open and have no fiscalization error, whatever the payment's
            // state.
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
        }

        void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionIndex)
        {
            // The requested values are copied into locals before the entities are resolved, and
            // only these copies are passed on.
            decimal cachedPaymentSum = PaymentSum;
            decimal? cachedMinPaymentSum = MinPaymentSum;
            decimal? cachedMaxPaymentSum = MaxPaymentSum;

            // The order is resolved first because the converter for a stub payment item is given
            // this resolved order.
            IBaseOrderBuilder cachedOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // A payment item already created in this session is taken from createdEntities.
            // Otherwise it is converted from the stub.
            IPaymentItem cachedPaymentItem = EditSessionWriter.GetPaymentItem(createdEntities, PaymentItem, () =>EditSessionWriter.ConvertPaymentItem(PaymentItem, cachedOrder));

            var convertedCachedPaymentItem = cachedPaymentItem;

            // Checks run before Apply, so a rejected item or order is left unmodified.
            CheckArguments(cachedPaymentSum, cachedMinPaymentSum, cachedMaxPaymentSum, convertedCachedPaymentItem, cachedOrder, context);

            Apply(cachedPaymentSum, cachedMinPaymentSum, cachedMaxPaymentSum, convertedCachedPaymentItem, cachedOrder, context);
            // Registering the order lets the session see it as changed after Apply.
            context.CachedEntities.AddChangedOrder(cachedOrder);
        }

        /// <summary>
        /// New-entity stubs are validated against the session number and action index. An existing
        /// Order stub must resolve to an IBaseOrderEntity, while an existing PaymentItem stub is
        /// not checked here.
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
        /// Entity stubs print their Id. Other stubs use their own ToString, and a null stub prints
        /// "null".
        /// </summary>
        public override string ToString()
        {
            return
                $"{GetType().Name}: PaymentSum=\"{PaymentSum}\", MinPaymentSum=\"{MinPaymentSum}\", MaxPaymentSum=\"{MaxPaymentSum}\", PaymentItem=\"{(PaymentItem is IEntity converted_entity ? converted_entity.Id.ToString() : PaymentItem?.ToString() ?? "null")}\", Order=\"{(Order is IEntity converted_entity_0 ? converted_entity_0.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }
        #endregion
    }
}
