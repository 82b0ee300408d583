/*
 * Maps objects that plugins pass through the V9 API back to the host's own entities. It covers
 * discount cards, kitchen orders, product stock lists, delivery cancel causes, reserves, regions,
 * cities, streets and clients. Each entity has a Get/TryGet pair that takes the object's Id and
 * looks it up in ServerEntities, FrontEntities or CommonEntities on ServiceFactory.Instance. The
 * pairs differ only when the Id is absent: Get throws EntityNotFoundException and TryGet returns
 * null. Both reject a null argument, and with trace logging on they write matched start and end
 * records tagged with the plugin's name.
 */
extern alias IxteMexApiV9;
using System;

using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using BrarovoEntities = Brarovo.CashServer.Services.Data;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
    sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Looks the card up by Id in ServerEntities and never returns null: a missing Id becomes
        /// an exception, so callers can use the result directly.
        /// </summary>
        internal BrarovoEntities.IDiscountCard GetDiscountCardSource(IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard discountCard) {
            // The level is read once so the GUID and the formatted messages are only built when
            // trace output would be written.
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            // A fresh GUID goes into both the start and end records of this call, so the pair can
            // be matched when several plugins' calls interleave in the log; with tracing off it is
            // just an empty, unused string.
            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                // The null-conditional Id lets the start record be written before the argument
                // check, so a null argument logs empty quotes instead of failing here with a
                // NullReferenceException.
                Log.Trace($"Start method GetDiscountCardSource from plugin “{plugin.Name}” with discountCard=\"{discountCard?.Id}\" ({logGuid})");
            }

            // A null argument throws after the start record, so the log then shows a start with no
            // matching end for that GUID.
            if (discountCard == null) {
                throw new ArgumentNullException(nameof(discountCard));
            }
            // If TryGet finds no entity for the Id, the null-coalescing throw raises
            // EntityNotFoundException with that Id and the IDiscountCard type, so the caller can
            // tell which kind of object was missing.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<BrarovoEntities.IDiscountCard>(discountCard.Id) ?? throw new EntityNotFoundException(discountCard.Id, typeof(IDiscountCard));
            
            if (trace) {
                // The result is formatted through its own ToString, so the end record's content
                // depends on how the entity type renders itself.
                Log.Trace($"End method GetDiscountCardSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Same lookup in ServerEntities as GetDiscountCardSource, but an unknown Id gives null
        /// instead of an exception, so callers must test the result before using it.
        /// </summary>
        internal BrarovoEntities.IDiscountCard TryGetDiscountCardSource(IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard discountCard) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method TryGetDiscountCardSource from plugin “{plugin.Name}” with discountCard=\"{discountCard?.Id}\" ({logGuid})");
            }

            if (discountCard == null) {
                throw new ArgumentNullException(nameof(discountCard));
            }
            // Without a null-coalescing throw, a missing entity passes straight through as null,
            // and the end record then shows nothing after "with".
            var result = ServiceFactory.Instance.ServerEntities.TryGet<BrarovoEntities.IDiscountCard>(discountCard.Id);
            
            if (trace) {
                Log.Trace($"End method TryGetDiscountCardSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Kitchen orders are resolved from FrontEntities, not ServerEntities, and a missing Id
        /// throws like the other Get variants.
        /// </summary>
        internal BrarovoEntities.Kitchen.IKitchenOrder GetKitchenOrderSource(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method GetKitchenOrderSource from plugin “{plugin.Name}” with kitchenOrder=\"{kitchenOrder?.Id}\" ({logGuid})");
            }

            if (kitchenOrder == null) {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }
            // For example, an order whose Id is not in FrontEntities makes TryGet return null,
            // which the ?? turns into EntityNotFoundException naming the IKitchenOrder type.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<BrarovoEntities.Kitchen.IKitchenOrder>(kitchenOrder.Id) ?? throw new EntityNotFoundException(kitchenOrder.Id, typeof(IKitchenOrder));
            
            if (trace) {
                Log.Trace($"End method GetKitchenOrderSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Nullable counterpart of GetKitchenOrderSource: it uses the same FrontEntities lookup and
        /// the same null-argument rule, and returns null for an unknown Id.
        /// </summary>
        internal BrarovoEntities.Kitchen.IKitchenOrder TryGetKitchenOrderSource(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method TryGetKitchenOrderSource from plugin “{plugin.Name}” with kitchenOrder=\"{kitchenOrder?.Id}\" ({logGuid})");
            }

            if (kitchenOrder == null) {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }
            // The result is returned unchecked, so null here means only that FrontEntities holds
            // no kitchen order with this Id.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<BrarovoEntities.Kitchen.IKitchenOrder>(kitchenOrder.Id);
            
            if (trace) {
                Log.Trace($"End method TryGetKitchenOrderSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// The API-side stock list is resolved to an IProductStocksContainer in FrontEntities; the
        /// list and container are different types that share the same Id.
        /// </summary>
        internal BrarovoEntities.ProductStocks.IProductStocksContainer GetProductStocksListSource(IxteMexApiV9::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method GetProductStocksListSource from plugin “{plugin.Name}” with productStocksList=\"{productStocksList?.Id}\" ({logGuid})");
            }

            if (productStocksList == null) {
                throw new ArgumentNullException(nameof(productStocksList));
            }
            // The exception names IProductStocksList, the API type the caller passed, not the
            // container type that was searched for.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<BrarovoEntities.ProductStocks.IProductStocksContainer>(productStocksList.Id) ?? throw new EntityNotFoundException(productStocksList.Id, typeof(IProductStocksList));
            
            if (trace) {
                Log.Trace($"End method GetProductStocksListSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Returns the container from FrontEntities or null; the argument must still be non-null
        /// even though a missing entity is tolerated.
        /// </summary>
        internal BrarovoEntities.ProductStocks.IProductStocksContainer TryGetProductStocksListSource(IxteMexApiV9::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method TryGetProductStocksListSource from plugin “{plugin.Name}” with productStocksList=\"{productStocksList?.Id}\" ({logGuid})");
            }

            if (productStocksList == null) {
                throw new ArgumentNullException(nameof(productStocksList));
            }
            var result = ServiceFactory.Instance.FrontEntities.TryGet<BrarovoEntities.ProductStocks.IProductStocksContainer>(productStocksList.Id);
            
            if (trace) {
                Log.Trace($"End method TryGetProductStocksListSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Delivery cancel causes come from ServerEntities, like discount cards, regions and
        /// cities.
        /// </summary>
        internal BrarovoEntities.IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method GetDeliveryCancelCauseSource from plugin “{plugin.Name}” with deliveryCancelCause=\"{deliveryCancelCause?.Id}\" ({logGuid})");
            }

            if (deliveryCancelCause == null) {
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            }
            // Any Id without a matching cause in ServerEntities ends the call with
            // EntityNotFoundException, and no end record is written.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<BrarovoEntities.IDeliveryCancelCause>(deliveryCancelCause.Id) ?? throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IDeliveryCancelCause));
            
            if (trace) {
                Log.Trace($"End method GetDeliveryCancelCauseSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Nullable lookup of a cancel cause in ServerEntities; only a null argument throws.
        /// </summary>
        internal BrarovoEntities.IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method TryGetDeliveryCancelCauseSource from plugin “{plugin.Name}” with deliveryCancelCause=\"{deliveryCancelCause?.Id}\" ({logGuid})");
            }

            if (deliveryCancelCause == null) {
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<BrarovoEntities.IDeliveryCancelCause>(deliveryCancelCause.Id);
            
            if (trace) {
                Log.Trace($"End method TryGetDeliveryCancelCauseSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// An API reserve maps to an IReserveEntity held in FrontEntities, and an unknown Id
        /// throws.
        /// </summary>
        internal BrarovoEntities.IReserveEntity GetReserveSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve reserve) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method GetReserveSource from plugin “{plugin.Name}” with reserve=\"{reserve?.Id}\" ({logGuid})");
            }

            if (reserve == null) {
                throw new ArgumentNullException(nameof(reserve));
            }
            // The exception reports the IReserve type even though the lookup asks for
            // IReserveEntity.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<BrarovoEntities.IReserveEntity>(reserve.Id) ?? throw new EntityNotFoundException(reserve.Id, typeof(IReserve));
            
            if (trace) {
                Log.Trace($"End method GetReserveSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Nullable counterpart of GetReserveSource; callers get null for a reserve Id not present
        /// in FrontEntities.
        /// </summary>
        internal BrarovoEntities.IReserveEntity TryGetReserveSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve reserve) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method TryGetReserveSource from plugin “{plugin.Name}” with reserve=\"{reserve?.Id}\" ({logGuid})");
            }

            if (reserve == null) {
                throw new ArgumentNullException(nameof(reserve));
            }
            var result = ServiceFactory.Instance.FrontEntities.TryGet<BrarovoEntities.IReserveEntity>(reserve.Id);
            
            if (trace) {
                Log.Trace($"End method TryGetReserveSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Regions are looked up in ServerEntities, and a missing one throws
        /// EntityNotFoundException.
        /// </summary>
        internal BrarovoEntities.IRegion GetRegionSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion region) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method GetRegionSource from plugin “{plugin.Name}” with region=\"{region?.Id}\" ({logGuid})");
            }

            if (region == null) {
                throw new ArgumentNullException(nameof(region));
            }
            // The ?? throw ensures that, once the null check has passed, this method either
            // returns an entity or throws.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<BrarovoEntities.IRegion>(region.Id) ?? throw new EntityNotFoundException(region.Id, typeof(IRegion));
            
            if (trace) {
                Log.Trace($"End method GetRegionSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Returns the region from ServerEntities or null, so an unknown region can be handled
        /// without a try/catch.
        /// </summary>
        internal BrarovoEntities.IRegion TryGetRegionSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion region) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method TryGetRegionSource from plugin “{plugin.Name}” with region=\"{region?.Id}\" ({logGuid})");
            }

            if (region == null) {
                throw new ArgumentNullException(nameof(region));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<BrarovoEntities.IRegion>(region.Id);
            
            if (trace) {
                Log.Trace($"End method TryGetRegionSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Cities, like regions, come from ServerEntities, and a missing Id throws.
        /// </summary>
        internal BrarovoEntities.ICity GetCitySource(IxteMexApiV9::IxteMex.Api.Data.Brd.ICity city) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method GetCitySource from plugin “{plugin.Name}” with city=\"{city?.Id}\" ({logGuid})");
            }

            if (city == null) {
                throw new ArgumentNullException(nameof(city));
            }
            // For example, a city object whose Id has no entry makes TryGet yield null, and the
            // caller then receives EntityNotFoundException carrying that Id.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<BrarovoEntities.ICity>(city.Id) ?? throw new EntityNotFoundException(city.Id, typeof(ICity));
            
            if (trace) {
                Log.Trace($"End method GetCitySource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Nullable counterpart of GetCitySource; the argument null check still throws
        /// ArgumentNullException.
        /// </summary>
        internal BrarovoEntities.ICity TryGetCitySource(IxteMexApiV9::IxteMex.Api.Data.Brd.ICity city) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method TryGetCitySource from plugin “{plugin.Name}” with city=\"{city?.Id}\" ({logGuid})");
            }

            if (city == null) {
                throw new ArgumentNullException(nameof(city));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<BrarovoEntities.ICity>(city.Id);
            
            if (trace) {
                Log.Trace($"End method TryGetCitySource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Streets are resolved from CommonEntities, the third store, to an IStreetEntity; a
        /// missing one throws.
        /// </summary>
        internal BrarovoEntities.IStreetEntity GetStreetSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet street) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method GetStreetSource from plugin “{plugin.Name}” with street=\"{street?.Id}\" ({logGuid})");
            }

            if (street == null) {
                throw new ArgumentNullException(nameof(street));
            }
            // The thrown exception names IStreet, the API-side type, not IStreetEntity.
            var result = ServiceFactory.Instance.CommonEntities.TryGet<BrarovoEntities.IStreetEntity>(street.Id) ?? throw new EntityNotFoundException(street.Id, typeof(IStreet));
            
            if (trace) {
                Log.Trace($"End method GetStreetSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Looks up the street in CommonEntities and returns null when absent, leaving the decision
        /// to the caller.
        /// </summary>
        internal BrarovoEntities.IStreetEntity TryGetStreetSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet street) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method TryGetStreetSource from plugin “{plugin.Name}” with street=\"{street?.Id}\" ({logGuid})");
            }

            if (street == null) {
                throw new ArgumentNullException(nameof(street));
            }
            var result = ServiceFactory.Instance.CommonEntities.TryGet<BrarovoEntities.IStreetEntity>(street.Id);
            
            if (trace) {
                Log.Trace($"End method TryGetStreetSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// An API client corresponds to an ICustomerEntity in CommonEntities; the names differ but
        /// the Id is shared.
        /// </summary>
        internal BrarovoEntities.ICustomerEntity GetClientSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IClient client) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method GetClientSource from plugin “{plugin.Name}” with client=\"{client?.Id}\" ({logGuid})");
            }

            if (client == null) {
                throw new ArgumentNullException(nameof(client));
            }
            // An unknown client Id raises EntityNotFoundException with the IClient type, so the
            // error uses the API's own naming.
            var result = ServiceFactory.Instance.CommonEntities.TryGet<BrarovoEntities.ICustomerEntity>(client.Id) ?? throw new EntityNotFoundException(client.Id, typeof(IClient));
            
            if (trace) {
                Log.Trace($"End method GetClientSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            return result;
        }
        /// <summary>
        /// Nullable counterpart of GetClientSource, using the same CommonEntities lookup; only a
        /// null argument makes it throw.
        /// </summary>
        internal BrarovoEntities.ICustomerEntity TryGetClientSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IClient client) {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            var logGuid = trace ? Guid.NewGuid().ToString() : string.Empty;
            if (trace) {
                Log.Trace($"Start method TryGetClientSource from plugin “{plugin.Name}” with client=\"{client?.Id}\" ({logGuid})");
            }

            if (client == null) {
                throw new ArgumentNullException(nameof(client));
            }
            // The value from CommonEntities is returned as is, so a null result simply means no
            // customer has this Id.
            var result = ServiceFactory.Instance.CommonEntities.TryGet<BrarovoEntities.ICustomerEntity>(client.Id);
            
            if (trace) {
                Log.Trace($"End method TryGetClientSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }

            // The end record has already been written for both outcomes, so a traced TryGet call
            // always has a start and end pair unless the argument was null.
            return result;
        }
    }
}
