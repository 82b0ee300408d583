/*
 * Keeps, for one editing session, caches of entity builders keyed by id for orders, delivery
 * orders, reserves, streets and clients, plus a map from order ids to client ids. Each cache is
 * created on first access through its public property, while its private field stays null until
 * then, so the Changed properties and the two Get methods treat an untouched cache as empty. A
 * builder must first be put into its cache through the public dictionary. Only then can its
 * AddChanged method record its id in one shared changed-id set, or it throws
 * InvalidOperationException. The two Get methods then turn the marked builders into entities.
 */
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
using ICustomerEntity = Brarovo.CashServer.Services.Data.ICustomerEntity;
using IFrontEntity = Brarovo.CashServer.Services.Data.IFrontEntity;

namespace IxteMex.Api.V9.Editors
{
	internal sealed class CachedEntities
	{
		/// <summary>
		/// One set is shared by every entity kind, so a marked id counts as changed in whichever
		/// cache holds that id.
		/// </summary>
		private readonly HashSet<Guid> changedEntityIds = new HashSet<Guid>();

		/// <summary>
		/// Maps an order id to the client ids collected for it; the field stays null until the
		/// property is first read.
		/// </summary>
		private IDictionary<Guid, HashSet<Guid>> orderWithClientsToUpdateInBraratroCard;
		public IDictionary<Guid, HashSet<Guid>> OrderWithClientsToUpdateInBraratroCard => orderWithClientsToUpdateInBraratroCard ??
										 (orderWithClientsToUpdateInBraratroCard =
											 new Dictionary<Guid, HashSet<Guid>>());

		/// <summary>
		/// Adding the same client twice for one order keeps a single entry, because the inner
		/// collection is a set.
		/// </summary>
		public void AddOrderWithClientToUpdateInBraratroCard(IBaseOrderBuilder order, ICustomerEntity client)
		{
			if (OrderWithClientsToUpdateInBraratroCard.TryGetValue(order.Id, out var clientCollection))
			{
				clientCollection.Add(client.Id);
			}
			else
			{
				OrderWithClientsToUpdateInBraratroCard[order.Id] = new HashSet<Guid> {client.Id};
			}
		}

		/// <summary>
		/// Drops the order's whole client set; an order with no entry is ignored.
		/// </summary>
		public void ClearClientsFromOrderToUpdateInBraratroCard(IBaseOrderBuilder order)
		{
			OrderWithClientsToUpdateInBraratroCard.Remove(order.Id);
		}

		private IDictionary<Guid, IBaseOrderBuilder> orders;
		public IDictionary<Guid, IBaseOrderBuilder> Orders => orders ?? (orders = new Dictionary<Guid, IBaseOrderBuilder>());

		public IEnumerable<IBaseOrderBuilder> ChangedOrders
		{
			get
			{
				// Reads the field rather than the property, so querying never creates an empty
				// cache. If the cache already exists, the query is deferred and reflects ids
				// marked before it is enumerated.
				return orders?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Array.Empty<IBaseOrderBuilder>();
			}
		}

		public void AddChangedOrder(IBaseOrderBuilder order)
		{
			// An order passes this check when it is cached in either Orders or DeliveryOrders. A
			// delivery order marked here is yielded by ChangedDeliveryOrders, not by
			// ChangedOrders.
			if ((orders == null || !orders.ContainsKey(order.Id)) && (deliveryOrders == null || !deliveryOrders.ContainsKey(order.Id)))
			{
				throw new InvalidOperationException(string.Format("Cannot mark order {0} as changed while it isn't cloned.", order.Id));
			}

			// Marking an id twice has no further effect, since the changed ids form a set.
			changedEntityIds.Add(order.Id);
		}

		private IDictionary<Guid, IDeliveryOrderBuilder> deliveryOrders;
		public IDictionary<Guid, IDeliveryOrderBuilder> DeliveryOrders => deliveryOrders ?? (deliveryOrders = new Dictionary<Guid, IDeliveryOrderBuilder>());

		public IEnumerable<IDeliveryOrderBuilder> ChangedDeliveryOrders
		{
			get
			{
				return deliveryOrders?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Array.Empty<IDeliveryOrderBuilder>();
			}
		}

