/*
 * Resolves edit-session entity stubs into the builder objects they refer to. A stub for an entity
 * created earlier in the same session is found in the entityStubs dictionary under the action
 * number that created it. A stub for an existing entity goes either through a caller-supplied
 * convert delegate or through a CachedEntities lookup that loads the entity from Services once and
 * memoizes its builder by Guid. Convert* methods search inside an already-resolved order or item
 * and mostly return null when nothing matches; the Get* wrappers turn that null into
 * EntityNotFoundException. The checks further down walk session.Actions in list order.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using log4net;

    using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
    using Brarovo.Framework.Common;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.EntityBuilders.Common;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Reserves;
    using Brarovo.CashServer.Services.Extensions;

    using IRateScheduleEntryBuilder =
        Brarovo.CashServer.Services.EntityBuilders.Orders.IRateScheduleEntryBuilder;
    using IReserve = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve;
    using IStreet = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet;

    internal sealed partial class EditSessionWriter : IDisposable
    {
#region Converting

        /// <summary>
        /// Looks only among the entries that Services.Orders.GetIncludedEntries reports for the
        /// order, keeping those that are IChoiceBindingEntryBuilder. SingleOrDefault returns null
        /// when no entry has the stub's Id, and throws InvalidOperationException when two entries
        /// share it.
        /// </summary>
        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(
            IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub entityStub,
            IBaseOrderBuilder order)
        {
            return Services.Orders
                .GetIncludedEntries(order)
                .OfType<IChoiceBindingEntryBuilder>()
                .SingleOrDefault(c => c.Id == entityStub.Id);
        }

        /// <summary>
        /// Matches on Id against order.Payments only; returns null when absent so
        /// GetOrderModifierItem-style wrappers or callers decide how to report it.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.IPaymentItem ConvertPaymentItem(
            IPaymentItemStub entityStub,
            IBaseOrderBuilder order)
        {
            return order.Payments.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        /// <summary>
        /// An iterator, so nothing is looked up until the result is enumerated, and a missing
        /// product throws part-way through after earlier builders were already yielded. For
        /// example, products [A, B] against an order holding only A's cooking item yields A's
        /// builder and then throws for B.
        /// </summary>
        internal static IEnumerable<ICookingOrderItemBuilder> ConvertOrderCookingItems(
            IEnumerable<IOrderCookingItem> products,
            IBaseOrderBuilder order)
        {
            foreach (var pair in products.LeftOuterJoin(
                order.Items.OfType<ICookingOrderItemBuilder>(), item => item.Id, item => item.Id))
            {
                // An empty Second means no ICookingOrderItemBuilder among the top-level
                // order.Items has this product's Id.
                if (pair.Second.IsEmpty)
                {
                    throw new EntityNotFoundException(pair.First.Id, typeof(IOrderCookingItem));
                }
                yield return pair.Second.Value;
            }
        }

        /// <summary>
        /// Unlike the stub overload below, this one reports a missing item itself instead of
        /// returning null.
        /// </summary>
        internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(
            IOrderServiceItem service,
            IBaseOrderBuilder order)
        {
            var serviceBuilder = order.Items
                    .OfType<ITimePayServiceOrderItemBuilder>()
                    .SingleOrDefault(item => item.Id == service.Id);
            if (serviceBuilder == null)
            {
                throw new EntityNotFoundException(service.Id, typeof(IOrderServiceItem));
            }
            return serviceBuilder;
        }

        /// <summary>
        /// Returns null when no top-level service item matches, leaving the not-found error to
        /// GetOrderServiceItem or another caller.
        /// </summary>
        internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(
            IOrderServiceItemStub entityStub,
            IBaseOrderBuilder order)
        {
            return order.Items
                .OfType<ITimePayServiceOrderItemBuilder>()
                .SingleOrDefault(i => i.Id == entityStub.Id);
        }

        /// <summary>
        /// Searches only the given service item's RateScheduleEntries, so the period must belong to
        /// that item; null when absent.
        /// </summary>
        internal static IRateScheduleEntryBuilder ConvertOrderServiceItemPeriod(
            IOrderServiceItemPeriodStub entityStub,
            ITimePayServiceOrderItemBuilder orderItem)
        {
            return orderItem.RateScheduleEntries
                .SingleOrDefault(c => c.Id == entityStub.Id);
        }

        internal static ICompoundItemComponentBuilder ConvertOrderCompoundItemComponent(
            IOrderCompoundItemComponentStub entityStub,
            IBaseOrderBuilder order)
        {
            var componentId = entityStub.Id;

            // WithAllChildren is used so components nested under top-level items are reached;
            // SingleOrDefault returns null when the component is absent, leaving the not-found
            // error to the caller.
            return order.Items
                .WithAllChildren()
                .OfType<ICompoundItemComponentBuilder>()
                .SingleOrDefault(i => i.Id == componentId);
        }

        /// <summary>
        /// Searches only top-level order.Items, without WithAllChildren, so the owning compound
        /// item must be a direct item of the order. Single throws when no compound item, or more
        /// than one, references the component.
        /// </summary>
        internal static ICompoundOrderItemBuilder GetOrderCompoundItemByComponent(
            ICompoundItemComponentBuilder component,
            IBaseOrderBuilder order)
        {
            // A component matches as either the primary component or, when present, the secondary
            // one; the null check keeps items without a secondary component from throwing.
            return order.Items.OfType<ICompoundOrderItemBuilder>()
                .Single(i => i.PrimaryComponent.Id == component.Id
                             || (i.SecondaryComponent != null && i.SecondaryComponent.Id == component.Id));
        }

        /// <summary>
        /// Has no existing-entity path: the stub must be a NewEntityStub and its action number must
        /// already be a key, otherwise the cast or the dictionary indexer throws. The stored value
        /// must be an IUserEventBuilder or the final cast throws InvalidCastException.
        /// </summary>
        internal static IUserEventBuilder GetJournalEvent(
            IDictionary<int, object> entityStubs,
            INewJournalEventStub entityStub)
        {
            return (IUserEventBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
        }

#endregion

#region API

        private IEnumerable<Guid> GetCreateOrUpdateEntitiesImpl()
        {
            return Array.Empty<Guid>();
        }

        /// <summary>
        /// An index loop is used because each action is told its own position i alongside
        /// session.Number.
        /// </summary>
        private void CheckEntitiesStubs()
        {
            for (var i = 0; i < this.session.Actions.Count; i++)
            {
                session.Actions[i].CheckEntityStubs(session.Number, i);
            }
        }

        /// <summary>
        /// Each action validates its arguments against this.context in list order; an exception
        /// from one action stops the later ones from being checked.
        /// </summary>
        private void PreCheckActions()
        {
            foreach (var action in session.Actions)
            {
                action.PreCheckArguments(this.context);
            }
        }
#endregion

#region Cache

        /// <summary>
        /// Shared pattern for this region: a new stub is read from entityStubs by ActionNumber and
        /// cast to the expected builder type, while an existing stub is resolved by calling
        /// convert. Convert therefore runs only for existing stubs, and a null from it becomes
        /// EntityNotFoundException carrying the stub's Id and the API interface type.
        /// </summary>
        internal static IBaseOrderGuest GetOrderGuestItem(
            IDictionary<int, object> entityStubs,
            IOrderGuestItemStub entityStub,
            Func<IBaseOrderGuest> convert)
        {
            // The check is on the interface but the cast is to the NewEntityStub class, so a stub
            // implementing the interface without deriving from NewEntityStub throws
            // InvalidCastException.
            if (entityStub is INewOrderGuestItemStub)
            {
                return (IBaseOrderGuest) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var guest = convert();
            if (guest == null)
            {
                throw new EntityNotFoundException(entityStub.Id, typeof(IOrderGuestItem));
            }

            return guest;
        }

        /// <summary>
        /// Same new-stub/convert pattern as GetOrderGuestItem, for combos.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.Orders.IOrderCombo GetOrderCombo(
            IDictionary<int, object> entityStubs,
            IOrderComboStub entityStub,
            Func<Brarovo.CashServer.Services.Data.Orders.IOrderCombo> convert)
        {
            if (entityStub is INewOrderComboStub)
            {
                return (Brarovo.CashServer.Services.Data.Orders.IOrderCombo) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var orderCombo = convert();

            if (orderCombo == null)
            {
                // The exception names the API IOrderCombo interface, not the Services IOrderCombo
                // type this method returns.
                throw new EntityNotFoundException(entityStub.Id, typeof (IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderCombo));
            }

            return orderCombo;
        }

        /// <summary>
        /// Same pattern for root order items; a new root item must have been stored as an
        /// IRootOrderItemBuilder.
        /// </summary>
        internal static IRootOrderItemBuilder GetOrderRootItem(
            IDictionary<int, object> entityStubs,
            IOrderRootItemStub entityStub,
            Func<IRootOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderRootItemStub)
            {
                return (IRootOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var item = convert();
            if (item == null)
            {
                throw new EntityNotFoundException(entityStub.Id, typeof(IOrderRootItem));
            }

            return item;
        }

        /// <summary>
        /// Same pattern for cooking items; convert is not called for new stubs.
        /// </summary>
        internal static ICookingOrderItemBuilder GetOrderCookingItem(
            IDictionary<int, object> entityStubs,
            IOrderCookingItemStub entityStub,
            Func<ICookingOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderCookingItemStub)
            {
                return (ICookingOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var item = convert();
            if (item == null)
            {
                throw new EntityNotFoundException(entityStub.Id, typeof(IOrderCookingItem));
            }

            return item;
        }

        /// <summary>
        /// Same pattern for product items; a null from convert is reported against
        /// IOrderProductItem.
        /// </summary>
        internal static IProductOrderItemBuilder GetOrderProductItem(
            IDictionary<int, object> entityStubs,
            IOrderProductItemStub entityStub,
            Func<IProductOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderProductItemStub)
            {
                return (IProductOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var item = convert();
            if (item == null)
            {
                throw new EntityNotFoundException(entityStub.Id, typeof(IOrderProductItem));
            }

            return item;
        }

        /// <summary>
        /// Same pattern for service items; convert may be the stub overload of
        /// ConvertOrderServiceItem, which yields null rather than throwing.
        /// </summary>
        internal static ITimePayServiceOrderItemBuilder GetOrderServiceItem(
            IDictionary<int, object> entityStubs,
            IOrderServiceItemStub entityStub,
            Func<ITimePayServiceOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderServiceItemStub)
            {
                return (ITimePayServiceOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var item = convert();
            if (item == null)
            {
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderServiceItem));
            }

            return item;
        }

        /// <summary>
        /// Same pattern for service periods; the convert delegate carries whichever service item
        /// the period is searched in.
        /// </summary>
        internal static IRateScheduleEntryBuilder GetOrderServiceItemPeriod(
            IDictionary<int, object> entityStubs,
            IOrderServiceItemPeriodStub entityStub,
            Func<IRateScheduleEntryBuilder> convert)
        {
            if (entityStub is INewOrderServiceItemPeriodStub)
            {
                return (IRateScheduleEntryBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var item = convert();
            if (item == null)
            {
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderServiceItemPeriod));
            }

            return item;
        }

        /// <summary>
        /// Same pattern for compound items.
        /// </summary>
        internal static ICompoundOrderItemBuilder GetOrderCompoundItem(
            IDictionary<int, object> entityStubs,
            IOrderCompoundItemStub entityStub,
            Func<ICompoundOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderCompoundItemStub)
            {
                return (ICompoundOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var item = convert();
            if (item == null)
            {
                throw new EntityNotFoundException(entityStub.Id, typeof(IOrderCompoundItem));
            }

            return item;
        }

        /// <summary>
        /// Same pattern for compound item components; ConvertOrderCompoundItemComponent returns
        /// null for a missing component, which is turned into the error here.
        /// </summary>
        internal static ICompoundItemComponentBuilder GetOrderCompoundItemComponent(
            IDictionary<int, object> entityStubs,
            IOrderCompoundItemComponentStub entityStub,
            Func<ICompoundItemComponentBuilder> convert)
        {
            if (entityStub is INewOrderCompoundItemComponentStub)
            {
                return (ICompoundItemComponentBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var item = convert();
            if (item == null)
            {
                throw new EntityNotFoundException(entityStub.Id, typeof(IOrderCompoundItemComponent));
            }

            return item;
        }

        /// <summary>
        /// Same pattern for modifier items, reported against IOrderModifierItem when convert yields
        /// null.
        /// </summary>
        internal static IChoiceBindingEntryBuilder GetOrderModifierItem(
            IDictionary<int, object> entityStubs,
            IOrderModifierItemStub entityStub,
            Func<IChoiceBindingEntryBuilder> convert)
        {
            if (entityStub is INewOrderModifierItemStub)
            {
                return (IChoiceBindingEntryBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            var item = convert();
            if (item == null)
            {
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderModifierItem));
            }

            return item;
        }

        /// <summary>
        /// New orders come from entityStubs; existing ones go through the cache-backed overload
        /// below, so repeated references to one order share a builder.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(
            IDictionary<int, object> entityStubs,
            CachedEntities cache,
            IOrderStub entityStub)
        {
            if (entityStub is INewOrderStub)
            {
                return (IBaseOrderBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            return GetOrder(cache, entityStub.Id);
        }

        /// <summary>
        /// Checks DeliveryOrders before Orders and only then loads from Services.FrontEntities. A
        /// loaded delivery order is cached in DeliveryOrders, so a later GetDeliveryOrder for the
        /// same Guid returns the same builder instance. For example, id X of a delivery order: the
        /// first GetOrder call loads it and stores it in DeliveryOrders, and
        /// GetDeliveryOrder(cache, X) then returns it from the cache.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(CachedEntities cache, Guid entityId)
        {
            if (cache.DeliveryOrders.ContainsKey(entityId))
            {
                return cache.DeliveryOrders[entityId];
            }

            if (cache.Orders.ContainsKey(entityId))
            {
                return cache.Orders[entityId];
            }

            {
                var order = Services.FrontEntities.Get<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(entityId);
                if (order == null)
                {
                    throw new EntityNotFoundException(entityId, typeof(IOrder));
                }

                // The delivery check comes before the generic CreateBuilder call so delivery
                // orders get a delivery builder and land in the delivery cache rather than in
                // Orders.
                if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity)
                {
                    var deliveryOrderBuilder = ((Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity) order).CreateBuilder();
                    cache.DeliveryOrders.Add(entityId, deliveryOrderBuilder);

                    return deliveryOrderBuilder;
                }

                var builder = order.CreateBuilder();
                // Add would throw on a duplicate key; the ContainsKey checks above mean the key is
                // new when this is reached.
                cache.Orders.Add(entityId, builder);

                return builder;
            }
        }

        internal static IDeliveryOrderBuilder GetDeliveryOrder(
            IDictionary<int, object> entityStubs,
            CachedEntities cache,
            IDeliveryOrderStub entityStub)
        {
            if (entityStub is INewDeliveryOrderStub)
            {
                return (IDeliveryOrderBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            return GetDeliveryOrder(cache, entityStub.Id);
        }

        /// <summary>
        /// Consults only cache.DeliveryOrders, not cache.Orders, and loads the entity as an
        /// IDeliveryOrderEntity, reporting a missing one against IDeliveryOrder.
        /// </summary>
        internal static IDeliveryOrderBuilder GetDeliveryOrder(CachedEntities cache, Guid entityId)
        {
            if (cache.DeliveryOrders.ContainsKey(entityId))
            {
                return cache.DeliveryOrders[entityId];
            }

            {
                var order = Services.FrontEntities.Get<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(entityId);
                if (order == null)
                {
                    throw new EntityNotFoundException(entityId, typeof(IDeliveryOrder));
                }

                var deliveryOrderBuilder = order.CreateBuilder();
                cache.DeliveryOrders.Add(entityId, deliveryOrderBuilder);

                return deliveryOrderBuilder;
            }
        }

        /// <summary>
        /// New reserves come from entityStubs; existing ones are loaded and memoized by the
        /// overload below.
        /// </summary>
        internal static IReserveBuilder GetReserve(
            IDictionary<int, object> entityStubs,
            CachedEntities cache,
            IReserveStub entityStub)
        {
            if (entityStub is INewReserveStub)
            {
                return (IReserveBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            return GetReserve(cache, entityStub.Id);
        }

        /// <summary>
        /// Loads through Services.FrontEntities and caches the builder in cache.Reserves, so later
        /// lookups of the same Guid return that same builder.
        /// </summary>
        internal static IReserveBuilder GetReserve(CachedEntities cache, Guid entityId)
        {
            if (cache.Reserves.ContainsKey(entityId))
            {
                return cache.Reserves[entityId];
            }

            {
                var reserve = Services.FrontEntities.Get<IReserveEntity>(entityId);
                if (reserve == null)
                {
                    throw new EntityNotFoundException(entityId, typeof(IReserve));
                }

                var builder = reserve.CreateBuilder();
                cache.Reserves.Add(entityId, builder);

                return builder;
            }
        }

        /// <summary>
        /// New streets come from entityStubs; existing ones are loaded and memoized by the overload
        /// below.
        /// </summary>
        internal static IStreetBuilder GetStreet(
            IDictionary<int, object> entityStubs,
            CachedEntities cache,
            IStreetStub entityStub)
        {
            if (entityStub is INewStreetStub)
            {
                return (IStreetBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            return GetStreet(cache, entityStub.Id);
        }

        /// <summary>
        /// Streets are loaded through Services.CommonEntities rather than FrontEntities, and a
        /// missing one is reported against IStreet.
        /// </summary>
        internal static IStreetBuilder GetStreet(CachedEntities cache, Guid entityId)
        {
            if (cache.Streets.ContainsKey(entityId))
            {
                return cache.Streets[entityId];
            }

            {
                var street = Services.CommonEntities.Get<IStreetEntity>(entityId);
                if (street == null)
                {
                    throw new EntityNotFoundException(entityId, typeof(IStreet));
                }

                var builder = street.CreateBuilder();
                cache.Streets.Add(entityId, builder);

                return builder;
            }
        }

        /// <summary>
        /// New clients come from entityStubs; existing ones are loaded and memoized by the overload
        /// below.
        /// </summary>
        internal static ICustomerBuilder GetClient(
            IDictionary<int, object> entityStubs,
            CachedEntities cache,
            IClientStub entityStub)
        {
            if (entityStub is INewClientStub)
            {
                return (ICustomerBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }

            return GetClient(cache, entityStub.Id);
        }

        /// <summary>
        /// Clients are ICustomerEntity records loaded through Services.CommonEntities and cached in
        /// cache.Clients, while a missing one is reported against the API IClient type.
        /// </summary>
        internal static ICustomerBuilder GetClient(CachedEntities cache, Guid entityId)
        {
            if (cache.Clients.ContainsKey(entityId))
            {
                return cache.Clients[entityId];
            }

            {
                var client = Services.CommonEntities.Get<ICustomerEntity>(entityId);
                if (client == null)
                {
                    throw new EntityNotFoundException(entityId, typeof(IClient));
                }

                var builder = client.CreateBuilder();
                cache.Clients.Add(entityId, builder);

                return builder;
            }
        }
#endregion
    }
}
