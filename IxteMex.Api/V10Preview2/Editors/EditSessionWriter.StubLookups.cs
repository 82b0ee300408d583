/*
 * Resolves the entity stubs that edit-session actions refer to into the builder objects those
 * actions change. A stub marked as new is looked up in a dictionary keyed by action number, which
 * holds what an earlier action in the same session produced. An existing entity is found either
 * through a convert delegate that searches an already resolved order builder by id, or through
 * CachedEntities, which loads from the service layer on the first request and keeps the builder so
 * later requests for that id get the same builder. Missing entities end in
 * EntityNotFoundException, raised either here or by the Get methods when a convert delegate yields
 * null.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using IEntity = IxteMexApiV10::IxteMex.Api.Data.Common.IEntity;
using IServicesOrderCombo = Brarovo.CashServer.Services.Data.Orders.IOrderCombo;
using IStreet = IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet;
using IDeliveryOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IReserve = IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve;

namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Searches the entries that Services.Orders.GetIncludedEntries reports for the order, not
        /// just order.Items, and keeps only choice binding entries with the stub's id. It returns
        /// null when nothing matches, which fits the convert delegate of GetOrderModifierItem.
        /// SingleOrDefault throws InvalidOperationException if two entries share the id.
        /// </summary>
        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub,
            IBaseOrderBuilder order)
        {
            var item = Services.Orders.GetIncludedEntries(order).OfType<IChoiceBindingEntryBuilder>()
                .SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
            return item;
        }

        /// <summary>
        /// Matches only against order.Payments and returns null when no payment has the stub's id.
        /// </summary>
        internal static IPaymentItem ConvertPaymentItem(IPaymentItemStub entityStub, IBaseOrderBuilder order)
        {
            var item = order.Payments.SingleOrDefault(c => c.Id == entityStub.Id);
            return item;
        }

        /// <summary>
        /// An iterator, so nothing is joined or checked until the result is enumerated, and the
        /// exception surfaces during enumeration. LeftOuterJoin pairs each requested item with the
        /// order's cooking builders of equal Id. For example, with requested ids A and B and only A
        /// in the order, the builder for A is yielded and then B throws.
        /// </summary>
        internal static IEnumerable<ICookingOrderItemBuilder>
            ConvertOrderCookingItems(IEnumerable<IOrderCookingItem> products, IBaseOrderBuilder order)
        {
            foreach (var pair in products
                .LeftOuterJoin<IOrderCookingItem, ICookingOrderItemBuilder, Guid>(order.Items.OfType<ICookingOrderItemBuilder>(), item => item.Id,
                    item => item.Id))
            {
                // An empty second side means no cooking builder in the order has this id. Builders
                // yielded before this point may already have been used by the consumer.
                if (pair.Second.IsEmpty)
                    throw new EntityNotFoundException(pair.First.Id, typeof(IOrderCookingItem));
                yield return pair.Second.Value;
            }
        }

        /// <summary>
        /// Takes an already typed service item and throws at once when the order lacks it. The stub
        /// overload below returns null instead and leaves the error to GetOrderServiceItem.
        /// </summary>
        internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(IOrderServiceItem service, IBaseOrderBuilder order)
        {
            var orderItem = order.Items.OfType<ITimePayServiceOrderItemBuilder>()
                .SingleOrDefault(item => item.Id == service.Id);
            if (orderItem == null)
                throw new EntityNotFoundException(service.Id, typeof(IOrderServiceItem));
            return orderItem;
        }

        internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(IOrderServiceItemStub entityStub, IBaseOrderBuilder order)
        {
            var item = order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderServiceItem)entityStub).Id);
            return item;
        }

        /// <summary>
        /// Searches only the rate schedule entries of the given service item, so the caller must
        /// resolve the owning service item first. The result is null when no entry matches.
        /// </summary>
        internal static IRateScheduleEntryBuilder
            ConvertOrderServiceItemPeriod(IOrderServiceItemPeriodStub entityStub, ITimePayServiceOrderItemBuilder orderItem)
        {
            var child = orderItem.RateScheduleEntries.SingleOrDefault(c => c.Id == ((IOrderServiceItemPeriod)entityStub).Id);
            return child;
        }

        internal static ICompoundItemComponentBuilder ConvertOrderCompoundItemComponent(
            IOrderCompoundItemComponentStub entityStub, IBaseOrderBuilder order)
        {
            var componentId = ((IOrderCompoundItemComponent)entityStub).Id;
            // WithAllChildren widens the search to nested items, since a component can sit below
            // top-level items. SingleOrDefault returns null when no component matches, leaving
            // the not-found error to the caller.
            var item = order.Items.WithAllChildren().OfType<ICompoundItemComponentBuilder>()
                .SingleOrDefault(i => i.Id == componentId);
            return item;
        }

        /// <summary>
        /// Reverse lookup from a component to the compound item that owns it, matching either the
        /// primary component or a non-null secondary one. Only top-level order items are searched.
        /// Single throws InvalidOperationException when no item or more than one item matches,
        /// unlike the Convert methods, which return null.
        /// </summary>
        internal static ICompoundOrderItemBuilder GetOrderCompoundItemByComponent(
            ICompoundItemComponentBuilder component, IBaseOrderBuilder order)
        {
            var item = order.Items.OfType<ICompoundOrderItemBuilder>().Single(i => i.PrimaryComponent.Id == component.Id ||
                                                                                   (i.SecondaryComponent != null &&
                                                                                    i.SecondaryComponent.Id ==
                                                                                    component.Id));
            return item;
        }

        /// <summary>
        /// Journal events are resolved only as new stubs, so the event must be the object recorded
        /// for the stub's action number. A missing number throws KeyNotFoundException, and a stub
        /// that is not a NewEntityStub fails the cast.
        /// </summary>
        internal static IUserEventBuilder GetJournalEvent(IDictionary<int, object> entityStubs,
            INewJournalEventStub entityStub)
        {
            return (IUserEventBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
        }

        private IEnumerable<Guid> GetCreateOrUpdateEntitiesImpl()
        {
            return Array.Empty<Guid>();
        }

        /// <summary>
        /// Uses an index rather than foreach because each action receives its own zero-based
        /// position along with the session number.
        /// </summary>
        private void CheckEntitiesStubs()
        {
            for (var i = 0; i < session.Actions.Count; ++i)
                session.Actions[i].CheckEntityStubs(session.Number, i);
        }

        /// <summary>
        /// Runs every action's argument pre-check against the shared context, in session order.
        /// </summary>
        private void PreCheckActions()
        {
            foreach (var action in session.Actions)
                action.PreCheckArguments(context);
        }

        /// <summary>
        /// New stubs skip the delegate and return the object stored under the stub's action number.
        /// For example, a new stub with ActionNumber 3 returns entityStubs[3] cast to the guest
        /// type. Otherwise the delegate runs, and a null result becomes EntityNotFoundException
        /// with the stub's id and the API data type. The Get methods below repeat this pattern.
        /// </summary>
        internal static IBaseOrderGuest GetOrderGuestItem(IDictionary<int, object> entityStubs, IOrderGuestItemStub entityStub,
            Func<IBaseOrderGuest> convert)
        {
            // The cast throws InvalidCastException when the action at that number produced a
            // different kind of object. A number with no entry throws KeyNotFoundException.
            if (entityStub is INewOrderGuestItemStub)
                return (IBaseOrderGuest)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IOrderGuestItem)entityStub).Id, typeof(IOrderGuestItem));
            return entity;
        }

        /// <summary>
        /// Returns the services-layer combo while the error names the API combo type. Both are
        /// called IOrderCombo, hence the alias and the fully qualified name in the throw.
        /// </summary>
        internal static IServicesOrderCombo GetOrderCombo(IDictionary<int, object> entityStubs,
            IOrderComboStub entityStub, Func<IServicesOrderCombo> convert)
        {
            if (entityStub is INewOrderComboStub)
                return (IServicesOrderCombo)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCombo)entityStub).Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCombo));
            return entity;
        }

        /// <summary>
        /// Same pattern for root items. The exception reports the stub's id as an IOrderRootItem.
        /// </summary>
        internal static IRootOrderItemBuilder
            GetOrderRootItem(IDictionary<int, object> entityStubs, IOrderRootItemStub entityStub,
                Func<IRootOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderRootItemStub)
                return (IRootOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IOrderRootItem)entityStub).Id, typeof(IOrderRootItem));
            return entity;
        }

        /// <summary>
        /// Single cooking item variant. ConvertOrderCookingItems raises the same error itself for a
        /// sequence of items.
        /// </summary>
        internal static ICookingOrderItemBuilder
            GetOrderCookingItem(IDictionary<int, object> entityStubs, IOrderCookingItemStub entityStub,
                Func<ICookingOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderCookingItemStub)
                return (ICookingOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IOrderCookingItem)entityStub).Id, typeof(IOrderCookingItem));
            return entity;
        }

        /// <summary>
        /// Same pattern for product items. Null from the delegate is reported as a missing
        /// IOrderProductItem.
        /// </summary>
        internal static IProductOrderItemBuilder GetOrderProductItem(IDictionary<int, object> entityStubs,
            IOrderProductItemStub entityStub, Func<IProductOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderProductItemStub)
                return (IProductOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IOrderProductItem)entityStub).Id, typeof(IOrderProductItem));
            return entity;
        }

        /// <summary>
        /// Pairs with the stub overload of ConvertOrderServiceItem, whose null result this method
        /// turns into the not-found error.
        /// </summary>
        internal static ITimePayServiceOrderItemBuilder
            GetOrderServiceItem(IDictionary<int, object> entityStubs, IOrderServiceItemStub entityStub,
                Func<ITimePayServiceOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderServiceItemStub)
                return (ITimePayServiceOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IOrderServiceItem)entityStub).Id, typeof(IOrderServiceItem));
            return entity;
        }

        /// <summary>
        /// Pairs with ConvertOrderServiceItemPeriod, so the owning service item has to be resolved
        /// before this delegate can run.
        /// </summary>
        internal static IRateScheduleEntryBuilder
            GetOrderServiceItemPeriod(IDictionary<int, object> entityStubs, IOrderServiceItemPeriodStub entityStub,
                Func<IRateScheduleEntryBuilder> convert)
        {
            if (entityStub is INewOrderServiceItemPeriodStub)
                return (IRateScheduleEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IOrderServiceItemPeriod)entityStub).Id, typeof(IOrderServiceItemPeriod));
            return entity;
        }

        /// <summary>
        /// Same pattern for compound items. A component's owner is found separately by
        /// GetOrderCompoundItemByComponent.
        /// </summary>
        internal static ICompoundOrderItemBuilder
            GetOrderCompoundItem(IDictionary<int, object> entityStubs, IOrderCompoundItemStub entityStub,
                Func<ICompoundOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderCompoundItemStub)
                return (ICompoundOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IOrderCompoundItem)entityStub).Id, typeof(IOrderCompoundItem));
            return entity;
        }

        /// <summary>
        /// Pairs with ConvertOrderCompoundItemComponent, which also searches nested items.
        /// </summary>
        internal static ICompoundItemComponentBuilder
            GetOrderCompoundItemComponent(IDictionary<int, object> entityStubs, IOrderCompoundItemComponentStub entityStub,
                Func<ICompoundItemComponentBuilder> convert)
        {
            if (entityStub is INewOrderCompoundItemComponentStub)
                return (ICompoundItemComponentBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IOrderCompoundItemComponent)entityStub).Id,
                    typeof(IOrderCompoundItemComponent));
            return entity;
        }

        /// <summary>
        /// Pairs with ConvertOrderModifierItem and turns its null result into the not-found error.
        /// </summary>
        internal static IChoiceBindingEntryBuilder
            GetOrderModifierItem(IDictionary<int, object> entityStubs, IOrderModifierItemStub entityStub,
                Func<IChoiceBindingEntryBuilder> convert)
        {
            if (entityStub is INewOrderModifierItemStub)
                return (IChoiceBindingEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            var entity = convert();
            if (entity == null)
                throw new EntityNotFoundException(((IOrderModifierItem)entityStub).Id, typeof(IOrderModifierItem));
            return entity;
        }

        /// <summary>
        /// New orders come from the action dictionary. Existing ones go through the cache lookup by
        /// id, so repeated stubs for one order share a builder.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(IDictionary<int, object> entityStubs, CachedEntities cache,
            IOrderStub entityStub)
        {
            if (entityStub is INewOrderStub)
                return (IBaseOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            return GetOrder(cache, ((IOrder)entityStub).Id);
        }

        /// <summary>
        /// Checks DeliveryOrders before Orders, so a builder made earlier by GetDeliveryOrder is
        /// reused here. For example, a first call for delivery order X stores its builder in
        /// DeliveryOrders, and a later GetDeliveryOrder(X) returns that same builder.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(CachedEntities cache, Guid entityId)
        {
            if (cache.DeliveryOrders.ContainsKey(entityId))
                return cache.DeliveryOrders[entityId];
            if (cache.Orders.ContainsKey(entityId))
                return cache.Orders[entityId];
            // The base order type is loaded so that any order kind can be found. The runtime type
            // then decides which cache map receives the builder.
            var baseOrderEntity = Services.FrontEntities.Get<IBaseOrderEntity>(entityId);
            if (baseOrderEntity == null)
                throw new EntityNotFoundException(entityId, typeof(IOrder));
            IBaseOrderBuilder builder;
            // Delivery builders go into DeliveryOrders rather than Orders, which keeps them
            // visible to GetDeliveryOrder. That method never looks in Orders.
            if (baseOrderEntity is IDeliveryOrderEntity)
            {
                var deliveryOrderBuilder = ((IDeliveryOrderEntity)baseOrderEntity).CreateBuilder();
                cache.DeliveryOrders.Add(entityId, deliveryOrderBuilder);
                return deliveryOrderBuilder;
            }

            builder = baseOrderEntity.CreateBuilder();
            cache.Orders.Add(entityId, builder);
            return builder;
        }

        internal static IDeliveryOrderBuilder
            GetDeliveryOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IDeliveryOrderStub entityStub)
        {
            if (entityStub is INewDeliveryOrderStub)
                return (IDeliveryOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            // New delivery orders are read from the action dictionary. Existing ones are resolved
            // through the cache by id.
            return GetDeliveryOrder(cache, ((IDeliveryOrder)entityStub).Id);
        }

        /// <summary>
        /// Consults only cache.DeliveryOrders. A builder stored in cache.Orders for the same id is
        /// not seen here, and loading asks for the delivery entity type specifically.
        /// </summary>
        internal static IDeliveryOrderBuilder GetDeliveryOrder(CachedEntities cache, Guid entityId)
        {
            if (cache.DeliveryOrders.ContainsKey(entityId))
                return cache.DeliveryOrders[entityId];
            var deliveryOrderEntity = Services.FrontEntities.Get<IDeliveryOrderEntity>(entityId);
            if (deliveryOrderEntity == null)
                throw new EntityNotFoundException(entityId, typeof(IDeliveryOrder));
            var builder = deliveryOrderEntity.CreateBuilder();
            cache.DeliveryOrders.Add(entityId, builder);
            return builder;
        }

        internal static IReserveBuilder GetReserve(IDictionary<int, object> entityStubs, CachedEntities cache,
            IReserveStub entityStub)
        {
            if (entityStub is INewReserveStub)
                return (IReserveBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            return GetReserve(cache, ((IReserve)entityStub).Id);
        }

        /// <summary>
        /// Same cache-then-load pattern, using the Reserves map and FrontEntities. Each id is
        /// loaded at most once per cache, because later calls hit the map.
        /// </summary>
        internal static IReserveBuilder GetReserve(CachedEntities cache, Guid entityId)
        {
            if (cache.Reserves.ContainsKey(entityId))
                return cache.Reserves[entityId];
            var reserveEntity = Services.FrontEntities.Get<IReserveEntity>(entityId);
            if (reserveEntity == null)
                throw new EntityNotFoundException(entityId, typeof(IReserve));
            var builder = reserveEntity.CreateBuilder();
            cache.Reserves.Add(entityId, builder);
            return builder;
        }

        internal static IStreetBuilder GetStreet(IDictionary<int, object> entityStubs, CachedEntities cache,
            IStreetStub entityStub)
        {
            if (entityStub is INewStreetStub)
                return (IStreetBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            return GetStreet(cache, ((IStreet)entityStub).Id);
        }

        /// <summary>
        /// Streets load from CommonEntities rather than FrontEntities and are cached in their own
        /// map.
        /// </summary>
        internal static IStreetBuilder GetStreet(CachedEntities cache, Guid entityId)
        {
            if (cache.Streets.ContainsKey(entityId))
                return cache.Streets[entityId];
            var streetEntity = Services.CommonEntities.Get<IStreetEntity>(entityId);
            if (streetEntity == null)
                throw new EntityNotFoundException(entityId, typeof(IStreet));
            var builder = streetEntity.CreateBuilder();
            cache.Streets.Add(entityId, builder);
            return builder;
        }

        internal static ICustomerBuilder GetClient(IDictionary<int, object> entityStubs, CachedEntities cache,
            IClientStub entityStub)
        {
            if (entityStub is INewClientStub)
                return (ICustomerBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            return GetClient(cache, ((IClient)entityStub).Id);
        }

        /// <summary>
        /// The Clients map holds customer builders loaded from CommonEntities. A missing id is
        /// reported as an IClient.
        /// </summary>
        internal static ICustomerBuilder GetClient(CachedEntities cache, Guid entityId)
        {
            if (cache.Clients.ContainsKey(entityId))
                return cache.Clients[entityId];
            var customerEntity = Services.CommonEntities.Get<ICustomerEntity>(entityId);
            if (customerEntity == null)
                throw new EntityNotFoundException(entityId, typeof(IClient));
            var builder = customerEntity.CreateBuilder();
            cache.Clients.Add(entityId, builder);
            return builder;
        }
    }
}
