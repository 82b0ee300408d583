/*
 * An edit action that adds a preliminary payment item to a delivery order under an id supplied by
 * the caller. Its static Apply is the creation path shared with AddPreliminaryPaymentItem.
 * Validation reuses that class's static checks. It also rejects Guid.Empty and records the id in
 * the session's UsedPredefinedId. The IEditActionBase flow matches the generated-id action:
 * pre-check, stub checks, then WriteChanges resolves, checks, applies and records the result under
 * the action index.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Data;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Adds preliminary payment item to <paramref name="Order"/>.
    /// Creates and adds <see cref="IPaymentItem"/> with specified id.
    /// </summary>
    /// <remarks>
    /// Third parameter is payment item associated data (e.g. bank card receipt data) whose format depends on payment item type.
    /// </remarks>
    /// <seealso cref="IPreliminaryPaymentItemAdditionalData"/>
    [Serializable]
    internal sealed class AddPreliminaryPaymentItemWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// The payment type creates the item from the id, the additional data, the guest id (null
        /// when there is no guest) and the session's auth data. The item is then marked preliminary
        /// and given its sum. Listeners are notified, and the item is added to the order through
        /// the Orders service. Finally it is wrapped in an ActionResult together with a converter
        /// that builds the API view from the item and the order.
        /// </summary>
        internal static ActionResult<IPaymentItem> Apply(
            Guid id,
            decimal paymentSum,
            IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType,
            IDeliveryOrderBuilder order,
            IBaseOrderGuest guest,
            SessionContext context)
        {
            IPaymentItem paymentItem;
            try
            {
                paymentItem = paymentType.CreatePaymentItem(
                    id,
                    additionalData,
                    guest?.Id,
                    context.AuthData);
            }
            catch (Brarovo.CashServer.Services.Exceptions.ExternalPaymentTypeConfigurationException e)
            {
                throw new PaymentTypeConfigurationException(paymentType.Id, e.Message);
            }

            // These are assigned after creation, so whatever values CreatePaymentItem set for them
            // are overwritten.
            paymentItem.IsPreliminary = true;
            paymentItem.Sum = paymentSum;

            // The notification fires before the add and sees the item with its sum and preliminary
            // flag already set.
            EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);
            ServiceFactory.Instance.Orders.AddPreliminaryPaymentItem(order, paymentItem);

            return ActionResult.FromEntity(paymentItem,
                p => p.CreateFrom(paymentItem, order));
        }

        #region Args

        /// <summary>
        /// Must not be Guid.Empty; the pre-check rejects it before any entity is resolved.
        /// </summary>
        public Guid Id
        {
            get;
            set;
        }

        public decimal PaymentSum
        {
            get;
            set;
        }

        public IPaymentItemAdditionalData AdditionalData
        {
            get;
            set;
        }

        public IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType PaymentType
        {
            get;
            set;
        }

        public IDeliveryOrderStub Order
        {
            get;
            set;
        }

        public IOrderGuestItemStub Guest
        {
            get;
            set;
        }

        #endregion

        #region IEditAction Members

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order stub implementing IEntity yields an id for locking.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity anyState)
            {
                yield return anyState.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            yield return Permission.CAN_VIEW_AND_EDIT_PREPAY;
        }

        /// <summary>
        /// Nulls and the license are checked before the id and sum, so a missing payment type or
        /// order is reported first.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (PaymentType == null)
            {
                throw new ArgumentNullException(nameof(AddPreliminaryPaymentItem) + "." + nameof(PaymentType));
            }

            if (Order == null)
            {
                throw new ArgumentNullException(nameof(AddPreliminaryPaymentItem) + "." + nameof(Order));
            }

            if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == 0)
            {
                throw new LicenseRestrictionException("Method “AddPreliminaryPaymentItem” isn't licensed.");
            }

            PreCheckArguments(
                Id,
                PaymentSum,
                AdditionalData,
                PaymentType,
                Order,
                Guest);
        }

        private void PreCheckArguments(
            [AutoGenerated] Guid id,
            [AutoGenerated] decimal paymentSum,
            [AutoGenerated] IPaymentItemAdditionalData additionalData,
            [AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType,
            [AutoGenerated] IDeliveryOrderStub order,
            [AutoGenerated] IOrderGuestItemStub guest)
        {
            // For example, an action whose Id was never set still holds the default Guid.Empty and
            // fails here with ArgumentOutOfRangeException.
            if (id == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of payment item cannot be Guid.Empty.");
            }

            AddPreliminaryPaymentItem.PreCheckArgumentsCore(paymentSum);
        }

        private void CheckArguments(
            [AutoGenerated] Guid id,
            [AutoGenerated] decimal paymentSum,
            [AutoGenerated] IPaymentItemAdditionalData additionalData,
            [AutoGenerated] IPaymentType paymentType,
            [AutoGenerated] IDeliveryOrderBuilder order,
            [AutoGenerated] IBaseOrderGuest guest,
            SessionContext context)
        {
            // The id is added to the session's UsedPredefinedId before the shared checks run.
            context.UsedPredefinedId.Add(id);

            AddPreliminaryPaymentItem.CheckArgumentsCore(paymentType, order, guest);
        }

        /// <summary>
        /// The same sequence as the generated-id action, except that the caller's Id is carried
        /// through the checks and into Apply.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var sum = PaymentSum;
            var additionalData = AdditionalData;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            var guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

            CheckArguments(
                id,
                sum,
                additionalData,
                paymentType,
                order,
                guest,
                context);

            var result = Apply(
                id,
                sum,
                additionalData,
                paymentType,
                order,
                guest,
                context);

            // The index i ties this action to the payment item it created and to its API result.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;

            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        /// <summary>
        /// A new order stub must belong to this session and action; otherwise the order must be an
        /// existing delivery order. A guest is checked only when it is a new stub.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub(
                    (NewEntityStub)Order,
                    sessionNumber,
                    actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
            }

            if (Guest is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub(
                    (NewEntityStub)Guest,
                    sessionNumber,
                    actionIndex);
            }
        }

        /// <summary>
        /// Unlike the generated-id action, the output includes the predefined Id first.
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}: Id=\"{Id}\", PaymentSum=\"{PaymentSum}\", AdditionalData=\"{AdditionalData}\", " +
                $"PaymentType=\"{((IEntity)PaymentType)?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}\", " +
                $"Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", " +
                $"Guest=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\"";
        }

        #endregion
    }
}
