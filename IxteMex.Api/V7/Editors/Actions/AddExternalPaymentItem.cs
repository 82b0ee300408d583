/*
 * An edit-session action that adds a payment item of a chosen payment type and sum to an order,
 * optionally marked as externally processed. The session calls PreCheckArguments first, which
 * checks nulls, the licence and the sum before any entity is resolved. WriteChanges then resolves
 * the API payment type and order stub to server-side objects, runs the order-dependent checks, and
 * delegates creation to AddExternalPaymentItemWithPredefinedId with a fresh Guid. The result is
 * stored under the action's index in both output dictionaries, and the order is registered as
 * changed in the session cache.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using ApiPaymentType = IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using OrganizationDetailsInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

namespace IxteMex.Api.V7.Editors.Actions
{
    [Serializable]
    internal sealed class AddExternalPaymentItem : IEditActionBase
    {
        /// <summary>
        /// Holds the only check that needs no resolved entities, so it can run before the payment
        /// type and order are looked up.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal paymentSum)
        {
            EditSessionWriter.CheckPaymentSum(paymentSum);
        }

        /// <summary>
        /// Runs once the order is resolved: the order must be open, have no fiscalization error and
        /// accept this payment type, with the true flag passed to the type check as it stands.
        /// </summary>
        internal static void CheckArgumentsCore(bool isProcessed, IPaymentType paymentType, IBaseOrderBuilder order)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, true);

            // Only processed items need a type that allows external processing; an unprocessed
            // item of any valid type passes this check.
            if (isProcessed && !paymentType.CanBeExternalProcessed())
            {
                throw new ConstraintViolationException(
                    "Payment item of type {0} {1} cannot be added as external processed. PaymentType should be CanBeExternalProcessed.", 
                    paymentType.Name, paymentType.Id);
            }
            // When the type doesn't support multiple items, any existing item of the same type
            // (matched with a null currency) blocks the add. For example, if the order already
            // holds one item of that type, adding a second throws. Types that support multiple
            // items skip the scan.
            if (!paymentType.IsMultipleItemsSupported() && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, null)))
            {
                throw new ConstraintViolationException(
                    "Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.",
                    order.Number, 
                    order.Id,
                    paymentType.GetNameWithCurrency(null),
                    paymentType.Id);
            }
        }

        /// <summary>
        /// Each call generates a new Guid, so two identical actions in one session create two
        /// distinct payment items.
        /// </summary>
        private static ActionResult<IPaymentItem> Apply(
            decimal paymentSum,
            bool isProcessed,
            IPaymentItemAdditionalData additionalData,
            OrganizationDetailsInfo organizationDetailsInfo,
            IPaymentType paymentType,
            IBaseOrderBuilder order,
            SessionContext context)
        {
            return AddExternalPaymentItemWithPredefinedId.Apply(
                Guid.NewGuid(),
                paymentSum,
                isProcessed,
                additionalData,
                organizationDetailsInfo,
                paymentType,
                order,
                context);
        }

        public decimal PaymentSum { get; set; }

        public bool IsProcessed { get; set; }

        public IPaymentItemAdditionalData AdditionalData { get; set; }

        public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        public ApiPaymentType PaymentType { get; set; }

        public IOrderStub Order { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Only an order stub that is also an IEntity yields an id to lock; a stub that isn't an
        /// IEntity yields nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var orderEntity = Order as IEntity;
            if (orderEntity != null)
                yield return orderEntity.Id;
        }

        /// <summary>
        /// The action demands exactly this one permission.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
        }

        /// <summary>
        /// The order of checks is nulls, then the licence bit, then the sum, so a missing type or
        /// order is reported before a licence refusal.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (PaymentType == null)
                throw new ArgumentNullException("AddExternalPaymentItem.PaymentType");
            if (Order == null)
                throw new ArgumentNullException("AddExternalPaymentItem.Order");
            // Without the PaymentCreating licence bit the action is refused before any argument is
            // checked further.
            if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == 0)
                throw new LicenseRestrictionException("Method “AddExternalPaymentItem” isn't licensed.");

            PreCheckArguments(PaymentSum, IsProcessed, AdditionalData, OrganizationDetailsInfo, PaymentType, Order);
        }

        private void PreCheckArguments(
            [AutoGenerated] decimal paymentSum,
            [AutoGenerated] bool isProcessed,
            [AutoGenerated] IPaymentItemAdditionalData additionalData,
            [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo,
            [AutoGenerated] ApiPaymentType paymentType,
            [AutoGenerated] IOrderStub order)
        {
            PreCheckArgumentsCore(paymentSum);
        }

        private void CheckArguments(
            [AutoGenerated] decimal paymentSum,
            [AutoGenerated] bool isProcessed,
            [AutoGenerated] IPaymentItemAdditionalData additionalData,
            [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo,
            [AutoGenerated] IPaymentType paymentType,
            [AutoGenerated] IBaseOrderBuilder order,
            SessionContext context)
        {
            CheckArgumentsCore(isProcessed, paymentType, order);
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            // Properties are read into locals once, so the checks and Apply work on the same
            // values.
            var paymentSum = PaymentSum;
            var isProcessed = IsProcessed;
            var additionalData = AdditionalData;
            var organizationDetailsInfo = OrganizationDetailsInfo;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            // The lookup is given the entities created so far in this session as well as the
            // cached ones, so the order stub is resolved against both.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

            // Validation runs on the resolved objects before Apply, so a rule violation throws
            // before the payment item is created.
            CheckArguments(paymentSum, isProcessed, additionalData, organizationDetailsInfo, paymentType, order, context);
            var result = Apply(paymentSum, isProcessed, additionalData, organizationDetailsInfo, paymentType, order, context);

            // Both dictionaries are keyed by the same action index i, one holding the server
            // entity and the other the full action result.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            // Registers the order in the session cache as changed after the item is added.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A new-entity stub is checked against the session number and action index; any other stub
        /// must refer to an existing IBaseOrderEntity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
                return;
            }
            EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
        }

        /// <summary>
        /// Entity-backed references print their Id; other references print their own ToString, and
        /// missing ones print "null".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0}: PaymentSum=\"{1}\", IsProcessed=\"{2}\", AdditionalData=\"{3}\", OrganizationDetailsInfo=\"{4}\", PaymentType=\"{5}\", Order=\"{6}\"",
                GetType().Name,
                PaymentSum,
                IsProcessed,
                AdditionalData,
                OrganizationDetailsInfo,
                (PaymentType as IEntity)?.Id.ToString() ?? PaymentType?.ToString() ?? "null",
                (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
        }
    }
}
