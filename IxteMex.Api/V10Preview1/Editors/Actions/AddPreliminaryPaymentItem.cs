/*
 * An edit action that adds a preliminary payment item to a delivery order under a newly generated
 * id, handing the creation itself to AddPreliminaryPaymentItemWithPredefinedId.Apply.
 * PreCheckArguments works on the raw argument stubs: it checks for nulls, the license and the sum.
 * CheckEntityStubs validates the order and guest stubs. WriteChanges resolves the stubs to service
 * entities, runs CheckArguments against the resolved order and applies the change. It then stores
 * the result under the action index and marks the order as changed. The static
 * PreCheckArgumentsCore and CheckArgumentsCore are shared with the predefined-id action, so both
 * actions enforce the same rules.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Data;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Adds preliminary payment item to <paramref name="Order"/>.
    /// </summary>
    /// <remarks>
    /// Second parameter is payment item associated data (e.g. bank card receipt data) whose format depends on payment item type.
    /// </remarks>
    /// <seealso cref="IPreliminaryPaymentItemAdditionalData"/>
    [Serializable]
    internal sealed class AddPreliminaryPaymentItem : IEditActionBase
    {
        /// <summary>
        /// Static and internal so the predefined-id action can apply the same sum rule without an
        /// instance of this class.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal paymentSum)
        {
            EditSessionWriter.CheckPaymentSum(paymentSum);
        }

        /// <summary>
        /// Works on resolved service entities, not stubs. The order must be open, must have no
        /// fiscalization error and must accept the payment type before the single-item and guest
        /// rules are checked.
        /// </summary>
        internal static void CheckArgumentsCore(IPaymentType paymentType, IDeliveryOrderBuilder order, IBaseOrderGuest guest)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);

            // Only payment types without multiple-item support scan the existing items. For
            // example, if the order already holds one item of the same type and currency, a second
            // add throws ConstraintViolationException, while a type that supports multiple items
            // skips the scan.
            if (!paymentType.IsMultipleItemsSupported() &&
                order.GetPaymentItems().Any(
                    paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, null)))
            {
                throw new ConstraintViolationException(
                    "Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.",
                    order.Number,
                    order.Id,
                    paymentType.GetNameWithCurrency(null),
                    paymentType.Id);
            }

            // A null guest leaves the item unbound to any guest. A non-null guest must already be
            // in order.Guests, otherwise the ArgumentException names the guest parameter.
            if (guest != null && !order.Guests.Contains(guest))
            {
                throw new ArgumentException($"Order #{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).", nameof(guest));
            }
        }

        /// <summary>
        /// A fresh Guid on every call means each application creates a payment item with a distinct
        /// id. All other arguments are forwarded unchanged.
        /// </summary>
        private static ActionResult<IPaymentItem> Apply(
            decimal paymentSum,
            IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType,
            IDeliveryOrderBuilder order,
            IBaseOrderGuest guest,
            SessionContext context)
        {
            return AddPreliminaryPaymentItemWithPredefinedId.Apply(Guid.NewGuid(), paymentSum, additionalData, paymentType, order, guest, context);
        }

        #region Args

        public decimal PaymentSum
        {
            get;
            set;
        }

        /// <summary>
        /// No pre-check rejects a null value here; it is passed as-is to the payment type when the
        /// item is created.
        /// </summary>
        public IPaymentItemAdditionalData AdditionalData
        {
            get;
            set;
        }

        /// <summary>
        /// This is the API-level payment type, not the services IPaymentType alias. WriteChanges
        /// resolves it through EditSessionWriter.GetPaymentType.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType PaymentType
        {
            get;
            set;
        }

        /// <summary>
        /// This is either a new-entity stub created earlier in the session or a reference to an
        /// existing delivery order; CheckEntityStubs treats the two cases differently.
        /// </summary>
        public IDeliveryOrderStub Order
        {
            get;
            set;
        }

        /// <summary>
        /// Optional; null means the payment item is not tied to a guest.
        /// </summary>
        public IOrderGuestItemStub Guest
        {
            get;
            set;
        }

        #endregion

        #region IEditAction Members

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order stub that implements IEntity contributes an id to lock. Otherwise nothing
        /// is yielded.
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

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // These null checks come first so that the later steps can dereference PaymentType and
            // Order.
            if (PaymentType == null)
            {
                throw new ArgumentNullException(nameof(AddPreliminaryPaymentItem) + "." + nameof(PaymentType));
            }

            if (Order == null)
            {
                throw new ArgumentNullException(nameof(AddPreliminaryPaymentItem) + "." + nameof(Order));
            }

            // AllowedOperations is a flag set; the action is refused unless the PaymentCreating
            // bit is present.
            if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == 0)
            {
                throw new LicenseRestrictionException("Method “AddPreliminaryPaymentItem” isn't licensed.");
            }

            PreCheckArguments(
                PaymentSum,
                AdditionalData,
                PaymentType,
                Order,
                Guest);
        }

        /// <summary>
        /// Takes every argument to match the action's parameter list, but only paymentSum is
        /// checked at this stage.
        /// </summary>
        private void PreCheckArguments(
            [AutoGenerated] decimal paymentSum,
            [AutoGenerated] IPaymentItemAdditionalData additionalData,
            [AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType,
            [AutoGenerated] IDeliveryOrderStub order,
            [AutoGenerated] IOrderGuestItemStub guest)
        {
            PreCheckArgumentsCore(paymentSum);
        }

        /// <summary>
        /// Only the payment type, order and guest are checked; the sum, additional data and context
        /// are not used here.
        /// </summary>
        private void CheckArguments(
            [AutoGenerated] decimal paymentSum,
            [AutoGenerated] IPaymentItemAdditionalData additionalData,
            [AutoGenerated] IPaymentType paymentType,
            [AutoGenerated] IDeliveryOrderBuilder order,
            [AutoGenerated] IBaseOrderGuest guest,
            SessionContext context)
        {
            CheckArgumentsCore(paymentType, order, guest);
        }

        /// <summary>
        /// The order is resolved before the guest because the guest conversion lambda captures it.
        /// Passing createdEntities lets stubs refer to entities created by earlier actions in the
        /// same session.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var sum = PaymentSum;
            var additionalData = AdditionalData;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            var guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

            CheckArguments(
                sum,
                additionalData,
                paymentType,
                order,
                guest,
                context);

            var result = Apply(
                sum,
                additionalData,
                paymentType,
                order,
                guest,
                context);

            // Both dictionaries are keyed by the action index i, which links this action to the
            // payment item it created and to its API result.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;

            // Registers the order in the session cache as changed after the payment item has been
            // added.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        /// <summary>
        /// The order stub is checked either as a new stub for this session and action or as an
        /// existing delivery order. The guest is checked only when it is a new stub.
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
        /// Each entity reference prints its Id where available, otherwise its own ToString, and
        /// "null" when it is absent.
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}: PaymentSum=\"{PaymentSum}\", AdditionalData=\"{AdditionalData}\", " +
                $"PaymentType=\"{((IEntity)PaymentType)?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}\", " +
                $"Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", " +
                $"Guest=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\"";
        }

        #endregion
    }
}
