/*
 * Holds builders for orders, delivery orders, reserves, streets and clients, each keyed by Guid,
 * together with one set of ids that have been marked as changed. A builder must be put into its
 * dictionary before the matching AddChanged method is called; marking an id that is not there
 * throws. The Changed properties and the two GetChanged methods filter each dictionary by the
 * shared id set. Each dictionary is created the first time its public property is read.
 * Separately, the class records which client ids belong to each order for a BraratroCard update.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using System.Linq;

namespace IxteMex.Api.V8.Editors
{
    internal sealed class CachedEntities
    {
        /// <summary>
        /// One set serves every category, so a marked id is reported by whichever dictionary holds
        /// it. Nothing here removes ids, so a mark lasts as long as the instance.
        /// </summary>
        private readonly HashSet<Guid> changedEntityIds = new HashSet<Guid>();

        /// <summary>
        /// Maps an order id to the ids of its clients. It is created on first use through the
        /// public property.
        /// </summary>
        private IDictionary<Guid, HashSet<Guid>> orderWithClientsToUpdateInBraratroCard;

        private IDictionary<Guid, IBaseOrderBuilder> orders;

        private IDictionary<Guid, IDeliveryOrderBuilder> deliveryOrders;

        private IDictionary<Guid, IReserveBuilder> reserves;

        private IDictionary<Guid, IStreetBuilder> streets;

        private IDictionary<Guid, ICustomerBuilder> clients;

        public IDictionary<Guid, HashSet<Guid>> OrderWithClientsToUpdateInBraratroCard => orderWithClientsToUpdateInBraratroCard ??
                                                                          (orderWithClientsToUpdateInBraratroCard =
                                                                              new Dictionary<Guid, HashSet<Guid>>());

        /// <summary>
        /// The HashSet ignores repeats. For example, calls with order A and clients X, X, then Y
        /// leave A mapped to {X, Y}.
        /// </summary>
        public void AddOrderWithClientToUpdateInBraratroCard(IBaseOrderBuilder order, ICustomerEntity client)
        {
            
            if (OrderWithClientsToUpdateInBraratroCard.TryGetValue(order.Id, out HashSet<Guid> clientsInOrderToUpdate))
            {
                clientsInOrderToUpdate.Add(client.Id);
            }

            else
            {
                OrderWithClientsToUpdateInBraratroCard[order.Id] = new HashSet<Guid> { client.Id };
            }
           
        }

        /// <summary>
        /// Drops the whole client set for the order. If the order has no entry, nothing changes,
        /// because Dictionary.Remove returns false.
        /// </summary>
        public void ClearClientsFromOrderToUpdateInBraratroCard(IBaseOrderBuilder order)
        {
            OrderWithClientsToUpdateInBraratroCard.Remove(order.Id);
        }
       
        #region Orders

        public IDictionary<Guid, IBaseOrderBuilder> Orders => orders ?? (orders = new Dictionary<Guid, IBaseOrderBuilder>());

        /// <summary>
        /// Reads the field rather than the property, so listing changes never creates an empty
        /// dictionary. The query runs lazily and reflects marks made after it was obtained.
        /// </summary>
        public IEnumerable<IBaseOrderBuilder> ChangedOrders => orders?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Enumerable.Empty<IBaseOrderBuilder>();

        public void AddChangedOrder(IBaseOrderBuilder order)
        {
            // An order id is accepted if it is in either the orders or the delivery orders
            // dictionary. Because the id set is shared, a delivery order marked here shows up in
            // ChangedDeliveryOrders.
            if (orders == null || !orders.ContainsKey(order.Id))
            {
                if (deliveryOrders == null || !deliveryOrders.ContainsKey(order.Id))
                    throw new InvalidOperationException($"Cannot mark order {order.Id} as changed while it isn't cloned");
            }

            // Marking an already marked id is harmless because the set keeps one copy.
            changedEntityIds.Add(order.Id);
        }
        #endregion

        #region Delivery

        public IDictionary<Guid, IDeliveryOrderBuilder> DeliveryOrders => deliveryOrders ?? (deliveryOrders = new Dictionary<Guid, IDeliveryOrderBuilder>());

        public IEnumerable<IDeliveryOrderBuilder> ChangedDeliveryOrders => deliveryOrders?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Enumerable.Empty<IDeliveryOrderBuilder>();

        public void AddChangedDeliveryOrder(IDeliveryOrderBuilder deliveryOrder)
        {
            // Unlike AddChangedOrder, this checks only the delivery dictionary.
            if (deliveryOrders == null || !deliveryOrders.ContainsKey(deliveryOrder.Id))
                throw new InvalidOperationException($"Cannot mark deliveryOrder {deliveryOrder.Id} as changed while it isn't cloned");

            changedEntityIds.Add(deliveryOrder.Id);
        }
        #endregion

        #region Reserves

        public IDictionary<Guid, IReserveBuilder> Reserves => reserves ?? (reserves = new Dictionary<Guid, IReserveBuilder>());

        public IEnumerable<IReserveBuilder> ChangedReserves => reserves?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Enumerable.Empty<IReserveBuilder>();

        public void AddChangedReserve(IReserveBuilder reserve)
        {
            // The same rule applies: the reserve must already be in Reserves, or the mark is
            // rejected.
            if (reserves == null || !reserves.ContainsKey(reserve.Id))
                throw new InvalidOperationException($"Cannot mark reserve {reserve.Id} as changed while it isn't cloned");

            changedEntityIds.Add(reserve.Id);
        } 
        #endregion

        #region Streets
        
        public IDictionary<Guid, IStreetBuilder> Streets => streets ?? (streets = new Dictionary<Guid, IStreetBuilder>());
        
        public IEnumerable<IStreetBuilder> ChangedStreets => streets?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Enumerable.Empty<IStreetBuilder>();
        
        public void AddChangedStreet(IStreetBuilder street)
        {
            if (streets == null || !streets.ContainsKey(street.Id))
                throw new InvalidOperationException($"Cannot mark street {street.Id} as changed while it isn't cloned");

            changedEntityIds.Add(street.Id);
        } 
        #endregion

        #region Clients
        
        public IDictionary<Guid, ICustomerBuilder> Clients => clients ?? (clients = new Dictionary<Guid, ICustomerBuilder>());
        
        public IEnumerable<ICustomerBuilder> ChangedClients => clients?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Enumerable.Empty<ICustomerBuilder>();
        
        public void AddChangedClient(ICustomerBuilder client)
        {
            if (clients == null || !clients.ContainsKey(client.Id))
                throw new InvalidOperationException($"Cannot mark client {client.Id} as changed while it isn't cloned");

            changedEntityIds.Add(client.Id);
        } 

        #endregion
        
        /// <summary>
        /// Builds front entities at call time. It adds plain orders and delivery orders through
        /// ToBaseOrder, then reserves through ToReserve, in that order. Streets and clients go to
        /// GetChangedCommonEntities instead.
        /// </summary>
        public IReadOnlyCollection<IFrontEntity> GetChangedFrontEntities()
        {
            List<IFrontEntity> changedEntities = new List<IFrontEntity>();

            // The null-conditional skips any category whose dictionary was never created, so an
            // untouched category adds nothing.
            orders?.Where(builder => changedEntityIds.Contains(builder.Key))
                .Select(builder => builder.Value.ToBaseOrder())
                .ForEach(changedEntity => changedEntities.Add(changedEntity));

            deliveryOrders?.Where(builder => changedEntityIds.Contains(builder.Key))
                .Select(builder => builder.Value.ToBaseOrder())
                .ForEach(changedEntity => changedEntities.Add(changedEntity));

            reserves?.Where(builder => changedEntityIds.Contains(builder.Key))
                .Select(builder => builder.Value.ToReserve())
                .ForEach(changedEntity => changedEntities.Add(changedEntity));
            
            // The result is a read-only wrapper, so callers cannot add to it.
            return changedEntities.AsReadOnly();
        }

        /// <summary>
        /// Converts changed streets with ToStreet, then changed clients with ToCustomer. It returns
        /// an empty collection when neither dictionary was created.
        /// </summary>
        public IReadOnlyCollection<ICommonEntity> GetChangedCommonEntities()
        {
            List<ICommonEntity> changedEntities = new List<ICommonEntity>();
            
            streets?.Where(builder => changedEntityIds.Contains(builder.Key))
                .Select(builder => builder.Value.ToStreet())
                .ForEach(changedEntity => changedEntities.Add(changedEntity));
            
            clients?.Where(builder => changedEntityIds.Contains(builder.Key))
                .Select(builder => builder.Value.ToCustomer())
                .ForEach(changedEntity => changedEntities.Add(changedEntity));
            
            // The list itself is returned, typed only as IReadOnlyCollection.
            return changedEntities;
        }
    }
}
