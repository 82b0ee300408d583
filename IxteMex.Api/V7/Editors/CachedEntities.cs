/*
 * Keeps cloned entity builders for orders, delivery orders, reserves, streets and clients, each
 * kind in its own lazily created dictionary keyed by id, plus a map from order ids to client ids.
 * A single set of ids records which cached builders were marked as changed, and marking requires
 * the builder to be in the matching dictionary first. The Changed properties and the two
 * GetChanged methods read back only the marked builders, the latter converting them into entities.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Common;

namespace IxteMex.Api.V7.Editors
{
	// делаем internal, чтобы не показывать клиенту
	internal sealed class CachedEntities
	{
		/// <summary>
		/// Maps an order id to the ids of its clients, created empty on first read.
		/// </summary>
		public IDictionary<Guid, HashSet<Guid>> OrderWithClientsToUpdateInBraratroCard
		{
			get { return orderWithClientsToUpdateInBraratroCard ??= new Dictionary<Guid, HashSet<Guid>>(); }
		}

		/// <summary>
		/// A client id added twice for the same order is stored once, since HashSet ignores
		/// duplicates; the first client for an order creates the set.
		/// </summary>
		public void AddOrderWithClientToUpdateInBraratroCard(IBaseOrderBuilder order, ICustomerEntity client)
		{
			if (OrderWithClientsToUpdateInBraratroCard.TryGetValue(order.Id, out var clientIds))
			{
				clientIds.Add(client.Id);
			}
			else
			{
				OrderWithClientsToUpdateInBraratroCard[order.Id] = new HashSet<Guid> { client.Id };

			}
		}

		/// <summary>
		/// Drops the order's whole client set; an order with no entry is left as is and no error is
		/// raised.
		/// </summary>
		public void ClearClientsFromOrderToUpdateInBraratroCard(IBaseOrderBuilder order)
		{
			OrderWithClientsToUpdateInBraratroCard.Remove(order.Id);
		}

		#region orders
		/// <summary>
		/// Created on first read, so builders must be added here before AddChangedOrder will accept
		/// them.
		/// </summary>
		public IDictionary<Guid, IBaseOrderBuilder> Orders { get { return orders ??= new Dictionary<Guid, IBaseOrderBuilder>(); } }

		public IEnumerable<IBaseOrderBuilder> ChangedOrders
		{
			get
			{
				// Checks the field rather than the property so that reading changes never
				// allocates an empty dictionary.
				if (orders == null)
				{
					return Enumerable.Empty<IBaseOrderBuilder>();
				}

				// The query is lazy: it runs on enumeration against the current dictionary and
				// changed set, and changing the dictionary during enumeration makes the Dictionary
				// enumerator throw.
				return orders.Where(pair => changedEntityIds.Contains(pair.Key))
				             .Select(pair => pair.Value);
			}
		}

		public void AddChangedOrder(IBaseOrderBuilder order)
		{
			// An id found in either orders or deliveryOrders is accepted, and because the changed
			// set is shared, a delivery order marked here also appears in ChangedDeliveryOrders.
			if ((orders == null || !orders.ContainsKey(order.Id)) && (deliveryOrders == null || !deliveryOrders.ContainsKey(order.Id)))
			{
				throw new InvalidOperationException($"Cannot mark order {order.Id} as changed while it isn't cloned");
			}

			changedEntityIds.Add(order.Id);
		}
		#endregion

		#region deliveryOrders
		public IDictionary<Guid, IDeliveryOrderBuilder> DeliveryOrders { get { return deliveryOrders ??= new Dictionary<Guid, IDeliveryOrderBuilder>(); } }

		public IEnumerable<IDeliveryOrderBuilder> ChangedDeliveryOrders
		{
			get
			{
				if (deliveryOrders == null)
				{
					return Enumerable.Empty<IDeliveryOrderBuilder>();
				}

				return deliveryOrders.Where(pair => changedEntityIds.Contains(pair.Key))
							 .Select(pair => pair.Value);
			}
		}

		public void AddChangedDeliveryOrder(IDeliveryOrderBuilder deliveryOrder)
		{
			// Unlike AddChangedOrder, only the delivery order dictionary is accepted here.
			if (deliveryOrders == null || !deliveryOrders.ContainsKey(deliveryOrder.Id))
			{
				throw new InvalidOperationException($"Cannot mark deliveryOrder {deliveryOrder.Id} as changed while it isn't cloned");
			}

			changedEntityIds.Add(deliveryOrder.Id);
		}
		#endregion
		
		#region reserves
		public IDictionary<Guid, IReserveBuilder> Reserves { get { return reserves ??= new Dictionary<Guid, IReserveBuilder>(); } }

		public IEnumerable<IReserveBuilder> ChangedReserves
		{
			get
			{
				if (reserves == null)
				{
					return Enumerable.Empty<IReserveBuilder>();
				}

				return reserves.Where(pair => changedEntityIds.Contains(pair.Key))
				               .Select(pair => pair.Value);
			}
		}

		public void AddChangedReserve(IReserveBuilder reserve)
		{
			// Checks the field, so a reserves dictionary never read through Reserves always makes
			// this throw.
			if (reserves == null || !reserves.ContainsKey(reserve.Id))
			{
				throw new InvalidOperationException($"Cannot mark reserve {reserve.Id} as changed while it isn't cloned");
			}

			changedEntityIds.Add(reserve.Id);
		}
		#endregion

		#region streets
		public IDictionary<Guid, IStreetBuilder> Streets { get { return streets ??= new Dictionary<Guid, IStreetBuilder>(); } }

		public IEnumerable<IStreetBuilder> ChangedStreets
		{
			get
			{
				if (streets == null)
				{
					return Enumerable.Empty<IStreetBuilder>();
				}

				return streets.Where(pair => changedEntityIds.Contains(pair.Key))
							  .Select(pair => pair.Value);
			}
		}

		public void AddChangedStreet(IStreetBuilder street)
		{
			if (streets == null || !streets.ContainsKey(street.Id))
			{
				throw new InvalidOperationException($"Cannot mark street {street.Id} as changed while it isn't cloned");
			}

			changedEntityIds.Add(street.Id);
		}
		#endregion

		#region clients
		public IDictionary<Guid, ICustomerBuilder> Clients { get { return clients ??= new Dictionary<Guid, ICustomerBuilder>(); } }

		public IEnumerable<ICustomerBuilder> ChangedClients
		{
			get
			{
				if (clients == null)
				{
					return Enumerable.Empty<ICustomerBuilder>();
				}

				return clients.Where(pair => changedEntityIds.Contains(pair.Key))
				              .Select(pair => pair.Value);
			}
		}

		public void AddChangedClient(ICustomerBuilder client)
		{
			if (clients == null || !clients.ContainsKey(client.Id))
			{
				throw new InvalidOperationException($"Cannot mark client {client.Id} as changed while it isn't cloned");
			}

			changedEntityIds.Add(client.Id);
		}
		#endregion

		#region private fields
		/// <summary>
		/// One set for every entity kind: an id counts as changed in whichever dictionaries hold
		/// that key, and nothing in this class removes ids from it.
		/// </summary>
		private readonly HashSet<Guid> changedEntityIds = new HashSet<Guid>();
		private IDictionary<Guid, HashSet<Guid>> orderWithClientsToUpdateInBraratroCard;
		private IDictionary<Guid, IBaseOrderBuilder> orders;
		private IDictionary<Guid, IDeliveryOrderBuilder> deliveryOrders;
		private IDictionary<Guid, IReserveBuilder> reserves;
		private IDictionary<Guid, IStreetBuilder> streets;
		private IDictionary<Guid, ICustomerBuilder> clients;
		#endregion
		
		/// <summary>
		/// Orders and delivery orders are converted through ToBaseOrder and reserves through
		/// ToReserve, added in that order; streets and clients are left to
		/// GetChangedCommonEntities.
		/// </summary>
		public IReadOnlyCollection<IFrontEntity> GetChangedFrontEntities()
		{
			var changedEntities = new List<IFrontEntity>();
			if (orders != null)
			{
				// An order marked changed but absent from orders is skipped here, because only
				// keys present in the dictionary are matched against the changed set.
				orders.Where(builder => changedEntityIds.Contains(builder.Key))
					.Select(builder => builder.Value.ToBaseOrder())
					.ForEach(changedEntity =>
					{
						changedEntities.Add(changedEntity);
					});
			}

			if (deliveryOrders != null)
			{
				deliveryOrders.Where(builder => changedEntityIds.Contains(builder.Key))
					.Select(builder => builder.Value.ToBaseOrder())
					.ForEach(changedEntity =>
					{
						changedEntities.Add(changedEntity);
					});
			}

			if (reserves != null)
			{
				reserves.Where(builder => changedEntityIds.Contains(builder.Key))
				        .Select(builder => builder.Value.ToReserve())
				        .ForEach(changedEntity =>
				        {
					        changedEntities.Add(changedEntity);
				        });
			}

			// Wrapped with AsReadOnly, so callers cannot add to the result even by casting it back
			// to a list.
			return changedEntities.AsReadOnly();
		}

		/// <summary>
		/// Same filtering as for front entities, with streets converted through ToStreet before
		/// clients through ToCustomer.
		/// </summary>
		public IReadOnlyCollection<ICommonEntity> GetChangedCommonEntities()
		{
			var changedEntities = new List<ICommonEntity>();
			if (streets != null)
			{
				streets.Where(builder => changedEntityIds.Contains(builder.Key))
				       .Select(builder => builder.Value.ToStreet())
				       .ForEach(changedEntity =>
				       {
					       changedEntities.Add(changedEntity);
				       });
			}

			if (clients != null)
			{
				clients.Where(builder => changedEntityIds.Contains(builder.Key))
				       .Select(builder => builder.Value.ToCustomer())
				       .ForEach(changedEntity =>
				       {
					       changedEntities.Add(changedEntity);
				       });
			}

			// Returned as the list itself, without the read-only wrapper used in
			// GetChangedFrontEntities.
			return changedEntities;
		}
	}
}
