/*
 * Serves plugin queries by reading cash-server entities and turning them into V7 API data objects.
 * Each list method reads one entity type, passes every entity through a new Projector, and returns
 * the results as a materialized list. Server-side types come from ServerEntities.GetAllNotDeleted,
 * while kitchen orders, product stocks and cafe sessions come from FrontEntities.GetAll. The three
 * lookup methods take an API object, reject null, resolve it to its source entity with a helper of
 * the class, and project a related entity or collection. Every method reads the shared plugin
 * field only to name the caller in Trace-level log lines.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV7::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns every discount type that is not marked deleted, as an empty list when there are
        /// none.
        /// </summary>
        IReadOnlyList<IDiscountType> IOperationServiceInternal.GetDiscountTypes() {
            // The Trace check runs once per call, so the GUID and the string building are skipped
            // when tracing is off. In that case executionId stays empty, but it is never read,
            // because every log call is behind the same flag.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID per call lets the Start and End lines of one call be matched in the log
            // when calls from several plugins interleave.
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetDiscountTypes from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            // A new Projector is created for each call, so no projector state carries over from
            // one query to the next.
            var projector = new Projector();
            // ToList forces the whole query to run here. The returned list then no longer depends
            // on lazy enumeration, and result.Count is available for the End log line.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetDiscountTypes from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Works the same way for discount cards. Only entities not marked deleted are returned,
        /// each projected one to one.
        /// </summary>
        IReadOnlyList<IDiscountCard> IOperationServiceInternal.GetDiscountCards() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetDiscountCards from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetDiscountCards from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Unlike the server-entity methods, FrontEntities.GetAll applies no not-deleted filter.
        /// Every kitchen order that the front store returns is projected.
        /// </summary>
        IReadOnlyList<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetKitchenOrders from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            // Each source IKitchenOrder from the Services.Data.Kitchen namespace is converted into
            // the API's IKitchenOrder. The two types share a name but come from different
            // namespaces.
            var result = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetKitchenOrders from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Reads product stock containers from the front store and projects each one into an API
        /// IProductStocksList. The source and result types differ in name, but the mapping is still
        /// one item in, one item out.
        /// </summary>
        IReadOnlyList<IProductStocksList> IOperationServiceInternal.GetProductStocksLists() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetProductStocksLists from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetProductStocksLists from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Returns the delivery cancel causes that are not marked deleted, in the order the entity
        /// store yields them.
        /// </summary>
        IReadOnlyList<IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetDeliveryCancelCauses from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetDeliveryCancelCauses from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Returns the regions that are not marked deleted, each projected by the shared per-call
        /// Projector.
        /// </summary>
        IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetRegions from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetRegions from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Returns the cities that are not marked deleted. Unlike the lookup methods further down,
        /// it takes no argument and has no null path.
        /// </summary>
        IReadOnlyList<ICity> IOperationServiceInternal.GetCities() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetCities from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetCities from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Returns the marketing sources that are not marked deleted, as an empty list when there
        /// are none.
        /// </summary>
        IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetMarketingSources from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetMarketingSources from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Survey items are read from the Services.Data.Survey namespace and filtered to those not
        /// marked deleted.
        /// </summary>
        IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetSurveyItems from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetSurveyItems from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Returns the payment types that are not marked deleted, each projected into the API
        /// IPaymentType.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetPaymentTypes from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetPaymentTypes from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Returns the tax categories that are not marked deleted, each projected into the API
        /// ITaxCategory.
        /// </summary>
        IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetTaxCategories from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetTaxCategories from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Cash register entities are projected into ICashRegisterInfo objects, one per register
        /// not marked deleted.
        /// </summary>
        IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetCashRegisterInfos from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetCashRegisterInfos from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Cafe sessions come from the front store, with no deleted filter applied by this call.
        /// </summary>
        IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace("Start method GetCafeSessions from plugin “" + plugin.Name + "” (" + executionId + ")");
            }

            var projector = new Projector();
            var result = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetCafeSessions from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Returns the section schema of the given restaurant section. A null argument throws, and
        /// the result is null when the section cannot be resolved to a source entity.
        /// </summary>
        ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                // The Start line is written before the null check, so a call with null is still
                // traced. In that case restaurantSection?.Id gives null, and the interpolation
                // prints it as an empty string.
                Log.Trace($"Start method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with restaurantSection=\"{restaurantSection?.Id}\" ({executionId})");
            }

            // A null argument is treated as a caller error and throws. A null return is kept to
            // signal only that the section has no source entity.
            if (restaurantSection == null) {
                throw new System.ArgumentNullException(nameof(restaurantSection));
            }

            // The section is resolved back to its source entity. Both outcomes, null and found,
            // write an End trace line before returning.
            var restaurantSectionSource = TryGetRestaurantSectionSource(restaurantSection);
            if (restaurantSectionSource == null) {
                if (isTraceEnabled) {
                    Log.Trace("End method TryGetSectionSchemaByRestaurantSection from plugin “" + plugin.Name + "” with null (" + executionId + ")");
                }
                return null;
            }

            var projector = new Projector();
            // Only the SectionSchema of the source is projected, not the section itself. The End
            // line formats the result through its ToString.
            var result = projector.CreateFrom(restaurantSectionSource.SectionSchema);
            if (isTraceEnabled) {
                Log.Trace($"End method TryGetSectionSchemaByRestaurantSection from plugin “{plugin.Name}” with {result} ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Returns the product group that is the parent of the given product. A null argument
        /// throws, and the result is null when the product has no source entity.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                // As in the section lookup, tracing starts before validation, so a null product
                // appears in the log with an empty id.
                Log.Trace($"Start method TryGetParentByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({executionId})");
            }

            if (product == null) {
                throw new System.ArgumentNullException(nameof(product));
            }

            // The Try helper resolves the product to its source entity, and a null from it leads
            // straight to the null return below.
            var productSource = TryGetProductSource(product);
            if (productSource == null) {
                if (isTraceEnabled) {
                    Log.Trace("End method TryGetParentByProduct from plugin “" + plugin.Name + "” with null (" + executionId + ")");
                }
                return null;
            }

            var projector = new Projector();
            // The source's Parent is projected into an IProductGroup and logged through its
            // ToString.
            var result = projector.CreateFrom(productSource.Parent);
            if (isTraceEnabled) {
                Log.Trace($"End method TryGetParentByProduct from plugin “{plugin.Name}” with {result} ({executionId})");
            }
            return result;
        }

        /// <summary>
        /// Lists the restaurant sections whose menus include the given product. A null product
        /// throws.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string executionId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled) {
                Log.Trace($"Start method GetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({executionId})");
            }

            if (product == null) {
                throw new System.ArgumentNullException(nameof(product));
            }

            // This method uses GetProductSource rather than the Try variant, and it has no null
            // branch after the call. The outcome for a product with no source is whatever
            // GetProductSource does in that case.
            var productSource = GetProductSource(product);
            var projector = new Projector();
            // Each section that the source product reports as including it in the menu is
            // projected. ToList materializes the list before the End log reads its Count.
            var result = productSource.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();

            if (isTraceEnabled) {
                Log.Trace($"End method GetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with {result.Count} items ({executionId})");
            }
            return result;
        }
    }
}
