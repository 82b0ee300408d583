/*
 * Creates a payment item with a caller-supplied id, marks it as externally processed and
 * externally fiscalized, and adds it to the order; its static Apply also serves the action that
 * generates the id itself. PreCheckArguments refuses a missing payment type or order, an
 * unlicensed operation and Guid.Empty, then runs the shared sum check. WriteChanges resolves the
 * stubs, records the id in UsedPredefinedId, runs the shared order checks and calls Apply. Apply
 * optionally converts the sum from an additional currency and has the payment type create the
 * item. It then sets the item's flags and sum, notifies, and adds the item through the Orders
 * service.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using Brarovo.Framework.Common.Currency;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.V9.Extensions;
using IAdditionalCurrency = IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IPaymentItem        = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType        = Brarovo.CashServer.Services.Data.IPaymentType;
using IApiPaymentType     = IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
    [Serializable]
    sealed class AddExternalFiscalizedPaymentItemWithPredefinedId: IEditActionBase
    {
        #region Methods

        /// <summary>
        /// When a currency is set, the given sum is taken as an amount in that currency, and the
        /// matching rate is looked up by currency id among the order's current or fixed rates.
        /// </summary>
        internal static ActionResult<IPaymentItem> Apply(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency, IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
        {
            CurrencyInfo currencyInfo = null;
            if (currency != null)
            {
                var rate = ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order).FirstOrDefault(x => x.Key.Id == currency.Id);
                // A missing match (null Key) or a zero rate leaves currencyInfo null and the sum
                // unconverted.
                if (rate.Key != null && rate.Value != decimal.Zero)
                {
                    // CurrencyInfo keeps the original foreign-currency sum, while paymentSum
                    // becomes its value in the current currency and later the item's Sum.
                    currencyInfo = new CurrencyInfo(rate.Key, rate.Value)
                    {
                        Sum = paymentSum
                    };
                    paymentSum = CurrencyHelper.GetSumInCurrentCurrency(currencyInfo.Rate, paymentSum);
                }
            }

            IPaymentItem paymentItem;
            try
            {
                // guest?.Id gives null when there is no guest; the service-layer configuration
                // exception is rethrown as PaymentTypeConfigurationException carrying the payment
                // type id and the original message.
                paymentItem = paymentType.CreatePaymentItem(id, additionalData, guest?.Id, context.AuthData, currencyInfo);
            }
            catch (ExternalPaymentTypeConfigurationException e)
            {
                throw new PaymentTypeConfigurationException(paymentType.Id, e.Message);
            }

            // Flags and sum are set on the created item after the factory call, so these values
            // override any the factory assigned.
            paymentItem.IsExternal = true;
            paymentItem.IsProcessedExternally = true;
            paymentItem.IsFiscalizedExternally = true;
            paymentItem.Sum = paymentSum;
            // The before-added notification runs before the Orders service adds the item to the
            // order.
            EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);
            ServiceFactory.Instance.Orders.AddExternalPaymentItem(order, paymentItem);
            // The result pairs the item with a factory that builds its API form from the item and
            // the order.
            return ActionResult.FromEntity(paymentItem, p => p.CreateFrom(paymentItem, order));
        }

        #endregion

        #region Properties

        public Guid Id { get; set; }

        public decimal PaymentSum { get; set; }

        public IPaymentItemAdditionalData AdditionalData { get; set; }

        public IAdditionalCurrency Currency { get; set; }

        public IApiPaymentType PaymentType { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderGuestItemStub Guest { get; set; }

        #endregion

        #region IEditActionBase members

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an order stub that is an IEntity yields an id to lock.
            if (Order is IEntity entity)
            {
                yield return entity.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (PaymentType == null)
            {
                throw new ArgumentNullException($"{nameof(AddExternalFiscalizedPaymentItem)}.PaymentType");
            }
            if (Order == null)
            {
                throw new ArgumentNullException($"{nameof(AddExternalFiscalizedPaymentItem)}.Order");
            }
            // The PaymentCreating bit must be present in AllowedOperations.
            if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == IxteMex.Api.Licensing.LicensableOperations.None)
            {
                throw new LicenseRestrictionException("Method “AddExternalFiscalizedPaymentItem” isn't licensed.");
            }
            PreCheckArguments(Id, PaymentSum, AdditionalData, Currency, PaymentType, Order, Guest);
        }

        void PreCheckArguments(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency, IApiPaymentType paymentType, IOrderStub order, IOrderGuestItemStub guest)
        {
            // Guid.Empty is refused before the shared sum check runs.
            if (id == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of payment item cannot be Guid.Empty.");
            }
            AddExternalFiscalizedPaymentItem.PreCheckArgumentsCore(paymentSum);
        }

        void CheckArguments(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency, IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
        {
            // The id goes into UsedPredefinedId before the shared checks, so it is recorded there
            // even when one of them throws.
            context.UsedPredefinedId.Add(id);
            AddExternalFiscalizedPaymentItem.CheckArgumentsCore(paymentType, order, guest, currency);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var paymentSum = PaymentSum;
            var additionalData = AdditionalData;
            var currency = Currency;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            // The order is resolved before the guest, whose converter lambda uses it.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var guest = Guest == null
                ? null
                : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

            CheckArguments(id, paymentSum, additionalData, currency, paymentType, order, guest, context);

            // Apply runs only after CheckArguments passes; its result is stored under the action
            // index in both dictionaries.
            var action = Apply(id, paymentSum, additionalData, currency, paymentType, order, guest, context);
            createdEntities[i] = action.Entity;
            actionNumbersToCreatedApiEntities[i] = action;

            // The order is marked changed after the item is added.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New stubs are checked against the session number and action index; a non-new order
            // must be an existing IBaseOrderEntity, and an existing guest stub is not checked.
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

        #endregion

        #region Object overrides

        public override string ToString()
        {
            // Same format as the auto-id action, with Id first.
            return $"{GetType().Name}: {nameof(Id)}=\"{Id}\", {nameof(PaymentSum)}=\"{PaymentSum}\", {nameof(AdditionalData)}=\"{AdditionalData}\", {nameof(Currency)}=\"{Currency?.Id}\", {nameof(PaymentType)}=\"{PaymentType?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", {nameof(Guest)}=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\"";
        }

        #endregion
    }
}
