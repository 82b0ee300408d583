/*
 * Resolves objects that plugins pass in through the versioned API back to the cash server entities
 * behind them, by looking each one up by its Id. Every entity kind has a pair of methods (the city
 * has only the throwing one): the Get form throws EntityNotFoundException when the lookup yields
 * null, and the TryGet form returns that null to the caller. Price categories, discount types,
 * discount cards, delivery cancel causes, regions and cities are read from ServerEntities; kitchen
 * orders, product stock lists and reserves are read from FrontEntities. Each method writes a pair
 * of trace lines that share a per-call correlation id.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns the cash server price category whose Id matches the given API price category. It
		/// throws ArgumentNullException for a null argument and EntityNotFoundException when
		/// nothing matches, so callers never receive null. Use TryGetPriceCategorySource when
		/// absence is an expected case.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategorySource(IPriceCategory priceCategory)
		{
			// The trace level is checked once per call, so the Guid and both interpolated log
			// strings are built only when trace output is actually enabled.
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// A fresh Guid appears in both the Start and End lines so the two can be matched in a
			// log where calls from several plugins interleave. When tracing is off the id stays
			// empty and is never written.
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			// The argument is read with ?. here because this line runs before the null check, so a
			// null argument still logs a Start line with an empty Id before the exception is
			// thrown.
			if (needTraceLog)
				Log.Trace($"Start method {nameof(GetPriceCategorySource)} from plugin “{plugin.Name}” with {nameof(priceCategory)}=\"{priceCategory?.Id}\" ({id})");
			// An ArgumentNullException from this check is raised after the Start line, so the log
			// shows a Start line with no matching End line for that correlation id.
			if (priceCategory == null)
				throw new ArgumentNullException(nameof(priceCategory));

			// The lookup is keyed only by the Id of the API object, and the requested generic type
			// decides which cash server type comes back. The exception records the API interface
			// type, not the cash server type, so the error names the type the plugin used.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id)
				?? throw new EntityNotFoundException(priceCategory.Id, typeof(IPriceCategory));
			// This line is reached only on success. Any exception from the lookup or the not-found
			// throw skips it, so a missing End line for an id means the call failed.
			if (needTraceLog)
				Log.Trace($"End method {nameof(GetPriceCategorySource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Same lookup as GetPriceCategorySource, except that a missing entity yields null instead
		/// of throwing. A null argument still throws, so null only ever means the Id was not found.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IPriceCategory priceCategory)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(TryGetPriceCategorySource)} from plugin “{plugin.Name}” with {nameof(priceCategory)}=\"{priceCategory?.Id}\" ({id})");
			if (priceCategory == null)
				throw new ArgumentNullException(nameof(priceCategory));

			// There is no ?? throw here, so a null result passes straight through to the End trace
			// line and to the caller.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);
			// When result is null, string interpolation renders it as empty text, so the trace
			// line ends with "with  (id)".
			if (needTraceLog)
				Log.Trace($"End method {nameof(TryGetPriceCategorySource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Maps an API discount type to the cash server IBaseDiscountType with the same Id,
		/// throwing EntityNotFoundException when none exists. Like the other Get methods, it never
		/// returns null.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountTypeSource(IDiscountType discountType)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(GetDiscountTypeSource)} from plugin “{plugin.Name}” with {nameof(discountType)}=\"{discountType?.Id}\" ({id})");
			if (discountType == null)
				throw new ArgumentNullException(nameof(discountType));

			// Both the requested type and the reported type follow the discount type pair. If the
			// generic argument is changed, the typeof in the exception must change with it, or the
			// error will name the wrong type.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id)
				?? throw new EntityNotFoundException(discountType.Id, typeof(IDiscountType));
			if (needTraceLog)
				Log.Trace($"End method {nameof(GetDiscountTypeSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Null-returning counterpart of GetDiscountTypeSource. Only the argument itself is checked
		/// for null, not the lookup result.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IDiscountType discountType)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(TryGetDiscountTypeSource)} from plugin “{plugin.Name}” with {nameof(discountType)}=\"{discountType?.Id}\" ({id})");
			if (discountType == null)
				throw new ArgumentNullException(nameof(discountType));

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
			if (needTraceLog)
				Log.Trace($"End method {nameof(TryGetDiscountTypeSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Resolves an API discount card to the cash server discount card with the same Id from
		/// ServerEntities, throwing EntityNotFoundException when the Id is unknown.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCardSource(IDiscountCard discountCard)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(GetDiscountCardSource)} from plugin “{plugin.Name}” with {nameof(discountCard)}=\"{discountCard?.Id}\" ({id})");
			if (discountCard == null)
				throw new ArgumentNullException(nameof(discountCard));

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id)
				?? throw new EntityNotFoundException(discountCard.Id, typeof(IDiscountCard));
			if (needTraceLog)
				Log.Trace($"End method {nameof(GetDiscountCardSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Tolerant form of GetDiscountCardSource. An unknown Id gives null, while a null argument
		/// still gives ArgumentNullException.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDiscountCard TryGetDiscountCardSource(IDiscountCard discountCard)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(TryGetDiscountCardSource)} from plugin “{plugin.Name}” with {nameof(discountCard)}=\"{discountCard?.Id}\" ({id})");
			if (discountCard == null)
				throw new ArgumentNullException(nameof(discountCard));

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);
			if (needTraceLog)
				Log.Trace($"End method {nameof(TryGetDiscountCardSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// The parameter is the API kitchen order, fully qualified through the extern alias. The
		/// unqualified return type resolves through the Brarovo.CashServer.Services.Data.Kitchen
		/// using, so the two IKitchenOrder names are different types.
		/// </summary>
		internal IKitchenOrder GetKitchenOrderSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(GetKitchenOrderSource)} from plugin “{plugin.Name}” with {nameof(kitchenOrder)}=\"{kitchenOrder?.Id}\" ({id})");
			if (kitchenOrder == null)
				throw new ArgumentNullException(nameof(kitchenOrder));

			// Kitchen orders are looked up in FrontEntities rather than ServerEntities. Switching
			// the store would search a different set of entities for the same Id.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id)
				?? throw new EntityNotFoundException(kitchenOrder.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder));
			if (needTraceLog)
				Log.Trace($"End method {nameof(GetKitchenOrderSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Null-returning variant of GetKitchenOrderSource, which also reads from FrontEntities.
		/// </summary>
		internal IKitchenOrder TryGetKitchenOrderSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(TryGetKitchenOrderSource)} from plugin “{plugin.Name}” with {nameof(kitchenOrder)}=\"{kitchenOrder?.Id}\" ({id})");
			if (kitchenOrder == null)
				throw new ArgumentNullException(nameof(kitchenOrder));

			var result = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id);
			if (needTraceLog)
				Log.Trace($"End method {nameof(TryGetKitchenOrderSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// The API exposes a product stocks list, but the cash server object it maps to is an
		/// IProductStocksContainer read from FrontEntities. An unknown Id raises
		/// EntityNotFoundException, which reports the list type.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer GetProductStocksListSource(IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(GetProductStocksListSource)} from plugin “{plugin.Name}” with {nameof(productStocksList)}=\"{productStocksList?.Id}\" ({id})");
			if (productStocksList == null)
				throw new ArgumentNullException(nameof(productStocksList));

			// The return and exception types differ in name here, so both must be kept in step
			// with the parameter type if either changes.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id)
				?? throw new EntityNotFoundException(productStocksList.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList));
			if (needTraceLog)
				Log.Trace($"End method {nameof(GetProductStocksListSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Same mapping as GetProductStocksListSource, but it returns null for an unknown Id
		/// instead of throwing.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer TryGetProductStocksListSource(IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(TryGetProductStocksListSource)} from plugin “{plugin.Name}” with {nameof(productStocksList)}=\"{productStocksList?.Id}\" ({id})");
			if (productStocksList == null)
				throw new ArgumentNullException(nameof(productStocksList));

			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id);
			if (needTraceLog)
				Log.Trace($"End method {nameof(TryGetProductStocksListSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Resolves an API delivery cancel cause to the cash server cause with the same Id from
		/// ServerEntities. It throws when the argument is null or when no cause matches.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(GetDeliveryCancelCauseSource)} from plugin “{plugin.Name}” with {nameof(deliveryCancelCause)}=\"{deliveryCancelCause?.Id}\" ({id})");
			if (deliveryCancelCause == null)
				throw new ArgumentNullException(nameof(deliveryCancelCause));

			// The exception carries the Id that was searched for, which is the only link back to
			// the plugin's object once the call has failed.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id)
				?? throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause));
			if (needTraceLog)
				Log.Trace($"End method {nameof(GetDeliveryCancelCauseSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Tolerant counterpart of GetDeliveryCancelCauseSource. Callers must handle a null result.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(TryGetDeliveryCancelCauseSource)} from plugin “{plugin.Name}” with {nameof(deliveryCancelCause)}=\"{deliveryCancelCause?.Id}\" ({id})");
			if (deliveryCancelCause == null)
				throw new ArgumentNullException(nameof(deliveryCancelCause));

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);
			if (needTraceLog)
				Log.Trace($"End method {nameof(TryGetDeliveryCancelCauseSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// The API reserve maps to a cash server IReserveEntity found in FrontEntities, like
		/// kitchen orders and stock lists, not in ServerEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IReserveEntity GetReserveSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve reserve)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(GetReserveSource)} from plugin “{plugin.Name}” with {nameof(reserve)}=\"{reserve?.Id}\" ({id})");
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));

			// Unlike the null-returning variant, this form always either returns an entity or
			// throws EntityNotFoundException, naming the API reserve type.
			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id)
				?? throw new EntityNotFoundException(reserve.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve));
			if (needTraceLog)
				Log.Trace($"End method {nameof(GetReserveSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Null-returning form of GetReserveSource, which uses the same FrontEntities lookup.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve reserve)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(TryGetReserveSource)} from plugin “{plugin.Name}” with {nameof(reserve)}=\"{reserve?.Id}\" ({id})");
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));

			var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);
			if (needTraceLog)
				Log.Trace($"End method {nameof(TryGetReserveSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Looks up the cash server region for an API region by Id in ServerEntities, throwing on a
		/// null argument or an unknown Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IRegion region)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(GetRegionSource)} from plugin “{plugin.Name}” with {nameof(region)}=\"{region?.Id}\" ({id})");
			if (region == null)
				throw new ArgumentNullException(nameof(region));

			// The ?? throw turns a null lookup result into EntityNotFoundException, so code after
			// this point can assume result is non-null.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id)
				?? throw new EntityNotFoundException(region.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IRegion));
			if (needTraceLog)
				Log.Trace($"End method {nameof(GetRegionSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Same region lookup, but an unknown Id returns null instead of throwing.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IRegion region)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(TryGetRegionSource)} from plugin “{plugin.Name}” with {nameof(region)}=\"{region?.Id}\" ({id})");
			if (region == null)
				throw new ArgumentNullException(nameof(region));

			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);
			if (needTraceLog)
				Log.Trace($"End method {nameof(TryGetRegionSource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}

		/// <summary>
		/// Resolves an API city to the cash server city with the same Id from ServerEntities, with
		/// the same throwing and tracing steps as the other Get methods.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICity GetCitySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICity city)
		{
			var needTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var id = needTraceLog
				? Guid.NewGuid().ToString()
				: string.Empty;
			if (needTraceLog)
				Log.Trace($"Start method {nameof(GetCitySource)} from plugin “{plugin.Name}” with {nameof(city)}=\"{city?.Id}\" ({id})");
			if (city == null)
				throw new ArgumentNullException(nameof(city));

			// Cities are looked up by Id alone, with no check against a region, so any city whose
			// Id matches is returned.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id)
				?? throw new EntityNotFoundException(city.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICity));
			if (needTraceLog)
				Log.Trace($"End method {nameof(GetCitySource)} from plugin “{plugin.Name}” with {result} ({id})");
			return result;
		}
	}
}
