/*
 * Resolves entity references from an API edit session into server-side builders and entities. A
 * stub for an entity created earlier in the same session is found by its action number in the
 * entityStubs map. A stub for an existing entity is found by Guid: first in the shared
 * CachedEntities, otherwise it is loaded from a service store, wrapped in a new builder and
 * cached, so each id gets one builder per cache. A missing entity raises EntityNotFoundException
 * naming the API interface, while the lookups in the final region return the store result
 * directly.
 */
extern alias IxteMexApiV8;
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using BaseOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder;
using Order = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using API = IxteMexApiV8::IxteMex.Api.Data;

namespace IxteMex.Api.V8.Editors
{
	sealed partial class EditSessionWriter : IDisposable
	{
		/// <summary>
		/// Has no cache of its own: existing items come from the caller's convert delegate, and a
		/// null result becomes EntityNotFoundException carrying the stub's Id.
		/// </summary>
		static internal IChoiceBindingEntryBuilder GetOrderModifierItem(IDictionary<int, object> entityStubs, IOrderModifierItemStub entityStub, Func<IChoiceBindingEntryBuilder> convert)
		{
			// New stubs are taken from the session map, so convert is not called for them; the
			// cast assumes the object stored under that action number is a choice binding builder,
			// and an absent action number throws from the dictionary indexer.
			if (entityStub is INewOrderModifierItemStub)
			{
				return (IChoiceBindingEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			var result = convert();
			if (result == null)
			{
				throw new EntityNotFoundException(((API.Orders.IOrderModifierItem)entityStub).Id, typeof (API.Orders.IOrderModifierItem));
			}
			return result;
		}

		/// <summary>
		/// Same split as above: new orders come from the session map, existing ones go through the
		/// Guid overload and its cache.
		/// </summary>
		static internal BaseOrderBuilder GetOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IOrderStub entityStub)
		{
			if (entityStub is INewOrderStub)
			{
				return (BaseOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			return GetOrder(cache, ((API.Orders.IOrder)entityStub).Id);
		}

		/// <summary>
		/// Checks DeliveryOrders before Orders, so an order already loaded through GetDeliveryOrder
		/// comes back as that same builder instead of a second one.
		/// </summary>
		static internal BaseOrderBuilder GetOrder(CachedEntities cache, Guid entityId)
		{
			if (cache.DeliveryOrders.ContainsKey(entityId))
			{
				return cache.DeliveryOrders[entityId];
			}
			if (cache.Orders.ContainsKey(entityId))
			{
				return cache.Orders[entityId];
			}
			// Loads through the base order interface, so this one path serves both plain and
			// delivery orders; the concrete type is checked below.
			Order entity = Services.FrontEntities.Get<Order>(entityId);
			if (entity == null)
			{
				throw new EntityNotFoundException(entityId, typeof(API.Orders.IOrder));
			}
			// Delivery orders are cached in DeliveryOrders even when reached through GetOrder. For
			// example, GetOrder(id) on a delivery entity stores its builder there, and a later
			// GetDeliveryOrder(id) hits that cache entry rather than creating a rival builder.
			if (entity is IDeliveryOrderEntity)
			{
				IDeliveryOrderBuilder deliveryOrderBuilder = ((IDeliveryOrderEntity)entity).CreateBuilder();
				// The ContainsKey checks above keep these Add calls from meeting a key already
				// present, which would otherwise throw.
				cache.DeliveryOrders.Add(entityId, deliveryOrderBuilder);
				return deliveryOrderBuilder;
			}
			BaseOrderBuilder baseOrderBuilder = entity.CreateBuilder();
			cache.Orders.Add(entityId, baseOrderBuilder);
			return baseOrderBuilder;
		}

		static internal IDeliveryOrderBuilder GetDeliveryOrder(IDictionary<int, object> entityStubs, CachedEntities cache,  IDeliveryOrderStub entityStub)
		{
			if (entityStub is INewDeliveryOrderStub)
			{
				return (IDeliveryOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			return GetDeliveryOrder(cache, ((API.Orders.IDeliveryOrder)entityStub).Id);
		}

		/// <summary>
		/// Looks only in DeliveryOrders, which is enough for orders GetOrder has loaded, because
		/// GetOrder files delivery entities there too.
		/// </summary>
		static internal IDeliveryOrderBuilder GetDeliveryOrder(CachedEntities cache, Guid entityId)
		{
			if (cache.DeliveryOrders.ContainsKey(entityId))
			{
				return cache.DeliveryOrders[entityId];
			}
			IDeliveryOrderEntity entity = Services.FrontEntities.Get<IDeliveryOrderEntity>(entityId);
			if (entity == null)
			{
				throw new EntityNotFoundException(entityId, typeof(API.Orders.IDeliveryOrder));
			}
			IDeliveryOrderBuilder result = entity.CreateBuilder();
			cache.DeliveryOrders.Add(entityId, result);
			return result;
		}

		static internal IReserveBuilder GetReserve(IDictionary<int, object> entityStubs, CachedEntities cache, IReserveStub entityStub)
		{
			if (entityStub is INewReserveStub)
			{
				return (IReserveBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			return GetReserve(cache, ((API.Brd.IReserve)entityStub).Id);
		}

		/// <summary>
		/// Same load-or-cache pattern as orders, using the Reserves cache and the FrontEntities
		/// store.
		/// </summary>
		static internal IReserveBuilder GetReserve(CachedEntities cache, Guid entityId)
		{
			if (cache.Reserves.ContainsKey(entityId))
			{
				return cache.Reserves[entityId];
			}
			IReserveEntity entity = Services.FrontEntities.Get<IReserveEntity>(entityId);
			if (entity == null)
			{
				throw new EntityNotFoundException(entityId, typeof(API.Brd.IReserve));
			}
			IReserveBuilder reserveBuilder = entity.CreateBuilder();
			cache.Reserves.Add(entityId, reserveBuilder);
			return reserveBuilder;
		}

		static internal IStreetBuilder GetStreet(IDictionary<int, object> entityStubs, CachedEntities cache, IStreetStub entityStub)
		{
			if (entityStub is INewStreetStub)
			{
				return (IStreetBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			return GetStreet(cache, ((API.Brd.IStreet)entityStub).Id);
		}

		static internal IStreetBuilder GetStreet(CachedEntities cache, Guid entityId)
		{
			if (cache.Streets.ContainsKey(entityId))
			{
				return cache.Streets[entityId];
			}
			// Streets and clients come from CommonEntities, while orders and reserves come from
			// FrontEntities.
			IStreetEntity entity = Services.CommonEntities.Get<IStreetEntity>(entityId);
			if (entity == null)
			{
				throw new EntityNotFoundException(entityId, typeof(API.Brd.IStreet));
			}
			IStreetBuilder streetBuilder = entity.CreateBuilder();
			cache.Streets.Add(entityId, streetBuilder);
			return streetBuilder;
		}

		static internal ICustomerBuilder GetClient(IDictionary<int, object> entityStubs, CachedEntities cache, IClientStub entityStub)
		{
			if (entityStub is INewClientStub)
			{
				return (ICustomerBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			return GetClient(cache, ((API.Brd.IClient)entityStub).Id);
		}

		/// <summary>
		/// API clients map to server customer builders; the result is cached in Clients under the
		/// same Guid.
		/// </summary>
		static internal ICustomerBuilder GetClient(CachedEntities cache, Guid entityId)
		{
			if (cache.Clients.ContainsKey(entityId))
			{
				return cache.Clients[entityId];
			}
			ICustomerEntity entity = Services.CommonEntities.Get<ICustomerEntity>(entityId);
			if (entity == null)
			{
				throw new EntityNotFoundException(entityId, typeof(API.Brd.IClient));
			}
			ICustomerBuilder customerBuilder = entity.CreateBuilder();
			cache.Clients.Add(entityId, customerBuilder);
			return customerBuilder;
		}

		/// <summary>
		/// Returns the payment item itself rather than a builder, and, like GetOrderModifierItem,
		/// leaves lookup of existing items to the convert delegate with no caching here.
		/// </summary>
		static internal IPaymentItem GetPaymentItem(IDictionary<int, object> entityStubs, IPaymentItemStub entityStub, Func<IPaymentItem> convert)
		{
			if (entityStub is INewPaymentItemStub)
			{
				return (IPaymentItem)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			var result = convert();
			if (result == null)
			{
				throw new EntityNotFoundException(((API.Payments.IPaymentItem)entityStub).Id, typeof(API.Payments.IPaymentItem));
			}
			return result;
		}

		#region Entities by structs info

		/// <summary>
		/// Reference data is fetched by Id from ServerEntities on every call, with no cache and no
		/// null check, so a missing id is returned as whatever Get yields rather than raising
		/// EntityNotFoundException; a null argument fails on the Id access.
		/// </summary>
		static internal ITable GetTable(API.Organization.Sections.ITable entity)
		{
			return Services.ServerEntities.Get<ITable>(entity.Id);
		}
		static internal IUser GetUser(API.Security.IUser entity)
		{
			return Services.ServerEntities.Get<IUser>(entity.Id);
		}
		static internal IOrderType GetOrderType(API.Organization.IOrderType entity)
		{
			return Services.ServerEntities.Get<IOrderType>(entity.Id);
		}
		static internal IProduct GetProduct(API.Assortment.IProduct entity)
		{
			return Services.ServerEntities.Get<IProduct>(entity.Id);
		}
		static internal IProductSize GetProductSize(API.Assortment.IProductSize entity)
		{
			return Services.ServerEntities.Get<IProductSize>(entity.Id);
		}
		static internal IProductGroup GetProductGroup(API.Assortment.IProductGroup entity)
		{
			return Services.ServerEntities.Get<IProductGroup>(entity.Id);
		}
		/// <summary>
		/// The API discount type is resolved as the base server discount type, so callers get
		/// whichever subtype the store returns.
		/// </summary>
		static internal IBaseDiscountType GetDiscountType(API.Orders.IDiscountType entity)
		{
			return Services.ServerEntities.Get<IBaseDiscountType>(entity.Id);
		}
		static internal IDiscountCard GetDiscountCard(API.Orders.IDiscountCard entity)
		{
			return Services.ServerEntities.Get<IDiscountCard>(entity.Id);
		}
		static internal IPaymentType GetPaymentType(API.Payments.IPaymentType entity)
		{
			return Services.ServerEntities.Get<IPaymentType>(entity.Id);
		}
		static internal ICity GetCity(API.Brd.ICity entity)
		{
			return Services.ServerEntities.Get<ICity>(entity.Id);
		}
		static internal IMarketingSource GetMarketingSource(API.Brd.IMarketingSource entity)
		{
			return Services.ServerEntities.Get<IMarketingSource>(entity.Id);
		}
		/// <summary>
		/// The API price category corresponds to the server's client price category.
		/// </summary>
		static internal IClientPriceCategory GetPriceCategory(API.Orders.IPriceCategory entity)
		{
			return Services.ServerEntities.Get<IClientPriceCategory>(entity.Id);
		}
		static internal IRestaurantSection GetRestaurantSection(API.Organization.Sections.IRestaurantSection entity)
		{
			return Services.ServerEntities.Get<IRestaurantSection>(entity.Id);
		}

		#endregion
	}
}
#pragma warning restore 1591
