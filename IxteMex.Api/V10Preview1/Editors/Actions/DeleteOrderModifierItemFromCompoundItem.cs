extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
  /// <summary>
  /// Edit step that removes a modifier from the common modifiers of a combined dish; the order, the
  /// dish and the modifier must all be set before the step runs.
  /// </summary>
  [Serializable]
  sealed class DeleteOrderModifierItemFromCompoundItem : IEditActionBase
  {
    [CanBeNull]
    public IOrderStub Order { get; set; }

    [CanBeNull]
    public IOrderCompoundItemStub OrderItem { get; set; }

    [CanBeNull]
    public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderModifierItem Modifier { get; set; }

    string IEditActionBase.Description => $"{GetType().Name} (Mofifier: '{(Modifier as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id}', Order Item: {(OrderItem as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id}, Order: '{(Order as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id}')";

    /// <summary>
    /// Only the order is locked; the dish and modifier belong to it, so locking the order covers
    /// them.
    /// </summary>
    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity order)
        yield return order.Id;
    }

    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() { return Array.Empty<Permission>(); }

    /// <summary>
    /// The messages name DeleteOrderModifierItem rather than this class, so the reported argument
    /// path shows that name.
    /// </summary>
    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      if (Order == null)
        throw new ArgumentNullException($"{nameof(DeleteOrderModifierItem)}.{nameof(Order)}");

      if (OrderItem == null)
        throw new ArgumentNullException($"{nameof(DeleteOrderModifierItem)}.{nameof(OrderItem)}");

      if (Modifier == null)
        throw new ArgumentNullException($"{nameof(DeleteOrderModifierItem)}.{nameof(Modifier)}");
    }

    static void Apply([NotNull] IBaseOrderBuilder order, [NotNull] ICompoundOrderItemBuilder orderItem, [NotNull] IChoiceBindingEntryBuilder modifier, SessionContext context)
    {
      // Only CommonModifiers is touched; a modifier bound to one part of the dish lives on that
      // part and is removed by the component step instead.
      orderItem.CommonModifiers.Remove(modifier);
    }

    /// <summary>
    /// Validation is shared with DeleteOrderModifierItem, so the rules for deleting a modifier are
    /// the same for plain and combined dishes.
    /// </summary>
    private void CheckArguments([NotNull] IBaseOrderBuilder order, [NotNull] ICompoundOrderItemBuilder orderItem, [NotNull] IChoiceBindingEntryBuilder modifier, SessionContext context)
    {
      DeleteOrderModifierItem.CheckArgumentsCore(order, orderItem, modifier, context);
    }

    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int /*id*/, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      // The order is resolved first because the dish and modifier converters need it as their
      // owner.
      var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
      var orderItem =
        EditSessionWriter.GetOrderCompoundItem(
          createdEntities,
          OrderItem,
          () => EditSessionWriter.ConvertOrderCompoundItem(OrderItem, order));
      // Modifier is cast to IOrderModifierItemStub only inside the converter, which runs when the
      // modifier was not created earlier in the session.
      var modifier =
        EditSessionWriter.GetOrderModifierItem(
          createdEntities,
          Modifier,
          () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));
      // Checks run on the resolved builders before the change, so a rejected step leaves the order
      // unmarked as changed.
      CheckArguments(order, orderItem, modifier, context);
      Apply(order, orderItem, modifier, context);
      context.CachedEntities.AddChangedOrder(order);
    }

    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      // Only a dish created in this session is checked; an existing dish is not checked here.
      if (Order is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
      else
        EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
      if (OrderItem is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
    }

    public override string ToString() => $"{GetType().Name}: Order=\"{((Order as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")}\", OrderItem=\"{((OrderItem as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null")}\", Modifier=\"{(Modifier?.Id.ToString() ?? Modifier?.ToString() ?? "null")}\"";
  }
}
