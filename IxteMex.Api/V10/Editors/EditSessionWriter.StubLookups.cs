/*
 * Resolves the entity stubs that an edit session's actions refer to into builders that can be
 * edited. A stub for an entity created earlier in the same session is looked up in a dictionary
 * keyed by the number of the action that created it. A stub for an existing entity is either
 * searched for inside an order builder by id or loaded through Services and cached in
 * CachedEntities, so repeated lookups in one session share one builder. Convert* methods search a
 * single order and may return null, while the Get* wrappers take such a search as a delegate and
 * turn null into EntityNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo;
using IxteMex.Api;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.V10;
using IOrderCombo = Brarovo.CashServer.Services.Data.Orders.IOrderCombo;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;

namespace IxteMex.Api.V10.Editors
{
  internal sealed partial class EditSessionWriter : IDisposable
  {
    /// <summary>
    /// Searches the entries that GetIncludedEntries reports for the order, not just Items.
    /// SingleOrDefault returns null when no modifier has the id and throws when two match.
    /// </summary>
    internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, IBaseOrderBuilder order)
    {
      return Services.Orders.GetIncludedEntries(order).OfType<IChoiceBindingEntryBuilder>().SingleOrDefault(c => c.Id == entityStub.Id);
    }

    /// <summary>
    /// Only the order's own payments are searched; an absent id gives null.
    /// </summary>
    internal static IPaymentItem ConvertPaymentItem(IPaymentItemStub entityStub, IBaseOrderBuilder order)
    {
      return order.Payments.SingleOrDefault(c => c.Id == entityStub.Id);
    }

    /// <summary>
    /// Deferred iterator, so nothing is looked up and nothing throws until the caller enumerates.
    /// The left outer join keeps every requested product, and an empty Second marks a product with
    /// no matching cooking item in the order, which stops the enumeration with
    /// EntityNotFoundException.
    /// </summary>
    internal static IEnumerable<ICookingOrderItemBuilder> ConvertOrderCookingItems(IEnumerable<IOrderCookingItem> products, IBaseOrderBuilder order)
    {
      var orderItems = order.Items.OfType<ICookingOrderItemBuilder>();
      foreach (var pair in products.LeftOuterJoin(orderItems, item => item.Id, item => item.Id))
      {
        if (pair.Second.IsEmpty)
          throw new EntityNotFoundException(pair.First.Id, typeof(IOrderCookingItem));

        yield return pair.Second.Value;
      }
    }

    /// <summary>
    /// Unlike the stub overload below, this overload reports a missing item itself instead of
    /// returning null.
    /// </summary>
    internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(IOrderServiceItem service, IBaseOrderBuilder order)
    {
      var entity = order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(item => item.Id == service.Id);
      if (entity == null)
        throw new EntityNotFoundException(service.Id, typeof(IOrderServiceItem));

      return entity;
    }

    /// <summary>
    /// Returns null when absent so that GetOrderServiceItem can raise the not-found error with the
    /// public type.
    /// </summary>
    internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(IOrderServiceItemStub entityStub, IBaseOrderBuilder order)
    {
      return order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
    }

    /// <summary>
    /// The search is scoped to one service item's rate schedule entries, so an id belonging to
    /// another item's period gives null.
    /// </summary>
    internal static IRateScheduleEntryBuilder ConvertOrderServiceItemPeriod(IOrderServiceItemPeriodStub entityStub, ITimePayServiceOrderItemBuilder orderItem)
    {
      return orderItem.RateScheduleEntries.SingleOrDefault(c => c.Id == entityStub.Id);
    }

    /// <summary>
    /// WithAllChildren is used because components sit below the top-level items. An absent id
    /// gives null, leaving the not-found error to the caller; a duplicated one throws.
    /// </summary>
    internal static ICompoundItemComponentBuilder ConvertOrderCompoundItemComponent(IOrderCompoundItemComponentStub entityStub, IBaseOrderBuilder order)
    {
      var componentId = entityStub.Id;
      return order.Items.WithAllChildren().OfType<ICompoundItemComponentBuilder>().SingleOrDefault(i => i.Id == componentId);
    }

    /// <summary>
    /// Single throws unless exactly one top-level compound item has the component as its primary or
    /// secondary component. The ?. lets items without a secondary component simply not match.
    /// </summary>
    internal static ICompoundOrderItemBuilder GetOrderCompoundItemByComponent(ICompoundItemComponentBuilder component, IBaseOrderBuilder order)
    {
      return order.Items.OfType<ICompoundOrderItemBuilder>().Single(i => i.PrimaryComponent.Id == component.Id || i.SecondaryComponent?.Id == component.Id);
    }


    /// <summary>
    /// The stub is cast to NewEntityStub, so only stubs created in this session can be resolved
    /// here. A stub of another type throws InvalidCastException, and an action number with no entry
    /// throws KeyNotFoundException.
    /// </summary>
    internal static IUserEventBuilder GetJournalEvent(IDictionary<int, object> entityStubs, INewJournalEventStub entityStub)
    {
      return (IUserEventBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
    }

    /// <summary>
    /// Always yields an empty sequence.
    /// </summary>
    private IEnumerable<Guid> GetCreateOrUpdateEntitiesImpl()
    {
      return Array.Empty<Guid>();
    }

    /// <summary>
    /// Each action receives the session number and its own position in the list, so its checks can
    /// relate stub references to where the action sits.
    /// </summary>
    private void CheckEntitiesStubs()
    {
      for (int i = 0; i < session.Actions.Count; i++)
      {
        session.Actions[i].CheckEntityStubs(session.Number, i);
      }
    }

    /// <summary>
    /// Actions are pre-checked one by one, in session order, against the shared context.
    /// </summary>
    private void PreCheckActions()
    {
      foreach (var action in session.Actions)
      {
        action.PreCheckArguments(context);
      }
    }

    /// <summary>
    /// Shared pattern for all Get* lookups below. A New* stub is resolved from entityStubs by
    /// ActionNumber; for example, a guest added by action 3 is read from entityStubs[3]. Otherwise
    /// the convert delegate searches existing data, and it is called only in that case. Its null
    /// result becomes EntityNotFoundException naming the public API type.
    /// </summary>
    internal static IBaseOrderGuest GetOrderGuestItem(IDictionary<int, object> entityStubs, IOrderGuestItemStub entityStub, Func<IBaseOrderGuest> convert)
    {
      if (entityStub is INewOrderGuestItemStub)
        return (IBaseOrderGuest)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IOrderGuestItem));

      return entity;
    }

    /// <summary>
    /// The alias makes IOrderCombo the CashServer type, so the exception names the IxteMex.Api type
    /// with its full name so that callers see the public interface.
    /// </summary>
    internal static IOrderCombo GetOrderCombo(IDictionary<int, object> entityStubs, IOrderComboStub entityStub, Func<IOrderCombo> convert)
    {
      if (entityStub is INewOrderComboStub)
        return (IOrderCombo)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IxteMex.Api.Data.Orders.IOrderCombo));

      return entity;
    }
    /// <summary>
    /// A new root item comes from the dictionary; an existing one comes from convert and must not
    /// be null.
    /// </summary>
    internal static IRootOrderItemBuilder GetOrderRootItem(IDictionary<int, object> entityStubs, IOrderRootItemStub entityStub, Func<IRootOrderItemBuilder> convert)
    {
      if (entityStub is INewOrderRootItemStub)
        return (IRootOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IOrderRootItem));

      return entity;
    }

    /// <summary>
    /// A new cooking item comes from the dictionary; an existing one comes from convert and must
    /// not be null.
    /// </summary>
    internal static ICookingOrderItemBuilder GetOrderCookingItem(IDictionary<int, object> entityStubs, IOrderCookingItemStub entityStub, Func<ICookingOrderItemBuilder> convert)
    {
      if (entityStub is INewOrderCookingItemStub)
        return (ICookingOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IOrderCookingItem));

      return entity;
    }
    /// <summary>
    /// Same pattern for product items, reported as IOrderProductItem when missing.
    /// </summary>
    internal static IProductOrderItemBuilder GetOrderProductItem(IDictionary<int, object> entityStubs, IOrderProductItemStub entityStub, Func<IProductOrderItemBuilder> convert)
    {
      if (entityStub is INewOrderProductItemStub)
        return (IProductOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IOrderProductItem));

      return entity;
    }
    /// <summary>
    /// Typically paired with the stub overload of ConvertOrderServiceItem as the convert delegate.
    /// </summary>
    internal static ITimePayServiceOrderItemBuilder GetOrderServiceItem(IDictionary<int, object> entityStubs, IOrderServiceItemStub entityStub, Func<ITimePayServiceOrderItemBuilder> convert)
    {
      if (entityStub is INewOrderServiceItemStub)
        return (ITimePayServiceOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IOrderServiceItem));

      return entity;
    }
    /// <summary>
    /// Same pattern for service item periods; convert would search one service item's rate schedule
    /// entries.
    /// </summary>
    internal static IRateScheduleEntryBuilder GetOrderServiceItemPeriod(IDictionary<int, object> entityStubs, IOrderServiceItemPeriodStub entityStub, Func<IRateScheduleEntryBuilder> convert)
    {
      if (entityStub is INewOrderServiceItemPeriodStub)
        return (IRateScheduleEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IOrderServiceItemPeriod));

      return entity;
    }
    /// <summary>
    /// Same pattern for compound items, reported as IOrderCompoundItem when missing.
    /// </summary>
    internal static ICompoundOrderItemBuilder GetOrderCompoundItem(IDictionary<int, object> entityStubs, IOrderCompoundItemStub entityStub, Func<ICompoundOrderItemBuilder> convert)
    {
      if (entityStub is INewOrderCompoundItemStub)
        return (ICompoundOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IOrderCompoundItem));

      return entity;
    }
    /// <summary>
    /// Same pattern for compound item components, reported as IOrderCompoundItemComponent when
    /// missing.
    /// </summary>
    internal static ICompoundItemComponentBuilder GetOrderCompoundItemComponent(IDictionary<int, object> entityStubs, IOrderCompoundItemComponentStub entityStub, Func<ICompoundItemComponentBuilder> convert)
    {
      if (entityStub is INewOrderCompoundItemComponentStub)
        return (ICompoundItemComponentBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IOrderCompoundItemComponent));

      return entity;
    }
    /// <summary>
    /// Same pattern for modifier items, reported as IOrderModifierItem when missing.
    /// </summary>
    internal static IChoiceBindingEntryBuilder GetOrderModifierItem(IDictionary<int, object> entityStubs, IOrderModifierItemStub entityStub, Func<IChoiceBindingEntryBuilder> convert)
    {
      if (entityStub is INewOrderModifierItemStub)
        return (IChoiceBindingEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      var entity = convert();
      if (entity == null)
        throw new EntityNotFoundException(entityStub.Id, typeof(IOrderModifierItem));

      return entity;
    }

    /// <summary>
    /// Orders need no convert delegate because existing ones are found by id through the cache and
    /// Services.
    /// </summary>
    internal static IBaseOrderBuilder GetOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IOrderStub entityStub)
    {
      if (entityStub is INewOrderStub)
        return (IBaseOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      return GetOrder(cache, entityStub.Id);
    }

    /// <summary>
    /// The delivery cache is checked first because GetOrder and GetDeliveryOrder both store
    /// delivery orders there. Otherwise a builder made by GetDeliveryOrder would be missed and a
    /// second builder created for the same order.
    /// </summary>
    internal static IBaseOrderBuilder GetOrder(CachedEntities cache, Guid entityId)
    {
      if (cache.DeliveryOrders.ContainsKey(entityId))
        return cache.DeliveryOrders[entityId];

      if (cache.Orders.ContainsKey(entityId))
        return cache.Orders[entityId];

      // Loaded as the base entity type, so one lookup serves both plain and delivery orders.
      var entity = Services.FrontEntities.Get<IBaseOrderEntity>(entityId);
      if (entity == null)
        throw new EntityNotFoundException(entityId, typeof(IOrder));

      // Delivery orders go into DeliveryOrders, not Orders. A later GetDeliveryOrder for the same
      // id then returns this same builder instead of loading the order again.
      if (entity is IDeliveryOrderEntity deliveryOrder)
      {
        var deliveryOrderBuilder = deliveryOrder.CreateBuilder();
        cache.DeliveryOrders.Add(entityId, deliveryOrderBuilder);
        return deliveryOrderBuilder;
      }

      // Plain orders are cached under Orders; Add throws if the id is already there, which the
      // checks above rule out within one call.
      var builder = entity.CreateBuilder();
      cache.Orders.Add(entityId, builder);
      return builder;
    }

    internal static IDeliveryOrderBuilder GetDeliveryOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IDeliveryOrderStub entityStub)
    {
      if (entityStub is INewDeliveryOrderStub)
        return (IDeliveryOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

      return GetDeliveryOrder(cache, entityStub.Id);
    }

    /// <summary>
    /// Only the delivery cache is consulted, since GetOrder never puts delivery orders into Orders.
    /// </summary>
    internal static IDeliveryOrderBuilder GetDeliveryOrder(CachedEntities cache, Guid entityId)
    {
      if (cache.DeliveryOrders.ContainsKey(entityId))
        return cache.DeliveryOrders[entityId];


      // Asking for IDeliveryOrderEntity gives null for an id that exists but is not a delivery
      // order, which is reported as a missing IDeliveryOrder.
      var entity = Services.FrontEntities.Get<IDeliveryOrderEntity>(entityId);
      if (entity == null)
        throw new EntityNotFoundException(entityId, typeof(IDeliveryOrder));


      var builder = entity.CreateBuilder();
      cache.DeliveryOrders.Add(entityId, builder);
      return builder;
    }

    internal static IReserveBuilder GetReserve(IDictionary<int, object> entityStubs, CachedEntities cache, IReserveStub entityStub)
    {
      if (entityStub is INewReserveStub)
        return (IReserveBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
      return GetReserve(cache, entityStub.Id);
    }

    /// <summary>
    /// Reserves load from FrontEntities like orders, and the builder is cached under Reserves for
    /// the rest of the session.
    /// </summary>
    internal static IReserveBuilder GetReserve(CachedEntities cache, Guid entityId)
    {
      if (cache.Reserves.ContainsKey(entityId))
        return cache.Reserves[entityId];

      var entity = Services.FrontEntities.Get<IReserveEntity>(entityId);
      if (entity == null)
        throw new EntityNotFoundException(entityId, typeof(IxteMex.Api.Data.Brd.IReserve));

      var builder = entity.CreateBuilder();
      cache.Reserves.Add(entityId, builder);
      return builder;
    }

    internal static IStreetBuilder GetStreet(IDictionary<int, object> entityStubs, CachedEntities cache, IStreetStub entityStub)
    {
      if (entityStub is INewStreetStub)
        return (IStreetBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
      return GetStreet(cache, entityStub.Id);
    }

    /// <summary>
    /// Streets load from CommonEntities instead of FrontEntities and are cached under Streets.
    /// </summary>
    internal static IStreetBuilder GetStreet(CachedEntities cache, Guid entityId)
    {
      if (cache.Streets.ContainsKey(entityId))
        return cache.Streets[entityId];

      var entity = Services.CommonEntities.Get<IStreetEntity>(entityId);
      if (entity == null)
        throw new EntityNotFoundException(entityId, typeof(IxteMex.Api.Data.Brd.IStreet));

      var builder = entity.CreateBuilder();
      cache.Streets.Add(entityId, builder);
      return builder;
    }

    internal static ICustomerBuilder GetClient(IDictionary<int, object> entityStubs, CachedEntities cache, IClientStub entityStub)
    {
      if (entityStub is INewClientStub)
        return (ICustomerBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
      return GetClient(cache, entityStub.Id);
    }

    /// <summary>
    /// Clients map onto customer entities from CommonEntities, but a missing one is reported as the
    /// public IClient type. The builder is cached under Clients.
    /// </summary>
    internal static ICustomerBuilder GetClient(CachedEntities cache, Guid entityId)
    {
      if (cache.Clients.ContainsKey(entityId))
        return cache.Clients[entityId];

      var entity = Services.CommonEntities.Get<ICustomerEntity>(entityId);
      if (entity == null)
        throw new EntityNotFoundException(entityId, typeof(IxteMex.Api.Data.Brd.IClient));

      var builder = entity.CreateBuilder();
      cache.Clients.Add(entityId, builder);
      return builder;
    }
  }
}
