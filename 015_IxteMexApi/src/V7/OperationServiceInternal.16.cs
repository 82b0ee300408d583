/*
 * Looks up cash-server entities by Guid for a plugin and returns them as the plugin API's V7 data
 * types. Each TryGet method reads one entity from ServerEntities, FrontEntities or CommonEntities
 * on ServiceFactory.Instance. It hands that entity to a fresh Projector's CreateFrom and returns
 * the projection. When trace logging is on, the work is bracketed by start and end lines that
 * carry the calling plugin's name and a per-call Guid. Each Get method calls its TryGet partner
 * and turns a null result into EntityNotFoundException for the requested API interface.
 */
extern alias IxteMexApiV7;
using System;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Reads from ServerEntities and projects the entity into the V7 product group, or returns
		/// null when the projection yields nothing; GetProductGroupById depends on that null to
		/// detect a missing group.
		/// </summary>
		public IProductGroup TryGetProductGroupById(Guid id)
		{
			// The trace check is done once and kept, so when trace is off neither the Guid nor
			// either interpolated message is built, and both log blocks are skipped on the same
			// test.
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			// The Guid ties the start and end lines of one call together when calls from several
			// plugins interleave in the log; when tracing is off it stays empty and is never
			// printed.
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetProductGroupById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			// The generic argument picks the cash-server interface to fetch, which is distinct
			// from the V7 IProductGroup returned to the plugin.
			var productGroup = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(id);
			// A new Projector is made for every call, so no projection state is carried between
			// lookups or shared between threads calling this service.
			var result = new Projector().CreateFrom(productGroup);

			if (isTrace)
			{
				// The result is written through its ToString; a null result interpolates as an
				// empty string, so a miss shows as "with  (guid)".
				Log.Trace($"End method TryGetProductGroupById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		/// <summary>
		/// Throwing form of TryGetProductGroupById: for an id with no group, the try method returns
		/// null and this throws EntityNotFoundException(id, typeof(IProductGroup)), naming the API
		/// interface rather than the cash-server one.
		/// </summary>
		public IProductGroup GetProductGroupById(Guid id)
		{
			var result = TryGetProductGroupById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IProductGroup));
			}

			return result;
		}

		/// <summary>
		/// Same shape as TryGetProductGroupById, reading a product category from ServerEntities;
		/// returns null rather than throwing.
		/// </summary>
		public IProductCategory TryGetProductCategoryById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetProductCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var productCategory = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(id);
			var result = new Projector().CreateFrom(productCategory);

			if (isTrace)
			{
				Log.Trace($"End method TryGetProductCategoryById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IProductCategory GetProductCategoryById(Guid id)
		{
			var result = TryGetProductCategoryById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IProductCategory));
			}

			return result;
		}

		/// <summary>
		/// Reads a product scale from ServerEntities and projects it; a null projection is passed
		/// back unchanged for GetProductScaleById to check.
		/// </summary>
		public IProductScale TryGetProductScaleById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetProductScaleById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var productScale = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(id);
			var result = new Projector().CreateFrom(productScale);

			if (isTrace)
			{
				Log.Trace($"End method TryGetProductScaleById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IProductScale GetProductScaleById(Guid id)
		{
			var result = TryGetProductScaleById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IProductScale));
			}

			return result;
		}

		/// <summary>
		/// Reads a product size from ServerEntities; the same trace bracketing and null return as
		/// the other try lookups apply.
		/// </summary>
		public IProductSize TryGetProductSizeById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetProductSizeById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var productSize = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(id);
			var result = new Projector().CreateFrom(productSize);

			if (isTrace)
			{
				Log.Trace($"End method TryGetProductSizeById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IProductSize GetProductSizeById(Guid id)
		{
			var result = TryGetProductSizeById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IProductSize));
			}

			return result;
		}

		/// <summary>
		/// The API's compound item template is not stored under its own name: it is projected from
		/// a modifier schema entity in ServerEntities.
		/// </summary>
		public ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetCompoundItemTemplateById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			// Fetches IModifierSchema, so the id must be that of a modifier schema; the Projector
			// overload for that type builds the ICompoundItemTemplate.
			var compoundItemTemplate = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(id);
			var result = new Projector().CreateFrom(compoundItemTemplate);

			if (isTrace)
			{
				Log.Trace($"End method TryGetCompoundItemTemplateById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		/// <summary>
		/// A missing modifier schema surfaces to the plugin as a missing ICompoundItemTemplate,
		/// since the exception names the API type.
		/// </summary>
		public ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
		{
			var result = TryGetCompoundItemTemplateById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (ICompoundItemTemplate));
			}

			return result;
		}

		/// <summary>
		/// Reads a removal type from ServerEntities and projects it, returning null rather than
		/// throwing.
		/// </summary>
		public IRemovalType TryGetRemovalTypeById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetRemovalTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var removalType = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(id);
			var result = new Projector().CreateFrom(removalType);

			if (isTrace)
			{
				Log.Trace($"End method TryGetRemovalTypeById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IRemovalType GetRemovalTypeById(Guid id)
		{
			var result = TryGetRemovalTypeById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IRemovalType));
			}

			return result;
		}

		/// <summary>
		/// Orders come from FrontEntities, not ServerEntities, and are fetched through the base
		/// order entity interface aliased at the top of the file.
		/// </summary>
		public IOrder TryGetOrderById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			// Because the lookup asks for the base order interface, the projection is chosen by
			// the CreateFrom overload for IBaseOrderEntity.
			var order = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(id);
			var result = new Projector().CreateFrom(order);

			if (isTrace)
			{
				Log.Trace($"End method TryGetOrderById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IOrder GetOrderById(Guid id)
		{
			var result = TryGetOrderById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IOrder));
			}

			return result;
		}

		/// <summary>
		/// Delivery orders also come from FrontEntities, read through the cash-server delivery
		/// order entity interface instead of the base order one used by TryGetOrderById.
		/// </summary>
		public IDeliveryOrder TryGetDeliveryOrderById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetDeliveryOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var deliveryOrder = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(id);
			var result = new Projector().CreateFrom(deliveryOrder);

			if (isTrace)
			{
				Log.Trace($"End method TryGetDeliveryOrderById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IDeliveryOrder GetDeliveryOrderById(Guid id)
		{
			var result = TryGetDeliveryOrderById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(IDeliveryOrder));
			}

			return result;
		}

		/// <summary>
		/// The API's price category is projected from the cash-server client price category held in
		/// ServerEntities.
		/// </summary>
		public IPriceCategory TryGetPriceCategoryById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetPriceCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			// The id must therefore belong to an IClientPriceCategory entity for the lookup to
			// find it.
			var priceCategory = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(id);
			var result = new Projector().CreateFrom(priceCategory);

			if (isTrace)
			{
				Log.Trace($"End method TryGetPriceCategoryById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IPriceCategory GetPriceCategoryById(Guid id)
		{
			var result = TryGetPriceCategoryById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IPriceCategory));
			}

			return result;
		}

		/// <summary>
		/// Discount types are read through the cash-server base discount type interface in
		/// ServerEntities, and one CreateFrom overload for that base type produces the
		/// IDiscountType.
		/// </summary>
		public IDiscountType TryGetDiscountTypeById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetDiscountTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var discountType = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(id);
			var result = new Projector().CreateFrom(discountType);

			if (isTrace)
			{
				Log.Trace($"End method TryGetDiscountTypeById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IDiscountType GetDiscountTypeById(Guid id)
		{
			var result = TryGetDiscountTypeById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IDiscountType));
			}

			return result;
		}

		/// <summary>
		/// Reads a discount card from ServerEntities and projects it; null is returned unchanged.
		/// </summary>
		public IDiscountCard TryGetDiscountCardById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetDiscountCardById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var discountCard = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id);
			var result = new Projector().CreateFrom(discountCard);

			if (isTrace)
			{
				Log.Trace($"End method TryGetDiscountCardById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IDiscountCard GetDiscountCardById(Guid id)
		{
			var result = TryGetDiscountCardById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IDiscountCard));
			}

			return result;
		}

		/// <summary>
		/// Kitchen orders live in FrontEntities; the cash-server IKitchenOrder is fully qualified
		/// because the V7 Kitchen namespace imported above has its own IKitchenOrder, which is the
		/// return type here.
		/// </summary>
		public IKitchenOrder TryGetKitchenOrderById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetKitchenOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var kitchenOrder = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id);
			var result = new Projector().CreateFrom(kitchenOrder);

			if (isTrace)
			{
				Log.Trace($"End method TryGetKitchenOrderById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IKitchenOrder GetKitchenOrderById(Guid id)
		{
			var result = TryGetKitchenOrderById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IKitchenOrder));
			}

			return result;
		}

		/// <summary>
		/// The API's product stocks list is projected from a product stocks container held in
		/// FrontEntities.
		/// </summary>
		public IProductStocksList TryGetProductStocksListById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetProductStocksListById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			// The container type is requested explicitly, so the id must identify a stocks
			// container entity.
			var productStocksList = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(id);
			var result = new Projector().CreateFrom(productStocksList);

			if (isTrace)
			{
				Log.Trace($"End method TryGetProductStocksListById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IProductStocksList GetProductStocksListById(Guid id)
		{
			var result = TryGetProductStocksListById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IProductStocksList));
			}

			return result;
		}

		/// <summary>
		/// Reads a delivery cancel cause from ServerEntities; the same trace and null-return rules
		/// apply.
		/// </summary>
		public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetDeliveryCancelCauseById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var deliveryCancelCause = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id);
			var result = new Projector().CreateFrom(deliveryCancelCause);

			if (isTrace)
			{
				Log.Trace($"End method TryGetDeliveryCancelCauseById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
		{
			var result = TryGetDeliveryCancelCauseById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IDeliveryCancelCause));
			}

			return result;
		}

		/// <summary>
		/// Reservations are read from FrontEntities through the cash-server reserve entity
		/// interface and projected into IReserve.
		/// </summary>
		public IReserve TryGetReserveById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetReserveById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var reserve = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(id);
			var result = new Projector().CreateFrom(reserve);

			if (isTrace)
			{
				Log.Trace($"End method TryGetReserveById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IReserve GetReserveById(Guid id)
		{
			var result = TryGetReserveById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IReserve));
			}

			return result;
		}

		/// <summary>
		/// Reads a region from ServerEntities and projects it, returning null when nothing is
		/// projected.
		/// </summary>
		public IRegion TryGetRegionById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetRegionById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var region = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id);
			var result = new Projector().CreateFrom(region);

			if (isTrace)
			{
				Log.Trace($"End method TryGetRegionById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IRegion GetRegionById(Guid id)
		{
			var result = TryGetRegionById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IRegion));
			}

			return result;
		}

		/// <summary>
		/// Reads a city from ServerEntities; GetCityById turns a null result into
		/// EntityNotFoundException for ICity.
		/// </summary>
		public ICity TryGetCityById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetCityById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var city = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(id);
			var result = new Projector().CreateFrom(city);

			if (isTrace)
			{
				Log.Trace($"End method TryGetCityById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public ICity GetCityById(Guid id)
		{
			var result = TryGetCityById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(ICity));
			}

			return result;
		}

		/// <summary>
		/// Streets are read from CommonEntities, the third store used in this file, through the
		/// cash-server street entity interface.
		/// </summary>
		public IStreet TryGetStreetById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetStreetById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var street = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(id);
			var result = new Projector().CreateFrom(street);

			if (isTrace)
			{
				Log.Trace($"End method TryGetStreetById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		public IStreet GetStreetById(Guid id)
		{
			var result = TryGetStreetById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(IStreet));
			}

			return result;
		}

		/// <summary>
		/// The API's client is projected from a customer entity in CommonEntities; the local
		/// variable is named after the cash-server type, not the API one.
		/// </summary>
		public IClient TryGetClientById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetClientById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			var customer = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(id);
			var result = new Projector().CreateFrom(customer);

			if (isTrace)
			{
				Log.Trace($"End method TryGetClientById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}

		/// <summary>
		/// For an id with no customer, TryGetClientById returns null and this throws
		/// EntityNotFoundException(id, typeof(IClient)).
		/// </summary>
		public IClient GetClientById(Guid id)
		{
			var result = TryGetClientById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof (IClient));
			}

			return result;
		}

		/// <summary>
		/// Reads a marketing source from ServerEntities and projects it, returning null rather than
		/// throwing when the projection is null.
		/// </summary>
		public IMarketingSource TryGetMarketingSourceById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
			{
				Log.Trace($"Start method TryGetMarketingSourceById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			}

			// The generic argument selects the cash-server IMarketingSource, which is a different
			// type from the V7 IMarketingSource that this method returns.
			var marketingSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id);
			var result = new Projector().CreateFrom(marketingSource);

			if (isTrace)
			{
				Log.Trace($"End method TryGetMarketingSourceById from plugin “{plugin.Name}” with {result} ({methodId})");
			}

			return result;
		}
	}
}
