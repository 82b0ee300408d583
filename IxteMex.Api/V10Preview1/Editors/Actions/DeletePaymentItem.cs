extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
  /// <summary>
  /// Edit step that removes a payment from an open order.
  /// </summary>
  [Serializable]
  sealed class DeletePaymentItem : IEditActionBase
  {
    [CanBeNull]
    public IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItem PaymentItem { get; set; }

    [CanBeNull]
    public IOrderStub Order { get; set; }

    string IEditActionBase.Description => GetType().Name;

    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity order)
        yield return order.Id;
    }

    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() { return Array.Empty<Permission>(); }

    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      if (PaymentItem == null)
        throw new ArgumentNullException($"{nameof(DeletePaymentItem)}.{nameof(PaymentItem)}");
      if (Order == null)
        throw new ArgumentNullException($"{nameof(DeletePaymentItem)}.{nameof(Order)}");
      // Requires the BasicEdits license bit; any other allowed operations do not permit this step.
      if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == 0)
      {
        throw new LicenseRestrictionException($"Method “{nameof(DeletePaymentItem)}” isn't licensed.");
      }
    }

    static void Apply(
      [NotNull] IPaymentItem paymentItem,
      [NotNull] IBaseOrderBuilder order,
      SessionContext context)
    {
      order.Payments.Remove(paymentItem);
      // Removing a discount-type payment from an order in Bill status recalculates round
      // discounts, since they depend on the remaining payments; other statuses skip this.
      if (order.Status == OrderStatus.BILL && paymentItem.Type.IsDiscount())
        order.Discounts.RefixRoundDiscounts(order);
    }

    private void CheckArguments([NotNull] IPaymentItem paymentItem, [NotNull] IBaseOrderBuilder order, SessionContext context)
    {
      // Only new (unprocessed) payments can be removed; external payments and prepayments are refused
      // even when new.
      if (paymentItem.Status != PaymentItemStatus.New)
        throw new ConstraintViolationException("Cannot delete payment item in status {0}", paymentItem.Status);
      if (paymentItem.IsExternal)
        throw new ConstraintViolationException("Cannot delete external payment item");
      if (paymentItem.Prepay)
        throw new ConstraintViolationException("Cannot delete prepayment item");
      // The order must be open and free of fiscalization errors before a payment is removed.
      EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
      EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
      // Frees the payment's id from the session's used predefined ids, so a later step can use it
      // again.
      context.UsedPredefinedId.Remove(paymentItem.Id);
    }

    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int /*id*/, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
      var paymentItem =
        EditSessionWriter.GetPaymentItem(createdEntities, PaymentItem, () => EditSessionWriter.ConvertPaymentItem(PaymentItem, order));
      // Checks run before Apply, so a refused payment is neither removed nor marked changed.
      CheckArguments(paymentItem, order, context);
      Apply(paymentItem, order, context);
      context.CachedEntities.AddChangedOrder(order);
    }

    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      if (Order is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
      else
        EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
    }

    public override string ToString() => $"{GetType().Name}: PaymentItem=\"{(PaymentItem?.Id.ToString() ?? PaymentItem?.ToString() ?? "null")}\", Order=\"{((Order as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")}\"";
  }
}
