/*
 * Records a new last-verified delivery-restrictions hash on one delivery order during an edit
 * session. PreCheckArguments requires an order stub. CheckEntityStubs checks that stub either as
 * new in this session or as an existing entity. GetLockableEntitiesIds offers the order's id for
 * locking. WriteChanges turns the stub into an order builder, writes the hash onto its delivery
 * and registers the order as changed in the session cache. No permissions are demanded.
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
  internal sealed class ChangeDeliveryLastVerifiedRestrictionsHash: IEditActionBase
  {
    private static void Apply(string lastVerifiedDeliveryRestrictionsHash, IDeliveryOrderBuilder order, SessionContext context)
    {
      // The value is written as given, so a null or empty hash is stored as is; no format check
      // happens here.
      order.Delivery.LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash;
    }

    public string LastVerifiedDeliveryRestrictionsHash { get; set; }
    public IDeliveryOrderStub Order { get; set; }
    string IEditActionBase.Description { get { return GetType().Name; } }

    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      IEntity id;
      // The stub is assigned to IEntity, so the sequence holds the order's Id, or nothing when
      // Order is null.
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
        throw new ArgumentNullException( "ChangeDeliveryLastVerifiedRestrictionsHash.Order" );
    }

    void IEditActionBase.WriteChanges(
      SessionContext context,
      IDictionary<int, object> createdEntities,
      IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
      int i )
    {
      string paramLastVerifiedDeliveryRestrictionsHash = LastVerifiedDeliveryRestrictionsHash;
      IDeliveryOrderBuilder currentOrder = EditSessionWriter.GetDeliveryOrder( createdEntities,
        context.CachedEntities, Order );
      Apply( paramLastVerifiedDeliveryRestrictionsHash, currentOrder, context );
      // This registers the changed builder with the session cache; Apply by itself only altered
      // the builder.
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
    /// A null hash prints as empty quotes, as in LastVerifiedDeliveryRestrictionsHash="", and the
    /// order shows its Id when it is an IEntity.
    /// </summary>
    public override string ToString()
      => GetType().Name + ": LastVerifiedDeliveryRestrictionsHash=\"" + LastVerifiedDeliveryRestrictionsHash + "\", Order=\"" +
         ( Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null" ) + "\"";
  }
}
