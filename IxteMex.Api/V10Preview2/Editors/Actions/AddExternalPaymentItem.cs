/*
 * Defines a serializable edit action that adds an external payment item, optionally processed and
 * optionally in an additional currency, to an order. PreCheckArguments validates the raw property
 * values without touching server entities: required stubs, the licence flag and the payment sum.
 * WriteChanges resolves the stubs to server-side builders, runs the full order-level checks in
 * CheckArgumentsCore, then delegates creation to AddExternalPaymentItemWithPredefinedId with a
 * fresh Guid. The created entity and its result are stored under the action's index, and the order
 * is marked as changed in the session cache.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using Brarovo.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

using JetBrains.Annotations;
namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
  [Serializable]
  internal sealed class AddExternalPaymentItem : IEditActionBase
	{
    /// <summary>
    /// Only the sum can be checked here, because this stage has no resolved order or payment type.
    /// </summary>
    internal static void PreCheckArgumentsCore(decimal paymentSum)
    {
      EditSessionWriter.CheckPaymentSum(paymentSum);
    }

    /// <summary>
    /// Runs once the order and payment type are resolved. Order status and fiscalization are
    /// checked before payment-type and duplicate rules, and the first failing rule throws.
    /// </summary>
    internal static void CheckArgumentsCore(
      bool isProcessed,
      [NotNull] Brarovo.CashServer.Services.Data.IPaymentType paymentType,
      [NotNull] IBaseOrderBuilder order,
      [CanBeNull] Brarovo.CashServer.Services.Data.IBaseOrderGuest guest,
      [CanBeNull] IAdditionalCurrency currency,
      [NotNull] SessionContext context)
    {
      EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
      EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
      EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, true);
      // The permission and the CanBeExternalProcessed requirement apply only to processed items;
      // unprocessed external items skip both.
      if (isProcessed)
      {
        // This is the only permission the action enforces, and it is tested against the session
        // user at write time rather than listed by GetRequiredPermissions.
        EditSessionWriter.CheckPermission(context.User, Permission.CAN_AUTH_PAYMENT, "Add external processed payment item");
        if (!paymentType.CanBeExternalProcessed())
          throw new ConstraintViolationException("Payment item of type {0} {1} cannot be added as external processed. PaymentType should be CanBeExternalProcessed.",
            paymentType.Name, paymentType.Id);
      }
      // With multiple items unsupported and a currency given, any existing item of this type that
      // matches on the given currency blocks the add, so one item per type-and-currency
      // pair is allowed.
      if (!paymentType.IsMultipleItemsSupported() && currency != null && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IAdditionalCurrency>(currency.Id))))
      {
        throw new ConstraintViolationException(
          $"Order #{order.Number} ({order.Id}) already has payment item of type {paymentType} with additional currency ({currency.IsoName}). Only single payment item of each payment type is allowed.");
      }
      // Runs whether or not a currency was given. For a single-item type, an existing item matched
      // with a null currency blocks the add in every case.
      if (!paymentType.IsMultipleItemsSupported() && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, null)))
      {
        throw new ConstraintViolationException("Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.",
          order.Number, order.Id, paymentType.GetNameWithCurrency(null), paymentType.Id);
      }
      // A guest from another order is rejected. A null guest skips this check.
      if (guest is not null && !order.Guests.Contains(guest))
        throw new ArgumentException($"Order #{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).",
          nameof (guest));
      // For example, a card payment type with any currency throws, while a cash type with a
      // currency passes.
      if (!(paymentType is Brarovo.CashServer.Services.Data.ICashPaymentType) && currency is not null)
        throw new ArgumentException("Additional currency may be applied for cash payments only.");
    }

    /// <summary>
    /// Ids are generated here, so each call yields a distinct item id.
    /// </summary>
    private static ActionResult<Brarovo.CashServer.Services.Data.IPaymentItem> Apply(
      decimal paymentSum,
      bool isProcessed,
      [CanBeNull] IPaymentItemAdditionalData additionalData,
      IAdditionalCurrency currency,
      OrganizationDetailsInfo organizationDetailsInfo,
      [NotNull] Brarovo.CashServer.Services.Data.IPaymentType paymentType,
      [NotNull] IBaseOrderBuilder order,
      [CanBeNull] Brarovo.CashServer.Services.Data.IBaseOrderGuest guest,
      [NotNull] SessionContext context)
    {
      return AddExternalPaymentItemWithPredefinedId.Apply(Guid.NewGuid(), paymentSum, isProcessed, additionalData, currency, organizationDetailsInfo, paymentType, order, guest, context);
    }

    public decimal PaymentSum { get; set; }

    public bool IsProcessed { get; set; }

    [CanBeNull]
    public IPaymentItemAdditionalData AdditionalData { get; set; }

    [CanBeNull]
    public IAdditionalCurrency Currency { get; set; }

    public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

    [NotNull]
    public IPaymentType PaymentType { get; set; }

    public IOrderStub Order { get; set; }

    [CanBeNull]
    public IOrderGuestItemStub Guest { get; set; }

    /// <summary>
    /// Reports the runtime class name.
    /// </summary>
    string IEditActionBase.Description => GetType().Name;

    /// <summary>
    /// Locks only the order, and only when its stub implements IEntity; otherwise nothing is
    /// locked.
    /// </summary>
    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      if (!(Order is IEntity entity))
        yield break;
      yield return entity.Id;
    }

    /// <summary>
    /// Empty because the processed-payment permission depends on IsProcessed and is checked later
    /// in CheckArgumentsCore.
    /// </summary>
    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Enumerable.Empty<Permission>();

    void IEditActionBase.PreCheckArguments([NotNull] SessionContext context)
    {
      if (PaymentType == null)
        throw new ArgumentNullException("AddExternalPaymentItem.PaymentType");
      if (Order == null)
        throw new ArgumentNullException("AddExternalPaymentItem.Order");
      // Bitwise licence test: AllowedOperations 3 passes (3 & 2 = 2), while 1 fails (1 & 2 = 0).
      if (((int)context.AllowedOperations & 2) == 0)
        throw new LicenseRestrictionException("Method “AddExternalPaymentItem” isn't licensed.");
      this.PreCheckArguments(PaymentSum, IsProcessed, AdditionalData, Currency, OrganizationDetailsInfo, PaymentType,
        Order, Guest);
    }

    /// <summary>
    /// Receives every property but uses only the payment sum.
    /// </summary>
    private void PreCheckArguments([AutoGenerated] decimal paymentSum,
      [AutoGenerated] bool isProcessed,
      [AutoGenerated] IPaymentItemAdditionalData additionalData,
      [AutoGenerated] IAdditionalCurrency currency,
      [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo,
      [AutoGenerated] IPaymentType paymentType,
      [AutoGenerated] IOrderStub order,
      [AutoGenerated] IOrderGuestItemStub guest)
    {
      AddExternalPaymentItem.PreCheckArgumentsCore(paymentSum);
    }

    /// <summary>
    /// Forwards only the values CheckArgumentsCore needs; the sum, additional data and organization
    /// details are not rechecked here.
    /// </summary>
    private void CheckArguments([AutoGenerated] decimal paymentSum,
      [AutoGenerated] bool isProcessed,
      [AutoGenerated] IPaymentItemAdditionalData additionalData,
      [AutoGenerated] IAdditionalCurrency currency,
      [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo,
      [AutoGenerated] Brarovo.CashServer.Services.Data.IPaymentType paymentType,
      [AutoGenerated] IBaseOrderBuilder order,
      [AutoGenerated] Brarovo.CashServer.Services.Data.IBaseOrderGuest guest,
      SessionContext context)
    {
      AddExternalPaymentItem.CheckArgumentsCore(isProcessed, paymentType, order, guest, currency, context);
    }

    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
      IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      decimal paymentSum = PaymentSum;
      bool isProcessed = IsProcessed;
      IPaymentItemAdditionalData additionalData = AdditionalData;
      IAdditionalCurrency currency = Currency;
      OrganizationDetailsInfo organizationDetailsInfo = OrganizationDetailsInfo;
      // Maps the API payment type to its server-side counterpart.
      Brarovo.CashServer.Services.Data.IPaymentType paymentType = EditSessionWriter.GetPaymentType(PaymentType);
      // The order is resolved first because the guest conversion below needs it. createdEntities
      // lets the order come from an earlier action in the same session.
      IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
      // A null Guest stays null; otherwise the guest is looked up, with a converter that builds it
      // from the stub against the resolved order.
      Brarovo.CashServer.Services.Data.IBaseOrderGuest guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
      // Validation runs on resolved entities just before the change is applied, so a failure
      // throws before anything is added.
      CheckArguments(paymentSum, isProcessed, additionalData, currency, organizationDetailsInfo, paymentType, order, guest, context);
      ActionResult<Brarovo.CashServer.Services.Data.IPaymentItem> actionResult = AddExternalPaymentItem.Apply(paymentSum, isProcessed, additionalData, currency, organizationDetailsInfo, paymentType, order, guest, context);
      // Keyed by action index, so later actions can refer to the new payment item through
      // createdEntities.
      createdEntities[i] = actionResult.Entity;
      actionNumbersToCreatedApiEntities[i] = actionResult;
      // Records the order in the session cache's changed-order set after the item is added.
      context.CachedEntities.AddChangedOrder(order);
    }

    /// <summary>
    /// The order must be either a new-entity stub valid for this session and action or an existing
    /// order entity. A guest is checked only when it is a new stub.
    /// </summary>
    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      if (Order is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
      else
        EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
      if (!(Guest is INewEntityStub))
        return;
      EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
    }

    /// <summary>
    /// Each reference is shown by its Id when it is an entity, else by its own ToString, else as
    /// "null"; Currency shows only its Id.
    /// </summary>
    public override string ToString() => string.Format("{0}: PaymentSum=\"{1}\", IsProcessed=\"{2}\", AdditionalData=\"{3}\", Currency=\"{4}\", OrganizationDetailsInfo=\"{5}\", PaymentType=\"{6}\", Order=\"{7}\", Guest=\"{8}\"", GetType().Name, PaymentSum, IsProcessed, AdditionalData, Currency?.Id, OrganizationDetailsInfo, (PaymentType as IEntity)?.Id.ToString() ?? PaymentType?.ToString() ?? "null", (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null", (Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null");
  }
}
