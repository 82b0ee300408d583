/*
 * Adds a preliminary payment item to a delivery order, using a payment id supplied by the caller.
 * It also holds the static Apply that both preliminary-payment actions use to create the item.
 * Apply asks the payment type to build the item, marks it preliminary, sets the sum, fires the
 * before-added notification, and then has the order service attach it. The id is rejected when it
 * equals Guid.Empty during the stub-level checks, and it is recorded in context.UsedPredefinedId
 * during the resolved checks. The remaining checks come from AddPreliminaryPaymentItem's shared
 * static methods.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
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
    /// Представляет собой команду добавления предварительного платежа с заранее заданным идентификатором к заказу на доставку.
    /// </summary>
    [Serializable]
    sealed class AddPreliminaryPaymentItemWithPredefinedId: IEditActionBase
    {
        /// <summary>
        /// Both preliminary-payment actions reach this method: AddPreliminaryPaymentItem passes a
        /// new Guid, and this class passes Id. It assumes the caller has already run CheckArguments
        /// on the same resolved objects.
        /// </summary>
        internal static ActionResult<IPaymentItem> Apply(Guid id,
                                                         decimal paymentSum,
                                                         [CanBeNull] IPaymentItemAdditionalData additionalData,
                                                         IPaymentType paymentType,
                                                         IDeliveryOrderBuilder order,
                                                         IBaseOrderGuest guestOpt,
                                                         SessionContext context)
        {
            IPaymentItem paymentItem;
            try
            {
                // The payment type builds the item from the id, the additional data, the guest id
                // and the session's auth data. A null guest passes a null guest id.
                paymentItem = paymentType.CreatePaymentItem(id, additionalData, guestOpt?.Id, context.AuthData);
            }
            catch (ExternalPaymentTypeConfigurationException e)
            {
                // Only the type id and the message are carried into the API exception; the
                // original exception object is not passed on.
                throw new PaymentTypeConfigurationException(paymentType.Id, e.Message);
            }
            // The preliminary flag and the sum are set before the notification and before the item
            // is added. This way both the listeners and the order service see the final values.
            paymentItem.IsPreliminary = true;
            paymentItem.Sum = paymentSum;

            // The notification fires before the order service attaches the item, so it runs while
            // the item is not yet part of the order.
            EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);
            ServiceFactory.Instance.Orders.AddPreliminaryPaymentItem(order, paymentItem);
            // The converter lambda captures paymentItem and order, so the API entity is built from
            // this specific item and order.
            return ActionResult.FromEntity(paymentItem, p => p.CreateFrom(paymentItem, order));
        }

        /// <summary>
        /// Идентификатор платежа.
        /// </summary>
        public Guid Id { get; [UsedImplicitly, Required, HasIdField] set; }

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
        public IDeliveryOrderStub Order { get; [UsedImplicitly, Required, HasIdField] set; }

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
            // Only an order stub that is also an IEntity yields an id to lock; any other stub
            // locks nothing.
            if (Order is IEntity orderEntity)
                yield return orderEntity.Id;
        }

        /// <inheritdoc cref="IEditActionBase.GetRequiredPermissions"/>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // The same single permission as the generated-id action.
            yield return Permission.CAN_VIEW_AND_EDIT_PREPAY;
        }

        /// <inheritdoc cref="IEditActionBase.PreCheckArguments"/>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // The argument names in these messages carry the AddPreliminaryPaymentItem prefix, the
            // same text used by the other action.
            if (PaymentType == null)
                throw new ArgumentNullException("AddPreliminaryPaymentItem.PaymentType");
            if (Order == null)
                throw new ArgumentNullException("AddPreliminaryPaymentItem.Order");
            // If PaymentCreating is absent from the allowed-operations flags, the action is
            // refused before the id or the sum is examined.
            if (!context.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.PaymentCreating))
                throw new LicenseRestrictionException("Method “AddPreliminaryPaymentItem” isn't licensed.");

            // Forwards the raw property values, including the caller-supplied Id, to the generated
            // check.
            PreCheckArguments(Id, PaymentSum, AdditionalData, PaymentType, Order, Guest);
        }

        /// <summary>
        /// Runs on the raw values only. No stub is resolved at this point.
        /// </summary>
        [AutoGenerated]
        private void PreCheckArguments(Guid id, decimal paymentSum,
                                       [CanBeNull] IPaymentItemAdditionalData additionalData,
                                       [NotNull] IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType paymentType,
                                       [NotNull] IDeliveryOrderStub order,
                                       [CanBeNull] IOrderGuestItemStub guest)
        {
            // Guid.Empty is refused here because the id is used as given for the new item.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of payment item cannot be Guid.Empty.");
            // The sum is validated by the same shared check the generated-id action uses.
            AddPreliminaryPaymentItem.PreCheckArgumentsCore(paymentSum);
        }

        /// <summary>
        /// Receives the resolved service-layer objects, not the stubs.
        /// </summary>
        [AutoGenerated]
        private void CheckArguments(Guid id, decimal paymentSum,
                                    [CanBeNull] IPaymentItemAdditionalData additionalData,
                                    [NotNull] IPaymentType paymentType,
                                    [NotNull] IDeliveryOrderBuilder order,
                                    [CanBeNull] IBaseOrderGuest guest,
                                    SessionContext context)
        {
            // The id is recorded before the shared checks run, so it stays recorded even when one
            // of those checks throws.
            context.UsedPredefinedId.Add(id);
            // Applies the same order-state, single-item-per-type and guest-membership rules as the
            // generated-id action.
            AddPreliminaryPaymentItem.CheckArgumentsCore(paymentType, order, guest);
        }

        /// <inheritdoc cref="IEditActionBase.WriteChanges"/>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The properties are copied into locals so that CheckArguments and Apply receive
            // identical values.
            var id = Id;
            var paymentSum = PaymentSum;
            var additionalData = AdditionalData;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            // Passing createdEntities lets an order created earlier in the same session be
            // resolved, not just an existing one.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            // The guest is resolved after the order because the conversion lambda needs the
            // resolved order. A null stub stays null.
            var guest = Guest == null
                ? null
                : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

            // The checks complete before Apply changes the order, so a failed check leaves it
            // untouched.
            CheckArguments(id, paymentSum, additionalData, paymentType, order, guest, context);
            var result = Apply(id, paymentSum, additionalData, paymentType, order, guest, context);
            // Slot i receives the payment item in createdEntities and the full result in the
            // second map.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            // Marks the order as changed in the session cache after the item is attached.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        /// <inheritdoc cref="IEditActionBase.CheckEntityStubs"/>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New order stubs are checked against the session and action numbers, and existing
            // ones as delivery order entities.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
            // Only a guest that is a new stub is checked here.
            if (Guest is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
        }

        /// <inheritdoc cref="object.ToString" />
        public override string ToString()
        {
            // Id is printed first. Every reference then appears as its entity Id, or its ToString,
            // or "null".
            return $"{GetType().Name}: {nameof(Id)}=\"{Id}\", {nameof(PaymentSum)}=\"{PaymentSum}\", {nameof(AdditionalData)}=\"{AdditionalData}\", {nameof(PaymentType)}=\"{(PaymentType as IEntity)?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", {nameof(Guest)}=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\"";
        }
    }
}
