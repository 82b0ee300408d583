/*
 * Holds the editable builders of orders, delivery orders, reserves, streets and clients, each in
 * its own id-keyed dictionary that is created on first access. Marking an entity as changed
 * records its id in one shared set, and the Changed properties and the two Get methods pick out
 * the cached builders whose ids are in that set. A builder has to be put into its dictionary
 * before it is marked, or the Add method throws. A separate map tracks which client ids belong to
 * which order for the BraratroCard update.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.V10.Editors
{
	internal sealed class CachedEntities
	{
		/// <summary>
		/// One set serves every entity kind, so an id counts as changed in whichever dictionaries
		/// contain it, and nothing in this class ever removes an id.
		/// </summary>
		private readonly HashSet<Guid> changedEntityIds = new HashSet<Guid>();

		private IDictionary<Guid, HashSet<Guid>> orderWithClientsToUpdateInBraratroCard;

		/// <summary>
		/// Заказы и их приаттаченные клиенты, на который нужно сделать меппинг в braratroCard.
		/// </summary>
		public IDictionary<Guid, HashSet<Guid>> OrderWithClientsToUpdateInBraratroCard
		{
			// Lazily created on first read; later reads return the same instance, so callers can
			// mutate it in place.
			get => orderWithClientsToUpdateInBraratroCard ?? (orderWithClientsToUpdateInBraratroCard = new Dictionary<Guid, HashSet<Guid>>());
		}

		/// <summary>
		/// Добавить заказ и его клиента на маппинг.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="client">Клиент, приаттаченный к заказу.</param>
		public void AddOrderWithClientToUpdateInBraratroCard(IBaseOrderBuilder order, ICustomerEntity client)
		{
			// A repeated client id for the same order is absorbed by the HashSet, so each pair is
			// stored at most once.
			if (OrderWithClientsToUpdateInBraratroCard.TryGetValue(order.Id, out var clientIds))
			{
				clientIds.Add(client.Id);
			}
			else
			{
				OrderWithClientsToUpdateInBraratroCard[order.Id] = new HashSet<Guid>() { client.Id };
			}
		}

		/// <summary>
		/// Очистить поддерживаемую коллекцию от клиентов.
		/// </summary>
		/// <param name="order">Заказ, клиентов которого нужно очистить.</param>
		public void ClearClientsFromOrderToUpdateInBraratroCard(IBaseOrderBuilder order)
		{
			// Removing an order that was never added does nothing, but the access still creates
			// the empty map.
			OrderWithClientsToUpdateInBraratroCard.Remove(order.Id);
		}

		private IDictionary<Guid, IBaseOrderBuilder> orders;
		public IDictionary<Guid, IBaseOrderBuilder> Orders
		{
			get => orders ?? (orders = new Dictionary<Guid, IBaseOrderBuilder>());
		}

		public IEnumerable<IBaseOrderBuilder> ChangedOrders
		{
			get
			{
			    // Checks the private field instead of the property so an empty dictionary is not
			    // created. The result is a deferred query, so it reflects ids marked after it is
			    // obtained, up to the moment it is enumerated.
			    return orders != null
			        ? orders.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value)
			        : Array.Empty<IBaseOrderBuilder>();
			}
		}

		public void AddChangedOrder(IBaseOrderBuilder order)
		{
			// An id found in either Orders or DeliveryOrders is accepted. For example, a builder
			// cached only in DeliveryOrders and marked here later appears in
			// ChangedDeliveryOrders, not ChangedOrders.
			if ((orders == null || !orders.ContainsKey(order.Id))
				&& (deliveryOrders == null || !deliveryOrders.ContainsKey(order.Id)))
			{
				throw new InvalidOperationException($"Cannot mark order {order.Id} as changed while it isn't cloned.");
			}

			changedEntityIds.Add(order.Id);
		}

		private IDictionary<Guid, IDeliveryOrderBuilder> deliveryOrders;
		public IDictionary<Guid, IDeliveryOrderBuilder> DeliveryOrders
		{
			get => deliveryOrders ?? (deliveryOrders = new Dictionary<Guid, IDeliveryOrderBuilder>());
		}

		public IEnumerable<IDeliveryOrderBuilder> ChangedDeliveryOrders
		{
			get
			{
			    return deliveryOrders != null
			        ? deliveryOrders.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value)
			        : Array.Empty<IDeliveryOrderBuilder>();
			}
		}
		
		public void AddChangedDeliveryOrder(IDeliveryOrderBuilder deliveryOrder)
		{
			// Unlike AddChangedOrder, only DeliveryOrders is consulted, so an id cached only in
			// Orders throws here.
			if (deliveryOrders == null || !deliveryOrders.ContainsKey(deliveryOrder.Id))
			{
				throw new InvalidOperationException($"Cannot mark deliveryOrder {deliveryOrder.Id} as changed while it isn't cloned.");
			}

			changedEntityIds.Add(deliveryOrder.Id);
		}
		
		private IDictionary<Guid, IReserveBuilder> reserves;
		public IDictionary<Guid, IReserveBuilder> Reserves
		{
			get => reserves ?? (reserves = new Dictionary<Guid, IReserveBuilder>());
		}

		public IEnumerable<IReserveBuilder> ChangedReserves
		{
			get
			{
				return reserves != null
					? reserves.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value)
					: Array.Empty<IReserveBuilder>();
			}
		}
		
		/// <summary>
		/// Same rule as for orders: mark only after the builder is in Reserves, since the check
		/// reads the field and throws while it is still null.
		/// </summary>
		public void AddChangedReserve(IReserveBuilder reserve)
		{
			if (reserves == null || !reserves.ContainsKey(reserve.Id))
			{
				throw new InvalidOperationException($"Cannot mark reserve {reserve.Id} as changed while it isn't cloned.");
			}

			changedEntityIds.Add(reserve.Id);
		}
		
		private IDictionary<Guid, IStreetBuilder> streets;
		public IDictionary<Guid, IStreetBuilder> Streets
		{
			get => streets ?? (streets = new Dictionary<Guid, IStreetBuilder>());
		}

		public IEnumerable<IStreetBuilder> ChangedStreets
		{
			get
			{
				return streets != null
					? streets.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value)
					: Array.Empty<IStreetBuilder>();
			}
		}
		
		public void AddChangedStreet(IStreetBuilder street)
		{
			if (streets == null || !streets.ContainsKey(street.Id))
			{
				throw new InvalidOperationException($"Cannot mark street {street.Id} as changed while it isn't cloned.");
			}

			changedEntityIds.Add(street.Id);
		}

		private IDictionary<Guid, ICustomerBuilder> clients;
		public IDictionary<Guid, ICustomerBuilder> Clients
		{
			get => clients ?? (clients = new Dictionary<Guid, ICustomerBuilder>());
		}

		public IEnumerable<ICustomerBuilder> ChangedClients
		{
			get
			{
				return clients != null
					? clients.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value)
					: Array.Empty<ICustomerBuilder>();
			}
		}

		public void AddChangedClient(ICustomerBuilder client)
		{
			if (clients == null || !clients.ContainsKey(client.Id))
			{
				throw new InvalidOperationException($"Cannot mark client {client.Id} as changed while it isn't cloned.");
			}

			changedEntityIds.Add(client.Id);
		}

		/// <summary>
		/// Builds the entities immediately, in the order orders, then delivery orders, then
		/// reserves. The list is wrapped read-only, unlike the common-entity result.
		/// </summary>
		public IReadOnlyCollection<IFrontEntity> GetChangedFrontEntities()
		{
			var changedEntities = new List<IFrontEntity>();
			
			if (orders != null)
			{
				// Each changed builder is converted once per call, so two calls produce two
				// separate sets of entity objects.
				orders.Where(builder => changedEntityIds.Contains(builder.Key))
					.Select(builder => builder.Value.ToBaseOrder())
					.ForEach(changedEntity => changedEntities.Add(changedEntity));
			}

            // Delivery order builders are also turned into base orders, so the result does not
            // tell the two kinds apart.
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
			
			return changedEntities.AsReadOnly();
		}
		
		/// <summary>
		/// Streets come first, then clients; a dictionary that was never created contributes
		/// nothing.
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

			// The mutable list itself is returned through the read-only interface, so a caller
			// that casts it back can still change it.
			return changedEntities;
		}
	}
}
