/*
 * Creates a payment item with a caller-supplied id, flags it as processed and fiscalized
 * externally and adds it to an order, converting the sum when an additional currency is given. The
 * static Apply does this work for both this action and AddExternalFiscalizedPaymentItem, and the
 * instance members mirror that class, adding only the id rule. PreCheckArguments rejects an empty
 * id before the shared sum check. CheckArguments records the id in the session context before the
 * shared order rules. WriteChanges resolves the stubs, runs those checks, applies the change and
 * stores the result under the action index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Orders;
using Brarovo.Data;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Extensions;
using Brarovo.Framework.Common.Currency;
using IAdditionalCurrency = IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IEntity = IxteMex.Api.Data.Common.IEntity;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;

#pragma warning disable 618

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    /// Edit action for an externally fiscalized payment whose item id is chosen by the caller
    /// through Id.
    /// </summary>
    [Serializable]
    internal sealed class AddExternalFiscalizedPaymentItemWithPredefinedId : IEditActionBase
    {
        internal static ActionResult<IPaymentItem> Apply(Guid id, decimal paymentSum, IPaymentItemAdditionalData? additionalData, IAdditionalCurrency? currency, Brarovo.CashServer.Services.Data.IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest? guest, SessionContext context)
        {
            // paymentSum is in the additional currency when one is given; processedSum is what the
            // item stores, and it stays equal to paymentSum unless a usable rate is found.
            decimal processedSum = paymentSum;
            CurrencyInfo? currencyInfo = null;
            if (currency != null)
            {
                // The rate is looked up by currency id among the order's current or fixed rates;
                // when nothing matches, FirstOrDefault over key-value pairs yields a pair whose
                // Key is null.
                KeyValuePair<Brarovo.CashServer.Services.Data.IAdditionalCurrency, decimal> rate = ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order).FirstOrDefault(x => x.Key.Id == currency.Id);
                // A missing or zero rate skips conversion. Example: a currency with no matching
                // rate leaves a sum of 100 at 100 and currencyInfo null, so the item carries no
                // currency data.
                if (rate.Key != null && rate.Value != decimal.Zero)
                {
                    // currencyInfo keeps the amount in the additional currency in Sum, while the
                    // converted amount goes to processedSum.
                    currencyInfo = new CurrencyInfo(rate.Key, rate.Value) {Sum = paymentSum};
                    processedSum = CurrencyHelper.GetSumInCurrentCurrency(currencyInfo.Rate, paymentSum);
                }
            }

            IPaymentItem paymentItem;
            // Service-layer configuration errors are rethrown as the API's
            // PaymentTypeConfigurationException with the payment type id and the original message;
            // other exceptions pass through unchanged.
            try
            {
                paymentItem = paymentType.CreatePaymentItem(id, additionalData, guest?.Id, context.AuthData, currencyInfo);
            }
            catch (Brarovo.CashServer.Services.Exceptions.ExternalPaymentTypeConfigurationException exception)
            {
                throw new PaymentTypeConfigurationException(paymentType.Id, exception.Message);
            }

            // The three flags and the sum are set after creation and before the next two calls, so
            // NotifyBeforePaymentAdded and AddExternalPaymentItem both receive the final values.
            paymentItem.IsExternal = true;
            paymentItem.IsProcessedExternally = true;
            paymentItem.IsFiscalizedExternally = true;
            paymentItem.Sum = processedSum;

            // The notification runs before the item is added to the order.
            EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);
            ServiceFactory.Instance.Orders.AddExternalPaymentItem(order, paymentItem);
            // The API entity is built from both the item and the order through the factory passed
            // here.
            return ActionResult.FromEntity(paymentItem, p => p.CreateFrom(paymentItem, order));
        }

        /// <summary>
        /// Gets or sets Id of payment item to be created. Method will fail in case of Id conflict with another payment item.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets sum to be paid.
        /// </summary>
        public decimal PaymentSum { get; set; }

        /// <summary>
        /// Gets or sets additional data of payment item.
        /// </summary>
        public IPaymentItemAdditionalData? AdditionalData { get; set; }

        /// <summary>
        /// Gets or sets additional currency with which the payment will be made.
        /// </summary>
        public IAdditionalCurrency? Currency { get; set; }

        /// <summary>
        /// Gets or sets payment type to be applied.
        /// </summary>
        public IPaymentType PaymentType { get; set; }

        /// <summary>
        /// Gets or sets order to apply payment type for.
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// Gets or sets guest which payment item should handle. May be <see langword="null" /> for order shared payment item (works only for order, not bill).
        /// </summary>
        public IOrderGuestItemStub? Guest { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// The order is locked only when its stub is an IEntity.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity entity)
            {
                yield return entity.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        /// <summary>
        /// These messages use the name AddExternalFiscalizedPaymentItem, so they read the same as
        /// those of the generated-id action.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (PaymentType == null)
            {
                throw new ArgumentNullException(nameof(AddExternalFiscalizedPaymentItem) + ".PaymentType");
            }

            if (Order == null)
            {
                throw new ArgumentNullException(nameof(AddExternalFiscalizedPaymentItem) + "." + nameof(Order));
            }

            if (!context.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.PaymentCreating))
            {
                throw new LicenseRestrictionException($"Method “{nameof(AddExternalFiscalizedPaymentItem)}” isn't licensed.");
            }

            PreCheckArguments(Id, PaymentSum, AdditionalData, Currency, PaymentType, Order, Guest);
        }

        /// <summary>
        /// Guid.Empty is refused as an id before the shared sum check runs.
        /// </summary>
        void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData? additionalData, [AutoGenerated] IAdditionalCurrency? currency, [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub? guest)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of payment item cannot be Guid.Empty.");
            }

            AddExternalFiscalizedPaymentItem.PreCheckArgumentsCore(paymentSum);
        }

        void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData? additionalData, [AutoGenerated] IAdditionalCurrency? currency, [AutoGenerated] Brarovo.CashServer.Services.Data.IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest? guest, SessionContext context)
        {
            // The id is added to UsedPredefinedId before the order rules run, so it stays recorded
            // even when one of those rules then throws.
            context.UsedPredefinedId.Add(id);
            AddExternalFiscalizedPaymentItem.CheckArgumentsCore(paymentType, order, guest, currency);
        }

        /// <summary>
        /// This follows the same sequence as the generated-id action, with the caller's id passed
        /// to both the checks and Apply.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var paymentSum = PaymentSum;
            var additionalData = AdditionalData;
            var currency = Currency;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            CheckArguments(id, paymentSum, additionalData, currency, paymentType, order, guest, context);
            var result = Apply(id, paymentSum, additionalData, currency, paymentType, order, guest, context);
            // Results go under index i so later actions can resolve this item, and the changed
            // order, through the session.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// As in the generated-id action, an existing guest stub gets no check here.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }

            if (Guest is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
            }
        }

        /// <summary>
        /// Same layout as the generated-id action, with Id added after the type name.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: Id=\"{1}\", PaymentSum=\"{2}\", AdditionalData=\"{3}\", Currency=\"{4}\", PaymentType=\"{5}\", Order=\"{6}\", Guest=\"{7}\"",
                GetType().Name,
                Id,
                PaymentSum,
                AdditionalData,
                ((IEntity?)Currency)?.Id,
                (((IEntity?)PaymentType)?.Id.ToString()) ?? PaymentType?.ToString() ?? "null",
                ((Order as IEntity)?.Id.ToString()) ?? Order?.ToString() ?? "null",
                ((Guest as IEntity)?.Id.ToString()) ?? Guest?.ToString() ?? "null");
        }
    }
}
