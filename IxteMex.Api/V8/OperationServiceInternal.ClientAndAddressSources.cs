/*
 * Resolves objects handed in by plugins through the V8 API to the cash server's own entity objects
 * by looking up each object's Id in one of three entity stores of ServiceFactory.Instance:
 * ServerEntities, FrontEntities or CommonEntities. Most entity kinds have a pair of methods: the
 * Get form throws EntityNotFoundException when the store returns null, and the TryGet form hands
 * that null back to the caller. Every method rejects a null argument with ArgumentNullException.
 * When trace logging is on, each call writes a Start and an End record carrying the plugin's name
 * and a GUID for that call, so the two records can be matched in the log.
 */
extern alias IxteMexApiV8;
using System;
using System.Linq;
using System.Reactive.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V8 {
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Maps a plugin discount card to the server's discount card using its Id alone. No other
		/// property of the passed object is read. The method throws when ServerEntities has no card
		/// with that Id, so callers that can meet unknown cards should use TryGetDiscountCardSource
		/// instead.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCardSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountCard discountCard) {
			// The trace level is read only once, so the Start and End records of one call agree
			// even if the level changes while the call runs.
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// A GUID is created only when tracing is on, which keeps that cost off untraced calls.
			// It tags both records of this call so they can be paired when several calls write to
			// the same log. When tracing is off it stays empty and is never printed.
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// This record is written before the null check, so the ?. operator keeps a null
			// argument from failing here. string.Format prints a null Id as nothing, and the
			// ArgumentNullException on the next line then ends the call with no End record.
			if (isTraceEnabled) Log.Trace(string.Format("Start method GetDiscountCardSource from plugin “{0}” with discountCard=\"{1}\" ({2})", plugin.Name, discountCard?.Id, traceGuid));
			if (discountCard == null) throw new ArgumentNullException("discountCard");
			// Discount cards are looked up in ServerEntities. A null result is handled on the next
			// line; the TryGet variant below returns it unchanged.
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);
			// The exception names the plugin-facing V8 interface, not the server type being
			// searched for. Example: a card whose Id is absent from ServerEntities gives
			// EntityNotFoundException(that Id, typeof(Orders.IDiscountCard)).
			if (source == null) throw new EntityNotFoundException(discountCard.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountCard));
			// This line runs only on success. A Start record with no matching End record therefore
			// marks a call that threw.
			if (isTraceEnabled) Log.Trace(string.Format("End method GetDiscountCardSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// Uses the same ServerEntities lookup as GetDiscountCardSource, but a missing card comes
		/// back as null instead of throwing. A null argument still throws. When nothing is found,
		/// the End record shows an empty result.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDiscountCard TryGetDiscountCardSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountCard discountCard) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method TryGetDiscountCardSource from plugin “{0}” with discountCard=\"{1}\" ({2})", plugin.Name, discountCard?.Id, traceGuid));
			if (discountCard == null) throw new ArgumentNullException("discountCard");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id);
			if (isTraceEnabled) Log.Trace(string.Format("End method TryGetDiscountCardSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// Maps a plugin kitchen order to the server's kitchen order by Id. Unlike discount cards,
		/// it reads FrontEntities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder GetKitchenOrderSource(IKitchenOrder kitchenOrder) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method GetKitchenOrderSource from plugin “{0}” with kitchenOrder=\"{1}\" ({2})", plugin.Name, kitchenOrder?.Id, traceGuid));
			if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);
			// A failed lookup is reported against the plugin IKitchenOrder type, the type the
			// caller passed in.
			if (source == null) throw new EntityNotFoundException(kitchenOrder.Id, typeof(IKitchenOrder));
			if (isTraceEnabled) Log.Trace(string.Format("End method GetKitchenOrderSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// The null-returning counterpart of GetKitchenOrderSource. It searches the same
		/// FrontEntities store, so the two methods always agree on whether an order exists.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IKitchenOrder kitchenOrder) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method TryGetKitchenOrderSource from plugin “{0}” with kitchenOrder=\"{1}\" ({2})", plugin.Name, kitchenOrder?.Id, traceGuid));
			if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrder.Id);
			if (isTraceEnabled) Log.Trace(string.Format("End method TryGetKitchenOrderSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// A plugin product stocks list maps to the server's IProductStocksContainer, so the
		/// returned type differs in name from the argument type. It is looked up in FrontEntities
		/// by the list's Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer GetProductStocksListSource(IProductStocksList productStocksList) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method GetProductStocksListSource from plugin “{0}” with productStocksList=\"{1}\" ({2})", plugin.Name, productStocksList?.Id, traceGuid));
			if (productStocksList == null) throw new ArgumentNullException("productStocksList");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id);
			// The error names IProductStocksList, the type the caller holds, not
			// IProductStocksContainer.
			if (source == null) throw new EntityNotFoundException(productStocksList.Id, typeof(IProductStocksList));
			if (isTraceEnabled) Log.Trace(string.Format("End method GetProductStocksListSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// The null-returning counterpart of GetProductStocksListSource, using the same
		/// FrontEntities lookup. A caller must check the result for null before using the
		/// container.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer TryGetProductStocksListSource(IProductStocksList productStocksList) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method TryGetProductStocksListSource from plugin “{0}” with productStocksList=\"{1}\" ({2})", plugin.Name, productStocksList?.Id, traceGuid));
			if (productStocksList == null) throw new ArgumentNullException("productStocksList");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(productStocksList.Id);
			if (isTraceEnabled) Log.Trace(string.Format("End method TryGetProductStocksListSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// Delivery cancel causes are resolved from ServerEntities, the same store used for
		/// discount cards, regions and cities.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause GetDeliveryCancelCauseSource(IDeliveryCancelCause deliveryCancelCause) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method GetDeliveryCancelCauseSource from plugin “{0}” with deliveryCancelCause=\"{1}\" ({2})", plugin.Name, deliveryCancelCause?.Id, traceGuid));
			if (deliveryCancelCause == null) throw new ArgumentNullException("deliveryCancelCause");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);
			// When the Id is not found, the exception reports the plugin IDeliveryCancelCause
			// type.
			if (source == null) throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IDeliveryCancelCause));
			if (isTraceEnabled) Log.Trace(string.Format("End method GetDeliveryCancelCauseSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// The null-returning counterpart of GetDeliveryCancelCauseSource. It reads the same store,
		/// so the two differ only in how a miss is reported.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IDeliveryCancelCause deliveryCancelCause) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method TryGetDeliveryCancelCauseSource from plugin “{0}” with deliveryCancelCause=\"{1}\" ({2})", plugin.Name, deliveryCancelCause?.Id, traceGuid));
			if (deliveryCancelCause == null) throw new ArgumentNullException("deliveryCancelCause");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(deliveryCancelCause.Id);
			if (isTraceEnabled) Log.Trace(string.Format("End method TryGetDeliveryCancelCauseSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// A plugin reserve maps to the server's IReserveEntity in FrontEntities. The result type
		/// is the entity interface, not IReserve.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IReserveEntity GetReserveSource(IReserve reserve) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method GetReserveSource from plugin “{0}” with reserve=\"{1}\" ({2})", plugin.Name, reserve?.Id, traceGuid));
			if (reserve == null) throw new ArgumentNullException("reserve");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);
			// A missing reserve is reported with typeof(IReserve), matching the argument rather
			// than the server's entity type.
			if (source == null) throw new EntityNotFoundException(reserve.Id, typeof(IReserve));
			if (isTraceEnabled) Log.Trace(string.Format("End method GetReserveSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// The null-returning counterpart of GetReserveSource, using the same FrontEntities lookup.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IReserveEntity TryGetReserveSource(IReserve reserve) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method TryGetReserveSource from plugin “{0}” with reserve=\"{1}\" ({2})", plugin.Name, reserve?.Id, traceGuid));
			if (reserve == null) throw new ArgumentNullException("reserve");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve.Id);
			if (isTraceEnabled) Log.Trace(string.Format("End method TryGetReserveSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// Regions are resolved from ServerEntities by Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(IRegion region) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method GetRegionSource from plugin “{0}” with region=\"{1}\" ({2})", plugin.Name, region?.Id, traceGuid));
			if (region == null) throw new ArgumentNullException("region");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);
			// Example: a region whose Id is absent gives EntityNotFoundException(that Id,
			// typeof(IRegion)), and no End record is written.
			if (source == null) throw new EntityNotFoundException(region.Id, typeof(IRegion));
			if (isTraceEnabled) Log.Trace(string.Format("End method GetRegionSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// The null-returning counterpart of GetRegionSource. Only the null argument case throws.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(IRegion region) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method TryGetRegionSource from plugin “{0}” with region=\"{1}\" ({2})", plugin.Name, region?.Id, traceGuid));
			if (region == null) throw new ArgumentNullException("region");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);
			if (isTraceEnabled) Log.Trace(string.Format("End method TryGetRegionSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// Cities are resolved from ServerEntities by Id, like regions.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICity GetCitySource(ICity city) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method GetCitySource from plugin “{0}” with city=\"{1}\" ({2})", plugin.Name, city?.Id, traceGuid));
			if (city == null) throw new ArgumentNullException("city");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);
			// The not-found error names the plugin ICity type.
			if (source == null) throw new EntityNotFoundException(city.Id, typeof(ICity));
			if (isTraceEnabled) Log.Trace(string.Format("End method GetCitySource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// The null-returning counterpart of GetCitySource, using the same ServerEntities lookup.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICity TryGetCitySource(ICity city) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method TryGetCitySource from plugin “{0}” with city=\"{1}\" ({2})", plugin.Name, city?.Id, traceGuid));
			if (city == null) throw new ArgumentNullException("city");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);
			if (isTraceEnabled) Log.Trace(string.Format("End method TryGetCitySource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// Streets are the first entity here resolved from CommonEntities, the third store. A
		/// plugin IStreet maps to the server's IStreetEntity.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IStreetEntity GetStreetSource(IStreet street) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method GetStreetSource from plugin “{0}” with street=\"{1}\" ({2})", plugin.Name, street?.Id, traceGuid));
			if (street == null) throw new ArgumentNullException("street");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);
			// A missing street is reported with typeof(IStreet), not IStreetEntity.
			if (source == null) throw new EntityNotFoundException(street.Id, typeof(IStreet));
			if (isTraceEnabled) Log.Trace(string.Format("End method GetStreetSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// The null-returning counterpart of GetStreetSource, reading the same CommonEntities
		/// store.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IStreetEntity TryGetStreetSource(IStreet street) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method TryGetStreetSource from plugin “{0}” with street=\"{1}\" ({2})", plugin.Name, street?.Id, traceGuid));
			if (street == null) throw new ArgumentNullException("street");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);
			if (isTraceEnabled) Log.Trace(string.Format("End method TryGetStreetSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
		/// <summary>
		/// A plugin client maps to the server's ICustomerEntity, which is looked up in
		/// CommonEntities like streets. This is a throwing form only: an unknown client Id always
		/// ends in an exception.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ICustomerEntity GetClientSource(IClient client) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) Log.Trace(string.Format("Start method GetClientSource from plugin “{0}” with client=\"{1}\" ({2})", plugin.Name, client?.Id, traceGuid));
			if (client == null) throw new ArgumentNullException("client");
			var source = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);
			// Example: a client whose Id is absent from CommonEntities gives
			// EntityNotFoundException(that Id, typeof(IClient)). The error uses the plugin name
			// IClient, although the server type is named ICustomerEntity.
			if (source == null) throw new EntityNotFoundException(client.Id, typeof(IClient));
			if (isTraceEnabled) Log.Trace(string.Format("End method GetClientSource from plugin “{0}” with {1} ({2})", plugin.Name, source, traceGuid));
			return source;
		}
	}
}
