/*
 * Adds a payment item to an order using an id chosen by the caller, and holds the Apply method
 * that AddPaymentItem also uses. Validation runs in the same two stages as in AddPaymentItem, with
 * PreCheckArguments also rejecting Guid.Empty. CheckArguments records the id in
 * context.UsedPredefinedId before running the shared order checks. Apply then converts an
 * additional-currency sum, creates the item through the payment type, validates and announces it,
 * and adds it to the order. For a discount on an order in BILL status, it also refixes the round
 * discounts.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework.Common.Currency;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using IAdditionalCurrency = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;

namespace IxteMex.Api.V10Preview1.Editors.Actions {
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class AddPaymentItemWithPredefinedId : IEditActionBase {
        /// <summary>
        /// Expects CheckArgumentsCore to have passed for these arguments. paymentSum is converted
        /// when a currency with a usable rate is given; otherwise it becomes the item sum
        /// unchanged.
        /// </summary>
        internal static ActionResult<IPaymentItem> Apply(
            Guid id,
            decimal paymentSum,
            IPaymentItemAdditionalData additionalData,
            IAdditionalCurrency currency,
            IPaymentType paymentType,
            IBaseOrderBuilder order,
            IBaseOrderGuest guest,
            SessionContext context
        ) {
            IPaymentItem paymentItem;

            var itemSum = paymentSum;
            CurrencyInfo currencyInfo = null;
            if (currency != null)
            {
                // Rates are fetched for this order, either current or fixed, and matched by
                // currency Id. If nothing matches, FirstOrDefault returns the default pair, whose
                // Key is null.
                var currentCurrencyRate = ServiceFactory.Instance.CurrencyRates
                    .GetCurrentOrFixedCurrencyRates(order)
                    .FirstOrDefault(x => x.Key.Id == currency.Id);

                // A missing or zero rate leaves currencyInfo null and itemSum equal to paymentSum.
                // For example, a request for 50 in an unrated currency gives an item of 50 with no
                // currency info.
                if (currentCurrencyRate.Key != null && currentCurrencyRate.Value != decimal.Zero)
                {
                    // CurrencyInfo keeps the original amount as its Sum. The item's own Sum
                    // becomes the value converted with the rate.
                    currencyInfo = new CurrencyInfo(currentCurrencyRate.Key, currentCurrencyRate.Value)
                        {Sum = paymentSum};
                    itemSum = CurrencyHelper.GetSumInCurrentCurrency(currencyInfo.Rate, paymentSum);
                }
            }

            // Configuration errors from the payment type are rethrown as
            // PaymentTypeConfigurationException carrying the payment type's Id and the original
            // message. Other exceptions pass through unchanged.
            try {
                paymentItem = paymentType.CreatePaymentItem(
                    id,
                    additionalData,
                    guest?.Id,
                    context.AuthData,
                    currencyInfo
                );
            } catch (ExternalPaymentTypeConfigurationException ex) {
                throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
            }

            // Sum is set after creation, so the item carries itemSum, which is the converted
            // amount when a rate applied.
            paymentItem.Sum = itemSum;

            // Validation runs before the notify and add steps, so an item that cannot be combined
            // with the order is neither announced nor added.
            paymentItem.ValidateCombinable(order);

            EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);

            order.Payments.Add(paymentItem);

            // Round discounts are refixed only when the order is already in BILL status and the
            // new item's type is a discount. This runs after the item is in order.Payments, so the
            // refix sees it.
            if (order.Status == OrderStatus.BILL && paymentItem.Type.IsDiscount())
                order.Discounts.RefixRoundDiscounts(order);

            // The entity is returned together with a factory that builds the API view from the
            // item and the order.
            return ActionResult.FromEntity(paymentItem, p => p.CreateFrom(paymentItem, order));
        }


/// <summary>
/// The caller-chosen id of the new item. PreCheckArguments rejects Guid.Empty.
/// </summary>
public Guid Id {
	get;
	set;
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
/// Only an order stub that is an IEntity is locked; the guest never is.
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
/// The same null, licence and message checks as AddPaymentItem, followed by the id check in the
/// private overload.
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

    PreCheckArguments(this.Id, this.PaymentSum, this.AdditionalData, this.Currency, this.PaymentType, this.Order, this.Guest);
}

private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency, [AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest) {
    // Guid.Empty is rejected before any stub is resolved, followed by the shared sum check.
    if (id == Guid.Empty) {
        throw new ArgumentOutOfRangeException("id", id, "Id of payment item cannot be Guid.Empty.");
    }

    AddPaymentItem.PreCheckArgumentsCore(paymentSum);
}

private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency, [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest guest, SessionContext context) {
    // The id is recorded before the shared checks, so it stays recorded even when those checks
    // throw. The result of Add is not examined.
    context.UsedPredefinedId.Add(id);

    AddPaymentItem.CheckArgumentsCore(paymentType, order, guest, currency);
}

/// <summary>
/// Follows the same flow as AddPaymentItem's WriteChanges, except that the id comes from the
/// request and is registered in CheckArguments before Apply uses it.
/// </summary>
void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
    var id = Id;
    var paymentSum = this.PaymentSum;
    var additionalData = this.AdditionalData;
    var currency = this.Currency;
    var paymentType = EditSessionWriter.GetPaymentType(this.PaymentType);
    var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
    var guest = this.Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, this.Guest, () => EditSessionWriter.ConvertOrderGuestItem(this.Guest, order));

    CheckArguments(id, paymentSum, additionalData, currency, paymentType, order, guest, context);
    ActionResult<IPaymentItem> result = Apply(id, paymentSum, additionalData, currency, paymentType, order, guest, context);
    createdEntities[i] = result.Entity;
    actionNumbersToCreatedApiEntities[i] = result;
    context.CachedEntities.AddChangedOrder(order);
}

/// <summary>
/// New order and guest stubs are checked against the session number and action index. An existing
/// guest stub is left to be resolved in WriteChanges.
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
/// Prints the Id right after the type name; the other fields follow AddPaymentItem's format.
/// </summary>
public override string ToString() {
    return string.Format(
        "{0}: Id=\"{1}\", PaymentSum=\"{2}\", AdditionalData=\"{3}\", Currency=\"{4}\", PaymentType=\"{5}\", Order=\"{6}\", Guest=\"{7}\"",
        GetType().Name,
        Id,
        PaymentSum,
        AdditionalData,
        Currency?.Id,
        PaymentType is IEntity ? PaymentType.Id.ToString() : PaymentType?.ToString() ?? "null",
        Order is IEntity ? Order.Id.ToString() : Order?.ToString() ?? "null",
        Guest is IEntity ? Guest.Id.ToString() : Guest?.ToString() ?? "null");
}
}
}
