/*
 * Caches builders for orders, delivery orders, reserves, streets and clients, each keyed by Guid,
 * and records which of them have been marked as changed. Each dictionary is created on first
 * access through its property. One shared set of changed ids filters every dictionary in the
 * Changed* properties and in the two Get* methods, which turn changed builders into entities. A
 * builder must already be in its dictionary before its AddChanged* call, or that call throws.
 * Separately, the class keeps a set of client ids for each order id.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
    #region Using directives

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

    #endregion

    internal sealed class CachedEntities
    {
        #region Fields

        /// <summary>
        /// Maps an order id to the ids of clients added for it. It stays null until the property
        /// below is first read.
        /// </summary>
        private IDictionary<Guid, HashSet<Guid>> orderWithClientsToUpdateInBraratroCard;
        private IDictionary<Guid, IBaseOrderBuilder> orders;
        private IDictionary<Guid, IDeliveryOrderBuilder> deliveryOrders;
        private IDictionary<Guid, IReserveBuilder> reserves;
        private IDictionary<Guid, IStreetBuilder> streets;
        private IDictionary<Guid, ICustomerBuilder> clients;
        /// <summary>
        /// A single set covers every kind of entity. An id marked through one AddChanged* method
        /// therefore also counts as changed in any other dictionary that holds the same key.
        /// </summary>
        private readonly HashSet<Guid> changedEntityIds = new HashSet<Guid>();

        #endregion

        #region Properties

        /// <summary>
        /// Reading this property creates the dictionary if needed, so callers never get null.
        /// </summary>
        public IDictionary<Guid, HashSet<Guid>> OrderWithClientsToUpdateInBraratroCard => orderWithClientsToUpdateInBraratroCard ?? (orderWithClientsToUpdateInBraratroCard = new Dictionary<Guid, HashSet<Guid>>());

        /// <summary>
        /// If the order already has a set, the client id is added to it, and adding the same id
        /// twice leaves one entry. Otherwise a new set holding just this client is stored under the
        /// order id.
        /// </summary>
        public void AddOrderWithClientToUpdateInBraratroCard(IBaseOrderBuilder order, ICustomerEntity client)
        {
            if (OrderWithClientsToUpdateInBraratroCard.TryGetValue(order.Id, out HashSet<Guid> clients))
            {
                clients.Add(client.Id);
            }
            else
            {
                OrderWithClientsToUpdateInBraratroCard[order.Id] = new HashSet<Guid>{ client.Id };
            }
        }

        /// <summary>
        /// Removing an order id that was never added does nothing and raises no error.
        /// </summary>
        public void ClearClientsFromOrderToUpdateInBraratroCard(IBaseOrderBuilder order)
        {
            OrderWithClientsToUpdateInBraratroCard.Remove(order.Id);
        }


        public IDictionary<Guid, IBaseOrderBuilder> Orders => orders ?? (orders = new Dictionary<Guid, IBaseOrderBuilder>());

        /// <summary>
        /// Reads the field rather than the property, so asking for changes never allocates a
        /// dictionary. The query is lazy, so it reflects marks made after it was obtained but
        /// before it is enumerated.
        /// </summary>
        public IEnumerable<IBaseOrderBuilder> ChangedOrders => orders == null
            ? Array.Empty<IBaseOrderBuilder>()
            : orders.Where(pair => changedEntityIds.Contains(pair.Key))
                    .Select(pair => pair.Value);

        /// <summary>
        /// An order passes the check if it is cached in either Orders or DeliveryOrders. If it is
        /// only in DeliveryOrders, it appears in ChangedDeliveryOrders and not in ChangedOrders.
        /// </summary>
        public void AddChangedOrder(IBaseOrderBuilder order)
        {
            if ((orders == null || !orders.ContainsKey(order.Id))
                && (deliveryOrders == null || !deliveryOrders.ContainsKey(order.Id)))
            {
                throw new InvalidOperationException(string.Format("Cannot mark order {0} as changed while it isn't cloned.", order.Id));
            }

            changedEntityIds.Add(order.Id);
        }


        public IDictionary<Guid, IDeliveryOrderBuilder> DeliveryOrders => deliveryOrders ?? (deliveryOrders = new Dictionary<Guid, IDeliveryOrderBuilder>());

        public IEnumerable<IDeliveryOrderBuilder> ChangedDeliveryOrders => deliveryOrders == null
            ? Array.Empty<IDeliveryOrderBuilder>()
            : deliveryOrders.Where(pair => changedEntityIds.Contains(pair.Key))
                            .Select(pair => pair.Value);

        /// <summary>
        /// Unlike AddChangedOrder, this checks only the delivery order dictionary.
        /// </summary>
        public void AddChangedDeliveryOrder(IDeliveryOrderBuilder deliveryOrder)
        {
            if (deliveryOrders == null || !deliveryOrders.ContainsKey(deliveryOrder.Id))
            {
                throw new InvalidOperationException(string.Format("Cannot mark deliveryOrder {0} as changed while it isn't cloned.", deliveryOrder.Id));
            }

            changedEntityIds.Add(deliveryOrder.Id);
        }


        public IDictionary<Guid, IReserveBuilder> Reserves => reserves ?? (reserves = new Dictionary<Guid, IReserveBuilder>());

        public IEnumerable<IReserveBuilder> ChangedReserves => reserves == null
            ? Array.Empty<IReserveBuilder>()
            : reserves.Where(pair => changedEntityIds.Contains(pair.Key))
                            .Select(pair => pair.Value);

        /// <summary>
        /// The check runs before the set is touched, so a failed call leaves changedEntityIds
        /// unchanged.
        /// </summary>
        public void AddChangedReserve(IReserveBuilder reserve)
        {
            if (reserves == null || !reserves.ContainsKey(reserve.Id))
            {
                throw new InvalidOperationException(string.Format("Cannot mark reserve {0} as changed while it isn't cloned.", reserve.Id));
            }

            changedEntityIds.Add(reserve.Id);
        }


        public IDictionary<Guid, IStreetBuilder> Streets => streets ?? (streets = new Dictionary<Guid, IStreetBuilder>());

        public IEnumerable<IStreetBuilder> ChangedStreets => streets == null
            ? Array.Empty<IStreetBuilder>()
            : streets.Where(pair => changedEntityIds.Contains(pair.Key))
                     .Select(pair => pair.Value);

        public void AddChangedStreet(IStreetBuilder street)
        {
            if (streets == null || !streets.ContainsKey(street.Id))
            {
                throw new InvalidOperationException(string.Format("Cannot mark street {0} as changed while it isn't cloned.", street.Id));
            }

            changedEntityIds.Add(street.Id);
        }


        public IDictionary<Guid, ICustomerBuilder> Clients => clients ?? (clients = new Dictionary<Guid, ICustomerBuilder>());

        public IEnumerable<ICustomerBuilder> ChangedClients => clients == null
            ? Array.Empty<ICustomerBuilder>()
            : clients.Where(pair => changedEntityIds.Contains(pair.Key))
                     .Select(pair => pair.Value);

        /// <summary>
        /// Marking an already marked client again has no extra effect, because the ids are kept in
        /// a set.
        /// </summary>
        public void AddChangedClient(ICustomerBuilder client)
        {
            if (clients == null || !clients.ContainsKey(client.Id))
            {
                throw new InvalidOperationException(string.Format("Cannot mark client {0} as changed while it isn't cloned.", client.Id));
            }

            changedEntityIds.Add(client.Id);
        }

        #endregion

        #region Entity getting methods

        /// <summary>
        /// Entities are built at call time from the current builder state. Results come in a fixed
        /// order: orders, then delivery orders, then reserves. Delivery orders are also turned into
        /// entities through ToBaseOrder. Dictionaries that were never created are skipped.
        /// </summary>
        public IReadOnlyCollection<IFrontEntity> GetChangedFrontEntities()
        {
            var changedEntities = new List<IFrontEntity>();

            if (orders != null)
            {
                orders.Where(builder => changedEntityIds.Contains(builder.Key))
                      .Select(builder => builder.Value.ToBaseOrder())
                      .ForEach(changedEntity => changedEntities.Add(changedEntity));
            }

            if (deliveryOrders != null)
            {
                deliveryOrders.Where(builder => changedEntityIds.Contains(builder.Key))
                              .Select(builder => builder.Value.ToBaseOrder())
                              .ForEach(changedEntity => changedEntities.Add(changedEntity));
            }

            if (reserves != null)
            {
                reserves.Where(builder => changedEntityIds.Contains(builder.Key))
                        .Select(builder => builder.Value.ToReserve())
                        .ForEach(changedEntity => changedEntities.Add(changedEntity));
            }
            
            // The list is returned wrapped, so the caller cannot add to or remove from it through
            // the result.
            return changedEntities.AsReadOnly();
        }

        /// <summary>
        /// Adds changed streets first, then changed clients, skipping any dictionary that was never
        /// created.
        /// </summary>
        public IReadOnlyCollection<ICommonEntity> GetChangedCommonEntities()
        {
            var changedEntities = new List<ICommonEntity>();

            if (streets != null)
            {
                streets.Where(builder => changedEntityIds.Contains(builder.Key))
                       .Select(builder => builder.Value.ToStreet())
                       .ForEach(changedEntity => changedEntities.Add(changedEntity));
            }

            if (clients != null)
            {
                clients.Where(builder => changedEntityIds.Contains(builder.Key))
                         .Select(builder => builder.Value.ToCustomer())
                         .ForEach(changedEntity => changedEntities.Add(changedEntity));
            }

            // The list itself is returned without a read-only wrapper.
            return changedEntities;
        }

        #endregion
    }
}
