/*
 * Adds a payment item to an order inside an edit session, giving the item a freshly generated id.
 * Checks run in two stages. PreCheckArguments looks only at the raw request: a non-null payment
 * type and order, the licence flag and the payment sum. WriteChanges then resolves the stubs to
 * server objects and runs CheckArgumentsCore against the live order before applying anything.
 * Creating the item is delegated to AddPaymentItemWithPredefinedId.Apply, and both static check
 * methods here are shared with that class.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using Brarovo.Framework.Contracts.Fiscalization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IAdditionalCurrency = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;

namespace IxteMex.Api.V10Preview1.Editors.Actions {
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class AddPaymentItem : IEditActionBase {
        /// <summary>
        /// Shared with AddPaymentItemWithPredefinedId. Only the sum can be checked before stubs are
        /// resolved, so every order-dependent check waits for CheckArgumentsCore.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal paymentSum) {
            EditSessionWriter.CheckPaymentSum(paymentSum);
        }

        /// <summary>
        /// Runs after stubs are resolved, against the order builder itself. Each failed check
        /// throws before Apply runs, so the order is left unchanged.
        /// </summary>
        internal static void CheckArgumentsCore(IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, IAdditionalCurrency currency) {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);

            // For types that allow only one item, any existing item of the same type with the same
            // currency blocks the add, whatever the sum.
            var serverCurrency = currency == null ? null : ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(currency.Id);
            if (!paymentType.IsMultipleItemsSupported()
                && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, serverCurrency)))
            {
                throw new ConstraintViolationException("Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.", order.Number, order.Id, paymentType.GetNameWithCurrency(serverCurrency), paymentType.Id);
            }

            // A guest is optional. When one is given, it must already be among the order's guests.
            if (guest != null && !order.Guests.Contains(guest))
                throw new ArgumentException(string.Format("Order #{0} ({1}) doesn't contain guest “{2}” ({3}).", order.Number, order.Id, guest.Name, guest.Id), nameof(guest));

            // Only cash payment types may carry an additional currency. For a cash type, the
            // currency may still be null.
            if (!(paymentType is ICashPaymentType)) {
                if (currency != null)
                    throw new ArgumentException("Additional currency may be applied for cash payments only.");
            }
        }

        /// <summary>
        /// Every call generates a new Guid, so repeated runs create items with different ids.
        /// Unlike the predefined variant, this id is never added to context.UsedPredefinedId.
        /// </summary>
        private static ActionResult<IPaymentItem> Apply(
            decimal paymentSum,
            IPaymentItemAdditionalData additionalData,
            IAdditionalCurrency currency,
            IPaymentType paymentType,
            IBaseOrderBuilder order,
            IBaseOrderGuest guest,
            SessionContext context
        ) {
            return AddPaymentItemWithPredefinedId.Apply(Guid.NewGuid(), paymentSum, additionalData, currency, paymentType, order, guest, context);
        }


public decimal PaymentSum {
	get;
	set;
}

public IPaymentItemAdditionalData AdditionalData {
	get;
	set;
}

public IAdditionalCurrency Currency {
	get;
	set;
}

public IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType PaymentType {
	get;
	set;
}

public IOrderStub Order {
	get;
	set;
}

public IOrderGuestItemStub Guest {
	get;
	set;
}
string IEditActionBase.Description {
    get {
        return GetType().Name;
    }
}

/// <summary>
/// Only an order stub that is an IEntity contributes its Id; any other order stub yields nothing.
/// The guest is never listed for locking.
/// </summary>
IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
    var orderEntity = this.Order as IEntity;
    if (orderEntity != null)
        yield return orderEntity.Id;
}

IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
    return Array.Empty<Permission>();
}

/// <summary>
/// The null checks and the licence flag run before the sum check, so a missing type or order is
/// reported first. The context's AllowedOperations must include PaymentCreating.
/// </summary>
void IEditActionBase.PreCheckArguments(SessionContext context) {
    if (this.PaymentType == null) {
        throw new ArgumentNullException("AddPaymentItem.PaymentType");
    }

    if (this.Order == null) {
        throw new ArgumentNullException("AddPaymentItem.Order");
    }

    if (context.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == false)
    {
        throw new LicenseRestrictionException("Method “AddPaymentItem” isn't licensed.");
    }

    PreCheckArguments(this.PaymentSum, this.AdditionalData, this.Currency, this.PaymentType, this.Order, this.Guest);
}

/// <summary>
/// Only the sum is checked. The other parameters mirror the action's properties and are unused
/// here.
/// </summary>
private void PreCheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency, [AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest) {
    PreCheckArgumentsCore(paymentSum);
}

private void CheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency, [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest guest, SessionContext context) {
    CheckArgumentsCore(paymentType, order, guest, currency);
}

/// <summary>
/// Index i is this action's position in the session. The created item is stored in createdEntities
/// under i, so later actions can refer to it, and the API result is stored under the same key. The
/// order is marked as changed only after the checks and Apply succeed.
/// </summary>
void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
    var paymentSum = this.PaymentSum;
    var additionalData = this.AdditionalData;
    var currency = this.Currency;
    var paymentType = EditSessionWriter.GetPaymentType(this.PaymentType);
    var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
    // The converter lambda uses the already resolved order, so the order must be resolved before
    // the guest.
    var guest = this.Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, this.Guest, () => EditSessionWriter.ConvertOrderGuestItem(this.Guest, order));

    this.CheckArguments(paymentSum, additionalData, currency, paymentType, order, guest, context);
    ActionResult<IPaymentItem> result = Apply(paymentSum, additionalData, currency, paymentType, order, guest, context);
    createdEntities[i] = result.Entity;
    actionNumbersToCreatedApiEntities[i] = result;
    context.CachedEntities.AddChangedOrder(order);
}

/// <summary>
/// New stubs are checked against the session number and action index, and an existing order stub is
/// checked as an IBaseOrderEntity. An existing guest stub is not checked here.
/// </summary>
void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
    if (this.Order is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub) this.Order, sessionNumber, actionIndex);
    else
        EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

    if (this.Guest is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub) this.Guest, sessionNumber, actionIndex);
}
    
/// <summary>
/// Entity stubs print their Id, other values print their own ToString, and null stubs print "null".
/// Currency prints only its Id, which is blank when Currency is null.
/// </summary>
public override string ToString() {
    return string.Format(
        "{0}: PaymentSum=\"{1}\", AdditionalData=\"{2}\", Currency=\"{3}\", PaymentType=\"{4}\", Order=\"{5}\", Guest=\"{6}\"",
        GetType().Name,
        PaymentSum,
        AdditionalData,
        Currency?.Id,
        PaymentType is IEntity ? PaymentType.Id.ToString() : PaymentType?.ToString() ?? "null",
        Order is IEntity ? Order.Id.ToString() : Order?.ToString() ?? "null",
        Guest is IEntity ? Guest.Id.ToString() : Guest?.ToString() ?? "null");
}
}
}
