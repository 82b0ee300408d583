/*
 * Updates the moved-to and moved-from delivery and terminal group ids on a delivery order's
 * delivery during an edit session. Each of the four ids is optional, and only the ones supplied
 * are changed, so one action can set any subset. WriteChanges copies the properties, gets the
 * order builder from the stub, applies the non-null ids and records the order as changed in the
 * session cache. Validation only requires the order stub.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using Brarovo.Data;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
  [Serializable]
  internal sealed class ChangeDeliveryMoveIds: IEditActionBase
  {
    /// <summary>
    /// A null argument leaves the delivery's current value untouched, so this action can set an id
    /// but never reset it to null. For example, with only MovedToDeliveryId supplied, the other
    /// three ids keep whatever they held.
    /// </summary>
    private static void Apply( Guid? movedToDeliveryId, Guid? movedToTerminalGroupId, Guid? movedFromDeliveryId, Guid? movedFromTerminalGroupId, IDeliveryOrderBuilder order, SessionContext context )
    {
      if( movedToDeliveryId.HasValue )
        order.Delivery.MovedToDeliveryId = movedToDeliveryId;
      if( movedToTerminalGroupId.HasValue )
        order.Delivery.MovedToTerminalGroupId = movedToTerminalGroupId;
      if( movedFromDeliveryId.HasValue )
        order.Delivery.MovedFromDeliveryId = movedFromDeliveryId;
      if( movedFromTerminalGroupId.HasValue )
        order.Delivery.MovedFromTerminalGroupId = movedFromTerminalGroupId;
    }

    /// <summary>
    /// None of these ids is checked against existing deliveries or terminal groups anywhere in this
    /// class.
    /// </summary>
    public Guid? MovedToDeliveryId { get; set; }
    public Guid? MovedToTerminalGroupId { get; set; }
    public Guid? MovedFromDeliveryId { get; set; }
    public Guid? MovedFromTerminalGroupId { get; set; }
    public IDeliveryOrderStub Order { get; set; }
    string IEditActionBase.Description { get { return GetType().Name; } }

    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      IEntity id;
      // Only the order itself is offered for locking; the deliveries named by the moved ids are
      // not.
      if( ( id = Order ) != null )
        yield return id.Id;
    }

    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
    {
      // No permission is demanded for this change.
      return Array.Empty<Permission>();
    }

    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      if( Order == null )
        throw new ArgumentNullException( "ChangeDeliveryMoveIds.Order" );
    }

    void IEditActionBase.WriteChanges(
      SessionContext context,
      IDictionary<int, object> createdEntities,
      IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
      int i )
    {
      Guid? paramMovedToDeliveryId = MovedToDeliveryId;
      Guid? paramMovedToTerminalGroupId = MovedToTerminalGroupId;
      Guid? paramMovedFromDeliveryId = MovedFromDeliveryId;
      Guid? paramMovedFromTerminalGroupId = MovedFromTerminalGroupId;
      IDeliveryOrderBuilder currentOrder = EditSessionWriter.GetDeliveryOrder( createdEntities, context.CachedEntities,
        Order );
      Apply( paramMovedToDeliveryId, paramMovedToTerminalGroupId, paramMovedFromDeliveryId, paramMovedFromTerminalGroupId,
        currentOrder, context );
      context.CachedEntities.AddChangedDeliveryOrder( currentOrder );
    }

    void IEditActionBase.CheckEntityStubs( int sessionNumber, int actionIndex )
    {
      if( Order is INewEntityStub )
        EditSessionWriter.CheckNewEntityStub( (NewEntityStub)Order, sessionNumber, actionIndex );
      else
        EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
    }

    /// <summary>
    /// Unset ids format as empty text between the quotes.
    /// </summary>
    public override string ToString()
      => string.Format(
        "{0}: MovedToDeliveryId=\"{1}\", MovedToTerminalGroupId=\"{2}\", MovedFromDeliveryId=\"{3}\", MovedFromTerminalGroupId=\"{4}\", Order=\"{5}\"",
        GetType().Name,
        MovedToDeliveryId,
        MovedToTerminalGroupId,
        MovedFromDeliveryId,
        MovedFromTerminalGroupId,
        ( Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null" )
      );
  }
}
