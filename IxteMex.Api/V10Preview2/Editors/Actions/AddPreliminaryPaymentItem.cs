/*
 * Adds a preliminary payment item to a delivery order within an edit session, with a new payment
 * id generated on each write. The parameterless PreCheckArguments works only on the raw stubs: it
 * checks for nulls, the license and the sum. WriteChanges resolves the stubs into service-layer
 * payment type, order and guest objects, runs the order-state checks on them, and then hands
 * creation to AddPreliminaryPaymentItemWithPredefinedId.Apply. The static PreCheckArgumentsCore
 * and CheckArgumentsCore are also called by that class, so editing them changes both actions. The
 * result is stored under the action index so other code can find it.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Data;
using IxteMex.Api.V10Preview2.Data.Labels;
using IxteMex.Api.V10Preview2.Extensions;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IEntity = IxteMexApiV10::IxteMex.Api.Data.Common.IEntity;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;

using JetBrains.Annotations;
namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Представляет собой команду добавления предварительного платежа к заказу на доставку.
    /// </summary>
    [Serializable]
    sealed class AddPreliminaryPaymentItem: IEditActionBase
    {
        /// <summary>
        /// Holds the checks that need nothing but the raw sum, so they can run before any stub is
        /// resolved. AddPreliminaryPaymentItemWithPredefinedId calls it as well.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal paymentSum)
        {
            EditSessionWriter.CheckPaymentSum(paymentSum);
        }

        /// <summary>
        /// Holds the checks that need the resolved order, payment type and guest. Each failure
        /// throws, and the order is left untouched because nothing has been added yet.
        /// </summary>
        internal static void CheckArgumentsCore(IPaymentType paymentType,
                                                IDeliveryOrderBuilder order,
                                                IBaseOrderGuest guest)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order);
            // Applies only to payment types without multiple-item support. For example, if the
            // order already holds an item of the same type and currency, adding a second one
            // throws ConstraintViolationException. Types that allow several items skip this scan
            // entirely.
            if (!paymentType.IsMultipleItemsSupported() && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, null)))
                throw new ConstraintViolationException("Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.",
                    order.Number,
                    order.Id,
                    paymentType.GetNameWithCurrency(null),
                    paymentType.Id);
            // A null guest means the payment is not bound to any guest. A non-null guest must be
            // in this order's guest list, otherwise an ArgumentException names the guest
            // parameter.
            if (guest != null && !order.Guests.Contains(guest))
                throw new ArgumentException($"Order #{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).", nameof(guest));
        }

        /// <summary>
        /// Creates a fresh Guid on every call, so running the same action twice produces two items
        /// with different ids. Everything else is done by the predefined-id Apply.
        /// </summary>
        private static ActionResult<IPaymentItem> Apply(decimal paymentSum,
                                                        [CanBeNull] IPaymentItemAdditionalData additionalData,
                                                        IPaymentType paymentType,
                                                        IDeliveryOrderBuilder order,
                                                        IBaseOrderGuest guestOpt,
                                                        SessionContext context)
        {
            return AddPreliminaryPaymentItemWithPredefinedId.Apply(Guid.NewGuid(), paymentSum, additionalData, paymentType, order, guestOpt, context);
        }

        /// <summary>
        /// Сумма добавляемого предварительного платежа.
        /// </summary>
        public decimal PaymentSum { get; [UsedImplicitly, Required] set; }
        
        /// <summary>
        /// Дополнительные данные оплаты для типа оплаты “Наличными” (<see cref="IPaymentTypesApi.CashPaymentType"/>).
        /// Данные по оплате баллами лояльности (<see cref="IPaymentTypesApi.LoyaltyPaymentType"/>), скидочными баллами (<see cref="IPaymentTypesApi.DiscountLoyaltyPaymentType"/>),
        /// подарочным сертификатом (<see cref="IPaymentTypesApi.FrontPayGiftCertificatePaymentType"/> - applicable to V9 CardService) или внешними картами (<see cref="IPaymentTypesApi.HallExternalCardType"/>, <see cref="IPaymentTypesApi.AggregatorPaymentType"/>).
        /// Для кастомных платежей внешних расчётов значения параметров внешних расчётов (<see cref="IPaymentProcIntegrationConfig.ParameterNames"/>).
        /// В остальных случаях – <see langword="null"/>.
        /// </summary>
        [CanBeNull]
        public IPaymentItemAdditionalData AdditionalData { get; [UsedImplicitly] set; }

        /// <summary>
        /// Тип платежа.
        /// </summary>
        [NotNull]
        [Required]
        public IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType PaymentType { get; [UsedImplicitly, Required] set; }

        /// <summary>
        /// Заказ.
        /// </summary>
        [NotNull]
        [Required]
        public IDeliveryOrderStub Order { get; [UsedImplicitly, Required] set; }

        /// <summary>
        /// Гость заказа, к которому привязывается платёж.
        /// </summary>
        [CanBeNull]
        public IOrderGuestItemStub Guest { get; [UsedImplicitly] set; }

        /// <inheritdoc cref="IEditActionBase.Description"/>
        string IEditActionBase.Description => GetType().Name;

        /// <inheritdoc cref="IEditActionBase.GetLockableEntitiesIds"/>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an order stub that is also an IEntity contributes an id to lock. Any other stub
            // yields an empty sequence, so nothing is locked for it.
            if (Order is IEntity orderEntity)
                yield return orderEntity.Id;
        }

        /// <inheritdoc cref="IEditActionBase.GetRequiredPermissions"/>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // This is the only permission demanded, whatever the payment type.
            yield return Permission.CAN_VIEW_AND_EDIT_PREPAY;
        }

        /// <inheritdoc cref="IEditActionBase.PreCheckArguments"/>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // These null checks run before the license check, so a missing argument is reported
            // even when the operation is unlicensed.
            if (PaymentType == null)
                throw new ArgumentNullException("AddPreliminaryPaymentItem.PaymentType");
            if (Order == null)
                throw new ArgumentNullException("AddPreliminaryPaymentItem.Order");
            // HasFlag tests a single bit of the allowed-operations flags. If PaymentCreating is
            // absent, the action is refused before any argument content is examined.
            if (!context.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.PaymentCreating))
                throw new LicenseRestrictionException("Method “AddPreliminaryPaymentItem” isn't licensed.");

            PreCheckArguments(PaymentSum, AdditionalData, PaymentType, Order, Guest);
        }

        /// <summary>
        /// Only paymentSum is examined here. The stubs are not resolved at this stage.
        /// </summary>
        [AutoGenerated]
        private void PreCheckArguments(decimal paymentSum,
                                       [CanBeNull] IPaymentItemAdditionalData additionalData,
                                       [NotNull] IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType paymentType,
                                       [NotNull] IDeliveryOrderStub order,
                                       [CanBeNull] IOrderGuestItemStub guest)
        {
            PreCheckArgumentsCore(paymentSum);
        }

        /// <summary>
        /// Unlike PreCheckArguments, this receives resolved service-layer objects: the builder
        /// order and the base guest, not stubs.
        /// </summary>
        [AutoGenerated]
        private void CheckArguments(decimal paymentSum,
                                    [CanBeNull] IPaymentItemAdditionalData additionalData,
                                    [NotNull] IPaymentType paymentType,
                                    [NotNull] IDeliveryOrderBuilder order,
                                    [CanBeNull] IBaseOrderGuest guest,
                                    SessionContext context)
        {
            CheckArgumentsCore(paymentType, order, guest);
        }

        /// <inheritdoc cref="IEditActionBase.WriteChanges"/>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The properties are copied into locals before resolution, so the checks and Apply
            // both see exactly the same values.
            var paymentSum = PaymentSum;
            var additionalData = AdditionalData;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            // Passing createdEntities lets an order produced by an earlier action in the same
            // session be found here, not only orders that already exist.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            // The guest is resolved after the order because the conversion lambda needs the
            // resolved order. A null Guest stub stays null.
            var guest = Guest == null
                ? null
                : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

            // The checks run on the resolved entities and before Apply, so a failing check leaves
            // the order unchanged.
            CheckArguments(paymentSum, additionalData, paymentType, order, guest, context);
            var result = Apply(paymentSum, additionalData, paymentType, order, guest, context);
            // Slot i holds the raw payment item in createdEntities and the full action result in
            // the second map, keyed by the same index.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            // Registers the order in the session cache as changed once the item has been added to
            // it.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        /// <inheritdoc cref="IEditActionBase.CheckEntityStubs"/>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New order stubs are validated against the session and action numbers, while existing
            // ones are checked as delivery order entities. For the guest, only new stubs are
            // checked here.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
            if (Guest is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
        }

        /// <inheritdoc cref="object.ToString" />
        public override string ToString()
        {
            // Each reference is printed as its entity Id when it is an IEntity, otherwise through
            // its ToString, and as "null" when missing.
            return $"{GetType().Name}: {nameof(PaymentSum)}=\"{PaymentSum}\", {nameof(AdditionalData)}=\"{AdditionalData}\", {nameof(PaymentType)}=\"{(PaymentType as IEntity)?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", {nameof(Guest)}=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\"";
        }
    }
}
