/*
 * Validates and records one session edit that adds a payment item to an order, marked as processed
 * and fiscalized outside the cash server. The IEditActionBase members split the work.
 * PreCheckArguments checks nulls, the licence flag and the sum on the raw stubs. CheckEntityStubs
 * validates the order and guest stubs. WriteChanges resolves the stubs into service entities, runs
 * the order-level rules and applies the change. Applying is delegated to
 * AddExternalFiscalizedPaymentItemWithPredefinedId.Apply with a fresh id, and that class reuses
 * the static check helpers here, so both actions enforce the same rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Currency;
using IAdditionalCurrency = IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IEntity = IxteMex.Api.Data.Common.IEntity;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;

#pragma warning disable 618

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    /// Edit action whose public properties carry the request; it follows the predefined-id variant
    /// except that the payment item id is generated here.
    /// </summary>
    [Serializable]
    internal sealed class AddExternalFiscalizedPaymentItem : IEditActionBase
    {
        /// <summary>
        /// Sum check that needs no resolved entities, so it runs on the raw request; the
        /// predefined-id action calls it as well.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal paymentSum)
        {
            EditSessionWriter.CheckPaymentSum(paymentSum);
        }

        /// <summary>
        /// Rules run against resolved entities in this order: order open, no fiscalization error,
        /// type valid for the order, externally processable, fiscal, single-item rule, guest
        /// membership, cash-only currency. The first failing rule throws, so later ones are not
        /// reached.
        /// </summary>
        internal static void CheckArgumentsCore(Brarovo.CashServer.Services.Data.IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, IAdditionalCurrency currency)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, true);

            if (!paymentType.CanBeExternalProcessed())
            {
                throw new ConstraintViolationException("Payment item of type {0} {1} cannot be added as fiscalized externally. PaymentType should be CanBeExternalProcessed.", paymentType.Name, paymentType.Id);
            }

            if (!paymentType.PrintCheque)
            {
                throw new ConstraintViolationException("Payment item of type {0} {1} cannot be added as fiscalized externally. PaymentType should be fiscal.", paymentType.Name, paymentType.Id);
            }

            // A type without multiple-item support allows at most one item per order, and the
            // match uses a null currency rather than the requested one. Example: adding a second
            // item of such a type throws here, while a multi-item type skips the lookup entirely.
            if (!paymentType.IsMultipleItemsSupported() && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, null)))
            {
                throw new ConstraintViolationException("Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.",
                    order.Number, order.Id, paymentType.GetNameWithCurrency(null), paymentType.Id);
            }

            // A null guest is allowed and gives an order-level shared item; a non-null guest must
            // belong to this order.
            if (guest != null && !order.Guests.Contains(guest))
            {
                throw new ArgumentException(string.Format("Order #{0} ({1}) doesn't contain guest “{2}” ({3}).", order.Number, order.Id, guest.Name, guest.Id), "guest");
            }

            // Only cash payment types accept an additional currency; with no currency every type
            // that got this far passes.
            if (!(paymentType is ICashPaymentType) && currency != null)
            {
                throw new ArgumentException("Additional currency may be applied for cash payments only.");
            }
        }

        /// <summary>
        /// A new Guid is created on each call, and all currency handling and item creation happen
        /// in the shared Apply.
        /// </summary>
        private static ActionResult<IPaymentItem> Apply(decimal paymentSum, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency, Brarovo.CashServer.Services.Data.IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
        {
            return AddExternalFiscalizedPaymentItemWithPredefinedId.Apply(Guid.NewGuid(), paymentSum, additionalData, currency, paymentType, order, guest, context);
        }

        /// <summary>
        /// Gets or sets sum to be paid.
        /// </summary>
        public decimal PaymentSum { get; set; }

        /// <summary>
        /// Gets or sets additional data of payment item.
        /// </summary>
        public IPaymentItemAdditionalData? AdditionalData { get; set; }

        /// <summary>
        /// Gets or sets additional currency with which the payment will be made.
        /// </summary>
        public IAdditionalCurrency? Currency { get; set; }

        /// <summary>
        /// Gets or sets payment type to be applied.
        /// </summary>
        public IPaymentType PaymentType { get; set; }

        /// <summary>
        /// Gets or sets order to apply payment type for.
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// Gets or sets guest which payment item should handle. May be <see langword="null" /> for order shared payment item (works only for order, not bill).
        /// </summary>
        public IOrderGuestItemStub? Guest { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only the order is locked, and only when its stub is an IEntity; any other stub yields no
        /// ids, so nothing is locked.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity entity)
            {
                yield return entity.Id;
            }
        }

        /// <summary>
        /// No permissions are demanded; access is gated by the PaymentCreating licence flag in
        /// PreCheckArguments instead.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        /// <summary>
        /// Null checks come first so the later steps can use PaymentType and Order. The licence
        /// check precedes the sum check, so an unlicensed call fails with
        /// LicenseRestrictionException whatever the sum.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (PaymentType == null)
            {
                throw new ArgumentNullException(nameof(AddExternalFiscalizedPaymentItem) + ".PaymentType");
            }

            if (Order == null)
            {
                throw new ArgumentNullException(nameof(AddExternalFiscalizedPaymentItem) + "." + nameof(Order));
            }

            if (!context.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.PaymentCreating))
            {
                throw new LicenseRestrictionException($"Method “{nameof(AddExternalFiscalizedPaymentItem)}” isn't licensed.");
            }

            PreCheckArguments(PaymentSum, AdditionalData, Currency, PaymentType, Order, Guest);
        }

        void PreCheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData? additionalData, [AutoGenerated] IAdditionalCurrency? currency, [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub? guest)
        {
            PreCheckArgumentsCore(paymentSum);
        }

        void CheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData? additionalData, [AutoGenerated] IAdditionalCurrency? currency, [AutoGenerated] Brarovo.CashServer.Services.Data.IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest? guest, SessionContext context)
        {
            CheckArgumentsCore(paymentType, order, guest, currency);
        }

        /// <summary>
        /// The order is resolved before the guest because the guest conversion callback needs it,
        /// and createdEntities lets stubs point at entities made by earlier actions. CheckArguments
        /// runs before Apply, so a failing rule stops this action before it touches the order.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var paymentSum = PaymentSum;
            var additionalData = AdditionalData;
            var currency = Currency;
            var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            CheckArguments(paymentSum, additionalData, currency, paymentType, order, guest, context);
            var result = Apply(paymentSum, additionalData, currency, paymentType, order, guest, context);
            // The item and its API result are stored under action index i, where later actions and
            // the caller look them up; the order is then registered as changed in the session
            // cache.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// New stubs are checked against the session number and action index, and an existing order
        /// stub must refer to an IBaseOrderEntity; an existing guest stub gets no check here.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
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

        /// <summary>
        /// Each reference prints its entity id if it has one, else its own ToString, else the
        /// literal null; a null Currency prints as an empty value.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: PaymentSum=\"{1}\", AdditionalData=\"{2}\", Currency=\"{3}\", PaymentType=\"{4}\", Order=\"{5}\", Guest=\"{6}\"",
                GetType().Name,
                PaymentSum,
                AdditionalData,
                ((IEntity?)Currency)?.Id,
                (((IEntity?)PaymentType)?.Id.ToString()) ?? PaymentType?.ToString() ?? "null",
                ((Order as IEntity)?.Id.ToString()) ?? Order?.ToString() ?? "null",
                ((Guest as IEntity)?.Id.ToString()) ?? Guest?.ToString() ?? "null");
        }
    }
}
