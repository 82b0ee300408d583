/*
 * Sets or replaces the latitude and longitude of a delivery order's delivery within an edit
 * session. Validation requires an order stub. The stub check handles orders created earlier in the
 * session apart from existing delivery order entities. WriteChanges gets the order builder, copies
 * both coordinates onto its delivery together and records the order as changed in the session
 * cache.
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
  internal sealed class ChangeDeliveryLocation: IEditActionBase
  {
    private static void Apply(double? latitude, double? longitude, IDeliveryOrderBuilder order, SessionContext context)
    {
      // Both coordinates are always written, even when null, and no range check is made, so a
      // request carrying only Latitude writes null into Longitude.
      order.Delivery.Latitude = latitude;
      order.Delivery.Longitude = longitude;
    }

    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public IDeliveryOrderStub Order { get; set; }
    string IEditActionBase.Description { get { return GetType().Name; } }

    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      IEntity id;
      // Yields the order's Id for locking, or nothing when Order is null.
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
        throw new ArgumentNullException( "ChangeDeliveryLocation.Order" );
    }

    void IEditActionBase.WriteChanges(
      SessionContext context,
      IDictionary<int, object> createdEntities,
      IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
      int i )
    {
      double? paramLatitude = Latitude;
      double? paramLongitude = Longitude;
      IDeliveryOrderBuilder currentOrder = EditSessionWriter.GetDeliveryOrder( createdEntities, context.CachedEntities,
        Order );
      Apply( paramLatitude, paramLongitude, currentOrder, context );
      context.CachedEntities.AddChangedDeliveryOrder( currentOrder );
    }

    void IEditActionBase.CheckEntityStubs( int sessionNumber, int actionIndex )
    {
      // A stub marked INewEntityStub is checked with the session number and action index; any
      // other goes to the existing-entity check typed to IDeliveryOrderEntity.
      if( Order is INewEntityStub )
        EditSessionWriter.CheckNewEntityStub( (NewEntityStub)Order, sessionNumber, actionIndex );
      else
        EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
    }

    /// <summary>
    /// string.Format renders a null coordinate as empty text and formats doubles with the current
    /// culture, so 55.75 may print as "55,75".
    /// </summary>
    public override string ToString()
      => string.Format(
        "{0}: Latitude=\"{1}\", Longitude=\"{2}\", Order=\"{3}\"",
        GetType().Name,
        Latitude,
        Longitude,
        ( Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null" )
      );
  }
}
