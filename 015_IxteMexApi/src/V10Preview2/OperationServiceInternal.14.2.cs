/*
 * Explicit implementations of the plugin-facing operation service for API version V10Preview2,
 * each following the same sequence. A method records a telemetry counter tagged with the API
 * version and the plugin's name and version. It then writes a start trace line keyed by a fresh
 * operation GUID, validates required arguments and converts the plugin's objects into server-side
 * source objects. Inside a PreventDisposing scope it calls the same-named class member that takes
 * those converted arguments, projects any entities back through a new Data.Projector, and writes
 * an end trace line before returning. All methods share the plugin, Log and Services members, and
 * CreateEditSession also reads extensionPoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;
using MaybeCustomerEntity = Brarovo.Framework.Common.Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>;
using IClient = IxteMex.Api.Data.Brd.IClient;
using IStreet = IxteMex.Api.Data.Brd.IStreet;
using ICity = IxteMex.Api.Data.Brd.ICity;
using IProduct = IxteMex.Api.Data.Assortment.IProduct;
using IProductSize = IxteMex.Api.Data.Assortment.IProductSize;
using IProductScale = IxteMex.Api.Data.Assortment.IProductScale;
using IRestaurantSection = IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using IPriceCategory = IxteMex.Api.Data.Orders.IPriceCategory;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
using ICredentials = IxteMex.Api.Data.Security.ICredentials;


namespace IxteMex.Api.V10Preview2 {
    /// <summary>
    /// Внутренняя реализация сервиса операций.
    /// </summary>
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region Middleware Operations
        /// <summary>
        /// Only restaurantSection is rejected when null; productSize and priceCategory are optional
        /// and reach the inner call as null sources, while product goes to GetProductSource
        /// unchecked here.
        /// </summary>
        bool IOperationServiceInternal.GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IPriceCategory priceCategory, DateTime pricingTime) {
            // The GUID only pairs the start and end trace lines of one call; it is not passed to
            // the operation itself.
            var operationId = Guid.NewGuid();
            // Telemetry is recorded before any argument check, so calls that later throw are still
            // counted.
            Telemetry.BrarovoMetrics.RecordWithTags("GetIncludedInMenu", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Arguments are logged by Id with null-conditional access, so a null argument leaves
            // an empty value in the trace instead of failing before validation.
            Log.Trace(string.Format("Start method GetIncludedInMenu from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" restaurantSection=\"{3}\" priceCategory=\"{4}\" pricingTime=\"{5}\" ({6})", plugin.Name, product?.Id, productSize?.Id, restaurantSection?.Id, priceCategory?.Id, pricingTime, operationId));
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));
            // Conversion to source objects happens outside the PreventDisposing scope, so a
            // conversion failure leaves the method without ever opening it.
            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                var result = GetIncludedInMenu(productSource, productSizeSource, restaurantSectionSource, priceCategorySource, pricingTime);
                // The end line is written only on success; a start line with no matching end line
                // for the same operation GUID marks a call that threw.
                Log.Trace(string.Format("End method GetIncludedInMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }
        /// <summary>
        /// No argument is rejected up front here. comboGroupId is passed through unchanged, and
        /// productSize and comboSize are both converted with GetProductSizeSource but remain null
        /// when absent.
        /// </summary>
        decimal? IOperationServiceInternal.GetComboItemPrice(IProduct product, IProductSize productSize, Guid comboGroupId, IProductSize comboSize, IPriceCategory priceCategory, DateTime pricingTime) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetComboItemPrice", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetComboItemPrice from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" comboGroupId=\"{3}\" comboSize=\"{4}\" priceCategory=\"{5}\" pricingTime=\"{6}\" ({7})", plugin.Name, product?.Id, productSize?.Id, comboGroupId, comboSize?.Id, priceCategory?.Id, pricingTime, operationId));
            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            var comboSizeSource = comboSize != null ? GetProductSizeSource(comboSize) : null;
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                var result = GetComboItemPrice(productSource, productSizeSource, comboGroupId, comboSizeSource, priceCategorySource, pricingTime);
                Log.Trace(string.Format("End method GetComboItemPrice from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }
        /// <summary>
        /// Same argument handling as GetComboItemPrice, but the inner call yields a nullable bool,
        /// which the end trace prints as an empty value when null.
        /// </summary>
        bool? IOperationServiceInternal.GetComboItemIncludedInMenu(IProduct product, IProductSize productSize, Guid comboGroupId, IProductSize comboSize, IPriceCategory priceCategory, DateTime pricingTime) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetComboItemIncludedInMenu", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetComboItemIncludedInMenu from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" comboGroupId=\"{3}\" comboSize=\"{4}\" priceCategory=\"{5}\" pricingTime=\"{6}\" ({7})", plugin.Name, product?.Id, productSize?.Id, comboGroupId, comboSize?.Id, priceCategory?.Id, pricingTime, operationId));
            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            var comboSizeSource = comboSize != null ? GetProductSizeSource(comboSize) : null;
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                var result = GetComboItemIncludedInMenu(productSource, productSizeSource, comboGroupId, comboSizeSource, priceCategorySource, pricingTime);
                Log.Trace(string.Format("End method GetComboItemIncludedInMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }
        #endregion Middleware Operations
        #region Brd Operations
        /// <summary>
        /// Reads every street from Services.CommonEntities, whereas GetActiveStreets reads
        /// Services.Streets and keeps only entries not marked deleted.
        /// </summary>
        IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets() {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetAllStreets", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetAllStreets from plugin “{0}” ({1})", plugin.Name, operationId));
            using (PreventDisposing()) {
                var projector = new Data.Projector();
                // ToList forces the lazy Select to run here, inside the PreventDisposing scope and
                // before the item count is logged; returning the bare query would defer projection
                // until after the scope ends.
                var result = Services.CommonEntities.GetAllStreets().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetAllStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, operationId));
                return result;
            }
        }
        /// <summary>
        /// Same pattern as GetAllStreets but sourced from Services.Streets.GetAllNotDeleted; one
        /// projector instance is shared by all items of a call.
        /// </summary>
        IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets() {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetActiveStreets", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetActiveStreets from plugin “{0}” ({1})", plugin.Name, operationId));
            using (PreventDisposing()) {
                var projector = new Data.Projector();
                var result = Services.Streets.GetAllNotDeleted().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetActiveStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, operationId));
                return result;
            }
        }
        /// <summary>
        /// query is required, while cities is optional and a null list reaches the inner search as
        /// null rather than as an empty list.
        /// </summary>
        IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("SearchStreets", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The (object) cast lets ?? combine an int? count with a string: three cities log as
            // "cities within 3 items", and a null list logs as "cities within null items".
            Log.Trace(string.Format("Start method SearchStreets from plugin “{0}” with argument(s) query=\"{1}\" searchType=\"{2}\" fields=\"{3}\" cities within {4} items ({5})", plugin.Name, query, searchType, fields, cities?.Count() ?? (object)"null", operationId));
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            // Each city is converted with GetCitySource before the scope opens, and the result is
            // materialized so the inner search receives a concrete list.
            var citySources = cities != null ? cities.Select(GetCitySource).ToList() : null;
            using (PreventDisposing()) {
                var projector = new Data.Projector();
                var result = SearchStreets(query, searchType, fields, citySources).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method SearchStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, operationId));
                return result;
            }
        }
        /// <summary>
        /// credentials is checked before query, so when both are null the exception names
        /// credentials; the credentials themselves are never written to the trace.
        /// </summary>
        IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, SearchType searchType, ClientFields fields) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("SearchClients", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method SearchClients from plugin “{0}” with argument(s) query=\"{1}\" searchType=\"{2}\" fields=\"{3}\" ({4})", plugin.Name, query, searchType, fields, operationId));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            using (PreventDisposing()) {
                // The user is resolved from the credentials inside the scope, and that user, not
                // the raw credentials, is what the customer search receives.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
                var projector = new Data.Projector();
                // Each customer entity found is projected to an IClient, and the list is
                // materialized before the count is logged.
                var result = SearchCustomers(user, query, searchType, fields).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method SearchClients from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, operationId));
                return result;
            }
        }
        #endregion Brd Operations
        #region Assortment Operations
        /// <summary>
        /// productScale is required and is converted to its source object before the scope opens;
        /// each size the inner call returns is projected back to IProductSize.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetProductScaleSizes", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetProductScaleSizes from plugin “{0}” with argument(s) productScale=\"{1}\" ({2})", plugin.Name, productScale?.Id, operationId));
            if (productScale == null)
                throw new ArgumentNullException(nameof(productScale));
            var productScaleSource = GetProductScaleSource(productScale);
            using (PreventDisposing()) {
                var projector = new Data.Projector();
                var result = GetProductScaleSizes(productScaleSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetProductScaleSizes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, operationId));
                return result;
            }
        }
        #endregion Assortment Operations
        #region Orders Operations
        /// <summary>
        /// delivery is required; the related orders are found from its source object, not from the
        /// plugin object passed in.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("GetRelatedDeliveryOrders", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetRelatedDeliveryOrders from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery?.Id, operationId));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
                var projector = new Data.Projector();
                // Every related order is projected with default(Maybe<ICustomerEntity>) as the
                // customer argument, so no customer entity is supplied to the projector for any of
                // them.
                var result = GetRelatedDeliveryOrders(deliverySource).Select(e => projector.CreateFrom(e, default(MaybeCustomerEntity))).ToList();
                Log.Trace(string.Format("End method GetRelatedDeliveryOrders from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, operationId));
                return result;
            }
        }
        #endregion Orders Operations
        #region Operation Operations
        /// <summary>
        /// credentials is validated before editSession, so when both are null the exception names
        /// credentials. The session object, not its contents, is formatted into the start trace.
        /// </summary>
        ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("SubmitChanges", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method SubmitChanges from plugin “{0}” with argument(s) editSession=\"{1}\" ({2})", plugin.Name, editSession, operationId));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (editSession == null)
                throw new ArgumentNullException(nameof(editSession));
            using (PreventDisposing()) {
                // The user is resolved inside the scope, and SubmitChanges receives the user
                // together with the session. The returned ISubmittedEntities is logged through its
                // string form.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
                var result = SubmitChanges(user, editSession);
                Log.Trace(string.Format("End method SubmitChanges from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }
        /// <summary>
        /// Session creation is restricted by the extension point this service was created for; a
        /// default extensionPoint imposes no restriction.
        /// </summary>
        IEditSession IOperationServiceInternal.CreateEditSession() {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("CreateEditSession", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method CreateEditSession from plugin “{0}” ({1})", plugin.Name, operationId));
            // A non-default extension point passes only if at least one of its bits lies in the
            // 0x1FFEF mask. For example 0x10 & 0x1FFEF is 0 and throws, while 0x11 & 0x1FFEF is
            // 0x1 and proceeds. The check runs before the scope opens.
            if (extensionPoint != default(ExtensionPoints) && ((long)extensionPoint & 0x1FFEFL) == 0L)
                throw new InvalidOperationException(string.Format("Method “CreateEditSession” cannot be called using operation service of {0} event handler.", extensionPoint));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CreateEditSession operation", plugin.Name);
                // The new session is returned to the plugin, which later hands it back to
                // SubmitChanges along with credentials.
                var result = CreateEditSession();
                Log.Trace(string.Format("End method CreateEditSession from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }
        /// <summary>
        /// message and sender are both required, while a null timeout is passed through to
        /// AddErrorMessageImpl unchanged. The full message text appears in the start trace.
        /// </summary>
        void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("AddErrorMessage", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method AddErrorMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})", plugin.Name, message, sender, timeout, operationId));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                AddErrorMessageImpl(message, sender, timeout);
                Log.Trace(string.Format("End method AddErrorMessage from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }
        /// <summary>
        /// Identical checks and logging to AddErrorMessage; only the implementation it delegates
        /// to, AddWarningMessageImpl, differs.
        /// </summary>
        void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("AddWarningMessage", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method AddWarningMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})", plugin.Name, message, sender, timeout, operationId));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                AddWarningMessageImpl(message, sender, timeout);
                Log.Trace(string.Format("End method AddWarningMessage from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }
        /// <summary>
        /// Identical checks and logging to AddErrorMessage, delegating to
        /// AddNotificationMessageImpl; like the other message methods it returns nothing and logs
        /// no result.
        /// </summary>
        void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags("AddNotificationMessage", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method AddNotificationMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})", plugin.Name, message, sender, timeout, operationId));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                AddNotificationMessageImpl(message, sender, timeout);
                Log.Trace(string.Format("End method AddNotificationMessage from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }
        #endregion Operation Operations
    }
}
