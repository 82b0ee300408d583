extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Helpers;
#pragma warning disable 618, 612

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : global::IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IxteMexApiV10Preview1::IxteMex.Api.V10Preview1.IOperationServiceInternal {
        /// <summary>
        /// Resolves the add-on's user to its source object before entering PreventDisposing, so an
        /// unknown user fails before the guarded section. The result comes back through a
        /// projector, which turns the source team into the API shape the add-on receives.
        /// </summary>
        IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam IxteMexApiV10Preview1::IxteMex.Api.V10Preview1.IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser user) {
            var callId = Guid.NewGuid();
            // Metrics and the start trace come first, before any argument check, so calls that are
            // rejected for null arguments are still counted and logged. The same tags, API version
            // and add-on name and version, are used in every method here.
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("TryGetWaiterTeamForUser", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Only the user's Id is logged, through a null-conditional access, so the trace line
            // can be written even when user is null, just before the null check throws.
            Log.Trace(string.Format("Start method TryGetWaiterTeamForUser from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, (user?.Id), callId));
            // The parameter name passed to ArgumentNullException matches the interface parameter,
            // so the add-on sees which argument it left null.
            if(user == null) throw new ArgumentNullException("user");
            var userSource = GetUserSource(user);
            // PreventDisposing wraps the actual work, so this service object stays usable for the
            // whole call even if a disconnect is requested meanwhile. Everything that touches
            // terminal state happens inside this block.
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
                // A null from the inner lookup is passed straight to the projector, and the end
                // trace then logs whatever the projector returns.
                var result = new Data.Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
                Log.Trace(string.Format("End method TryGetWaiterTeamForUser from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        // RegisterBuildEInvoiceOrderItemsHandler is built from OperationService.Marshal.cs, whose tuple names are the interface's: this copy stays out of the build.
#if REPEAT_OF_OPERATION_SERVICE_MARSHAL
        /// <summary>
        /// The add-on passes a remotable function that receives the order, delivery client, split
        /// mode, per-item dynamic quantities and the default items, and returns the items to use
        /// for the e-invoice.
        /// </summary>
        IDisposable IxteMexApiV10Preview1::IxteMex.Api.V10Preview1.IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers.IRemotableFunc<(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder order, Guid? deliveryServicesClient, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.PaymentSplitMode paySplitMode, IReadOnlyCollection<(Guid? Id, decimal Quantity, bool CanFreeze)> orderItemsDynamicQuantity, IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.UI.VatInvoiceOrderItem> defaultOrderItems), IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.UI.VatInvoiceOrderItem>> callback) {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("RegisterBuildEInvoiceOrderItemsHandler", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, callId));
            // The callback is the only argument, so this is the only null check before
            // registration.
            if(callback == null) throw new ArgumentNullException("callback");
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
                // InvokeRemotable adapts the cross-domain callback so the terminal can call it
                // like a local function.
                var handler = RegisterBuildEInvoiceOrderItemsHandler(callback.InvokeRemotable());
                // The handler is also registered as a resource of the add-on, so it is released
                // along with the add-on's other resources, not only when the add-on disposes the
                // returned object.
                plugin.AddResource(handler);
                // The add-on receives a remotable wrapper around the handler, so disposing it from
                // the add-on side unregisters the handler across the remoting boundary.
                var result = new global::IxteMex.Api.Extensions.RemotableDisposable(handler);
                Log.Trace(string.Format("End method RegisterBuildEInvoiceOrderItemsHandler from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }
#endif

        /// <summary>
        /// This overload works on an order object that the add-on already holds. The key and the
        /// item must be non-null; an empty key is passed on unchanged.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, ExternalDataItem externalDataItem)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("AddOrUpdateKitchevaldeNexternalData", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" externalDataItem=\"{3}\" ({4})", plugin.Name, (order?.Id), key, externalDataItem, callId));
            if(order == null) throw new ArgumentNullException("order");
            if(key == null) throw new ArgumentNullException("key");
            if(externalDataItem == null) throw new ArgumentNullException("externalDataItem");
            // The order is mapped to its source before PreventDisposing, so an order that cannot
            // be resolved fails without entering the guarded section.
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(orderSource, key, externalDataItem);
                Log.Trace(string.Format("End method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// This overload identifies the order only by Guid. There is no null check for the id, and
        /// it does no source lookup here; resolving the id is left to the inner call.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("AddOrUpdateKitchevaldeNexternalData", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" key=\"{2}\" externalDataItem=\"{3}\" ({4})", plugin.Name, kitchenOrderId, key, externalDataItem, callId));
            if(key == null) throw new ArgumentNullException("key");
            if(externalDataItem == null) throw new ArgumentNullException("externalDataItem");
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);
                Log.Trace(string.Format("End method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// Deletes one key from the order's external data. Only null arguments are rejected here.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IKitchenOrder order, string key)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("DeleteKitchevaldeNexternalData", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method DeleteKitchevaldeNexternalData from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})", plugin.Name, (order?.Id), key, callId));
            if(order == null) throw new ArgumentNullException("order");
            if(key == null) throw new ArgumentNullException("key");
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
                DeleteKitchevaldeNexternalData(orderSource, key);
                Log.Trace(string.Format("End method DeleteKitchevaldeNexternalData from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// The Try prefix suggests a missing key may come back as null rather than an exception.
        /// The shown code only passes the inner result through unchanged.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("TryGetKitchevaldeNexternalDataByKey", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})", plugin.Name, (order?.Id), key, callId));
            if(order == null) throw new ArgumentNullException("order");
            if(key == null) throw new ArgumentNullException("key");
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                var result = TryGetKitchevaldeNexternalDataByKey(orderSource, key);
                Log.Trace(string.Format("End method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        /// <summary>
        /// This is the id-based counterpart of the lookup above, with the same key check but
        /// without resolving the order first.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("TryGetKitchevaldeNexternalDataByKey", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" key=\"{2}\" ({3})", plugin.Name, kitchenOrderId, key, callId));
            if(key == null) throw new ArgumentNullException("key");
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                var result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
                Log.Trace(string.Format("End method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        /// <summary>
        /// The item is addressed by baseOrderItemId inside the given order. The Guid itself is not
        /// validated here.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("AddOrUpdateKitchenOrderItemExternalData", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method AddOrUpdateKitchenOrderItemExternalData from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" key=\"{3}\" externalDataItem=\"{4}\" ({5})", plugin.Name, (order?.Id), baseOrderItemId, key, externalDataItem, callId));
            if(order == null) throw new ArgumentNullException("order");
            if(key == null) throw new ArgumentNullException("key");
            if(externalDataItem == null) throw new ArgumentNullException("externalDataItem");
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                AddOrUpdateKitchenOrderItemExternalData(orderSource, baseOrderItemId, key, externalDataItem);
                Log.Trace(string.Format("End method AddOrUpdateKitchenOrderItemExternalData from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// Removes one key from one item's external data, following the same argument rules as the
        /// add path.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItemExternalData", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method DeleteKitchenOrderItemExternalData from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" key=\"{3}\" ({4})", plugin.Name, (order?.Id), baseOrderItemId, key, callId));
            if(order == null) throw new ArgumentNullException("order");
            if(key == null) throw new ArgumentNullException("key");
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                DeleteKitchenOrderItemExternalData(orderSource, baseOrderItemId, key);
                Log.Trace(string.Format("End method DeleteKitchenOrderItemExternalData from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// Per-item lookup. The result, possibly null, is logged and returned unchanged.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("TryGetKitchenOrderItemExternalDataByKey", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetKitchenOrderItemExternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" key=\"{3}\" ({4})", plugin.Name, (order?.Id), baseOrderItemId, key, callId));
            if(order == null) throw new ArgumentNullException("order");
            if(key == null) throw new ArgumentNullException("key");
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", plugin.Name);
                var result = TryGetKitchenOrderItemExternalDataByKey(orderSource, baseOrderItemId, key);
                Log.Trace(string.Format("End method TryGetKitchenOrderItemExternalDataByKey from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        /// <summary>
        /// publicDataOnly is passed through to the inner call, which decides what counts as public.
        /// The whole dictionary is formatted into the end trace.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("GetKitchenOrderItemAllExternalData", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetKitchenOrderItemAllExternalData from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" publicDataOnly=\"{3}\" ({4})", plugin.Name, (order?.Id), baseOrderItemId, publicDataOnly, callId));
            if(order == null) throw new ArgumentNullException("order");
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", plugin.Name);
                var result = GetKitchenOrderItemAllExternalData(orderSource, baseOrderItemId, publicDataOnly);
                Log.Trace(string.Format("End method GetKitchenOrderItemAllExternalData from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        /// <summary>
        /// This is the order-level counterpart of the per-item dictionary above, with the same
        /// publicDataOnly pass-through.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IKitchenOrder order, bool publicDataOnly)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("GetKitchenOrderAllExternalData", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetKitchenOrderAllExternalData from plugin “{0}” with argument(s) order=\"{1}\" publicDataOnly=\"{2}\" ({3})", plugin.Name, (order?.Id), publicDataOnly, callId));
            if(order == null) throw new ArgumentNullException("order");
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", plugin.Name);
                var result = GetKitchenOrderAllExternalData(orderSource, publicDataOnly);
                Log.Trace(string.Format("End method GetKitchenOrderAllExternalData from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        /// <summary>
        /// The interface name says External, but it forwards to AddOrUpdateKitchenOrderTab. Both
        /// the order and the tab name are required.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IKitchenOrder order, string tabName)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("AddOrUpdateExternalKitchenOrderTab", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method AddOrUpdateExternalKitchenOrderTab from plugin “{0}” with argument(s) order=\"{1}\" tabName=\"{2}\" ({3})", plugin.Name, (order?.Id), tabName, callId));
            if(order == null) throw new ArgumentNullException("order");
            if(tabName == null) throw new ArgumentNullException("tabName");
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
                AddOrUpdateKitchenOrderTab(orderSource, tabName);
                Log.Trace(string.Format("End method AddOrUpdateExternalKitchenOrderTab from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// Takes no tab name, so it removes the order's tab as a whole.
        /// </summary>
        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IKitchenOrder order)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("DeleteExternalKitchenOrderTab", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method DeleteExternalKitchenOrderTab from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, (order?.Id), callId));
            if(order == null) throw new ArgumentNullException("order");
            var orderSource = GetKitchenOrderSource(order);
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
                DeleteKitchenOrderTab(orderSource);
                Log.Trace(string.Format("End method DeleteExternalKitchenOrderTab from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// Moves the group's main terminal role to newTerminal. Credentials are required and are
        /// not written to the trace; only the terminal Id is logged.
        /// </summary>
        void IOperationServiceInternal.ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials)
        {
            var callId = Guid.NewGuid();
            global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("ChangeGroupMainTerminal", new Dictionary<string, object>{ { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method ChangeGroupMainTerminal from plugin “{0}” with argument(s) newTerminal=\"{1}\" ({2})", plugin.Name, (newTerminal?.Id), callId));
            // Credentials are checked before the terminal, so when both are null the exception
            // names credentials.
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(newTerminal == null) throw new ArgumentNullException("newTerminal");
            // Only the default operation service may make this call. An instance created for a
            // notification handler has a non-None extension point and is rejected before any
            // lookup.
            if(extensionPoint!=ExtensionPoints.None) throw new InvalidOperationException("Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            var newTerminalSource = GetTerminalSource(newTerminal);
            using(PreventDisposing()) {
                // The credentials are turned into a user inside the guarded block, and that user
                // performs the change.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", plugin.Name);
                ChangeGroupMainTerminal(userSource, newTerminalSource);
                Log.Trace(string.Format("End method ChangeGroupMainTerminal from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }
    }
}
