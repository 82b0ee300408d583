/*
 * Edit action that sets or clears the problem flag on one delivery order. PreCheckArguments
 * rejects a null order, CheckEntityStubs checks the stub as new or existing, and WriteChanges
 * resolves the order from the session's created or cached entities, sets the flag and records the
 * order as changed.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Editors.Actions {
  using System;
  using System.Collections.Generic;

  using IxteMexApiV9::IxteMex.Api.Data.Common;
  using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
  using IxteMex.Api.Extensions;

  using Brarovo.Data;
  using CashServer = Brarovo.CashServer.Services.Data.Deliveries;
  using CashServerBuilder = Brarovo.CashServer.Services.EntityBuilders.Deliveries;
  using CashServices = Brarovo.CashServer.Services.Data;
  using PublicDeliveries = IxteMex.Api.Data.Delivery;

  [Serializable]
  internal sealed class ChangeDeliveryProblemStatus : IEditActionBase {

    /// <summary>
    /// Writes only the flag onto the builder's delivery; the session context is accepted but not
    /// read.
    /// </summary>
    private static void Apply(bool hasProblem, CashServerBuilder.IDeliveryOrderBuilder order, SessionContext context) {
      order.Delivery.HasProblem = hasProblem;
    }

  #region Action parameters.

    /// <summary>
    /// Состоялась ли проблема с доставкой.
    /// </summary>
    public bool HasProblem { get; set; }
    
    public IDeliveryOrderStub Order { get; set; }

  #endregion Action parameters.

    string IEditActionBase.Description {
      get { return GetType().Name; }
    }

    /// <summary>
    /// Only a stub that is also an IEntity yields an id to lock; any other stub yields nothing.
    /// </summary>
    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
      var order = Order as IEntity;
      if(order != null) yield return order.Id;
    }

    /// <summary>
    /// An empty array, so this action demands no permissions.
    /// </summary>
    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
      return new Permission[0];
    }

    void IEditActionBase.PreCheckArguments(SessionContext context) {
      if(Order == null) throw new ArgumentNullException("ChangeDeliveryProblemStatus.Order");
    }

    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
      var args = HasProblem;
      var target = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
      Apply(args, target, context);
      context.CachedEntities.AddChangedDeliveryOrder(target);
    }

    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
      // An INewEntityStub is cast to NewEntityStub and checked against the session number and
      // action index; any other stub is checked as an existing delivery order entity.
      if(Order is INewEntityStub) EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
      else EditSessionWriter.CheckExistingEntityStub<CashServer.IDeliveryOrderEntity>(Order);
    }

    public override string ToString() {
      // Order prints as its entity Id when it is an IEntity, else as its own ToString, else as
      // "null".
      return $"{GetType().Name}: HasProblem=\"{HasProblem}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
    }
  }
}
