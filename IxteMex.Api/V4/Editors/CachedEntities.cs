/*
 * Keeps, per entity kind, a Guid-keyed dictionary of the builders and entities an editor has
 * cloned, plus one shared set of ids marked as changed. Each dictionary is created lazily the
 * first time its property is read. The Changed views and GetChanged methods filter those
 * dictionaries by the shared set, and they yield nothing for a kind whose dictionary was never
 * created. An entity must be put into its dictionary before its AddChanged method is called, or
 * that method throws. The two GetChanged methods then turn each changed builder into a built front
 * or common entity.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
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

namespace IxteMex.Api.V4.Editors {
	
	/// <summary>
	/// Represents set of entities that editor cloned and may modify
	/// </summary>
	internal sealed class CachedEntities {
		/// <summary>
		/// The first five dictionaries have no AddChanged method or Changed view in this class and
		/// are reached only through their lazy properties.
		/// </summary>
		private IDictionary<Guid, IBaseOrderGuest> orderItemGuests;
		private IDictionary<Guid, IDelivery> deliveries;
		private IDictionary<Guid, IPaymentItem> paymentItems;
		private IDictionary<Guid, IRootOrderItemBuilder> orderItemProducts;
		private IDictionary<Guid, IChoiceBindingEntryBuilder> orderItemModifiers;
		private IDictionary<Guid, IBaseOrderBuilder> orders;
		private IDictionary<Guid, IDeliveryOrderBuilder> deliveryOrders;
		private IDictionary<Guid, IReserveBuilder> reserves;
		private IDictionary<Guid, IStreetBuilder> streets;
		private IDictionary<Guid, ICustomerBuilder> clients;
		/// <summary>
		/// One set serves every kind, so an id counts as changed in whichever dictionary holds it.
		/// Re-adding an id is a no-op.
		/// </summary>
		private readonly HashSet<Guid> changedEntityIds = new HashSet<Guid>();

		/// <summary>
		/// Reading any of these properties makes the backing field non-null. The Changed views and
		/// GetChanged methods test that field.
		/// </summary>
		public IDictionary<Guid, IBaseOrderGuest> OrderItemGuests { get { return orderItemGuests ?? (orderItemGuests = new Dictionary<Guid, IBaseOrderGuest>()); } }
		public IDictionary<Guid, IDelivery> Deliveries { get { return deliveries ?? (deliveries = new Dictionary<Guid, IDelivery>()); } }
		public IDictionary<Guid, IPaymentItem> PaymentItems { get { return paymentItems ?? (paymentItems = new Dictionary<Guid, IPaymentItem>()); } }
		public IDictionary<Guid, IRootOrderItemBuilder> OrderItemProducts { get { return orderItemProducts ?? (orderItemProducts = new Dictionary<Guid, IRootOrderItemBuilder>()); } }
		public IDictionary<Guid, IChoiceBindingEntryBuilder> OrderItemModifiers { get { return orderItemModifiers ?? (orderItemModifiers = new Dictionary<Guid, IChoiceBindingEntryBuilder>()); } }

		public IDictionary<Guid, IBaseOrderBuilder> Orders { get { return orders ?? (orders = new Dictionary<Guid, IBaseOrderBuilder>()); } }
		/// <summary>
		/// Reads the field, not the property, so querying never allocates a dictionary. The query
		/// is deferred, so ids marked after it is taken still appear when it is enumerated.
		/// </summary>
		public IEnumerable<IBaseOrderBuilder> ChangedOrders { get { return orders != null ? orders.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) : Enumerable.Empty<IBaseOrderBuilder>(); } }
		public void AddChangedOrder(IBaseOrderBuilder order) {
			// An id found only in deliveryOrders passes this check. Once marked, it surfaces
			// through ChangedDeliveryOrders and the delivery-order pass of
			// GetChangedFrontEntities, not through ChangedOrders. A null order throws
			// NullReferenceException here.
			if ((orders == null || !orders.ContainsKey(order.Id)) && (deliveryOrders == null || !deliveryOrders.ContainsKey(order.Id))) {
				throw new InvalidOperationException(string.Format("Cannot mark order {0} as changed while it isn't cloned", order.Id));
			}

			changedEntityIds.Add(order.Id);
		}

		public IDictionary<Guid, IDeliveryOrderBuilder> DeliveryOrders { get { return deliveryOrders ?? (deliveryOrders = new Dictionary<Guid, IDeliveryOrderBuilder>()); } }
		public IEnumerable<IDeliveryOrderBuilder> ChangedDeliveryOrders { get { return deliveryOrders != null ? deliveryOrders.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) : Enumerable.Empty<IDeliveryOrderBuilder>(); } }
		/// <summary>
		/// Unlike AddChangedOrder, only the deliveryOrders dictionary is checked.
		/// </summary>
		public void AddChangedDeliveryOrder(IDeliveryOrderBuilder deliveryOrder) {
			if (deliveryOrders == null || !deliveryOrders.ContainsKey(deliveryOrder.Id)) {
				throw new InvalidOperationException(string.Format("Cannot mark deliveryOrder {0} as changed while it isn't cloned", deliveryOrder.Id));
			}

			changedEntityIds.Add(deliveryOrder.Id);
		}

		public IDictionary<Guid, IReserveBuilder> Reserves { get { return reserves ?? (reserves = new Dictionary<Guid, IReserveBuilder>()); } }
		public IEnumerable<IReserveBuilder> ChangedReserves { get { return reserves != null ? reserves.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) : Enumerable.Empty<IReserveBuilder>(); } }
		public void AddChangedReserve(IReserveBuilder reserve) {
			if (reserves == null || !reserves.ContainsKey(reserve.Id)) {
				throw new InvalidOperationException(string.Format("Cannot mark reserve {0} as changed while it isn't cloned", reserve.Id));
			}

			changedEntityIds.Add(reserve.Id);
		}

		public IDictionary<Guid, IStreetBuilder> Streets { get { return streets ?? (streets = new Dictionary<Guid, IStreetBuilder>()); } }
		public IEnumerable<IStreetBuilder> ChangedStreets { get { return streets != null ? streets.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) : Enumerable.Empty<IStreetBuilder>(); } }
		public void AddChangedStreet(IStreetBuilder street) {
			if (streets == null || !streets.ContainsKey(street.Id)) {
				throw new InvalidOperationException(string.Format("Cannot mark street {0} as changed while it isn't cloned", street.Id));
			}

			changedEntityIds.Add(street.Id);
		}

		public IDictionary<Guid, ICustomerBuilder> Clients { get { return clients ?? (clients = new Dictionary<Guid, ICustomerBuilder>()); } }
		public IEnumerable<ICustomerBuilder> ChangedClients { get { return clients != null ? clients.Where(pair => changedEntityIds.Contains(pair.Key)).Select(pair => pair.Value) : Enumerable.Empty<ICustomerBuilder>(); } }
		public void AddChangedClient(ICustomerBuilder client) {
			if (clients == null || !clients.ContainsKey(client.Id)) {
				throw new InvalidOperationException(string.Format("Cannot mark client {0} as changed while it isn't cloned", client.Id));
			}

			changedEntityIds.Add(client.Id);
		}

		/// <summary>
		/// Collects orders first, then delivery orders, then reserves. ToBaseOrder or ToReserve
		/// runs on each changed builder during this call, so the result reflects builder state at
		/// that moment, not at marking time.
		/// </summary>
		public IReadOnlyCollection<IFrontEntity> GetChangedFrontEntities() {
			var changedEntities = new List<IFrontEntity>();
			if (orders != null) {
				// Only builders whose key is in changedEntityIds are converted. For example, with
				// three cloned orders and one marked, one entity is added.
				orders.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToBaseOrder()).ForEach(changedEntity => changedEntities.Add(changedEntity));
			}

			if (deliveryOrders != null) {
				deliveryOrders.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToBaseOrder()).ForEach(changedEntity => changedEntities.Add(changedEntity));
			}

			if (reserves != null) {
				reserves.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToReserve()).ForEach(changedEntity => changedEntities.Add(changedEntity));
			}
			// Wraps the list in a read-only view, so callers cannot add or remove items through
			// it.
			return changedEntities.AsReadOnly();
		}
		
		/// <summary>
		/// Collects streets, then clients, using ToStreet and ToCustomer at call time, in the same
		/// way as the front-entity method.
		/// </summary>
		public IReadOnlyCollection<ICommonEntity> GetChangedCommonEntities() {
			var changedEntities = new List<ICommonEntity>();
			if (streets != null) {
				streets.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToStreet()).ForEach(changedEntity => changedEntities.Add(changedEntity));
			}

			if (clients != null) {
				clients.Where(builder => changedEntityIds.Contains(builder.Key)).Select(builder => builder.Value.ToCustomer()).ForEach(changedEntity => changedEntities.Add(changedEntity));
			}
			// Returns the list itself typed as a read-only collection, rather than an AsReadOnly
			// wrapper as in GetChangedFrontEntities.
			return changedEntities;
		}
	}
}
