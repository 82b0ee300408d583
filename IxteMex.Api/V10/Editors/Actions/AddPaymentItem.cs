/*
 * Adds a payment item to an open order in an edit session. The interface PreCheckArguments
 * requires a payment type and an order, tests the PaymentCreating license flag and validates the
 * sum. WriteChanges then resolves the payment type, order and optional guest, and runs
 * CheckArgumentsCore against the live order. After that, Apply hands creation to
 * AddPaymentItemWithPredefinedId with a fresh Guid, and the result is stored under the action
 * index. The two static Core checks are internal, so other code in the assembly can run the same
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10.Editors.Actions
{
    [Serializable]
    internal sealed class AddPaymentItem : IEditActionBase
    {
        /// <summary>
        /// Needs only the sum, so it can run before any entity is loaded.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal paymentSum)
        {
            EditSessionWriter.CheckPaymentSum(paymentSum);
        }

        /// <summary>
        /// Checks run in this order: order open, no fiscalization error, payment type valid,
        /// single-item rule, guest membership, and currency allowed only for cash. The first
        /// failing check decides the exception.
        /// </summary>
        internal static void CheckArgumentsCore(
            IPaymentType paymentType,
            IBaseOrderBuilder order,
            IBaseOrderGuest guest,
            Api.Data.Payments.IAdditionalCurrency currency)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);

            // When a type allows only one item, any existing item of that type in the same
            // currency blocks a second one.
            var serverCurrency = currency == null ? null : ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(currency.Id);
            // A null request currency maps to a null server currency. That null still takes part
            // in the same-type-and-currency comparison.
            if (!paymentType.IsMultipleItemsSupported() && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, serverCurrency)))
            {
                throw new ConstraintViolationException(
                    "Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.",
                    order.Number, order.Id, paymentType.GetNameWithCurrency(serverCurrency), paymentType.Id);
            }

            // The guest is optional. When given, it must already be one of this order's guests,
            // compared with Contains.
            if (guest != null && !order.Guests.Contains(guest))
                throw new ArgumentException($"Order #{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).", nameof(guest));

            // This is checked after the single-item rule, so a duplicate payment type is reported
            // even when the currency is also invalid.
            if (!(paymentType is ICashPaymentType) && currency != null)
                throw new ArgumentException("Additional currency may be applied for cash payments only.");
        }

        /// <summary>
        /// Only supplies a new Guid. Building and attaching the payment item happen in
        /// AddPaymentItemWithPredefinedId.
        /// </summary>
        private static ActionResult<IPaymentItem> Apply(
            decimal paymentSum,
            Api.Data.Payments.IPaymentItemAdditionalData additionalData,
            Api.Data.Payments.IAdditionalCurrency currency,
            IPaymentType paymentType,
            IBaseOrderBuilder order,
            IBaseOrderGuest guest,
            SessionContext context)
        {
            return AddPaymentItemWithPredefinedId.Apply(
                Guid.NewGuid(),
                paymentSum,
                additionalData,
                currency,
                paymentType,
                order,
                guest,
                context);
        }

        public decimal PaymentSum { get; set; }

        public Api.Data.Payments.IPaymentItemAdditionalData AdditionalData { get; set; }

        public Api.Data.Payments.IAdditionalCurrency Currency { get; set; }

        public Api.Data.Payments.IPaymentType PaymentType { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderGuestItemStub Guest { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is Api.Data.Common.IEntity orderEntity)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return System.Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (PaymentType == null)
                throw new ArgumentNullException($"{nameof(AddPaymentItem)}.{nameof(PaymentType)}");

            if (Order == null)
                throw new ArgumentNullException($"{nameof(AddPaymentItem)}.{nameof(Order)}");

            // The allowed operations are a bit mask. If the PaymentCreating bit is absent, the AND
            // is zero and the action is refused before any other check.
            if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == 0)
                throw new LicenseRestrictionException($"Method “{nameof(AddPaymentItem)}” isn't licensed.");

            PreCheckArguments(PaymentSum, AdditionalData, Currency, PaymentType, Order, Guest);
        }

        /// <summary>
        /// Of its parameters, only paymentSum is validated at this stage.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] Api.Data.Payments.IPaymentItemAdditionalData additionalData,
            [AutoGenerated] Api.Data.Payments.IAdditionalCurrency currency, [AutoGenerated] Api.Data.Payments.IPaymentType paymentType,
            [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest)
        {
            PreCheckArgumentsCore(paymentSum);
        }

        private void CheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] Api.Data.Payments.IPaymentItemAdditionalData additionalData,
            [AutoGenerated] Api.Data.Payments.IAdditionalCurrency currency, [AutoGenerated] IPaymentType paymentType,
            [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest guest, SessionContext context)
        {
            CheckArgumentsCore(paymentType, order, guest, currency);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var paymentSum = PaymentSum;
            var additionalData = AdditionalData;
            var currency = Currency;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // A guest stub may refer to a guest created earlier in the session, so conversion
            // needs the already resolved order.
            var guest = Guest == null
                ? null
                : EditSessionWriter.GetOrderGuestItem(
                    createdEntities,
                    Guest,
                    () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

            CheckArguments(paymentSum, additionalData, currency, paymentType, order, guest, context);

            var result = Apply(
                paymentSum, additionalData, currency, paymentType, order, guest, context);

            // Later actions can find the new payment item through index i.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;

            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only a guest stub that is new is validated here. An existing guest is checked later,
            // when CheckArgumentsCore tests order membership.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            if (Guest is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // Unlike the other references, Currency prints only its id, which is empty when no
            // currency is set.
            return
                $"{GetType().Name}: PaymentSum=\"{PaymentSum}\", AdditionalData=\"{AdditionalData}\", Currency=\"{((Api.Data.Common.IEntity)Currency)?.Id}\", PaymentType=\"{((Api.Data.Common.IEntity)PaymentType)?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}\", Order=\"{(Order as Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Guest=\"{(Guest as Api.Data.Common.IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\"";
        }
    }
}
