/*
 * Gives plugins order external data, active removal types, donation types compatible with an
 * order, products and simple modifiers, through explicit implementations of the V10Preview1
 * operation service interface. Each method reads the trace level once, records a usage metric
 * tagged with the API version and plugin, traces its start, rejects null required arguments, and
 * converts API arguments to host objects with the Get*Source helpers. Inside a PreventDisposing
 * scope it then calls the host-side overload or entity store and projects the results with one
 * Projector per call. The list results are materialised with ToList before the scope ends.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IProduct = IxteMex.Api.Data.Assortment.IProduct;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : IOperationServiceInternal {
        /// <summary>
        /// Looks up one external data value of the order by key. Both order and key are required.
        /// The inner overload's string result is returned without projection.
        /// </summary>
        string IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key) {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_order_external_data_by_key", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                // The key is written to the trace in full, next to the order ID, and a null order
                // or key appears as empty quotes.
                Log.Trace($"Start method {nameof(TryGetOrderExternalDataByKey)} from plugin “{plugin.Name}” with argument(s) {nameof(order)}=\"{order?.Id}\" {nameof(key)}=\"{key}\" ({logRequestId})");
            }

            // The order is checked before the key, so when both are null the exception names
            // order.
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }

            // The order is converted only after both checks pass, and outside the PreventDisposing
            // scope.
            var preparedOrder = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);
                var result = TryGetOrderExternalDataByKey(preparedOrder, key);

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(TryGetOrderExternalDataByKey)} from plugin “{plugin.Name}” with {result} ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the order's external data as a dictionary, forwarding publicDataOnly unchanged
        /// to the inner overload. Only order is validated.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly) {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_order_all_external_data", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(GetOrderAllExternalData)} from plugin “{plugin.Name}” with argument(s) {nameof(order)}=\"{order?.Id}\" {nameof(publicDataOnly)}=\"{publicDataOnly}\" ({logRequestId})");
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            var preparedOrder = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);
                var result = GetOrderAllExternalData(preparedOrder, publicDataOnly);

                if (loggerIsTraceEnabled) {
                    // The dictionary is interpolated as a whole rather than counted, unlike the
                    // list-returning methods.
                    Log.Trace($"End method {nameof(GetOrderAllExternalData)} from plugin “{plugin.Name}” with {result} ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Lists the removal types that are not deleted and are available for manual use in the
        /// front, projected to API objects. The method takes no arguments, so it does no
        /// validation.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes() {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_active_removal_types", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(GetActiveRemovalTypes)} from plugin “{plugin.Name}” ({logRequestId})");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);
                var projector = new Projector();

                // The filter is applied by GetAllNotDeleted. AsEnumerable makes the Select that
                // follows run through the LINQ to Objects operators, and ToList then projects
                // every element inside the scope.
                var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront)
                    .AsEnumerable()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(GetActiveRemovalTypes)} from plugin “{plugin.Name}” with {result.Count} items ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the donation types that the inner overload reports as compatible with the
        /// converted order. A null order throws ArgumentNullException after the metric and the
        /// start trace.
        /// </summary>
        IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order) {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_donation_types_compatible_with", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(GetDonationTypesCompatibleWith)} from plugin “{plugin.Name}” with argument(s) {nameof(order)}=\"{order?.Id}\" ({logRequestId})");
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            var preparedOrder = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);
                var projector = new Projector();

                // The projection runs over a lazy Select, and ToList finishes it before the scope
                // closes. For example, two compatible types give "with 2 items" in the trace.
                var result = GetDonationTypesCompatibleWith(preparedOrder)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(GetDonationTypesCompatibleWith)} from plugin “{plugin.Name}” with {result.Count} items ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the active products from the inner overload, projected to the API IProduct type,
        /// which the using alias selects to avoid an ambiguous name.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts() {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_active_products", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(GetActiveProducts)} from plugin “{plugin.Name}” ({logRequestId})");
            }

            // Unlike the order and removal type methods, this one writes no debug line when the
            // plugin calls it.
            using (PreventDisposing()) {
                var projector = new Projector();

                var result = GetActiveProducts()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(GetActiveProducts)} from plugin “{plugin.Name}” with {result.Count} items ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Same flow as GetActiveProducts, except that it draws on the inner overload that returns
        /// all products.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts() {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_all_products", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(GetAllProducts)} from plugin “{plugin.Name}” ({logRequestId})");
            }

            using (PreventDisposing()) {
                var projector = new Projector();

                var result = GetAllProducts()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(GetAllProducts)} from plugin “{plugin.Name}” with {result.Count} items ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the product's simple modifiers for an optional price category. Product is
        /// required, and priceCategory may be null.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory) {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_simple_modifiers", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(GetSimpleModifiers)} from plugin “{plugin.Name}” with argument(s) {nameof(product)}=\"{product?.Id}\" {nameof(priceCategory)}=\"{priceCategory?.Id}\" ({logRequestId})");
            }

            // Only product is checked. A null priceCategory is allowed through on purpose by the
            // conditional below.
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            var preparedProduct = GetProductSource(product);
            // A null price category skips conversion and reaches the inner overload as null. A
            // non-null one is converted like the product.
            var preparedPriceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                var projector = new Projector();

                // As elsewhere, a single projector maps every modifier, and ToList completes the
                // projection inside the scope.
                var result = GetSimpleModifiers(preparedProduct, preparedPriceCategory)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(GetSimpleModifiers)} from plugin “{plugin.Name}” with {result.Count} items ({logRequestId})");
                }

                return result;
            }
        }
    }
}
