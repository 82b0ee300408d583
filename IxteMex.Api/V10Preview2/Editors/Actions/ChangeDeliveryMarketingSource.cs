/*
 * Assigns or removes the marketing source of a delivery order's delivery during an edit session.
 * Only the order is required; a null MarketingSource is allowed and is written as null.
 * WriteChanges gets the order builder and converts the API marketing source to the Services.Data
 * marketing source type. It then applies that source and records the order as changed in the
 * session cache.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using Brarovo.Data;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
  [Serializable]
  internal sealed class ChangeDeliveryMarketingSource: IEditActionBase
  {
    /// <summary>
    /// This parameter is the Services.Data IMarketingSource, a different interface from the API
    /// IMarketingSource held by the MarketingSource property.
    /// </summary>
    private static void Apply(IDeliveryOrderBuilder order, Brarovo.CashServer.Services.Data.IMarketingSource marketingSource, SessionContext context)
    {
      order.Delivery.MarketingSource = marketingSource;
    }

    public IDeliveryOrderStub Order { get; set; }
    public IMarketingSource MarketingSource { get; set; }
    string IEditActionBase.Description { get { return GetType().Name; } }

    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      IEntity id;
      if( ( id = Order ) != null )
        yield return id.Id;
    }

    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
    {
      return Array.Empty<Permission>();
    }

    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      // Only Order is validated; MarketingSource may be null.
      if( Order == null )
        throw new ArgumentNullException( "ChangeDeliveryMarketingSource.Order" );
    }

    void IEditActionBase.WriteChanges(
      SessionContext context,
      IDictionary<int, object> createdEntities,
      IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
      int i )
    {
      IDeliveryOrderBuilder currentOrder = EditSessionWriter.GetDeliveryOrder( createdEntities, context.CachedEntities,
        Order );
      // Conversion is skipped for null, so a null request reaches Apply as a null source instead
      // of being passed to GetMarketingSource.
      Brarovo.CashServer.Services.Data.IMarketingSource coreMarketingSource = MarketingSource == null ? null : EditSessionWriter.GetMarketingSource( MarketingSource );
      Apply( currentOrder, coreMarketingSource, context );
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
    /// Each reference prints its Id when it is an IEntity, its own ToString otherwise, and "null"
    /// when absent.
    /// </summary>
    public override string ToString()
      => GetType().Name + ": Order=\"" +
         ( Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null" ) +
         "\", MarketingSource=\"" +
         ( MarketingSource is IEntity entity2 ? entity2.Id.ToString() : MarketingSource?.ToString() ?? "null" ) + "\"";
  }
}
