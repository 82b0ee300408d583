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
  /// Edit step that removes a modifier from one part of a combined dish; the order, the part and
  /// the modifier must all be set.
  /// </summary>
  [Serializable]
  sealed class DeleteOrderModifierItemFromCompoundItemComponent : IEditActionBase
  {
    [CanBeNull]
    public IOrderStub Order { get; set; }

    [CanBeNull]
    public IOrderCompoundItemComponentStub OrderItem { get; set; }

    [CanBeNull]
    public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderModifierItem Modifier { get; set; }

    string IEditActionBase.Description => $"{GetType().Name} (Mofifier: '{(Modifier as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id}', Order Item: {(OrderItem as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id}, Order: '{(Order as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id}')";

    /// <summary>
    /// Only the order is locked; the part and modifier belong to it.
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

    static void Apply([NotNull] IBaseOrderBuilder order, [NotNull] ICompoundItemComponentBuilder orderItem, [NotNull] IChoiceBindingEntryBuilder modifier, SessionContext context)
    {
      // Removes from the part's own Modifiers, not from the CommonModifiers of the dish that holds
      // it.
      orderItem.Modifiers.Remove(modifier);
    }

    private void CheckArguments([NotNull] IBaseOrderBuilder order, [NotNull] ICompoundItemComponentBuilder orderItem, [NotNull] IChoiceBindingEntryBuilder modifier, SessionContext context)
    {
      // Guards the part before it is used to look up the dish that holds it.
      if (orderItem == null)
        throw new ArgumentNullException(nameof(orderItem));
      // Validation is done against the combined dish that holds this part, so the same rules apply
      // as when deleting from a plain or combined dish.
      var orderCompound = EditSessionWriter.GetOrderCompoundItemByComponent(orderItem, order);
      DeleteOrderModifierItem.CheckArgumentsCore(order, orderCompound, modifier, context);
    }

    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int /*id*/, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      // The order is resolved first because the part and modifier converters need it as their
      // owner.
      var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
      var orderItem =
        EditSessionWriter.GetOrderCompoundItemComponent(
          createdEntities,
          OrderItem,
          () => EditSessionWriter.ConvertOrderCompoundItemComponent(OrderItem, order));
      var modifier =
        EditSessionWriter.GetOrderModifierItem(
          createdEntities,
          Modifier,
          () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));
      // Checks run before the change, so a rejected step neither removes the modifier nor marks
      // the order changed.
      CheckArguments(order, orderItem, modifier, context);
      Apply(order, orderItem, modifier, context);
      context.CachedEntities.AddChangedOrder(order);
    }

    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      if (Order is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
      else
        EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
      // Only a part created in this session is checked; an existing part is not checked here.
      if (OrderItem is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
    }

    public override string ToString() => $"{GetType().Name}: Order=\"{((Order as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")}\", OrderItem=\"{((OrderItem as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null")}\", Modifier=\"{(Modifier?.Id.ToString() ?? Modifier?.ToString() ?? "null")}\"";
  }
}
