/*
 * Adds to an order a payment item flagged as externally processed and externally fiscalized, as
 * one action of an edit session. PreCheckArguments refuses a missing payment type or order and an
 * unlicensed payment-creating operation, then checks the sum through EditSessionWriter.
 * WriteChanges resolves the payment type, order and guest stubs into service objects and runs the
 * order-dependent checks. It then passes everything with a new Guid to the predefined-id action's
 * Apply. The result is stored under the action's index and the order is recorded as changed; the
 * two static check methods are shared with that action.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IAdditionalCurrency = IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IPaymentItem        = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType        = Brarovo.CashServer.Services.Data.IPaymentType;
using ICashPaymentType    = Brarovo.CashServer.Services.Data.ICashPaymentType;
using IApiPaymentType     = IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
    [Serializable]
    sealed class AddExternalFiscalizedPaymentItem: IEditActionBase
    {
        #region Methods

        /// <summary>
        /// Sum check that needs neither the order nor session data; the predefined-id action calls
        /// it after its own id check.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal paymentSum)
        {
            EditSessionWriter.CheckPaymentSum(paymentSum);
        }

        /// <summary>
        /// Checks that need resolved service objects; WriteChanges runs them before Apply, so the
        /// first failed rule throws before any payment item reaches the order.
        /// </summary>
        internal static void CheckArgumentsCore(IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, IAdditionalCurrency currency)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, true);

            // The type must allow external processing and print a cheque; otherwise a
            // ConstraintViolationException names the type and its id.
            if (!paymentType.CanBeExternalProcessed())
            {
                throw new ConstraintViolationException("Payment item of type {0} {1} cannot be added as fiscalized externally. PaymentType should be CanBeExternalProcessed.", paymentType.Name, paymentType.Id);
            }
            if (!paymentType.PrintCheque)
            {
                throw new ConstraintViolationException("Payment item of type {0} {1} cannot be added as fiscalized externally. PaymentType should be fiscal.", paymentType.Name, paymentType.Id);
            }
            // When the type doesn't support multiple items, any existing item of the same type
            // with no currency blocks the addition; types that do support them skip the scan.
            if (!paymentType.IsMultipleItemsSupported() && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, null)))
            {
                throw new ConstraintViolationException("Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.", order.Number, order.Id, paymentType.GetNameWithCurrency(null), paymentType.Id);
            }
            // A null guest is accepted; a non-null guest must already be among order.Guests.
            if (guest != null && !order.Guests.Contains(guest))
            {
                throw new ArgumentException($"Order #{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).", nameof(guest));
            }
            // Since is binds tighter than ==, this reads as: not a cash type, yet a currency was
            // given.
            if (paymentType is ICashPaymentType == false && currency != null)
            {
                throw new ArgumentException("Additional currency may be applied for cash payments only.");
            }
        }

        /// <summary>
        /// Generates a new Guid and delegates, so both actions create the item through the same
        /// code.
        /// </summary>
        static ActionResult<IPaymentItem> Apply(decimal paymentSum, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency, IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
        {
            return AddExternalFiscalizedPaymentItemWithPredefinedId.Apply(
                Guid.NewGuid(),
                paymentSum,
                additionalData,
                currency,
                paymentType,
                order,
                guest,
                context
            );
        }

        #endregion

        #region Properties

        public decimal PaymentSum { get; set; }

        public IPaymentItemAdditionalData AdditionalData { get; set; }

        public IAdditionalCurrency Currency { get; set; }

        public IApiPaymentType PaymentType { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderGuestItemStub Guest { get; set; }

        #endregion

        #region IEditActionBase members

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields the order id only when the stub is an IEntity; otherwise nothing is yielded to
        /// lock.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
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
            // If the PaymentCreating bit is absent from AllowedOperations, the masked value equals
            // None and the action is refused.
            if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == IxteMex.Api.Licensing.LicensableOperations.None)
            {
                throw new LicenseRestrictionException("Method “AddExternalFiscalizedPaymentItem” isn't licensed.");
            }
            PreCheckArguments(PaymentSum, AdditionalData, Currency, PaymentType, Order, Guest);
        }

        void PreCheckArguments(decimal paymentSum, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency, IApiPaymentType paymentType, IOrderStub order, IOrderGuestItemStub guest)
        {
            PreCheckArgumentsCore(paymentSum);
        }

        void CheckArguments(decimal paymentSum, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency, IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
        {
            CheckArgumentsCore(paymentType, order, guest, currency);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The order is resolved before the guest because the guest converter lambda uses the
            // resolved order.
            var paymentSum = PaymentSum;
            var additionalData = AdditionalData;
            var currency = Currency;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var guest = Guest == null
                ? null
                : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

            // Runs after resolution and before Apply, so a rule violation throws before the order
            // changes.
            CheckArguments(paymentSum, additionalData, currency, paymentType, order, guest, context);

            var action = Apply(paymentSum, additionalData, currency, paymentType, order, guest, context);
            // Storing under index i puts the item in createdEntities, the same dictionary GetOrder
            // and GetOrderGuestItem search above.
            createdEntities[i] = action.Entity;
            actionNumbersToCreatedApiEntities[i] = action;

            // The order is registered as changed only after the item was added.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New order stubs are checked against the session number and action index, other order
            // stubs as an existing IBaseOrderEntity; the guest is checked only when it is a new
            // stub.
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
            // Stubs print their entity id when they are an IEntity, else their own ToString, else
            // "null"; Currency prints only its Id.
            return $"{GetType().Name}: {nameof(PaymentSum)}=\"{PaymentSum}\", {nameof(AdditionalData)}=\"{AdditionalData}\", {nameof(Currency)}=\"{Currency?.Id}\", {nameof(PaymentType)}=\"{PaymentType?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", {nameof(Guest)}=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\"";
        }

        #endregion
    }
}
