/*
 * Exposes V10 operation-service calls to a plugin by wrapping internal overloads of the same name
 * in one fixed envelope. Each entry point does the same steps in order. It records a metric tagged
 * with the API version and the plugin's name and version, then writes a Start trace carrying a
 * fresh invocation id. It then validates arguments and converts API-facing objects into internal
 * sources through the Get*Source helpers, before running the internal call inside a
 * PreventDisposing scope. List results are projected into API types with a new Data.Projector and
 * materialised before the scope closes. An End trace with the same id is written only when the
 * call returns normally, because nothing here catches exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns the nullable price from the internal GetComboItemPrice overload unchanged. The
        /// product is always converted to its source. productSize, comboSize and priceCategory are
        /// optional: each maps to a null source when absent, so the internal overload receives null
        /// rather than this method throwing. No argument is validated here, unlike most entry
        /// points below.
        /// </summary>
        decimal? IOperationServiceInternal.GetComboItemPrice(IProduct product, IProductSize productSize, Guid comboGroupId, IProductSize comboSize, IPriceCategory priceCategory, DateTime pricingTime) {
            // The id appears in both the Start and End trace lines, so the two can be paired in a
            // log where calls from several plugins interleave.
            var invocationId = Guid.NewGuid();
            // A new tag dictionary is built on every call. The metric name comes from nameof, so
            // renaming the method also renames the metric.
            BrarovoMetrics.RecordWithTags(nameof(GetComboItemPrice),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(GetComboItemPrice)} from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" comboGroupId=\"{comboGroupId}\" comboSize=\"{comboSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({invocationId})");
            // Conversions run before PreventDisposing is entered, so an exception thrown here
            // leaves only the metric and the Start trace behind.
            var productSource = GetProductSource(product);
            var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
            var comboSizeSource = comboSize == null ? null : GetProductSizeSource(comboSize);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            using (PreventDisposing()) {
                // The internal overload runs inside the scope. Its result is a plain nullable
                // value, so nothing lazy is left to evaluate after the scope ends.
                var result = GetComboItemPrice(productSource, productSizeSource, comboGroupId, comboSizeSource, priceCategorySource,
                    pricingTime);
                // The result is interpolated, so a null price shows up as an empty value in the
                // End trace.
                Log.Trace($"End method {nameof(GetComboItemPrice)} from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Mirrors GetComboItemPrice step for step, with the same argument conversions, but returns
        /// the nullable inclusion flag from the internal GetComboItemIncludedInMenu overload.
        /// </summary>
        bool? IOperationServiceInternal.GetComboItemIncludedInMenu(IProduct product, IProductSize productSize, Guid comboGroupId, IProductSize comboSize, IPriceCategory priceCategory, DateTime pricingTime) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(GetComboItemIncludedInMenu),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(GetComboItemIncludedInMenu)} from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" comboGroupId=\"{comboGroupId}\" comboSize=\"{comboSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({invocationId})");
            var productSource = GetProductSource(product);
            var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
            var comboSizeSource = comboSize == null ? null : GetProductSizeSource(comboSize);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            using (PreventDisposing()) {
                var result = GetComboItemIncludedInMenu(productSource, productSizeSource, comboGroupId, comboSizeSource, priceCategorySource,
                    pricingTime);
                Log.Trace($"End method {nameof(GetComboItemIncludedInMenu)} from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Returns every street from CommonEntities, projected into IStreet. It takes no arguments,
        /// so nothing is validated before the scope.
        /// </summary>
        IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets() {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetAllStreets),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAllStreets)} from plugin “{plugin.Name}” ({invocationId})");
            using (PreventDisposing()) {
                // A fresh Projector is created per call and is not shared between calls here.
                var projector = new Data.Projector();
                // ToList forces the lazy Select to run while PreventDisposing is still active.
                // Returning the bare query would let the projection run after the scope has been
                // left.
                var result = Services.CommonEntities
                                        .GetAllStreets()
                                        .Select(e => projector.CreateFrom(e))
                                        .ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetAllStreets)} from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Same envelope as GetAllStreets, but the data comes from
        /// Services.Streets.GetAllNotDeleted instead of CommonEntities.GetAllStreets.
        /// </summary>
        IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets() {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetActiveStreets),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetActiveStreets)} from plugin “{plugin.Name}” ({invocationId})");
            using (PreventDisposing()) {
                var projector = new Data.Projector();
                var result = Services.Streets
                       .GetAllNotDeleted()
                       .Select(e => projector.CreateFrom(e))
                       .ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetActiveStreets)} from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Searches streets by query text with the given search type and fields, optionally limited
        /// to cities. query is required. A null cities list reaches the internal SearchStreets as
        /// null, while an empty list is passed on as an empty list, so the two cases stay distinct.
        /// </summary>
        IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(SearchStreets),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // Count() here is the LINQ extension. A null list is logged as "null" rather than 0,
            // so the trace keeps the two cases apart.
            Log.Trace($"Start method {nameof(SearchStreets)} from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" cities within {cities?.Count().ToString() ?? "null"} items ({invocationId})");
            // Validation comes after the metric and the Start trace, so a rejected call is still
            // counted and traced but gets no End line.
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            // Each city goes through GetCitySource before the scope is entered, keeping order. For
            // example, three cities give a three-element source list in the same sequence.
            var citiesSource = cities == null ? null : cities.Select(GetCitySource).ToList();
            using (PreventDisposing()) {
                var projector = new Data.Projector();
                var result = SearchStreets(query, searchType, fields, citiesSource)
                       .Select(e => projector.CreateFrom(e))
                       .ToList();
                Log.Trace($"End method {nameof(SearchStreets)} from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Client search that, unlike the street calls, acts on behalf of a user resolved from
        /// credentials.
        /// </summary>
        IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, SearchType searchType, ClientFields fields) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.SearchClients),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.SearchClients)} from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" ({invocationId})");
            // credentials is checked before query, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            using (PreventDisposing())
            {
                // The user is resolved inside the PreventDisposing scope and passed to
                // SearchCustomers, whose entities are then projected into IClient.
                var user = GetUser(credentials);
                // This debug-level record comes in addition to the Trace lines and carries no
                // invocation id.
                Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
                var projector = new Data.Projector();
                var result = SearchCustomers(user, query, searchType, fields)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.SearchClients)} from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the sizes of a product scale. productScale is required and is converted to its
        /// source before the scope.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(GetProductScaleSizes),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(GetProductScaleSizes)} from plugin “{plugin.Name}” with argument(s) productScale=\"{productScale?.Id}\" ({invocationId})");
            if (productScale == null)
                throw new ArgumentNullException(nameof(productScale));
            var productScaleSource = GetProductScaleSource(productScale);
            using (PreventDisposing()) {
                var projector = new Data.Projector();
                // Materialised with ToList inside the scope for the same reason as in
                // GetAllStreets.
                var result = GetProductScaleSizes(productScaleSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(GetProductScaleSizes)} from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the delivery orders related to the given one. delivery is required and is
        /// converted to its source before the scope.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(GetRelatedDeliveryOrders),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(GetRelatedDeliveryOrders)} from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({invocationId})");
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
                var projector = new Data.Projector();
                // Every order is projected with default(Maybe<ICustomerEntity>) as its second
                // argument. Because that value is the same for every order, this path supplies no
                // per-order customer entity to the projection.
                var result = GetRelatedDeliveryOrders(deliverySource)
                    .Select(e => projector.CreateFrom(e, default(Brarovo.Framework.Common.Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>)))
                    .ToList();
                Log.Trace($"End method {nameof(GetRelatedDeliveryOrders)} from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        #region Editors

        /// <summary>
        /// Submits the edits collected in an edit session as the user resolved from credentials. It
        /// returns the ISubmittedEntities from the internal SubmitChanges, which the End trace logs
        /// through its ToString.
        /// </summary>
        IxteMex.Api.Editors.ISubmittedEntities IOperationServiceInternal.SubmitChanges(IxteMex.Api.Editors.IEditSession editSession, ICredentials credentials) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(SubmitChanges),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(SubmitChanges)} from plugin “{plugin.Name}” with argument(s) editSession=\"{editSession}\" ({invocationId})");
            // credentials is validated before editSession, and both are required.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (editSession == null)
                throw new ArgumentNullException(nameof(editSession));
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
                var result = SubmitChanges(user, editSession);
                Log.Trace($"End method {nameof(SubmitChanges)} from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Creates an edit session without credentials. Only the extension-point check can refuse
        /// the call.
        /// </summary>
        IxteMex.Api.Editors.IEditSession IOperationServiceInternal.CreateEditSession() {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(CreateEditSession),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(CreateEditSession)} from plugin “{plugin.Name}” ({invocationId})");
            // An extensionPoint of zero always passes. Any other value must share at least one bit
            // with the mask 0x1FFEF, or the call is refused with the handler's extension point
            // named in the message. The check runs before PreventDisposing, so a refused call does
            // nothing beyond the metric and the Start trace.
            if (extensionPoint != 0 && (extensionPoint & (ExtensionPoints)0x1FFEF) == 0)
                throw new InvalidOperationException($"Method “CreateEditSession” cannot be called using operation service of {extensionPoint} event handler.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateEditSession operation", plugin.Name);
                var result = CreateEditSession();
                Log.Trace($"End method {nameof(CreateEditSession)} from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Posts an error message on behalf of sender. message and sender are required. timeout is
        /// optional and is passed to AddErrorMessageImpl exactly as given, including null.
        /// </summary>
        void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddErrorMessage),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.AddErrorMessage)} from plugin “{plugin.Name}” with argument(s) message=\"{message}\" sender=\"{sender}\" timeout=\"{timeout}\" ({invocationId})");
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                // The Impl method returns nothing, so the End trace carries no result.
                AddErrorMessageImpl(message, sender, timeout);
                Log.Trace($"End method {nameof(IOperationServiceInternal.AddErrorMessage)} from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Same contract and argument checks as AddErrorMessage, forwarding to
        /// AddWarningMessageImpl.
        /// </summary>
        void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddWarningMessage),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.AddWarningMessage)} from plugin “{plugin.Name}” with argument(s) message=\"{message}\" sender=\"{sender}\" timeout=\"{timeout}\" ({invocationId})");
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                AddWarningMessageImpl(message, sender, timeout);
                Log.Trace($"End method {nameof(IOperationServiceInternal.AddWarningMessage)} from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Same contract and argument checks as AddErrorMessage, forwarding to
        /// AddNotificationMessageImpl.
        /// </summary>
        void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddNotificationMessage),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.AddNotificationMessage)} from plugin “{plugin.Name}” with argument(s) message=\"{message}\" sender=\"{sender}\" timeout=\"{timeout}\" ({invocationId})");
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                AddNotificationMessageImpl(message, sender, timeout);
                Log.Trace($"End method {nameof(IOperationServiceInternal.AddNotificationMessage)} from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        #region Services

        /// <summary>
        /// Prints the given cooking items of an order as the user resolved from credentials. Checks
        /// run in a fixed order: credentials, then order, then orderItems, then the extension
        /// point. The first failing check decides which exception is thrown.
        /// </summary>
        void IOperationServiceInternal.PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> orderItems, ICredentials credentials) {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(PrintOrderItems),
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // orderItems is counted for the log before its null check, and a null list is written
            // as "null".
            Log.Trace($"Start method {nameof(PrintOrderItems)} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" orderItems within {orderItems?.Count().ToString() ?? "null"} items ({invocationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (orderItems == null)
                throw new ArgumentNullException(nameof(orderItems));
            // Same rule as in CreateEditSession but with the mask 0x20: zero passes, and any other
            // value must include that bit.
            if (extensionPoint != 0 && (extensionPoint & (ExtensionPoints)0x20) == 0)
                throw new InvalidOperationException($"Method “PrintOrderItems” cannot be called using operation service of {extensionPoint} event handler.");
            // Only the order is converted to a source. orderItems is handed to the internal
            // PrintOrderItems as received.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                // The user is resolved only after every argument and the extension point have
                // passed, so a refused call never looks up credentials.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                PrintOrderItems(user, orderSource, orderItems);
                Log.Trace($"End method {nameof(PrintOrderItems)} from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        #endregion
    }
}
