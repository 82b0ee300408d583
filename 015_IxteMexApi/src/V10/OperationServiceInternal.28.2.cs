/*
 * Exposes the V10 plugin operations as explicit interface implementations, and each one wraps a
 * same-named overload defined elsewhere in the class. Every wrapper takes the same steps. It makes
 * a new GUID to pair its start and end trace lines, records a metric tagged with the API version
 * and the plugin's name and version, and writes a start trace. Where the operation needs it, the
 * wrapper then checks arguments and converts interface arguments to source objects with Get*Source
 * helpers. The inner call always runs inside a PreventDisposing scope. Several operations throw
 * unless the instance's extensionPoint field is None, and kitchen order and table results are
 * passed through Data.Projector before they are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
    /// <summary>
    /// Internal realization of operation service.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <inheritdoc />
        Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
        {
            // A new GUID per call appears in both the start and end trace lines, so the two can be
            // matched when calls from several plugins interleave in the log.
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "GetCashMemoMarkup";
            // The tag dictionary is built fresh on every call. ApiVersion is fixed to "V10" for
            // all operations here, and the plugin name and version come from the instance's plugin
            // field.
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            // The metric is recorded before any argument check or extensionPoint check, so calls
            // that then throw are still counted.
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // Only the device's Id is logged, not the whole object. A null device becomes a null
            // Guid?, which string.Format renders as an empty string, giving printingDeviceInfo="".
            // The message is built before Log.Trace is called, whatever the log level.
            Log.Trace(string.Format("Start method GetCashMemoMarkup from plugin “{0}” with argument(s) pastOrder=\"{1}\" printingDeviceInfo=\"{2}\" ({3})", plugin.Name, pastOrder, printingDeviceInfo == null ? (Guid?)null : printingDeviceInfo.Id, operationInvocationId));
            // This check runs after the start trace, so a null pastOrder still leaves a start line
            // with pastOrder="" and no matching end line.
            if (pastOrder == null)
            {
                throw new ArgumentNullException("pastOrder");
            }
            // printingDeviceInfo is optional, and null goes through as a null source. Any other
            // value is converted by GetPrintingDeviceInfoSource before the PreventDisposing scope
            // opens, so a failure in that conversion happens outside the scope.
            var printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);
            // The object returned by PreventDisposing is disposed when this block exits, whether
            // the inner call returns or throws. The end trace sits inside the block, so it is
            // written only when the inner call succeeds.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
                // The private overload receives the converted device source, not the plugin's
                // interface object.
                var result = GetCashMemoMarkup(pastOrder, printingDeviceInfoSource);
                Log.Trace(string.Format("End method GetCashMemoMarkup from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }
        
        /// <inheritdoc />
        void IOperationServiceInternal.ResetOrderCounter()
        {
            var operationInvocationId = Guid.NewGuid();
            // methodName plays the role metricName plays in the other wrappers: it names both the
            // recorded metric and the operation in the exception message.
            const string methodName = "ResetOrderCounter";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(methodName, metricTags);
            
            Log.Trace(string.Format("Start method ResetOrderCounter from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            // Only an instance whose extensionPoint is None may reset the counter. Any other value
            // throws InvalidOperationException after the metric and start trace are already
            // recorded, and the inner ResetOrderCounter is never reached.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{methodName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
                // Nothing is returned, so the end trace carries only the plugin name and
                // invocation id.
                ResetOrderCounter();
                Log.Trace(string.Format("End method ResetOrderCounter from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            }
        }
        
        /// <inheritdoc />
        IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "GetCardLoyaltyDiscounts";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // orderId is a Guid, so no null check is needed. This operation also has no
            // extensionPoint check and no debug line, so it runs through any instance.
            Log.Trace(string.Format("Start method GetCardLoyaltyDiscounts from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", plugin.Name, orderId, operationInvocationId));
            using (PreventDisposing())
            {
                // If the inner call throws, the exception leaves the using block and no end trace
                // is written for this invocation id.
                var result = GetCardLoyaltyDiscounts(orderId);
                Log.Trace(string.Format("End method GetCardLoyaltyDiscounts from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }
        
        /// <inheritdoc />
        IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "GetKitchenOrders";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // Like GetCardLoyaltyDiscounts, this operation is not restricted by extensionPoint,
            // and includeExternalData is passed to the inner call unchanged.
            Log.Trace(string.Format("Start method GetKitchenOrders from plugin “{0}” with argument(s) includeExternalData=\"{1}\" ({2})", plugin.Name, includeExternalData, operationInvocationId));
            using (PreventDisposing())
            {
                var result = GetKitchenOrders(includeExternalData);
                Log.Trace(string.Format("End method GetKitchenOrders from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }

        /// <inheritdoc />
        IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IOrder baseOrder)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "TryGetKitchenOrderByOrder";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // baseOrder is logged by its Id only. There is no null check here, so a null baseOrder
            // reaches the inner TryGetKitchenOrderByOrder as it is.
            Log.Trace(string.Format("Start method TryGetKitchenOrderByOrder from plugin “{0}” with argument(s) baseOrder=\"{1}\" ({2})", plugin.Name, baseOrder is null ? (Guid?)null : baseOrder.Id, operationInvocationId));
            using (PreventDisposing())
            {
                // A new Data.Projector is created for each call to turn the inner result into the
                // IKitchenOrder handed to the plugin. The projection runs inside the
                // PreventDisposing scope, before the end trace.
                var result = new Data.Projector().CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
                Log.Trace(string.Format("End method TryGetKitchenOrderByOrder from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }
        
        /// <inheritdoc />
        IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "GetExternalNotificationSubscription";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // subscriptionName is logged as given and is not validated here, so any check on it is
            // left to the inner call.
            Log.Trace(string.Format("Start method GetExternalNotificationSubscription from plugin “{0}” with argument(s) subscriptionName=\"{1}\" ({2})", plugin.Name, subscriptionName, operationInvocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
                // The observable is returned straight to the plugin. The PreventDisposing scope
                // covers only obtaining it, because the scope ends when this method returns,
                // before anything subscribes.
                var result = GetExternalNotificationSubscription(subscriptionName);
                Log.Trace(string.Format("End method GetExternalNotificationSubscription from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }
        
        /// <inheritdoc />
        void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "InvokeExternalNotification";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // notificationData is written verbatim into the trace line, so its full content
            // appears in the log at trace level.
            Log.Trace(string.Format("Start method InvokeExternalNotification from plugin “{0}” with argument(s) subscriptionName=\"{1}\" notificationData=\"{2}\" ({3})", plugin.Name, subscriptionName, notificationData, operationInvocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
                // This is the only wrapper here that passes its operationInvocationId into the
                // inner call, which lets the inner work be tied to this call's start and end trace
                // lines.
                InvokeExternalNotification(subscriptionName, notificationData, operationInvocationId);
                Log.Trace(string.Format("End method InvokeExternalNotification from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            }
        }

        /// <inheritdoc />
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string egaisAmount, int? packageVolume)> egaisUnsealProductData, string fsRarId, DateTime chequeDate, IUser user, IRestaurantSection section)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "AddEgaisMarkEventForCocktailsVolume";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // The tuple collection is logged through its own string form, and user and section are
            // logged by Id only, with null shown as an empty value.
            Log.Trace(string.Format("Start method AddEgaisMarkEventForCocktailsVolume from plugin “{0}” with argument(s) egaisUnsealProductData=\"{1}\" fsRarId=\"{2}\" chequeDate=\"{3}\" user=\"{4}\" section=\"{5}\" ({6})", plugin.Name, egaisUnsealProductData, fsRarId, chequeDate, user is null ? (Guid?)null : user.Id, section is null ? (Guid?)null : section.Id, operationInvocationId));
            // user is required. Its null check comes before the extensionPoint check, so a null
            // user raises ArgumentNullException even on a restricted instance.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                // The metric name doubles as the operation name in this message.
                throw new InvalidOperationException($"Method “{metricName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // Both conversions run before the PreventDisposing scope opens. section is optional
            // and becomes a null source when null. egaisUnsealProductData, fsRarId and chequeDate
            // go through unchecked.
            var userSource = GetUserSource(user);
            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
                AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userSource, sectionSource);
                Log.Trace(string.Format("End method AddEgaisMarkEventForCocktailsVolume from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            }
        }
        
        /// <inheritdoc />
        void IOperationServiceInternal.AddEgaisMarkEventForBeer(IReadOnlyCollection<(Guid productId, decimal? packageVolume)> egaisUnsealProductData, string fsRarId, DateTime openTime, IUser user, IRestaurantSection section)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "AddEgaisMarkEventForBeer";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // The steps match the cocktails variant. Only the tuple shape differs (a product Guid
            // with a decimal? volume instead of a string amount with an int? volume), and openTime
            // takes the place of chequeDate.
            Log.Trace(string.Format("Start method AddEgaisMarkEventForBeer from plugin “{0}” with argument(s) egaisUnsealProductData=\"{1}\" fsRarId=\"{2}\" openTime=\"{3}\" user=\"{4}\" section=\"{5}\" ({6})", plugin.Name, egaisUnsealProductData, fsRarId, openTime, user is null ? (Guid?)null : user.Id, section is null ? (Guid?)null : section.Id, operationInvocationId));
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{metricName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // As in the cocktails variant, user is always converted, while section is converted
            // only when present.
            var userSource = GetUserSource(user);
            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForBeer operation", plugin.Name);
                AddEgaisMarkEventForBeer(egaisUnsealProductData, fsRarId, openTime, userSource, sectionSource);
                Log.Trace(string.Format("End method AddEgaisMarkEventForBeer from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            }
        }

        /// <inheritdoc />
        IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "GetAlcoholMarkingPluginNomenclature";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // The operation takes no arguments, so the extensionPoint check below is its only
            // guard.
            Log.Trace(string.Format("Start method GetAlcoholMarkingPluginNomenclature from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{metricName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
                // The collection from the inner call is returned unchanged, with no projection
                // step.
                var result = GetAlcoholMarkingPluginNomenclature();
                Log.Trace(string.Format("End method GetAlcoholMarkingPluginNomenclature from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }
        
        /// <inheritdoc />
        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid productId, int? packageVolume, string egaisAmount, string productedData, decimal productedWeight)> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "AddEventToProcessProductDatasIntoClosed";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // The list is logged as its item count. The cast to object lets the conditional mix
            // the "null" string with the int from Count(): three entries log "productDatas within
            // 3 items", and a null list logs "productDatas within null items".
            Log.Trace(string.Format("Start method AddEventToProcessProductDatasIntoClosed from plugin “{0}” with argument(s) productDatas within {1} items fsRarId=\"{2}\" date=\"{3}\" user=\"{4}\" cashRegisterNumber=\"{5}\" shift=\"{6}\" chequeNumber=\"{7}\" ({8})", plugin.Name, productDatas is null ? "null" : (object)productDatas.Count(), fsRarId, date, user is null ? (Guid?)null : user.Id, cashRegisterNumber, shift, chequeNumber, operationInvocationId));
            // Six arguments are checked in declaration order, and the first null one is named in
            // the ArgumentNullException. Empty strings and an empty list pass these checks, and
            // date is a DateTime, so it cannot be null.
            if (productDatas == null)
            {
                throw new ArgumentNullException("productDatas");
            }
            if (fsRarId == null)
            {
                throw new ArgumentNullException("fsRarId");
            }
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (cashRegisterNumber == null)
            {
                throw new ArgumentNullException("cashRegisterNumber");
            }
            if (shift == null)
            {
                throw new ArgumentNullException("shift");
            }
            if (chequeNumber == null)
            {
                throw new ArgumentNullException("chequeNumber");
            }
            // The extensionPoint check runs only after every null check passes, so a null argument
            // is reported before a restricted instance is.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{metricName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // Only user is converted to a source. The list and the strings reach the inner call as
            // given.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
                AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
                Log.Trace(string.Format("End method AddEventToProcessProductDatasIntoClosed from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            }
        }

        /// <inheritdoc />
        IReadOnlyList<ITable> IOperationServiceInternal.GetTables(bool currentGroupMode)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "GetTables";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            Log.Trace(string.Format("Start method GetTables from plugin “{0}” with argument(s) currentGroupMode=\"{1}\" ({2})", plugin.Name, currentGroupMode, operationInvocationId));
            using (PreventDisposing())
            {
                // One projector is shared by every table returned in this call.
                var projector = new Data.Projector();
                // ToList forces every projection to run inside the PreventDisposing scope and
                // provides the count for the end trace. For example, five tables from the inner
                // call log "with 5 items". currentGroupMode is passed through unchanged.
                var result = GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetTables from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, operationInvocationId));
                return result;
            }
        }
        
        /// <inheritdoc />
        void IOperationServiceInternal.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId)
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "ExistsEgaisMarkInfo";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            // exciseStamps is logged through the collection's own string form, not item by item.
            // Neither argument is null-checked here.
            Log.Trace(string.Format("Start method ExistsEgaisMarkInfo from plugin “{0}” with argument(s) exciseStamps=\"{1}\" fsRarId=\"{2}\" ({3})", plugin.Name, exciseStamps, fsRarId, operationInvocationId));
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{metricName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExistsEgaisMarkInfo operation", plugin.Name);
                // Nothing from the inner call is returned to the plugin, so this wrapper either
                // completes or lets the inner exception propagate.
                ExistsEgaisMarkInfo(exciseStamps, fsRarId);
                Log.Trace(string.Format("End method ExistsEgaisMarkInfo from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            }
        }

        /// <inheritdoc />
        bool IOperationServiceInternal.IsMainCashConnected()
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "IsMainCashConnected";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            Log.Trace(string.Format("Start method IsMainCashConnected from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            // Both main-cash queries, this one and IsMainCashPresent, are limited to instances
            // whose extensionPoint is None.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{metricName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsMainCashConnected operation", plugin.Name);
                var result = IsMainCashConnected();
                // The bool result appears in the end trace as True or False.
                Log.Trace(string.Format("End method IsMainCashConnected from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }

        /// <inheritdoc />
        bool IOperationServiceInternal.IsMainCashPresent()
        {
            var operationInvocationId = Guid.NewGuid();
            const string metricName = "IsMainCashPresent";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            Log.Trace(string.Format("Start method IsMainCashPresent from plugin “{0}” ({1})", plugin.Name, operationInvocationId));
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{metricName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsMainCashPresent operation", plugin.Name);
                var result = IsMainCashPresent();
                // The end trace mirrors IsMainCashConnected, so the two differ in the log only by
                // method name.
                Log.Trace(string.Format("End method IsMainCashPresent from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }
        
        /// <inheritdoc />
        IReadOnlyCollection<(Guid productId, int volume)> IOperationServiceInternal.GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId)
        {
            var operationInvocationId = Guid.NewGuid();
            // This overload shares its metric name with the productId overload below, so the
            // metric alone cannot tell the two apart. Only the start trace arguments can.
            const string metricName = "GetEgaisProductPackageVolumes";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            Log.Trace(string.Format("Start method GetEgaisProductPackageVolumes from plugin “{0}” with argument(s) exciseStamp=\"{1}\" fsRarId=\"{2}\" ({3})", plugin.Name, exciseStamp, fsRarId, operationInvocationId));
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{metricName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
                // The exciseStamp and fsRarId are forwarded unchecked, and the (productId, volume)
                // pairs are returned as the inner call produced them.
                var result = GetEgaisProductPackageVolumes(exciseStamp, fsRarId);
                Log.Trace(string.Format("End method GetEgaisProductPackageVolumes from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }
        
        /// <inheritdoc />
        IReadOnlyCollection<int> IOperationServiceInternal.GetEgaisProductPackageVolumes(Guid productId)
        {
            var operationInvocationId = Guid.NewGuid();
            // The same metric name as the stamp-based overload above, with the same extensionPoint
            // restriction.
            const string metricName = "GetEgaisProductPackageVolumes";
            var metricTags = new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            };
            BrarovoMetrics.RecordWithTags(metricName, metricTags);
            
            Log.Trace(string.Format("Start method GetEgaisProductPackageVolumes from plugin “{0}” with argument(s) productId=\"{1}\" ({2})", plugin.Name, productId, operationInvocationId));
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{metricName}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
                // This lookup uses the product id alone, with no excise stamp or fsRarId, and
                // returns only volumes, without product ids.
                var result = GetEgaisProductPackageVolumes(productId);
                Log.Trace(string.Format("End method GetEgaisProductPackageVolumes from plugin “{0}” with {1} ({2})", plugin.Name, result, operationInvocationId));
                return result;
            }
        }
    }
}
