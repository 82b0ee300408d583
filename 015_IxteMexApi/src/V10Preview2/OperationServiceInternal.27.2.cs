/*
 * Exposes a batch of operations to plugins through the V10Preview2 version of
 * IOperationServiceInternal, each as an explicit interface member that wraps a same-named member
 * of this class. Each wrapper follows one pattern: create a fresh invocation id, record a metric
 * tagged with the API version and the calling plugin's name and version, and write a start trace.
 * It then checks arguments and, for some operations, that the service belongs to the default
 * extension point, calls the inner member inside a PreventDisposing scope, and traces the end with
 * the same id. User, section and printing device objects from the API are swapped for their source
 * counterparts before the scope opens, and kitchen order and table results pass through a
 * Projector on the way out. The plugin and extensionPoint fields come from other parts of this
 * partial class and are shared by all wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Print;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using log4net;

namespace IxteMex.Api.V10Preview2
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Builds cash memo markup for a past order, optionally for a given printing device;
        /// pastOrder is required and printingDeviceInfo may be null. Explicit interface members
        /// cannot be reached by simple name, so the unqualified GetCashMemoMarkup call below binds
        /// to this class's own member rather than back to this wrapper.
        /// </summary>
        IxteMex.Api.Data.Print.Document IOperationServiceInternal.GetCashMemoMarkup(IxteMex.Api.Data.Orders.PastOrder pastOrder, IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            // A new Guid per call ties the start and end trace lines of one invocation together
            // when calls from several plugins interleave in the log.
            var invocationId = Guid.NewGuid();
            // The tags carry a fixed API version string plus the plugin's name and version, so the
            // metric can be split by plugin; it is recorded before any validation, so rejected
            // calls are counted too.
            BrarovoMetrics.RecordWithTags("GetCashMemoMarkup", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Only the device's Id is logged; when printingDeviceInfo is null the null Guid?
            // formats as an empty string, so the trace shows printingDeviceInfo="".
            Log.Trace(string.Format("Start method GetCashMemoMarkup from plugin “{0}” with argument(s) pastOrder=\"{1}\" printingDeviceInfo=\"{2}\" ({3})", plugin.Name, pastOrder, printingDeviceInfo == null ? (Guid?)null : printingDeviceInfo.Id, invocationId));
            // The start trace above is written before this check, so a null pastOrder still leaves
            // a start line with no matching end line.
            if (pastOrder == null)
                throw new ArgumentNullException("pastOrder");
            // The lookup of the source device runs before the PreventDisposing scope opens, so a
            // failure here propagates without entering the scope; a null argument skips the lookup
            // and passes null on.
            var printingDevice = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);
            // The scope returned by PreventDisposing is disposed when the block exits, including
            // when the inner call throws; in that case the end trace inside the block is skipped.
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
                var result = GetCashMemoMarkup(pastOrder, printingDevice);
                Log.Trace(string.Format("End method GetCashMemoMarkup from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Takes no arguments and returns nothing; the only gate is the extension point check, so a
        /// call through a notification handler's service throws before any work is done.
        /// </summary>
        void IOperationServiceInternal.ResetOrderCounter()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ResetOrderCounter", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method ResetOrderCounter from plugin “{0}” ({1})", plugin.Name, invocationId));
            // The wrappers for GetCardLoyaltyDiscounts or GetKitchenOrders have no such check, but
            // this operation is refused for every extension point other than
            // ExtensionPoints.Default.
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.");
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
                ResetOrderCounter();
                Log.Trace(string.Format("End method ResetOrderCounter from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// There are no argument checks and no extension point restriction, so any service
        /// instance, including one for a notification handler, may ask for an order's card loyalty
        /// discounts. An empty Guid is passed through unchanged.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Orders.CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetCardLoyaltyDiscounts", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetCardLoyaltyDiscounts from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", plugin.Name, orderId, invocationId));
            using(PreventDisposing())
            {
                // There is no debug line here, only the two trace lines, and the inner result is
                // returned as is with no projection.
                var result = GetCardLoyaltyDiscounts(orderId);
                Log.Trace(string.Format("End method GetCardLoyaltyDiscounts from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Returns kitchen orders from the inner member without projection; includeExternalData is
        /// passed straight through and only echoed in the trace.
        /// </summary>
        IReadOnlyCollection<IxteMex.Api.Data.Kitchen.IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetKitchenOrders", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetKitchenOrders from plugin “{0}” with argument(s) includeExternalData=\"{1}\" ({2})", plugin.Name, includeExternalData, invocationId));
            using(PreventDisposing())
            {
                var result = GetKitchenOrders(includeExternalData);
                Log.Trace(string.Format("End method GetKitchenOrders from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Looks up the kitchen order for a base order; baseOrder is not checked for null here, and
        /// only its Id reaches the log.
        /// </summary>
        IxteMex.Api.Data.Kitchen.IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IxteMex.Api.Data.Orders.IOrder baseOrder)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetKitchenOrderByOrder", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetKitchenOrderByOrder from plugin “{0}” with argument(s) baseOrder=\"{1}\" ({2})", plugin.Name, baseOrder == null ? (Guid?)null : baseOrder.Id, invocationId));
            using(PreventDisposing())
            {
                // Unlike GetKitchenOrders, the single inner result is converted by a fresh
                // Projector into the V10Preview2 kitchen order type before being logged and
                // returned.
                var result = new IxteMex.Api.V10Preview2.Data.Projector().CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
                Log.Trace(string.Format("End method TryGetKitchenOrderByOrder from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Passes the subscription name straight to the inner member and returns its observable;
        /// the name is not validated in this wrapper.
        /// </summary>
        IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetExternalNotificationSubscription", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetExternalNotificationSubscription from plugin “{0}” with argument(s) subscriptionName=\"{1}\" ({2})", plugin.Name, subscriptionName, invocationId));
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
                var result = GetExternalNotificationSubscription(subscriptionName);
                Log.Trace(string.Format("End method GetExternalNotificationSubscription from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                // The observable is handed back as the inner member produced it, so any
                // subscription the plugin makes happens after this scope has already been
                // disposed.
                return result;
            }
        }
        /// <summary>
        /// Sends notificationData under a named subscription; both strings are written to the trace
        /// in full and neither is checked here.
        /// </summary>
        void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("InvokeExternalNotification", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method InvokeExternalNotification from plugin “{0}” with argument(s) subscriptionName=\"{1}\" notificationData=\"{2}\" ({3})", plugin.Name, subscriptionName, notificationData, invocationId));
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
                // This is the only wrapper here that hands its invocationId to the inner member,
                // so work done there can be matched to this call's trace lines.
                InvokeExternalNotification(subscriptionName, notificationData, invocationId);
                Log.Trace(string.Format("End method InvokeExternalNotification from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// Records marking events for cocktail volumes; user is required and the call must come
        /// through the default extension point, while section is optional.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<ValueTuple<string, int?>> egaisUnsealProductData, string fsRarId, DateTime chequeDate, IxteMex.Api.Data.Security.IUser user, IxteMex.Api.Data.Organization.Sections.IRestaurantSection section)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddEgaisMarkEventForCocktailsVolume", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The product data collection is formatted by its own ToString rather than item by
            // item, whereas AddEventToProcessProductDatasIntoClosed logs only a count.
            Log.Trace(string.Format("Start method AddEgaisMarkEventForCocktailsVolume from plugin “{0}” with argument(s) egaisUnsealProductData=\"{1}\" fsRarId=\"{2}\" chequeDate=\"{3}\" user=\"{4}\" section=\"{5}\" ({6})", plugin.Name, egaisUnsealProductData, fsRarId, chequeDate, user == null ? (Guid?)null : user.Id, section == null ? (Guid?)null : section.Id, invocationId));
            // The user check comes before the extension point check, so a null user passed through
            // a notification handler's service raises ArgumentNullException rather than
            // InvalidOperationException.
            if (user == null)
                throw new ArgumentNullException("user");
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.");
            // User and section are exchanged for their source objects before the scope opens; only
            // a non-null section is looked up, and a null one is passed on as null.
            var userSource = GetUserSource(user);
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
                AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userSource, sectionSource);
                Log.Trace(string.Format("End method AddEgaisMarkEventForCocktailsVolume from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// Follows the same flow as the cocktail variant, but each product entry pairs a Guid with
        /// an optional decimal, and the time argument is openTime.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForBeer(IReadOnlyCollection<ValueTuple<Guid, decimal?>> egaisUnsealProductData, string fsRarId, DateTime openTime, IxteMex.Api.Data.Security.IUser user, IxteMex.Api.Data.Organization.Sections.IRestaurantSection section)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddEgaisMarkEventForBeer", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method AddEgaisMarkEventForBeer from plugin “{0}” with argument(s) egaisUnsealProductData=\"{1}\" fsRarId=\"{2}\" openTime=\"{3}\" user=\"{4}\" section=\"{5}\" ({6})", plugin.Name, egaisUnsealProductData, fsRarId, openTime, user == null ? (Guid?)null : user.Id, section == null ? (Guid?)null : section.Id, invocationId));
            if (user == null)
                throw new ArgumentNullException("user");
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “AddEgaisMarkEventForBeer” cannot be called using operation service of notification event handler, use default operation service.");
            var userSource = GetUserSource(user);
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForBeer operation", plugin.Name);
                AddEgaisMarkEventForBeer(egaisUnsealProductData, fsRarId, openTime, userSource, sectionSource);
                Log.Trace(string.Format("End method AddEgaisMarkEventForBeer from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// Restricted to the default extension point; the inner collection is returned as is and
        /// logged by its ToString.
        /// </summary>
        IReadOnlyCollection<IxteMex.Api.Data.DataTransferObjects.AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetAlcoholMarkingPluginNomenclature", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetAlcoholMarkingPluginNomenclature from plugin “{0}” ({1})", plugin.Name, invocationId));
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
                var result = GetAlcoholMarkingPluginNomenclature();
                Log.Trace(string.Format("End method GetAlcoholMarkingPluginNomenclature from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Six arguments are checked for null in declaration order before the extension point
        /// check, so the first null among productDatas, fsRarId, user, cashRegisterNumber, shift
        /// and chequeNumber decides the exception's parameter name. The date is a value type and
        /// needs no check.
        /// </summary>
        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<ValueTuple<Guid, int?, string, string, decimal>> productDatas, string fsRarId, DateTime date, IxteMex.Api.Data.Security.IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddEventToProcessProductDatasIntoClosed", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // productDatas is logged as a count: for a list of 4 tuples the trace reads "within 4
            // items", and for null it reads "within null items" before the check below throws.
            Log.Trace(string.Format("Start method AddEventToProcessProductDatasIntoClosed from plugin “{0}” with argument(s) productDatas within {1} items fsRarId=\"{2}\" date=\"{3}\" user=\"{4}\" cashRegisterNumber=\"{5}\" shift=\"{6}\" chequeNumber=\"{7}\" ({8})", plugin.Name, productDatas == null ? "null" : productDatas.Count().ToString(), fsRarId, date, user == null ? (Guid?)null : user.Id, cashRegisterNumber, shift, chequeNumber, invocationId));
            if (productDatas == null)
                throw new ArgumentNullException("productDatas");
            if (fsRarId == null)
                throw new ArgumentNullException("fsRarId");
            if (user == null)
                throw new ArgumentNullException("user");
            if (cashRegisterNumber == null)
                throw new ArgumentNullException("cashRegisterNumber");
            if (shift == null)
                throw new ArgumentNullException("shift");
            if (chequeNumber == null)
                throw new ArgumentNullException("chequeNumber");
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.");
            // Only the user needs a source lookup here; the tuple list and the strings go to the
            // inner member unchanged.
            var userSource = GetUserSource(user);
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
                AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
                Log.Trace(string.Format("End method AddEventToProcessProductDatasIntoClosed from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// Returns projected tables; currentGroupMode is passed straight through and there is no
        /// extension point restriction.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.Sections.ITable> IOperationServiceInternal.GetTables(bool currentGroupMode)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetTables", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetTables from plugin “{0}” with argument(s) currentGroupMode=\"{1}\" ({2})", plugin.Name, currentGroupMode, invocationId));
            using(PreventDisposing())
            {
                // One projector instance serves every table in the result.
                var projector = new IxteMex.Api.V10Preview2.Data.Projector();
                // Select is lazy, so ToList forces every projection to run while the
                // PreventDisposing scope is still open and supplies the Count used in the end
                // trace; for 3 tables the trace reads "with 3 items".
                var result = GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetTables from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Returns nothing to the plugin, so the only outcome it sees is that the inner member
        /// completes or throws; the exciseStamps collection is logged by its ToString.
        /// </summary>
        void IOperationServiceInternal.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ExistsEgaisMarkInfo", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method ExistsEgaisMarkInfo from plugin “{0}” with argument(s) exciseStamps=\"{1}\" fsRarId=\"{2}\" ({3})", plugin.Name, exciseStamps, fsRarId, invocationId));
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “ExistsEgaisMarkInfo” cannot be called using operation service of notification event handler, use default operation service.");
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExistsEgaisMarkInfo operation", plugin.Name);
                ExistsEgaisMarkInfo(exciseStamps, fsRarId);
                Log.Trace(string.Format("End method ExistsEgaisMarkInfo from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// Restricted to the default extension point; the boolean from the inner member is returned
        /// and written to the end trace as True or False.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashConnected()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("IsMainCashConnected", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method IsMainCashConnected from plugin “{0}” ({1})", plugin.Name, invocationId));
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “IsMainCashConnected” cannot be called using operation service of notification event handler, use default operation service.");
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsMainCashConnected operation", plugin.Name);
                var result = IsMainCashConnected();
                Log.Trace(string.Format("End method IsMainCashConnected from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Same shape as IsMainCashConnected, delegating to IsMainCashPresent and logging its
        /// boolean result.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashPresent()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("IsMainCashPresent", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method IsMainCashPresent from plugin “{0}” ({1})", plugin.Name, invocationId));
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “IsMainCashPresent” cannot be called using operation service of notification event handler, use default operation service.");
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsMainCashPresent operation", plugin.Name);
                var result = IsMainCashPresent();
                Log.Trace(string.Format("End method IsMainCashPresent from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Overload keyed by excise stamp and fsRarId that returns pairs of a Guid and an int;
        /// neither string is checked here.
        /// </summary>
        IReadOnlyCollection<ValueTuple<Guid, int>> IOperationServiceInternal.GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId)
        {
            var invocationId = Guid.NewGuid();
            // Both overloads record the metric under the same name, so the metric alone cannot
            // tell which overload ran; only the argument names in the start trace differ.
            BrarovoMetrics.RecordWithTags("GetEgaisProductPackageVolumes", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetEgaisProductPackageVolumes from plugin “{0}” with argument(s) exciseStamp=\"{1}\" fsRarId=\"{2}\" ({3})", plugin.Name, exciseStamp, fsRarId, invocationId));
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
                var result = GetEgaisProductPackageVolumes(exciseStamp, fsRarId);
                Log.Trace(string.Format("End method GetEgaisProductPackageVolumes from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Overload keyed by a product Guid that returns bare int volumes; overload resolution on
        /// the inner call picks the member taking a single Guid.
        /// </summary>
        IReadOnlyCollection<int> IOperationServiceInternal.GetEgaisProductPackageVolumes(Guid productId)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetEgaisProductPackageVolumes", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetEgaisProductPackageVolumes from plugin “{0}” with argument(s) productId=\"{1}\" ({2})", plugin.Name, productId, invocationId));
            if(extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
                var result = GetEgaisProductPackageVolumes(productId);
                Log.Trace(string.Format("End method GetEgaisProductPackageVolumes from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }
    }
}
