/*
 * Assigns a delivery operator user to a delivery order's delivery during an edit session. Both the
 * order and the operator must be given, so, unlike the marketing-source action, this one rejects a
 * null value. WriteChanges gets the order builder and converts the API user to the Services.Data
 * user through EditSessionWriter.GetUser. It then writes that user onto the delivery and records
 * the order as changed in the session cache.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using Brarovo.Data;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
  [Serializable]
  internal sealed class ChangeDeliveryOperator: IEditActionBase
  {
    private static void Apply( IDeliveryOrderBuilder order, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context )
    {
      order.Delivery.DeliveryOperator = deliveryOperator;
    }

    public IDeliveryOrderStub Order { get; set; }
    public IUser DeliveryOperator { get; set; }
    string IEditActionBase.Description { get { return GetType().Name; } }

    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      IEntity id;
      // Only the order id is offered for locking; the operator user is not.
      if( ( id = Order ) != null )
        yield return id.Id;
    }

    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
    {
      return Array.Empty<Permission>();
    }

    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      if( Order == null )
        throw new ArgumentNullException( "ChangeDeliveryOperator.Order" );

      // This check is what keeps GetUser in WriteChanges from being handed a null user.
      if( DeliveryOperator == null )
        throw new ArgumentNullException( "ChangeDeliveryOperator.DeliveryOperator" );
    }

    void IEditActionBase.WriteChanges(
      SessionContext context,
      IDictionary<int, object> createdEntities,
      IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
      int i )
    {
      IDeliveryOrderBuilder currentOrder = EditSessionWriter.GetDeliveryOrder( createdEntities, context.CachedEntities,
        Order );
      Brarovo.CashServer.Services.Data.IUser coreDeliveryOperator = EditSessionWriter.GetUser( DeliveryOperator );
      Apply( currentOrder, coreDeliveryOperator, context );
      // This registers the changed builder with the session cache; Apply by itself only altered
      // the builder.
      context.CachedEntities.AddChangedDeliveryOrder( currentOrder );
    }

    void IEditActionBase.CheckEntityStubs( int sessionNumber, int actionIndex )
    {
      // A new stub is checked with the session number and action index; otherwise the order goes
      // to the existing-entity check typed to IDeliveryOrderEntity.
      if( Order is INewEntityStub )
        EditSessionWriter.CheckNewEntityStub( (NewEntityStub)Order, sessionNumber, actionIndex );
      else
        EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
    }

    /// <summary>
    /// The operator prints by Id when it is an IEntity, falling back to its own ToString, or "null"
    /// when absent.
    /// </summary>
    public override string ToString()
      => GetType().Name + ": Order=\"" +
         ( Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null" ) +
         "\", DeliveryOperator=\"" +
         ( DeliveryOperator is IEntity entity2 ? entity2.Id.ToString() : DeliveryOperator?.ToString() ?? "null" ) +
         "\"";
  }
}
