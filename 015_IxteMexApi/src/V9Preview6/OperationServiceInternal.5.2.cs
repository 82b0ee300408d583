/*
 * Exposes host operations to a plugin as explicit interface members, and every one follows the
 * same wrapper pattern. It traces the arguments, rejects null reference arguments with
 * ArgumentNullException, and turns API objects into internal source objects through the Get*Source
 * helpers. Then, inside a PreventDisposing scope, it logs the calling plugin's name, delegates to
 * an internal method of the same or a related name, and traces and returns the result. Some
 * results are projected through Projector before they are returned, and a registered callback is
 * added to the plugin's resources and wrapped in RemotableDisposable. Calls that take credentials
 * or touch custom data throw unless extensionPoint is ExtensionPoints.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview6.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.RemotingHelpers;
namespace IxteMex.Api.V9Preview6 {
    /// <summary>
    /// Internal operation service.
    /// </summary>
    /// <seealso cref="IOperationServiceInternal" />
    /// <seealso cref="DisconnectableMarshalByRefObject" />
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Takes a Guid, so it has no null check and no source conversion, and returns the internal
        /// result as is, without projection.
        /// </summary>
        Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId) {
            Log.Trace($"Start method TryGetRideByDeliveryOrderId with argument(s) orderId={orderId} ");
            // The using block releases the PreventDisposing scope when the delegated call returns
            // or throws, so the trace line below is only written on success.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", (object)this.plugin.Name
);
                var __result = TryGetRideByDeliveryOrderId(orderId
);
                Log.Trace($"End method TryGetRideByDeliveryOrderId with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// Checks for null first, because GetUserSource needs the API user. The conversion runs
        /// before the PreventDisposing scope is entered, so a failed conversion never opens the
        /// scope.
        /// </summary>
        IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IUser user) {
            Log.Trace ($"Start method TryGetWaiterTeamForUser with argument(s) user={user} ");
            if (user == null) throw new ArgumentNullException(nameof(user));
            var userSource = GetUserSource(user);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", (object)this.plugin.Name
);
                // The internal lookup works on the user source, and its result is turned into the
                // API-side waiter team by a fresh Projector before it goes back to the plugin.
                var __result = new Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
                Log.Trace ($"End method TryGetWaiterTeamForUser with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// Registers a plugin callback that receives the order, an optional Guid, the split mode, a
        /// collection of (Guid?, decimal, bool) tuples and a collection of items, and returns the
        /// item collection. The handle returned to the plugin is what it uses to end the
        /// registration.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(RemotableFunc<ValueTuple<IOrder, Guid?, PaymentSplitMode, IReadOnlyCollection<ValueTuple<Guid?, decimal, bool>>, IReadOnlyCollection<VatInvoiceOrderItem>>, IReadOnlyCollection<VatInvoiceOrderItem>> callback) {
            Log.Trace ($"Start method RegisterBuildEInvoiceOrderItemsHandler with argument(s) callback={callback} ");
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", (object)this.plugin.Name
);
                var __result = RegisterBuildEInvoiceOrderItemsHandler(callback
);
                // The same registration object goes to the plugin's resource list here and into
                // the remotable wrapper below, so the plugin instance and the caller hold
                // references to one registration.
                this.plugin.AddResource(__result);
                // The raw IDisposable is wrapped in RemotableDisposable before it crosses back to
                // the plugin, and the trace logs this wrapper rather than the inner registration.
                var __result2 = new RemotableDisposable(__result
);
                Log.Trace ($"End method RegisterBuildEInvoiceOrderItemsHandler with {__result2}");
                return __result2;
            }
        }
        /// <summary>
        /// This overload identifies the kitchen order by object and resolves it through
        /// GetKitchenOrderSource after all three null checks pass. An empty key passes these
        /// checks; only null is rejected.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, ExternalDataItem externalDataItem) {
            Log.Trace ($"Start method AddOrUpdateKitchevaldeNexternalData with argument(s) order={order} key={key} externalDataItem={externalDataItem} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", (object)this.plugin.Name
);
                AddOrUpdateKitchevaldeNexternalData(orderSource, key, externalDataItem
);
                Log.Trace ($"End method AddOrUpdateKitchevaldeNexternalData");
            }
        }
        /// <summary>
        /// This overload takes the kitchen order id directly, so there is no order null check and
        /// no source lookup, and the Guid, including Guid.Empty, is passed through unchanged.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem) {
            Log.Trace ($"Start method AddOrUpdateKitchevaldeNexternalData with argument(s) kitchenOrderId={kitchenOrderId} key={key} externalDataItem={externalDataItem} ");
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", (object)this.plugin.Name
);
                AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem
);
                Log.Trace ($"End method AddOrUpdateKitchevaldeNexternalData");
            }
        }
        /// <summary>
        /// Delete takes no data item, so only the order and key are checked. The order is resolved
        /// to its source before the scope opens, as in the add overload.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IKitchenOrder order, string key) {
            Log.Trace ($"Start method DeleteKitchevaldeNexternalData with argument(s) order={order} key={key} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", (object)this.plugin.Name
);
                DeleteKitchevaldeNexternalData(orderSource, key
);
                Log.Trace ($"End method DeleteKitchevaldeNexternalData");
            }
        }
        /// <summary>
        /// The lookup returns a string, and any null or missing-key result comes from the internal
        /// method, since the wrapper adds no handling of its own.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key) {
            Log.Trace ($"Start method TryGetKitchevaldeNexternalDataByKey with argument(s) order={order} key={key} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", (object)this.plugin.Name
);
                var __result = TryGetKitchevaldeNexternalDataByKey(orderSource, key
);
                Log.Trace ($"End method TryGetKitchevaldeNexternalDataByKey with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// The Guid overload of the lookup checks only the key and hands the id straight through.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key) {
            Log.Trace ($"Start method TryGetKitchevaldeNexternalDataByKey with argument(s) kitchenOrderId={kitchenOrderId} key={key} ");
            if (key == null) throw new ArgumentNullException(nameof(key));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", (object)this.plugin.Name
);
                var __result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key
);
                Log.Trace ($"End method TryGetKitchevaldeNexternalDataByKey with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// Item-level external data is addressed by the kitchen order plus baseOrderItemId. The
        /// Guid is not validated here, so any value, Guid.Empty included, reaches the internal
        /// method.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem) {
            Log.Trace ($"Start method AddOrUpdateKitchenOrderItemExternalData with argument(s) order={order} baseOrderItemId={baseOrderItemId} key={key} externalDataItem={externalDataItem} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", (object)this.plugin.Name
);
                AddOrUpdateKitchenOrderItemExternalData(orderSource, baseOrderItemId, key, externalDataItem
);
                Log.Trace ($"End method AddOrUpdateKitchenOrderItemExternalData");
            }
        }
        /// <summary>
        /// Mirrors the item-level add, minus the data item: order and key must be non-null, and the
        /// item id is passed as given.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key) {
            Log.Trace ($"Start method DeleteKitchenOrderItemExternalData with argument(s) order={order} baseOrderItemId={baseOrderItemId} key={key} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", (object)this.plugin.Name
);
                DeleteKitchenOrderItemExternalData(orderSource, baseOrderItemId, key
);
                Log.Trace ($"End method DeleteKitchenOrderItemExternalData");
            }
        }
        /// <summary>
        /// Item-level lookup by key. The order goes through GetKitchenOrderSource before the scope
        /// opens, and the result string is returned without change.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key) {
            Log.Trace ($"Start method TryGetKitchenOrderItemExternalDataByKey with argument(s) order={order} baseOrderItemId={baseOrderItemId} key={key} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", (object)this.plugin.Name
);
                var __result = TryGetKitchenOrderItemExternalDataByKey(orderSource, baseOrderItemId, key
);
                Log.Trace ($"End method TryGetKitchenOrderItemExternalDataByKey with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// publicDataOnly is forwarded unchanged, and the filtering it selects happens in the
        /// internal method. There is no key here, so the order is the only null-checked argument.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly) {
            Log.Trace ($"Start method GetKitchenOrderItemAllExternalData with argument(s) order={order} baseOrderItemId={baseOrderItemId} publicDataOnly={publicDataOnly} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", (object)this.plugin.Name
);
                var __result = GetKitchenOrderItemAllExternalData(orderSource, baseOrderItemId, publicDataOnly
);
                Log.Trace ($"End method GetKitchenOrderItemAllExternalData with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// Order-level counterpart of the item-level call above. It takes no item id and returns
        /// the internal dictionary directly.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IKitchenOrder order, bool publicDataOnly) {
            Log.Trace ($"Start method GetKitchenOrderAllExternalData with argument(s) order={order} publicDataOnly={publicDataOnly} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", (object)this.plugin.Name
);
                var __result = GetKitchenOrderAllExternalData(orderSource, publicDataOnly
);
                Log.Trace ($"End method GetKitchenOrderAllExternalData with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// The interface name says External, but the call goes to AddOrUpdateKitchenOrderTab on the
        /// order source. tabName must be non-null, though an empty name passes.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IKitchenOrder order, string tabName) {
            Log.Trace ($"Start method AddOrUpdateExternalKitchenOrderTab with argument(s) order={order} tabName={tabName} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (tabName == null) throw new ArgumentNullException(nameof(tabName));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", (object)this.plugin.Name
);
                AddOrUpdateKitchenOrderTab(orderSource, tabName
);
                Log.Trace ($"End method AddOrUpdateExternalKitchenOrderTab");
            }
        }
        /// <summary>
        /// Needs only the order, and delegates to DeleteKitchenOrderTab on the resolved source.
        /// </summary>
        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IKitchenOrder order) {
            Log.Trace ($"Start method DeleteExternalKitchenOrderTab with argument(s) order={order} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", (object)this.plugin.Name
);
                DeleteKitchenOrderTab(orderSource
);
                Log.Trace ($"End method DeleteExternalKitchenOrderTab");
            }
        }
        /// <summary>
        /// Credentials are checked before newTerminal, so when both are null the exception names
        /// credentials. Credentials are left out of the trace line.
        /// </summary>
        void IOperationServiceInternal.ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials) {
            Log.Trace ($"Start method ChangeGroupMainTerminal with argument(s) newTerminal={newTerminal} ");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (newTerminal == null) throw new ArgumentNullException(nameof(newTerminal));
            // This guard runs after the null checks and before any conversion. A service whose
            // extensionPoint is anything other than None throws InvalidOperationException, and the
            // message directs the plugin to the default operation service.
            if (this.extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            // The terminal is converted outside the scope, while GetUser(credentials) runs inside
            // it, so the credentials are resolved to a user only after PreventDisposing is in
            // effect.
            var newTerminalSource = GetTerminalSource(newTerminal);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", (object)this.plugin.Name
);
                ChangeGroupMainTerminal(user, newTerminalSource
);
                Log.Trace ($"End method ChangeGroupMainTerminal");
            }
        }
        /// <summary>
        /// Custom data uses string concatenation in its trace, so a null key or value is written as
        /// empty text in the trace line before the checks below throw. Empty strings are accepted
        /// for both.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value) {
            Log.Trace("Start method AddOrUpdateCustomData with argument(s) key=" + key + " value=" + value + " ");
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            // Every custom-data call carries this same extensionPoint guard, so custom data can
            // only be read or changed through the default operation service.
            if (this.extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", (object)this.plugin.Name
);
                AddOrUpdateCustomData(key, value
);
                Log.Trace ($"End method AddOrUpdateCustomData");
            }
        }
        /// <summary>
        /// Returns the bool from the internal removal as is, without raising an error for a key
        /// that is not there.
        /// </summary>
        bool IOperationServiceInternal.TryRemoveCustomData(string key) {
            Log.Trace("Start method TryRemoveCustomData with argument(s) key=" + key + " ");
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (this.extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", (object)this.plugin.Name
);
                var __result = TryRemoveCustomData(key
);
                Log.Trace ("End method TryRemoveCustomData with " + __result +"");
                return __result;
            }
        }
        /// <summary>
        /// The guard and the null check run before the scope opens, and the value is returned
        /// unchanged, including null if the internal lookup gives null.
        /// </summary>
        string IOperationServiceInternal.TryGetCustomData(string key) {
            Log.Trace("Start method TryGetCustomData with argument(s) key=" + key + " ");
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (this.extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", (object)this.plugin.Name
);
                var __result = TryGetCustomData(key
);
                Log.Trace ("End method TryGetCustomData with " + __result + "");
                return __result;
            }
        }
        /// <summary>
        /// Takes no arguments, so the extensionPoint guard is its only precondition.
        /// </summary>
        void IOperationServiceInternal.ClearCustomData() {
            Log.Trace ($"Start method ClearCustomData");
            if (this.extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", (object)this.plugin.Name
);
                ClearCustomData(
);
                Log.Trace ($"End method ClearCustomData");
            }
        }
        /// <summary>
        /// Returns the internal IDictionary itself, not a copy made here, so anything the plugin
        /// does to it depends on what the internal method returns.
        /// </summary>
        IDictionary<string, string> IOperationServiceInternal.GetAllCustomData() {
            Log.Trace ($"Start method GetAllCustomData");
            if (this.extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", (object)this.plugin.Name
);
                var __result = GetAllCustomData(
);
                Log.Trace ($"End method GetAllCustomData with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// Has no arguments and no extensionPoint guard, so notification-handler services may call
        /// it too.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections() {
            Log.Trace ($"Start method GetHostTerminalRestaurantSections");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", (object)this.plugin.Name
);
                // One Projector instance is shared by every section in the projection below.
                var projector = new Projector();
                // ToList forces the lazy Select while still inside the PreventDisposing scope, so
                // every section is projected before the scope is released and the list returned is
                // already fully built.
                var __result = GetHostTerminalRestaurantSections(
).Select(e => projector.CreateFrom(e)).ToList();
                // Logs only the item count. For example, three sections give "with 3 items" rather
                // than the section objects.
                Log.Trace ($"End method GetHostTerminalRestaurantSections with {__result.Count} items");
                return __result;
            }
        }
        /// <summary>
        /// A null date is forwarded as null, and any meaning of an absent date is settled by the
        /// internal GetCurrencyRates. The wrapper adds no check.
        /// </summary>
        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date) {
            Log.Trace ($"Start method GetCurrencyRates with argument(s) date={date} ");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", (object)this.plugin.Name
);
                var __result = GetCurrencyRates(date
);
                Log.Trace ($"End method GetCurrencyRates with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// The order is null-checked and converted through GetOrderSource. The call then goes to
        /// GetCurrentOrFixedCurrencyRates, which is named differently from the interface member.
        /// </summary>
        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IOrder order) {
            Log.Trace ($"Start method GetCurrencyRatesForOrder with argument(s) order={order} ");
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSource = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation", (object)this.plugin.Name
);
                var __result = GetCurrentOrFixedCurrencyRates(orderSource
);
                Log.Trace ($"End method GetCurrencyRatesForOrder with {__result}");
                return __result;
            }
        }
        /// <summary>
        /// Requires credentials and the default operation service. The cash register goes through
        /// GetCashRegisterInfoSource before the scope, and the user is resolved from credentials
        /// inside it.
        /// </summary>
        PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials) {
            Log.Trace ($"Start method OpenCashRegisterSession with argument(s) cashRegister={cashRegister} ");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (this.extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", (object)this.plugin.Name
);
                // The PostResult from the internal call is returned and traced unchanged, so any
                // failure it reports is left for the plugin to inspect.
                var __result = OpenCashRegisterSession(user, cashRegisterSource
);
                Log.Trace ($"End method OpenCashRegisterSession with {__result}");
                return __result;
            }
        }
    }
}
