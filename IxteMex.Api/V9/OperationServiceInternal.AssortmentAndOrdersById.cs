/*
 * Looks up single entities by Guid for the V9 plugin API: assortment items, orders, kitchen and
 * stock data, discounts, addresses and clients. Each entity kind has a pair of methods. The TryGet
 * method reads the entity from one of the ServiceFactory.Instance stores (ServerEntities,
 * FrontEntities or CommonEntities), converts it to the public V9 interface with a new
 * V9.Data.Projector, and returns whatever the projector yields. The matching Get method calls its
 * TryGet partner and throws EntityNotFoundException when the result is null. When trace logging is
 * enabled, each TryGet call writes a Start line and an End line that share a per-call tag.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
		/// <inheritdoc />
		public IProductItemCategory GetProductItemCategoryById(Guid id)
		{
			// The ?? throw turns a null from the Try variant into an EntityNotFoundException that
			// carries the requested id and the public interface type. Callers therefore get either
			// a projection or an exception, never null.
			return TryGetProductItemCategoryById(id) ??
			       throw new EntityNotFoundException(id, typeof(IProductItemCategory));
		}

		/// <inheritdoc />
		public IProductScale TryGetProductScaleById(Guid id)
		{
			// The trace level is checked once and reused for all three trace steps. When tracing
			// is off, no tag Guid is created and no message strings are built.
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The tag is a fresh Guid string that appears in both the Start and End lines of one
			// call, so the two can be matched in the log. With tracing off it stays empty and is
			// never printed.
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			// The Start line records the calling plugin's name and the requested id before any
			// store access. If the lookup or projection throws, this line appears without a
			// matching End line.
			if (trace) Log.Trace($"Start method TryGetProductScaleById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Scales come from ServerEntities, keyed by the cash server's own data interface
			// rather than the public V9 interface returned to the plugin.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(id);
			// A new Projector is created on every call and maps the server entity to the V9
			// interface. The Try method passes that result straight through, and the Get method
			// decides what a null means.
			var result = new V9.Data.Projector().CreateFrom(entity);
			// The result is interpolated into the message, so its ToString text is logged. A null
			// result leaves that spot empty in the log line.
			if (trace) Log.Trace($"End method TryGetProductScaleById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IProductScale GetProductScaleById(Guid id)
		{
			// This and the other Get methods hold no logic of their own beyond the null check. Any
			// change to lookup or projection belongs in the Try partner, which the Get method
			// calls.
			return TryGetProductScaleById(id) ??
			       throw new EntityNotFoundException(id, typeof(IProductScale));
		}

		/// <inheritdoc />
		public IMeasuringUnit TryGetMeasuringUnitById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetMeasuringUnitById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Measuring units use the same ServerEntities store as scales and sizes.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetMeasuringUnitById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IMeasuringUnit GetMeasuringUnitById(Guid id)
		{
			return TryGetMeasuringUnitById(id) ??
			       throw new EntityNotFoundException(id, typeof(IMeasuringUnit));
		}

		/// <inheritdoc />
		public IProductSize TryGetProductSizeById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetProductSizeById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Sizes follow the same pattern: a ServerEntities lookup by the server's IProductSize
			// type, then projection.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetProductSizeById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IProductSize GetProductSizeById(Guid id)
		{
			return TryGetProductSizeById(id) ??
			       throw new EntityNotFoundException(id, typeof(IProductSize));
		}

		/// <inheritdoc />
		public IProductTag TryGetProductTagById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetProductTagById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Tags and tag groups both come from ServerEntities, each under its own server data
			// type.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetProductTagById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IProductTag GetProductTagById(Guid id)
		{
			return TryGetProductTagById(id) ??
			       throw new EntityNotFoundException(id, typeof(IProductTag));
		}

		/// <inheritdoc />
		public IProductTagGroup TryGetProductTagGroupById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetProductTagGroupById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetProductTagGroupById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IProductTagGroup GetProductTagGroupById(Guid id)
		{
			// Not-found is reported with typeof(IProductTagGroup), the public type, not the server
			// type used in the lookup.
			return TryGetProductTagGroupById(id) ??
			       throw new EntityNotFoundException(id, typeof(IProductTagGroup));
		}

		/// <inheritdoc />
		public ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetCompoundItemTemplateById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Compound item templates are backed by the server's IModifierSchema entities. The
			// public name and the stored type differ here, so a search by the public name will not
			// find this lookup.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetCompoundItemTemplateById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
		{
			// The exception names ICompoundItemTemplate, even though the store was queried for
			// IModifierSchema.
			return TryGetCompoundItemTemplateById(id) ??
			       throw new EntityNotFoundException(id, typeof(ICompoundItemTemplate));
		}

		/// <inheritdoc />
		public IRemovalType TryGetRemovalTypeById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetRemovalTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Removal types are read from ServerEntities like the other reference data above.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetRemovalTypeById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IRemovalType GetRemovalTypeById(Guid id)
		{
			return TryGetRemovalTypeById(id) ??
			       throw new EntityNotFoundException(id, typeof(IRemovalType));
		}

		/// <inheritdoc />
		public IOrder TryGetOrderById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Orders are read from FrontEntities through the base order interface
			// IBaseOrderEntity, not from ServerEntities like the assortment data.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(id);
			// Whether a given order entity projects to a non-null IOrder depends on the
			// projector's overload for IBaseOrderEntity.
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetOrderById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IOrder GetOrderById(Guid id)
		{
			return TryGetOrderById(id) ??
			       throw new EntityNotFoundException(id, typeof(IOrder));
		}

		/// <inheritdoc />
		public IDeliveryOrder TryGetDeliveryOrderById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetDeliveryOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Delivery orders also come from FrontEntities, but under their own
			// IDeliveryOrderEntity type, separate from TryGetOrderById.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(id);
			// This is the only projection in this file that takes a second argument. It passes a
			// default Maybe<ICustomerEntity> instead of looking up a customer here, so the
			// projection is built without a separately supplied customer entity.
			var result = new V9.Data.Projector().CreateFrom(entity, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>));
			if (trace) Log.Trace($"End method TryGetDeliveryOrderById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IDeliveryOrder GetDeliveryOrderById(Guid id)
		{
			return TryGetDeliveryOrderById(id) ??
			       throw new EntityNotFoundException(id, typeof(IDeliveryOrder));
		}

		/// <inheritdoc />
		public ICookingPlaceType TryGetCookingPlaceTypeById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetCookingPlaceTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Cooking place types are ServerEntities reference data.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetCookingPlaceTypeById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public ICookingPlaceType GetCookingPlaceTypeById(Guid id)
		{
			return TryGetCookingPlaceTypeById(id) ??
			       throw new EntityNotFoundException(id, typeof(ICookingPlaceType));
		}

		/// <inheritdoc />
		public IPriceCategory TryGetPriceCategoryById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetPriceCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Price categories are backed by the server's IClientPriceCategory type. The public
			// type returned is IPriceCategory.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetPriceCategoryById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IPriceCategory GetPriceCategoryById(Guid id)
		{
			return TryGetPriceCategoryById(id) ??
			       throw new EntityNotFoundException(id, typeof(IPriceCategory));
		}

		/// <inheritdoc />
		public IDiscountType TryGetDiscountTypeById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetDiscountTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Discount types are looked up through the base IBaseDiscountType, so a single lookup
			// covers every entity stored under that base interface.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetDiscountTypeById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IDiscountType GetDiscountTypeById(Guid id)
		{
			return TryGetDiscountTypeById(id) ??
			       throw new EntityNotFoundException(id, typeof(IDiscountType));
		}

		/// <inheritdoc />
		public IDiscountCard TryGetDiscountCardById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetDiscountCardById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Discount cards are read from ServerEntities, not FrontEntities or CommonEntities.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetDiscountCardById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IDiscountCard GetDiscountCardById(Guid id)
		{
			return TryGetDiscountCardById(id) ??
			       throw new EntityNotFoundException(id, typeof(IDiscountCard));
		}

		/// <inheritdoc />
		public IKitchenOrder TryGetKitchenOrderById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetKitchenOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Kitchen orders are held in FrontEntities together with orders, reserves and stock
			// lists.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetKitchenOrderById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IKitchenOrder GetKitchenOrderById(Guid id)
		{
			return TryGetKitchenOrderById(id) ??
			       throw new EntityNotFoundException(id, typeof(IKitchenOrder));
		}

		/// <inheritdoc />
		public IProductStocksList TryGetProductStocksListById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetProductStocksListById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// The public product stocks list is backed by the server's IProductStocksContainer
			// entity in FrontEntities.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetProductStocksListById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IProductStocksList GetProductStocksListById(Guid id)
		{
			return TryGetProductStocksListById(id) ??
			       throw new EntityNotFoundException(id, typeof(IProductStocksList));
		}

		/// <inheritdoc />
		public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetDeliveryCancelCauseById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Delivery cancel causes are ServerEntities reference data, unlike delivery orders
			// themselves, which come from FrontEntities.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetDeliveryCancelCauseById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
		{
			return TryGetDeliveryCancelCauseById(id) ??
			       throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));
		}

		/// <inheritdoc />
		public IReserve TryGetReserveById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetReserveById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Reserves come from FrontEntities under IReserveEntity.
			var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetReserveById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IReserve GetReserveById(Guid id)
		{
			return TryGetReserveById(id) ??
			       throw new EntityNotFoundException(id, typeof(IReserve));
		}

		/// <inheritdoc />
		public IRegion TryGetRegionById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetRegionById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Regions and cities are read from ServerEntities, but streets are not.
			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetRegionById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IRegion GetRegionById(Guid id)
		{
			return TryGetRegionById(id) ??
			       throw new EntityNotFoundException(id, typeof(IRegion));
		}

		/// <inheritdoc />
		public ICity TryGetCityById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetCityById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetCityById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public ICity GetCityById(Guid id)
		{
			// As with every Get method here, a missing city produces EntityNotFoundException(id,
			// typeof(ICity)) and never a null return.
			return TryGetCityById(id) ??
			       throw new EntityNotFoundException(id, typeof(ICity));
		}

		/// <inheritdoc />
		public IStreet TryGetStreetById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetStreetById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Streets are read from CommonEntities, a third store that in this file is used only
			// for streets and clients.
			var entity = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetStreetById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IStreet GetStreetById(Guid id)
		{
			return TryGetStreetById(id) ??
			       throw new EntityNotFoundException(id, typeof(IStreet));
		}

		/// <inheritdoc />
		public IClient TryGetClientById(Guid id)
		{
			var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var tag = trace ? Guid.NewGuid().ToString() : string.Empty;
			if (trace) Log.Trace($"Start method TryGetClientById from plugin “{plugin.Name}” with id=\"{id}\" ({tag})");

			// Clients are backed by ICustomerEntity in CommonEntities. This is the same entity
			// type that TryGetDeliveryOrderById passes as a default Maybe instead of fetching.
			var entity = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(id);
			var result = new V9.Data.Projector().CreateFrom(entity);
			if (trace) Log.Trace($"End method TryGetClientById from plugin “{plugin.Name}” with {result} ({tag})");
			return result;
		}

		/// <inheritdoc />
		public IClient GetClientById(Guid id)
		{
			// A client id that neither resolves nor projects ends here as EntityNotFoundException
			// typed with IClient.
			return TryGetClientById(id) ??
			       throw new EntityNotFoundException(id, typeof(IClient));
		}
    }
}