		public void AddChangedDeliveryOrder(IDeliveryOrderBuilder deliveryOrder)
		{
			// The builder must already sit in the cache under the same id it reports, or the call
			// throws.
			if (deliveryOrders == null || !deliveryOrders.ContainsKey(deliveryOrder.Id))
			{
				throw new InvalidOperationException(string.Format("Cannot mark deliveryOrder {0} as changed while it isn't cloned.", deliveryOrder.Id));
			}

			changedEntityIds.Add(deliveryOrder.Id);
		}

		private IDictionary<Guid, IReserveBuilder> reserves;
		public IDictionary<Guid, IReserveBuilder> Reserves => reserves ?? (reserves = new Dictionary<Guid, IReserveBuilder>());

		public IEnumerable<IReserveBuilder> ChangedReserves
		{
			get
			{
				return reserves?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Array.Empty<IReserveBuilder>();
			}
		}

		public void AddChangedReserve(IReserveBuilder reserve)
		{
			if (reserves == null || !reserves.ContainsKey(reserve.Id))
			{
				throw new InvalidOperationException(string.Format("Cannot mark reserve {0} as changed while it isn't cloned.", reserve.Id));
			}

			changedEntityIds.Add(reserve.Id);
		}

		private IDictionary<Guid, IStreetBuilder> streets;
		public IDictionary<Guid, IStreetBuilder> Streets => streets ?? (streets = new Dictionary<Guid, IStreetBuilder>());

		public IEnumerable<IStreetBuilder> ChangedStreets
		{
			get
			{
				return streets?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Array.Empty<IStreetBuilder>();
			}
		}

		public void AddChangedStreet(IStreetBuilder street)
		{
			// Same precondition as the other AddChanged methods: the street must be cached first.
			if (streets == null || !streets.ContainsKey(street.Id))
			{
				throw new InvalidOperationException(
					$"Cannot mark street {street.Id} as changed while it isn't cloned.");
			}
			changedEntityIds.Add(street.Id);
		}

		private IDictionary<Guid, ICustomerBuilder> clients;
		public IDictionary<Guid, ICustomerBuilder> Clients => clients ?? (clients = new Dictionary<Guid, ICustomerBuilder>());

		public IEnumerable<ICustomerBuilder> ChangedClients
		{
			get
			{
				return clients?.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) ?? Array.Empty<ICustomerBuilder>();
			}
		}

		public void AddChangedClient(ICustomerBuilder client)
		{
			if (clients == null || !clients.ContainsKey(client.Id))
			{
				throw new InvalidOperationException(string.Format("Cannot mark client {0} as changed while it isn't cloned.", client.Id));
			}

			changedEntityIds.Add(client.Id);
		}


		/// <summary>
		/// Builds new entities from the marked builders on each call: orders first, then delivery
		/// orders, then reserves. Streets and clients are left to GetChangedCommonEntities.
		/// </summary>
		public IReadOnlyCollection<IFrontEntity> GetChangedFrontEntities()
		{
			var changedEntities = new List<IFrontEntity>();

			orders?.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToBaseOrder()).ForEach((IBaseOrderEntity changedEntity) => changedEntities.Add(changedEntity));
			deliveryOrders?.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToBaseOrder()).ForEach((IDeliveryOrderEntity changedEntity) => changedEntities.Add(changedEntity));
			reserves?.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToReserve()).ForEach((IReserveEntity changedEntity) => changedEntities.Add(changedEntity));

			return changedEntities.AsReadOnly();
		}

		/// <summary>
		/// Collects the marked streets first, then the marked clients, converting each builder
		/// through ToStreet or ToCustomer.
		/// </summary>
		public IReadOnlyCollection<ICommonEntity> GetChangedCommonEntities()
		{
			var changedEntities = new List<ICommonEntity>();

			streets?.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToStreet()).
				ForEach((IStreetEntity changedEntity) => changedEntities.Add(changedEntity));
			clients?.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToCustomer()).
				ForEach((ICustomerEntity changedEntity) => changedEntities.Add(changedEntity));

			// Returns the list itself rather than an AsReadOnly wrapper, typed only as a read-only
			// collection.
			return changedEntities;
		}
	}
}
