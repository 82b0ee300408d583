/*
 * Resolves plugin-facing entity handles from the IxteMex API into the cash server's own entity
 * objects by looking up each handle's Id. Two entity stores are used:
 * ServiceFactory.Instance.ServerEntities for cooking place types, price categories, discount
 * types, discount cards, delivery cancel causes and regions, and FrontEntities for kitchen orders,
 * product stock lists and reserves. Get methods throw EntityNotFoundException when the lookup
 * returns null, while the paired TryGet methods hand the null back to the caller. Each method
 * writes a start and an end trace line tagged with a per-call GUID, so interleaved calls from
 * different plugins can be matched in the log.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.ApiProxy;
using Brarovo.CashServer.Services.CashOperations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Orders;
using Brarovo.Common.Utils;
using Brarovo.Data;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns the server-side cooking place type whose Id matches the given API object, and
		/// never returns null. A null argument raises ArgumentNullException, and an Id absent from
		/// ServerEntities raises EntityNotFoundException.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICookingPlaceType GetCookingPlaceTypeSource(IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
		{
			// The trace level is read once and kept in a local, so the start and end lines are
			// either both written or both skipped, even if logging is reconfigured during the
			// call.
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// A fresh GUID ties the start line to its matching end line. When tracing is off, the
			// empty string is never logged, and skipping it avoids the cost of creating a GUID on
			// every call.
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			// The start line uses ?.Id and is written before the null check, so a null argument
			// still leaves a start entry with an empty Id and then no end entry, because the throw
			// below exits first.
			if (isTraceLog)
				Log.Trace($"Start method GetCookingPlaceTypeSource from plugin “{plugin.Name}” with cookingPlaceType=\"{cookingPlaceType?.Id}\" ({logUuid})");
			if (cookingPlaceType == null)
				throw new ArgumentNullException(nameof(cookingPlaceType));
			// The exception carries the API-side interface type rather than the server type that
			// was looked up, so the error is reported in the plugin's own terms. For example, an
			// unknown Id raises EntityNotFoundException(Id, typeof(Orders.ICookingPlaceType)).
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id)
			             ?? throw new EntityNotFoundException(cookingPlaceType.Id, typeof(IxteMex.Api.Data.Orders.ICookingPlaceType));
			// The end line is reached only on success, because both throws above leave the method
			// before this point.
			if (isTraceLog)
				Log.Trace($"End method GetCookingPlaceTypeSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Same lookup as GetCookingPlaceTypeSource, except that an unknown Id yields null instead
		/// of an exception. A null argument still throws, so only a missing entity is reported
		/// through the return value.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method TryGetCookingPlaceTypeSource from plugin “{plugin.Name}” with cookingPlaceType=\"{cookingPlaceType?.Id}\" ({logUuid})");
			if (cookingPlaceType == null)
				throw new ArgumentNullException(nameof(cookingPlaceType));
			// There is no ?? here, so whatever TryGet returns, including null, is passed straight
			// through. In the end trace, string interpolation renders a null result as empty text
			// after "with".
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);
			if (isTraceLog)
				Log.Trace($"End method TryGetCookingPlaceTypeSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// The API exposes IPriceCategory, but the server object it maps to is
		/// IClientPriceCategory. The lookup is by Id in ServerEntities, and the method throws if
		/// the Id is not found.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategorySource(IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method GetPriceCategorySource from plugin “{plugin.Name}” with priceCategory=\"{priceCategory?.Id}\" ({logUuid})");
			if (priceCategory == null)
				throw new ArgumentNullException(nameof(priceCategory));
			// The type reported in the exception is the API's IPriceCategory, not
			// IClientPriceCategory.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id)
			             ?? throw new EntityNotFoundException(priceCategory.Id, typeof(IxteMex.Api.Data.Orders.IPriceCategory));
			if (isTraceLog)
				Log.Trace($"End method GetPriceCategorySource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Returns null when no IClientPriceCategory with this Id exists in ServerEntities. Callers
		/// must handle that null, because only a null argument makes the method throw.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method TryGetPriceCategorySource from plugin “{plugin.Name}” with priceCategory=\"{priceCategory?.Id}\" ({logUuid})");
			if (priceCategory == null)
				throw new ArgumentNullException(nameof(priceCategory));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);
			if (isTraceLog)
				Log.Trace($"End method TryGetPriceCategorySource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// An API IDiscountType resolves to the server's IBaseDiscountType. Any entity stored under
		/// that Id whose type does not fit IBaseDiscountType is expected to come back from TryGet
		/// as null and therefore be reported as not found.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountTypeSource(IxteMex.Api.Data.Orders.IDiscountType discountType)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method GetDiscountTypeSource from plugin “{plugin.Name}” with discountType=\"{discountType?.Id}\" ({logUuid})");
			if (discountType == null)
				throw new ArgumentNullException(nameof(discountType));
			// The exception names IDiscountType from the API, even though the lookup itself was
			// for IBaseDiscountType.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id)
			             ?? throw new EntityNotFoundException(discountType.Id, typeof(IxteMex.Api.Data.Orders.IDiscountType));
			if (isTraceLog)
				Log.Trace($"End method GetDiscountTypeSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Nullable counterpart of GetDiscountTypeSource. It searches the same ServerEntities store
		/// with the same type argument, so the two methods agree on which Ids exist.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IxteMex.Api.Data.Orders.IDiscountType discountType)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method TryGetDiscountTypeSource from plugin “{plugin.Name}” with discountType=\"{discountType?.Id}\" ({logUuid})");
			if (discountType == null)
				throw new ArgumentNullException(nameof(discountType));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
			if (isTraceLog)
				Log.Trace($"End method TryGetDiscountTypeSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Maps an API discount card to the server IDiscountCard with the same Id in
		/// ServerEntities, throwing if there is none. The server type and the API type share the
		/// simple name IDiscountCard, which is why both are written fully qualified.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCardSource(IxteMex.Api.Data.Orders.IDiscountCard discountCard)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method GetDiscountCardSource from plugin “{plugin.Name}” with discountCard=\"{discountCard?.Id}\" ({logUuid})");
			if (discountCard == null)
				throw new ArgumentNullException(nameof(discountCard));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id)
			             ?? throw new EntityNotFoundException(discountCard.Id, typeof(IxteMex.Api.Data.Orders.IDiscountCard));
			if (isTraceLog)
				Log.Trace($"End method GetDiscountCardSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Returns null for an unknown discount card Id rather than throwing. The argument itself
		/// must still be non-null.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDiscountCard TryGetDiscountCardSource(IxteMex.Api.Data.Orders.IDiscountCard discountCard)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method TryGetDiscountCardSource from plugin “{plugin.Name}” with discountCard=\"{discountCard?.Id}\" ({logUuid})");
			if (discountCard == null)
				throw new ArgumentNullException(nameof(discountCard));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);
			if (isTraceLog)
				Log.Trace($"End method TryGetDiscountCardSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Kitchen orders are looked up in FrontEntities rather than ServerEntities. Moving this
		/// lookup to the other store would make every existing kitchen order Id report as not
		/// found.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder GetKitchenOrderSource(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method GetKitchenOrderSource from plugin “{plugin.Name}” with kitchenOrder=\"{kitchenOrder?.Id}\" ({logUuid})");
			if (kitchenOrder == null)
				throw new ArgumentNullException(nameof(kitchenOrder));
			// FrontEntities is used here, matching TryGetKitchenOrderSource below. A Get and
			// TryGet pair must query the same store, or they would disagree about whether an Id
			// exists.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id)
			             ?? throw new EntityNotFoundException(kitchenOrder.Id, typeof(IxteMex.Api.Data.Kitchen.IKitchenOrder));
			if (isTraceLog)
				Log.Trace($"End method GetKitchenOrderSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Nullable counterpart of GetKitchenOrderSource, also reading from FrontEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method TryGetKitchenOrderSource from plugin “{plugin.Name}” with kitchenOrder=\"{kitchenOrder?.Id}\" ({logUuid})");
			if (kitchenOrder == null)
				throw new ArgumentNullException(nameof(kitchenOrder));
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);
			if (isTraceLog)
				Log.Trace($"End method TryGetKitchenOrderSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// An API IProductStocksList resolves to the server's IProductStocksContainer held in
		/// FrontEntities. The Get variant throws when the Id is unknown.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer GetProductStocksListSource(IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method GetProductStocksListSource from plugin “{plugin.Name}” with productStocksList=\"{productStocksList?.Id}\" ({logUuid})");
			if (productStocksList == null)
				throw new ArgumentNullException(nameof(productStocksList));
			// The exception reports the API type IProductStocksList, while the object actually
			// requested from FrontEntities is an IProductStocksContainer.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id)
			             ?? throw new EntityNotFoundException(productStocksList.Id, typeof(IxteMex.Api.Data.ProductStocks.IProductStocksList));
			if (isTraceLog)
				Log.Trace($"End method GetProductStocksListSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Returns the IProductStocksContainer from FrontEntities, or null when the Id is unknown.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer TryGetProductStocksListSource(IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method TryGetProductStocksListSource from plugin “{plugin.Name}” with productStocksList=\"{productStocksList?.Id}\" ({logUuid})");
			if (productStocksList == null)
				throw new ArgumentNullException(nameof(productStocksList));
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id);
			if (isTraceLog)
				Log.Trace($"End method TryGetProductStocksListSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Delivery cancel causes come from ServerEntities, unlike reserves, which share the Brd
		/// namespace but live in FrontEntities. The method throws EntityNotFoundException when the
		/// Id is missing.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method GetDeliveryCancelCauseSource from plugin “{plugin.Name}” with deliveryCancelCause=\"{deliveryCancelCause?.Id}\" ({logUuid})");
			if (deliveryCancelCause == null)
				throw new ArgumentNullException(nameof(deliveryCancelCause));
			// The type reported in the exception is Brd.IDeliveryCancelCause, the API interface.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id)
			             ?? throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMex.Api.Data.Brd.IDeliveryCancelCause));
			if (isTraceLog)
				Log.Trace($"End method GetDeliveryCancelCauseSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Nullable counterpart of GetDeliveryCancelCauseSource. It queries the same ServerEntities
		/// store and passes a missing entity back as null.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method TryGetDeliveryCancelCauseSource from plugin “{plugin.Name}” with deliveryCancelCause=\"{deliveryCancelCause?.Id}\" ({logUuid})");
			if (deliveryCancelCause == null)
				throw new ArgumentNullException(nameof(deliveryCancelCause));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);
			if (isTraceLog)
				Log.Trace($"End method TryGetDeliveryCancelCauseSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// A Brd IReserve resolves to the server's IReserveEntity, which is looked up in
		/// FrontEntities. The method throws when the Id is unknown.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IReserveEntity GetReserveSource(IxteMex.Api.Data.Brd.IReserve reserve)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method GetReserveSource from plugin “{plugin.Name}” with reserve=\"{reserve?.Id}\" ({logUuid})");
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));
			// FrontEntities is the store here, the same one used by TryGetReserveSource, so a
			// reserve that the Try variant cannot find also makes this method throw.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id)
			             ?? throw new EntityNotFoundException(reserve.Id, typeof(IxteMex.Api.Data.Brd.IReserve));
			if (isTraceLog)
				Log.Trace($"End method GetReserveSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Returns the IReserveEntity from FrontEntities, or null if there is none. The argument
		/// must still be non-null.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveSource(IxteMex.Api.Data.Brd.IReserve reserve)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method TryGetReserveSource from plugin “{plugin.Name}” with reserve=\"{reserve?.Id}\" ({logUuid})");
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);
			if (isTraceLog)
				Log.Trace($"End method TryGetReserveSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}

		/// <summary>
		/// Maps an API region to the server IRegion in ServerEntities. A null argument raises
		/// ArgumentNullException and an unknown Id raises EntityNotFoundException, so a returned
		/// value is never null.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(IxteMex.Api.Data.Brd.IRegion region)
		{
			var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var logUuid = isTraceLog ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceLog)
				Log.Trace($"Start method GetRegionSource from plugin “{plugin.Name}” with region=\"{region?.Id}\" ({logUuid})");
			if (region == null)
				throw new ArgumentNullException(nameof(region));
			// As in the other Get methods, the exception carries the API-side Brd.IRegion type,
			// not the server IRegion type.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id)
			             ?? throw new EntityNotFoundException(region.Id, typeof(IxteMex.Api.Data.Brd.IRegion));
			if (isTraceLog)
				Log.Trace($"End method GetRegionSource from plugin “{plugin.Name}” with {result} ({logUuid})");
			return result;
		}
	}
}
