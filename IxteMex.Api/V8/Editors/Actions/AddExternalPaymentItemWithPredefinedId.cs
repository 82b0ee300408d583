/*
 * Adds an externally processed payment item to an order, using an id the caller supplies instead
 * of a generated one. The serializable action holds API-side stubs as properties.
 * PreCheckArguments validates them on the API side: nulls, the license flag, a non-empty id, and
 * the sum through AddExternalPaymentItem's shared check. WriteChanges resolves the stubs into a
 * real payment type, order and guest through EditSessionWriter. It then runs CheckArguments, which
 * records the id in the session, and Apply, which builds the item and hands it to the orders
 * service. The created item is stored under the action's index so later actions can refer to it,
 * and the order is marked changed in the session cache.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;

using CashServicesPaymentTypeExceptions = Brarovo.CashServer.Services.Exceptions.ExternalPaymentTypeConfigurationException;
using FrontApiV8ExternalPaymentTypeExceptions = IxteMexApiV8::IxteMex.Api.Exceptions.PaymentTypeConfigurationException;

namespace IxteMex.Api.V8.Editors.Actions
{
    using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
    using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;

    [Serializable]
    internal sealed class AddExternalPaymentItemWithPredefinedId: IEditActionBase
    {
        /// <summary>
        /// Builds the item through the payment type, then overwrites its external-payment fields
        /// with the given values. It raises the before-added notification and registers the item
        /// with the orders service. The returned result wraps the item with a factory that builds
        /// the API view from the item and its order.
        /// </summary>
        internal static ActionResult<IPaymentItem> Apply(Guid id, decimal paymentSum, bool isProcessed, IPaymentItemAdditionalData additionalData,
                                                         IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo, IPaymentType paymentType, IBaseOrderBuilder order,
                                                         IBaseOrderGuest guest, SessionContext context)
        {
            IPaymentItem paymentItem;
            try
            {
                // A null guest passes a null guest id, so the item is created without a guest.
                paymentItem = paymentType.CreatePaymentItem(id, additionalData, guest?.Id, context.AuthData);
            }
            catch (CashServicesPaymentTypeExceptions e)
            {
                // Only the message of the cash-server exception is carried over, tagged with the
                // payment type id; the caught exception is not attached.
                throw new FrontApiV8ExternalPaymentTypeExceptions(paymentType.Id, e.Message);
            }
            // These fields are set after CreatePaymentItem, so they replace whatever the payment
            // type filled in.
            paymentItem.IsExternal = true;
            paymentItem.IsProcessedExternally = isProcessed;
            paymentItem.Sum = paymentSum;
            paymentItem.OrganizationDetailsInfo = organizationDetailsInfo.ConvertFromApi();
            // The notification comes before AddExternalPaymentItem, so handlers see the item
            // before it is attached to the order.
            EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);
            ServiceFactory.Instance.Orders.AddExternalPaymentItem(order, paymentItem);
            return ActionResult.FromEntity(paymentItem, p => p.CreateFrom(paymentItem, order));
        }

        public Guid Id { get; set; }

        public decimal PaymentSum { get; set; }

        public bool IsProcessed { get; set; }

        public IPaymentItemAdditionalData AdditionalData { get; set; }

        public IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        public IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType PaymentType { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderGuestItemStub Guest { get; set; }

        string IEditActionBase.Description
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Yields the order id only when the Order stub also implements IEntity; otherwise nothing
        /// is locked.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity order)
                yield return order.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permissions are demanded; the license flag checked in PreCheckArguments is the
            // gate here.
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (PaymentType == null)
                throw new ArgumentNullException("AddExternalPaymentItem.PaymentType");
            if (Order == null)
                throw new ArgumentNullException("AddExternalPaymentItem.Order");
            // The license message names AddExternalPaymentItem, the same as the generated-id
            // action, since both are covered by LicensableOperations.PaymentCreating.
            if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == 0)
                throw new LicenseRestrictionException("Method “AddExternalPaymentItem” isn't licensed.");
            // The null checks above run first, so the private overload can rely on PaymentType and
            // Order being set.
            PreCheckArguments(Id, PaymentSum, IsProcessed, AdditionalData, OrganizationDetailsInfo, PaymentType, Order, Guest);
        }

        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IPaymentItemAdditionalData additionalData,
                                       [AutoGenerated] IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo, [AutoGenerated] IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest)
        {
            // An empty id is rejected because the id is used as given rather than generated.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of payment item cannot be Guid.Empty.");

            // The sum rules are shared with the generated-id action, so both actions accept the
            // same sums.
            AddExternalPaymentItem.PreCheckArgumentsCore(paymentSum);
        }

        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IPaymentItemAdditionalData additionalData,
                                    [AutoGenerated] IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo, [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order,
                                    [AutoGenerated] IBaseOrderGuest guest, SessionContext context)
        {
            // The id is recorded in the session context before the shared checks run.
            context.UsedPredefinedId.Add(id);
            AddExternalPaymentItem.CheckArgumentsCore(isProcessed, paymentType, order, guest, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
                                          IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var paymentSum = PaymentSum;
            var isProcessed = IsProcessed;
            var additionalData = AdditionalData;
            var organizationDetailsInfo = OrganizationDetailsInfo;
            // The stubs are resolved in order: payment type, then order, then guest, because the
            // guest conversion needs the resolved order.
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // A guest created earlier in the session is taken from createdEntities; otherwise the
            // factory converts the stub against the resolved order.
            var guest = Guest == null ?
                null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

            CheckArguments(id, paymentSum, isProcessed, additionalData, organizationDetailsInfo, paymentType,
                           order, guest, context);
            var result = Apply(id, paymentSum, isProcessed, additionalData, organizationDetailsInfo, paymentType,
                               order, guest, context);
            // Both maps are keyed by this action's index i, so later actions can look up the
            // created item and its API result.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Stubs for entities created in this session are checked against the session number
            // and action index; any other stub must resolve to an existing IBaseOrderEntity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            // Only a guest that is a new-entity stub is checked here; an existing guest stub is
            // not checked.
            if (Guest != null && Guest is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // For PaymentType, Order and Guest, prints the Id when the value is an IEntity, else
            // its own ToString, else "null".
            return string.Format(
                "{0}: Id=\"{1}\", PaymentSum=\"{2}\", IsProcessed=\"{3}\", AdditionalData=\"{4}\", OrganizationDetailsInfo=\"{5}\", PaymentType=\"{6}\", Order=\"{7}\", Guest=\"{8}\"",
                GetType().Name, Id, PaymentSum, IsProcessed, AdditionalData, OrganizationDetailsInfo, (PaymentType as IEntity)?.Id.ToString() ?? PaymentType?.ToString() ?? "null",
                (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                (Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null");
        }
    }
}
