/*
 * Caches builder objects for orders, delivery orders, reserves, streets and clients, each keyed by
 * entity id, and tracks which of those ids have been marked as changed. A builder must be stored
 * in its matching dictionary before an AddChanged method can mark it, or that method throws. The
 * Changed properties and the two GetChanged methods filter each dictionary against the one shared
 * set of marked ids, and the GetChanged methods convert the builders into front entities (orders,
 * delivery orders, reserves) or common entities (streets, clients). A separate map records, per
 * order id, the client ids to update in BraratroCard.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Collections.Generic;
    using System.Linq;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Common;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Reserves;
    using Brarovo.Framework.Data;

    internal sealed class CachedEntities
    {
        /// <summary>
        /// Shared by all five dictionaries and keyed only by Guid, so a mark counts in every
        /// dictionary that holds the same id.
        /// </summary>
        private readonly HashSet<Guid> changedEntityIds = new HashSet<Guid>();

        private IDictionary<Guid, HashSet<Guid>> orderWithClientsToUpdateInBraratroCard;
        /// <summary>
        /// Created on first read. The Changed properties and GetChanged methods read the backing
        /// fields instead, so querying them never allocates an empty dictionary.
        /// </summary>
        public IDictionary<Guid, HashSet<Guid>> OrderWithClientsToUpdateInBraratroCard => orderWithClientsToUpdateInBraratroCard ?? (orderWithClientsToUpdateInBraratroCard = new Dictionary<Guid, HashSet<Guid>>());

        public void AddOrderWithClientToUpdateInBraratroCard(IBaseOrderBuilder order, ICustomerEntity client)
        {
	        // The client set is a HashSet, so adding the same client twice for one order keeps a
	        // single entry.
	        if (OrderWithClientsToUpdateInBraratroCard.TryGetValue(order.Id, out var clientIds))
	            clientIds.Add(client.Id);
	        else
	            OrderWithClientsToUpdateInBraratroCard[order.Id] = new HashSet<Guid> { client.Id };
        }

        public void ClearClientsFromOrderToUpdateInBraratroCard(IBaseOrderBuilder order)
        {
	        // Removing an order id that has no entry does nothing.
	        OrderWithClientsToUpdateInBraratroCard.Remove(order.Id);
        }

        private IDictionary<Guid, IBaseOrderBuilder> orders;
        public IDictionary<Guid, IBaseOrderBuilder> Orders => orders ?? (orders = new Dictionary<Guid, IBaseOrderBuilder>());

        /// <summary>
        /// The query is deferred, so it reflects ids marked after this property is read, up to the
        /// point it is enumerated. A null dictionary yields an empty sequence.
        /// </summary>
        public IEnumerable<IBaseOrderBuilder> ChangedOrders => orders?.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ??
                                                               Array.Empty<IBaseOrderBuilder>();

        public void AddChangedOrder(IBaseOrderBuilder order)
        {
            // An id found in DeliveryOrders also passes this check. For example, if the id is only
            // in DeliveryOrders, the second clause is false, so nothing is thrown. The mark then
            // shows up in ChangedDeliveryOrders and not in ChangedOrders.
            if ((orders == null || !orders.ContainsKey(order.Id)) && (deliveryOrders == null || !deliveryOrders.ContainsKey(order.Id)))
                throw new InvalidOperationException($"Cannot mark order {order.Id} as changed while it isn't cloned.");

            // Marking an id that is already marked has no further effect.
            this.changedEntityIds.Add(order.Id);
        }

        private IDictionary<Guid, IDeliveryOrderBuilder> deliveryOrders;
        public IDictionary<Guid, IDeliveryOrderBuilder> DeliveryOrders => deliveryOrders ?? (deliveryOrders = new Dictionary<Guid, IDeliveryOrderBuilder>());

        public IEnumerable<IDeliveryOrderBuilder> ChangedDeliveryOrders => deliveryOrders?.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ??
                                                                          Array.Empty<IDeliveryOrderBuilder>();

        public void AddChangedDeliveryOrder(IDeliveryOrderBuilder deliveryOrder)
        {
            // Unlike AddChangedOrder, only this one dictionary is checked.
            if (deliveryOrders == null || !deliveryOrders.ContainsKey(deliveryOrder.Id))
                throw new InvalidOperationException($"Cannot mark deliveryOrder {deliveryOrder.Id} as changed while it isn't cloned.");

            this.changedEntityIds.Add(deliveryOrder.Id);
        }

        private IDictionary<Guid, IReserveBuilder> reserves;
        public IDictionary<Guid, IReserveBuilder> Reserves => reserves ?? (reserves = new Dictionary<Guid, IReserveBuilder>());

        public IEnumerable<IReserveBuilder> ChangedReserves => reserves?.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ??
                                                               Array.Empty<IReserveBuilder>();

        public void AddChangedReserve(IReserveBuilder reserve)
        {
            // The id has to be present in Reserves before it can be marked.
            if (reserves == null || !reserves.ContainsKey(reserve.Id))
                throw new InvalidOperationException($"Cannot mark reserve {reserve.Id} as changed while it isn't cloned.");

            this.changedEntityIds.Add(reserve.Id);
        }

        private IDictionary<Guid, IStreetBuilder> streets;
        public IDictionary<Guid, IStreetBuilder> Streets => streets ?? (streets = new Dictionary<Guid, IStreetBuilder>());

        public IEnumerable<IStreetBuilder> ChangedStreets => streets?.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ??
                                                             Array.Empty<IStreetBuilder>();

        public void AddChangedStreet(IStreetBuilder street)
        {
            // The id has to be present in Streets before it can be marked.
            if (streets == null || !streets.ContainsKey(street.Id))
                throw new InvalidOperationException($"Cannot mark street {street.Id} as changed while it isn't cloned.");

            this.changedEntityIds.Add(street.Id);
        }

        private IDictionary<Guid, ICustomerBuilder> clients;
        public IDictionary<Guid, ICustomerBuilder> Clients => clients ?? (clients = new Dictionary<Guid, ICustomerBuilder>());

        public IEnumerable<ICustomerBuilder> ChangedClients => clients?.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ??
                                                               Array.Empty<ICustomerBuilder>();

        public void AddChangedClient(ICustomerBuilder client)
        {
            // The id has to be present in Clients before it can be marked.
            if (clients == null || !clients.ContainsKey(client.Id))
                throw new InvalidOperationException($"Cannot mark client {client.Id} as changed while it isn't cloned.");

            this.changedEntityIds.Add(client.Id);
        }

        public IReadOnlyCollection<IFrontEntity> GetChangedFrontEntities()
        {
            // Entities are appended in a fixed order: orders, then delivery orders, then reserves.
            // Each builder is converted when this method runs, so the result reflects the
            // builder's state at that moment.
            List<IFrontEntity> changedEntities = new List<IFrontEntity>();
            if (orders != null)
            {
                // A dictionary that was never accessed is null and is skipped, contributing
                // nothing.
                orders.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(builder => builder.Value.ToBaseOrder()).ForEach(changedEntity => changedEntities.Add(changedEntity));
            }

            if (deliveryOrders != null)
            {
                deliveryOrders.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(builder => builder.Value.ToBaseOrder()).ForEach(changedEntity => changedEntities.Add(changedEntity));
            }

            if (reserves != null)
            {
                reserves.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(builder => builder.Value.ToReserve()).ForEach(changedEntity => changedEntities.Add(changedEntity));
            }

            // Callers receive a read-only wrapper over the list.
            return changedEntities.AsReadOnly();
        }

        public IReadOnlyCollection<ICommonEntity> GetChangedCommonEntities()
        {
            // Streets are added before clients.
            List<ICommonEntity> changedEntities = new List<ICommonEntity>();

            if (streets != null)
            {
                streets.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(builder => builder.Value.ToStreet()).ForEach(changedEntity => changedEntities.Add(changedEntity));
            }

            if (clients != null)
            {
                clients.Where(pair => this.changedEntityIds.Contains(pair.Key)).Select(builder => builder.Value.ToCustomer()).ForEach(changedEntity => changedEntities.Add(changedEntity));
            }

            // Here the list itself is returned typed as a read-only collection, with no AsReadOnly
            // wrapper as used for front entities.
            return changedEntities;
        }
    }
}
