/*
 * Adds an externally made payment item to an order within an edit session, optionally marked as
 * already processed. The public properties hold API-level values and stubs. PreCheckArguments
 * validates them before any entity is resolved. WriteChanges resolves the stubs into server
 * entities, runs the order-dependent checks in CheckArgumentsCore and creates the item through
 * AddExternalPaymentItemWithPredefinedId with a fresh Guid. The created entity and its result are
 * stored under the action's index in the dictionaries the caller passes in.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.Payments;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using Brarovo.Framework.Common;

    [Serializable]
    internal sealed class AddExternalPaymentItem : IEditActionBase
    {
        /// <summary>
        /// The early check needs only the raw sum, so no order, guest or payment type has to be
        /// resolved first.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal paymentSum)
        {
            EditSessionWriter.CheckPaymentSum(paymentSum);
        }

        /// <summary>
        /// Runs on resolved server entities. Order state and payment type validity are checked
        /// first, then the processed-payment rules, then duplicate items, guest membership and
        /// currency. Violations raise ConstraintViolationException or ArgumentException, and the
        /// first failing rule decides which message is reported.
        /// </summary>
        internal static void CheckArgumentsCore(bool isProcessed, Brarovo.CashServer.Services.Data.IPaymentType paymentType, IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, IAdditionalCurrency currency,
                                                SessionContext context)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, true);

            // A processed item needs both the CAN_AUTH_PAYMENT permission for the session user and
            // a payment type that allows external processing. Unprocessed items skip both checks.
            if (isProcessed)
            {
                EditSessionWriter.CheckPermission(context.User, Permission.CAN_AUTH_PAYMENT, "Add external processed payment item");
                if (!paymentType.CanBeExternalProcessed())
                {
                    throw new ConstraintViolationException("Payment item of type {0} {1} cannot be added as external processed. PaymentType should be CanBeExternalProcessed.", paymentType.Name, paymentType.Id);
                }
            }

            // For a type that allows only one item, a currency-bearing request is rejected when
            // the order already has an item of that type in the same currency. The API currency is
            // matched to the server currency by its id.
            if (!paymentType.IsMultipleItemsSupported() && currency != null && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(currency.Id))))
            {
                throw new ConstraintViolationException($"Order #{order.Number} ({order.Id}) already has payment item of type {paymentType} with additional currency ({currency.IsoName}). Only single payment item of each payment type is allowed.");
            }

            // This check runs whether or not a currency was given, comparing against a null
            // currency. For example, a single-item type that already has an item with no currency
            // on the order blocks a new item of that type, even if the new item carries a
            // currency.
            if (!paymentType.IsMultipleItemsSupported() && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, null)))
            {
                throw new ConstraintViolationException("Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.", order.Number, order.Id,
                                                       paymentType.GetNameWithCurrency(null), paymentType.Id);
            }

            // A null guest is allowed. A non-null guest must already be among the order's guests.
            if (guest != null && !order.Guests.Contains(guest))
            {
                throw new ArgumentException("Order #{0} ({1}) doesn't contain guest “{2}” ({3}).".FormatWith(order.Number, order.Id, guest.Name, guest.Id), nameof(guest));
            }

            // Additional currency applies only to cash payment types. Because this check comes
            // after the duplicate checks, a duplicate error is reported first.
            if (!(paymentType is Brarovo.CashServer.Services.Data.ICashPaymentType) && currency != null)
            {
                throw new ArgumentException("Additional currency may be applied for cash payments only.");
            }
        }

        /// <summary>
        /// A new Guid is generated on every call, so each write creates an item with a distinct id.
        /// </summary>
        private static ActionResult<Brarovo.CashServer.Services.Data.IPaymentItem> Apply(decimal paymentSum, bool isProcessed, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency,
                                                                                 OrganizationDetailsInfo organizationDetailsInfo, Brarovo.CashServer.Services.Data.IPaymentType paymentType,
                                                                                 IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, SessionContext context)
        {
            return AddExternalPaymentItemWithPredefinedId.Apply(Guid.NewGuid(), paymentSum, isProcessed, additionalData, currency, organizationDetailsInfo, paymentType, order, guest, context);
        }

        public decimal PaymentSum { get; set; }

        public bool IsProcessed { get; set; }

        public IPaymentItemAdditionalData AdditionalData { get; set; }

        public IAdditionalCurrency Currency { get; set; }

        public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        public IPaymentType PaymentType { get; set; }

        /// <summary>
        /// Either a stub for an existing order or a new-entity stub for an order created earlier in
        /// the same session. CheckEntityStubs and WriteChanges handle both kinds.
        /// </summary>
        public IOrderStub Order { get; set; }

        public IOrderGuestItemStub Guest { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only a stub that exposes an entity id yields a lock id. The guest is never included.
            if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity orderWithId)
            {
                yield return orderWithId.Id;
            }
        }

        [SuppressMessage("ReSharper", "ReturnTypeCanBeEnumerable.Global")]
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // Nothing is required up front. The only permission check happens in
            // CheckArgumentsCore, and only when IsProcessed is true.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Null checks on the payment type and order come before the license check, so missing
            // arguments are reported even when the operation isn't licensed.
            if (PaymentType == null)
            {
                throw new ArgumentNullException("AddExternalPaymentItem.PaymentType");
            }
            if (Order == null)
            {
                throw new ArgumentNullException("AddExternalPaymentItem.Order");
            }
            // The license test is a bit-flag mask: the action is rejected unless the
            // PaymentCreating bit is set in the context's allowed operations.
            if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == 0)
            {
                throw new LicenseRestrictionException("Method “{0}” isn't licensed.".FormatWith(nameof(AddExternalPaymentItem)));
            }
            PreCheckArguments(PaymentSum, IsProcessed, AdditionalData, Currency, OrganizationDetailsInfo, PaymentType, Order, Guest);
        }

        /// <summary>
        /// Receives every property value but forwards only the sum.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency,
                                       [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo,
                                       [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest)
        {
            PreCheckArgumentsCore(paymentSum);
        }

        private void CheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency,
                                    [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo,
                                    [AutoGenerated] Brarovo.CashServer.Services.Data.IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, SessionContext context)
        {
            CheckArgumentsCore(isProcessed, paymentType, order, guest, currency, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // Property values are copied into locals before the stubs are resolved, and the same
            // locals then go to both CheckArguments and Apply.
            var paymentSum = PaymentSum;
            var isProcessed = IsProcessed;
            var additionalData = AdditionalData;
            var currency = Currency;
            var organizationDetailsInfo = OrganizationDetailsInfo;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            // Passing createdEntities lets an order stub created by an earlier action in the
            // session resolve to the entity that action produced.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // A guest is looked up among created entities, or else converted from its stub against
            // the resolved order. A null Guest stays null, which skips the guest membership check.
            var guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            CheckArguments(paymentSum, isProcessed, additionalData, currency, organizationDetailsInfo, paymentType, order, guest, context);
            var result = Apply(paymentSum, isProcessed, additionalData, currency, organizationDetailsInfo, paymentType, order, guest, context);
            // Storing under index i lets later actions in the session reference the new payment
            // item by this action's number.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            // The order is marked as changed in the session cache after the item is added.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New-entity stubs are checked against the session number and this action's index. Any
            // other order stub is checked as an existing IBaseOrderEntity.
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
            // Only a new-entity guest stub is checked here. An existing guest stub is validated
            // later, when it is resolved in WriteChanges.
            if (Guest is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
            }
        }

        public override string ToString()
        {
            // Entity-backed values print as their id. Otherwise the value's own text is used, or
            // "null" for the payment type, order and guest.
            return "{0}: PaymentSum=\"{1}\", IsProcessed=\"{2}\", AdditionalData=\"{3}\", Currency=\"{4}\", OrganizationDetailsInfo=\"{5}\", PaymentType=\"{6}\", Order=\"{7}\", Guest=\"{8}\"".FormatWith(
                GetType().Name, PaymentSum, IsProcessed, AdditionalData, (Currency as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id, OrganizationDetailsInfo, (PaymentType as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? PaymentType?.ToString() ?? "null",
                (Order as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null", (Guest as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null");
        }
    }
}
