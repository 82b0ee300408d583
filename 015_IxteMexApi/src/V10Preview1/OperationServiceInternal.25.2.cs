/*
 * Exposes host operations to plugins through explicit `IOperationServiceInternal` implementations,
 * and every method follows the same wrapper sequence. It creates a per-call invocation id, records
 * a tagged metric, traces the start, and validates arguments. Where a guard is present, it rejects
 * calls unless the `extensionPoint` field is `ExtensionPoints.None`. It then converts API objects
 * to host-side sources, forwards to the same-named internal overload inside a `PreventDisposing()`
 * scope, and traces the end. The `plugin` and `extensionPoint` fields are the shared state that
 * every wrapper reads.
 */
extern alias IxteMexApiV10Preview1;
using System.Linq;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns print markup for a past order. The order is required, the printing device is
        /// optional, and the device is converted to its host-side source before the operation scope
        /// is entered.
        /// </summary>
        IxteMex.Api.Data.Print.Document IOperationServiceInternal.GetCashMemoMarkup(IxteMex.Api.Data.Orders.PastOrder pastOrder, IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo) {
            // A fresh id per call appears in both the Start and End trace lines, so the two lines
            // of one invocation can be paired even when plugins call concurrently. A Start line
            // with no matching End line marks a call that threw.
            System.Guid invocationId = System.Guid.NewGuid();
            // The constant is used only for the metric name; the trace and debug lines spell out
            // the `nameof` expression again.
            const string methodName = nameof(IOperationServiceInternal.GetCashMemoMarkup);
            {
                // Each call builds a new tag dictionary with the same three keys, so metrics can
                // be split by plugin name and version under a fixed API version label.
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                // The metric is recorded before any argument check, so calls that later fail
                // validation are still counted.
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(methodName, tags);
            }
            // The order is formatted through its own string form, while the device is logged only
            // by its `Id`. When no device is passed, `?.Id` yields null and the placeholder
            // renders empty instead of throwing.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", nameof(IOperationServiceInternal.GetCashMemoMarkup), plugin.Name, nameof(pastOrder), pastOrder, nameof(printingDeviceInfo), printingDeviceInfo?.Id, invocationId));
            // The null check comes after the Start trace, so a rejected call still leaves a log
            // line carrying its invocation id.
            if (pastOrder == null) throw new System.ArgumentNullException(nameof(pastOrder));
            // The typed null gives the variable the host device interface type. If no device is
            // supplied, it stays null and the internal overload receives null.
            var printingDeviceInfoSource = (Brarovo.CashServer.Services.Data.IPrintingDevice)null;
            if (printingDeviceInfo != null) printingDeviceInfoSource = GetPrintingDeviceInfoSource(printingDeviceInfo);
            // The scope from `PreventDisposing()` is disposed when the block exits, including on
            // an exception. The End trace inside it is written only when the internal call returns
            // normally.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetCashMemoMarkup));
                // The call resolves to the private overload because it passes the converted device
                // source rather than the API device info.
                var result = GetCashMemoMarkup(pastOrder, printingDeviceInfoSource);
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.GetCashMemoMarkup), plugin.Name, result, invocationId));
                // The explicit cast converts the internal overload's result to the API document
                // type that this interface method returns.
                return (IxteMex.Api.Data.Print.Document)result;
            }
        }
        /// <summary>
        /// Takes no arguments and returns nothing, so the only checks are the telemetry, the
        /// tracing and the extension-point guard.
        /// </summary>
        void IOperationServiceInternal.ResetOrderCounter() {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.ResetOrderCounter), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.ResetOrderCounter), plugin.Name, invocationId));
            // The guard passes only when `extensionPoint` is `ExtensionPoints.None`, so any other
            // extension point is rejected. The metric and Start trace above have already run, so
            // rejected calls still appear in telemetry and logs.
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.ResetOrderCounter));
                ResetOrderCounter();
                Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.ResetOrderCounter), plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// There is no extension-point guard and no debug line here, so this wrapper also works
        /// from a notification handler's operation service. A `Guid` cannot be null, so the id,
        /// even `Guid.Empty`, goes to the internal overload unchecked.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(System.Guid orderId) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts), plugin.Name, nameof(orderId), orderId, invocationId));
            using (PreventDisposing()) {
                var result = GetCardLoyaltyDiscounts(orderId);
                // The result list is logged through its own string form, not as an item count.
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts), plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Like the loyalty lookup, this read has no extension-point guard. The flag is forwarded
        /// unchanged, and the returned collection is logged through its string form.
        /// </summary>
        System.Collections.Generic.IReadOnlyCollection<IxteMex.Api.Data.Kitchen.IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetKitchenOrders), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", nameof(IOperationServiceInternal.GetKitchenOrders), plugin.Name, nameof(includeExternalData), includeExternalData, invocationId));
            using (PreventDisposing()) {
                var result = GetKitchenOrders(includeExternalData);
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.GetKitchenOrders), plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// `baseOrder` is not null-checked. The trace uses `?.Id` so a null order logs an empty
        /// value, and the null goes on to the internal lookup.
        /// </summary>
        IxteMex.Api.Data.Kitchen.IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IxteMex.Api.Data.Orders.IOrder baseOrder) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.TryGetKitchenOrderByOrder), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", nameof(IOperationServiceInternal.TryGetKitchenOrderByOrder), plugin.Name, nameof(baseOrder), baseOrder?.Id, invocationId));
            using (PreventDisposing()) {
                // The internal lookup's result goes straight to a new projector's `CreateFrom`
                // with no null check here. The plugin receives the projected object rather than
                // the host's own instance.
                var result = new Data.Projector().CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.TryGetKitchenOrderByOrder), plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Returns an observable for the named subscription. The name is neither validated nor
        /// restricted by extension point before it is forwarded.
        /// </summary>
        System.IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetExternalNotificationSubscription), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", nameof(IOperationServiceInternal.GetExternalNotificationSubscription), plugin.Name, nameof(subscriptionName), subscriptionName, invocationId));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetExternalNotificationSubscription));
                // The observable is created inside the operation scope and returned as is.
                // Anything subscribed to it later runs after this scope has already been disposed.
                var result = GetExternalNotificationSubscription(subscriptionName);
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.GetExternalNotificationSubscription), plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Forwards a notification payload for a named subscription. Neither string is checked, and
        /// both are written verbatim into the Start trace.
        /// </summary>
        void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.InvokeExternalNotification), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", nameof(IOperationServiceInternal.InvokeExternalNotification), plugin.Name, nameof(subscriptionName), subscriptionName, nameof(notificationData), notificationData, invocationId));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.InvokeExternalNotification));
                // This is the only wrapper that passes its invocation id to the internal overload,
                // so the same id that tags these Start and End traces reaches that code.
                InvokeExternalNotification(subscriptionName, notificationData, invocationId);
                Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.InvokeExternalNotification), plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// `user` is required and `section` is optional. The order is Start trace, user null check,
        /// extension-point guard, then source conversion, so a null user gets
        /// `ArgumentNullException` even from a notification handler.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(System.Collections.Generic.IReadOnlyCollection<(string, int?)> egaisUnsealProductData, string fsRarId, System.DateTime chequeDate, IxteMex.Api.Data.Security.IUser user, IxteMex.Api.Data.Organization.Sections.IRestaurantSection section) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume), tags);
            }
            // The product data collection is logged through its own string form, while the user
            // and section are logged only by `Id`. The null-conditional operator keeps a missing
            // user or section from breaking the trace before validation runs.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" {6}=\"{7}\" {8}=\"{9}\" {10}=\"{11}\" ({12})", nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume), plugin.Name, nameof(egaisUnsealProductData), egaisUnsealProductData, nameof(fsRarId), fsRarId, nameof(chequeDate), chequeDate, nameof(user), user?.Id, nameof(section), section?.Id, invocationId));
            if (user == null) throw new System.ArgumentNullException(nameof(user));
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The user and optional section are converted to host-side sources outside the
            // operation scope, and only those sources reach the internal overload.
            var userSource = GetUserSource(user);
            var sectionSource = (Brarovo.CashServer.Services.Data.IRestaurantSection)null;
            // A null section is not an error; `sectionSource` stays the typed null from the line
            // above and is passed on as null.
            if (section != null) sectionSource = GetRestaurantSectionSource(section);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume));
                AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userSource, sectionSource);
                Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume), plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// Same flow as the cocktail-volume wrapper, but each tuple pairs a `Guid` with a nullable
        /// `decimal`, and the date argument is `openTime`. The user is required and the section is
        /// optional.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForBeer(System.Collections.Generic.IReadOnlyCollection<(System.Guid, decimal?)> egaisUnsealProductData, string fsRarId, System.DateTime openTime, IxteMex.Api.Data.Security.IUser user, IxteMex.Api.Data.Organization.Sections.IRestaurantSection section) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddEgaisMarkEventForBeer), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" {6}=\"{7}\" {8}=\"{9}\" {10}=\"{11}\" ({12})", nameof(IOperationServiceInternal.AddEgaisMarkEventForBeer), plugin.Name, nameof(egaisUnsealProductData), egaisUnsealProductData, nameof(fsRarId), fsRarId, nameof(openTime), openTime, nameof(user), user?.Id, nameof(section), section?.Id, invocationId));
            if (user == null) throw new System.ArgumentNullException(nameof(user));
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “AddEgaisMarkEventForBeer” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The user is converted only after the null check and the extension-point guard, so a
            // rejected call never reaches `GetUserSource`.
            var userSource = GetUserSource(user);
            var sectionSource = (Brarovo.CashServer.Services.Data.IRestaurantSection)null;
            if (section != null) sectionSource = GetRestaurantSectionSource(section);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.AddEgaisMarkEventForBeer));
                AddEgaisMarkEventForBeer(egaisUnsealProductData, fsRarId, openTime, userSource, sectionSource);
                Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.AddEgaisMarkEventForBeer), plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// Takes no arguments. Only the extension-point guard can reject the call before the
        /// nomenclature is fetched and its collection is logged via its string form.
        /// </summary>
        System.Collections.Generic.IReadOnlyCollection<IxteMex.Api.Data.DataTransferObjects.AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature() {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature), plugin.Name, invocationId));
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature));
                var result = GetAlcoholMarkingPluginNomenclature();
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature), plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// This wrapper validates the most arguments: all six reference parameters must be
        /// non-null, while the `DateTime` is value-typed and cannot be null. An empty
        /// `productDatas` list passes validation.
        /// </summary>
        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(System.Collections.Generic.IReadOnlyList<(System.Guid, int?, string, string, decimal)> productDatas, string fsRarId, System.DateTime date, IxteMex.Api.Data.Security.IUser user, string cashRegisterNumber, string shift, string chequeNumber) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed), tags);
            }
            // The product list is logged as a count rather than as contents. A null list is logged
            // as the text "null", because `Count()` would throw on null; for example, three tuples
            // log "productDatas within 3 items".
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2} within {3} items {4}=\"{5}\" {6}=\"{7}\" {8}=\"{9}\" {10}=\"{11}\" {12}=\"{13}\" {14}=\"{15}\" ({16})", nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed), plugin.Name, nameof(productDatas), productDatas == null ? (object)"null" : productDatas.Count(), nameof(fsRarId), fsRarId, nameof(date), date, nameof(user), user?.Id, nameof(cashRegisterNumber), cashRegisterNumber, nameof(shift), shift, nameof(chequeNumber), chequeNumber, invocationId));
            // The null checks run before the extension-point guard, so a null argument from a
            // notification handler raises `ArgumentNullException` rather than
            // `InvalidOperationException`.
            if (productDatas == null) throw new System.ArgumentNullException(nameof(productDatas));
            if (fsRarId == null) throw new System.ArgumentNullException(nameof(fsRarId));
            if (user == null) throw new System.ArgumentNullException(nameof(user));
            if (cashRegisterNumber == null) throw new System.ArgumentNullException(nameof(cashRegisterNumber));
            if (shift == null) throw new System.ArgumentNullException(nameof(shift));
            if (chequeNumber == null) throw new System.ArgumentNullException(nameof(chequeNumber));
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // Only the user needs conversion to a host-side source; the tuples and strings are
            // forwarded as given.
            var userSource = GetUserSource(user);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed));
                AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
                Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed), plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// There is no extension-point guard. The boolean selects the table mode and is forwarded
        /// unchanged.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.Sections.ITable> IOperationServiceInternal.GetTables(bool currentGroupMode) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetTables), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", nameof(IOperationServiceInternal.GetTables), plugin.Name, nameof(currentGroupMode), currentGroupMode, invocationId));
            using (PreventDisposing()) {
                // A single projector instance is reused for every table in the result instead of
                // one per element.
                var projector = new Data.Projector();
                // `ToList()` forces each projection to run now, inside the operation scope, rather
                // than later when the plugin enumerates. The cast gives the list the `ITable`
                // element type that the interface promises.
                var result = GetTables(currentGroupMode).Select(e => (IxteMex.Api.Data.Organization.Sections.ITable)projector.CreateFrom(e)).ToList();
                // Unlike the other wrappers, the End trace logs the item count; for example, five
                // tables log "with 5 items".
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})", nameof(IOperationServiceInternal.GetTables), plugin.Name, result.Count, invocationId));
                return result;
            }
        }
        /// <summary>
        /// Neither the stamp collection nor `fsRarId` is checked for null here. Both are forwarded
        /// after the extension-point guard, and nothing is returned to the caller.
        /// </summary>
        void IOperationServiceInternal.ExistsEgaisMarkInfo(System.Collections.Generic.IReadOnlyCollection<string> exciseStamps, string fsRarId) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.ExistsEgaisMarkInfo), tags);
            }
            // The stamp collection is logged through its own string form, not item by item.
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", nameof(IOperationServiceInternal.ExistsEgaisMarkInfo), plugin.Name, nameof(exciseStamps), exciseStamps, nameof(fsRarId), fsRarId, invocationId));
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “ExistsEgaisMarkInfo” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.ExistsEgaisMarkInfo));
                ExistsEgaisMarkInfo(exciseStamps, fsRarId);
                Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.ExistsEgaisMarkInfo), plugin.Name, invocationId));
            }
        }
        /// <summary>
        /// This is a no-argument boolean query. The only rejection path is the extension-point
        /// guard, and the returned flag is written to the End trace.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashConnected() {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.IsMainCashConnected), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.IsMainCashConnected), plugin.Name, invocationId));
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “IsMainCashConnected” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.IsMainCashConnected));
                var result = IsMainCashConnected();
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.IsMainCashConnected), plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// This follows the same shape as `IsMainCashConnected`: the extension-point guard is
        /// checked first, then the internal flag is returned and traced.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashPresent() {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.IsMainCashPresent), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", nameof(IOperationServiceInternal.IsMainCashPresent), plugin.Name, invocationId));
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “IsMainCashPresent” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.IsMainCashPresent));
                var result = IsMainCashPresent();
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.IsMainCashPresent), plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// This is one of two overloads with the same name. Both record the metric and log under
        /// `GetEgaisProductPackageVolumes`, so only the logged argument names tell them apart. This
        /// one takes a stamp and `fsRarId` and returns `(Guid, int)` pairs.
        /// </summary>
        System.Collections.Generic.IReadOnlyCollection<(System.Guid, int)> IOperationServiceInternal.GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetEgaisProductPackageVolumes), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", nameof(IOperationServiceInternal.GetEgaisProductPackageVolumes), plugin.Name, nameof(exciseStamp), exciseStamp, nameof(fsRarId), fsRarId, invocationId));
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetEgaisProductPackageVolumes));
                // Neither string is null-checked; both go straight to the matching private
                // overload, which is chosen by its two string parameters.
                var result = GetEgaisProductPackageVolumes(exciseStamp, fsRarId);
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.GetEgaisProductPackageVolumes), plugin.Name, result, invocationId));
                return result;
            }
        }
        /// <summary>
        /// This overload looks volumes up by product id and returns plain integers. It shares the
        /// metric name and the extension-point guard with the string-based overload.
        /// </summary>
        System.Collections.Generic.IReadOnlyCollection<int> IOperationServiceInternal.GetEgaisProductPackageVolumes(System.Guid productId) {
            System.Guid invocationId = System.Guid.NewGuid();
            {
                var tags = new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } };
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetEgaisProductPackageVolumes), tags);
            }
            Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", nameof(IOperationServiceInternal.GetEgaisProductPackageVolumes), plugin.Name, nameof(productId), productId, invocationId));
            if(ExtensionPoints.None != extensionPoint) {
                throw new System.InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetEgaisProductPackageVolumes));
                // A `Guid` argument cannot be null, so the id goes to the internal overload
                // unchecked, and the returned collection is traced through its string form.
                var result = GetEgaisProductPackageVolumes(productId);
                Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationServiceInternal.GetEgaisProductPackageVolumes), plugin.Name, result, invocationId));
                return result;
            }
        }
    }
}
