extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;

namespace IxteMex.Api.V6.Editors
{
	// делаем internal, чтобы не показывать клиенту
	internal sealed class CachedEntities
	{
		/// <summary>
		/// Maps an order id to the customer ids whose loyalty card must be updated for that order.
		/// It is created on first access.
		/// </summary>
		public IDictionary<Guid, HashSet<Guid>> OrderWithClientsToUpdateInBraratroCard
		{
			get { return orderWithClientsToUpdateInBraratroCard ??= new Dictionary<Guid, HashSet<Guid>>(); }
		}

		/// <summary>
		/// The inner set ignores duplicates, so adding the same customer twice for one order leaves
		/// a single entry.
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


		#region orders
		/// <summary>
		/// Created lazily. Entities must be put here before AddChangedOrder will accept them.
		/// </summary>
		public IDictionary<Guid, IBaseOrderBuilder> Orders { get { return orders ??= new Dictionary<Guid, IBaseOrderBuilder>(); } }

		public IEnumerable<IBaseOrderBuilder> ChangedOrders
		{
			get
			{
				// Reads the backing field rather than the property, so asking for changes does not
				// allocate an empty dictionary.
				if (orders == null)
				{
					return Enumerable.Empty<IBaseOrderBuilder>();
				}

				// A deferred query: it is evaluated on enumeration and reflects marks added after
				// the property was read.
				return orders.Where(pair => changedEntityIds.Contains(pair.Key))
				             .Select(pair => pair.Value);
			}
		}

		/// <summary>
		/// Throws InvalidOperationException for an id that was never loaded into the session.
		/// Marking the same id again has no effect.
		/// </summary>
		public void AddChangedOrder(IBaseOrderBuilder order)
		{
			// Accepts an id found in either orders or delivery orders, so a delivery order can be
			// marked through this method and will then appear in ChangedDeliveryOrders.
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

		/// <summary>
		/// Only ids already held in DeliveryOrders are accepted; otherwise
		/// InvalidOperationException is thrown.
		/// </summary>
		public void AddChangedDeliveryOrder(IDeliveryOrderBuilder deliveryOrder)
		{
			if (deliveryOrders == null || !deliveryOrders.ContainsKey(deliveryOrder.Id))
			{
				throw new InvalidOperationException($"Cannot mark deliveryOrder {deliveryOrder.Id} as changed while it isn't cloned");
			}

			changedEntityIds.Add(deliveryOrder.Id);
		}
		#endregion
		
		#region clients
		public IDictionary<Guid, ICustomerBuilder> Clients { get { return clients ??= new Dictionary<Guid, ICustomerBuilder>(); } }

		#endregion

		#region private fields
		/// <summary>
		/// One set shared by every entity kind. An id is reported by whichever dictionaries hold
		/// it, and marks are never removed during the session.
		/// </summary>
		private readonly HashSet<Guid> changedEntityIds = new HashSet<Guid>();
		private IDictionary<Guid, HashSet<Guid>> orderWithClientsToUpdateInBraratroCard;
		private IDictionary<Guid, IBaseOrderBuilder> orders;
		private IDictionary<Guid, IDeliveryOrderBuilder> deliveryOrders;
		private IDictionary<Guid, ICustomerBuilder> clients;
		#endregion
	}
}
