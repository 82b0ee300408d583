/*
 * Explicit implementations of the plugin-facing operation service calls for deliveries, host
 * terminals and organization data, order external data, and catalog lists. Each method writes a
 * start trace, rejects null reference arguments, and turns API objects into internal sources
 * through the Get...Source helpers. It then does the work inside a PreventDisposing scope, logs
 * the calling plugin's name, and either delegates to a member with the same name or reads a Front
 * service directly. Internal results become API objects through a new Data.Projector, and the
 * method writes an end trace before returning. The delivery commands and RegisterDeliveryTerminal
 * refuse to run when extensionPoint is anything other than Unknown.
 */
using System.Linq;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V9Preview6 {
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.SendDelivery(IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMex.Api.Data.Security.ICredentials)"/>/>
        void IOperationServiceInternal.SendDelivery(IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMex.Api.Data.Security.ICredentials credentials) {
            // The start trace is written before any validation, so calls rejected below still
            // appear in the trace log. Only the delivery is written out; the credentials never
            // reach the log. A null delivery interpolates as an empty string.
            Log.Trace($"Start method SendDelivery with argument(s) delivery={delivery} ");
            // Credentials are checked before the delivery, so when both are null the exception
            // names credentials.
            if (credentials == null) {
                throw new System.ArgumentNullException(nameof(credentials));
            }
            if (delivery == null) {
                throw new System.ArgumentNullException(nameof(delivery));
            }
            
            // A service instance bound to a notification event handler carries a non-Unknown
            // extension point. The command is refused before any conversion or scope work, and the
            // message tells the plugin to use the default operation service instead.
            if (extensionPoint != IxteMex.Api.V9Preview6.ExtensionPoints.Unknown) {
                throw new System.InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            // The delivery is converted outside the PreventDisposing scope, so a failed conversion
            // throws before the scope is ever entered.
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);

            // The using block disposes the object returned by PreventDisposing on both normal and
            // exceptional exit, so the scope ends even when the operation throws.
            using (PreventDisposing()) {
                // Unlike the order conversion, the user lookup from credentials runs inside the
                // scope.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
                // Delegates to the class member taking the internal user and order sources. Any
                // exception from it propagates unchanged and skips the end trace below.
                SendDelivery(userSource, deliveryOrderSource);
                // The end trace is written only when the operation completes without throwing.
                Log.Trace($"End method SendDelivery");
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.CancelSend(IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMex.Api.Data.Security.ICredentials)"/>/>
        void IOperationServiceInternal.CancelSend(IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMex.Api.Data.Security.ICredentials credentials) {
            // Same pipeline as SendDelivery: trace, credentials then delivery null checks, the
            // notification handler guard, order conversion, and then user lookup and delegation
            // inside the scope.
            Log.Trace($"Start method CancelSend with argument(s) delivery={delivery} ");
            if (credentials == null) {
                throw new System.ArgumentNullException(nameof(credentials));
            }
            if (delivery == null) {
                throw new System.ArgumentNullException(nameof(delivery));
            }
            
            // Cancelling is refused from a notification event handler for the same reason as
            // sending.
            if (extensionPoint != IxteMex.Api.V9Preview6.ExtensionPoints.Unknown) {
                throw new System.InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelSend operation", plugin.Name);
                // Passes the internal user and order sources to the member overload; nothing is
                // returned to the plugin.
                CancelSend(userSource, deliveryOrderSource);
                Log.Trace($"End method CancelSend");
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.PrintDeliveryBill(IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMex.Api.Data.Security.ICredentials)"/>/>
        void IOperationServiceInternal.PrintDeliveryBill(IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMex.Api.Data.Security.ICredentials credentials) {
            // Same pipeline as SendDelivery, ending in the internal PrintDeliveryBill call.
            Log.Trace($"Start method PrintDeliveryBill with argument(s) delivery={delivery} ");
            if (credentials == null) {
                throw new System.ArgumentNullException(nameof(credentials));
            }
            if (delivery == null) {
                throw new System.ArgumentNullException(nameof(delivery));
            }
            
            // Printing is also blocked on notification handler instances, before the delivery is
            // converted.
            if (extensionPoint != IxteMex.Api.V9Preview6.ExtensionPoints.Unknown) {
                throw new System.InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
                // Passes the user resolved inside the scope together with the order source
                // converted before it.
                PrintDeliveryBill(userSource, deliveryOrderSource);
                Log.Trace($"End method PrintDeliveryBill");
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.ChangeDeliveryOpinion(System.Guid, System.String, System.Collections.Generic.IDictionary{System.Guid, System.Int32})"/>/>
        void IOperationServiceInternal.ChangeDeliveryOpinion(System.Guid DeliveryId, System.String OpinionComment, System.Collections.Generic.IDictionary<System.Guid, System.Int32> Marks) {
            // Marks is interpolated through its ToString, so the trace shows the dictionary type
            // rather than its entries.
            Log.Trace($"Start method ChangeDeliveryOpinion with argument(s) DeliveryId={DeliveryId} OpinionComment={OpinionComment} Marks={Marks} ");
            // There are no null checks or extension point guard here: the id, comment and marks go
            // to the member overload unchanged, even when null.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
                Log.Trace($"End method ChangeDeliveryOpinion");
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetHostAgentId()"/>/>
        System.Guid IOperationServiceInternal.GetHostAgentId() {
            Log.Trace($"Start method GetHostAgentId");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);
                // A Guid is a value type, so it is returned as is without projection.
                var retVal = GetHostAgentId();
                Log.Trace($"End method GetHostAgentId with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetHostDatabaseId()"/>/>
        System.Guid IOperationServiceInternal.GetHostDatabaseId() {
            Log.Trace($"Start method GetHostDatabaseId");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);
                // Like the agent id, the database id goes straight back to the plugin unprojected.
                var retVal = GetHostDatabaseId();
                Log.Trace($"End method GetHostDatabaseId with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetHostTerminal()"/>/>
        IxteMex.Api.Data.Organization.ITerminal IOperationServiceInternal.GetHostTerminal() {
            Log.Trace($"Start method GetHostTerminal");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);
                // A fresh projector is created for each call and maps the internal host terminal
                // into the API ITerminal type.
                var projector = new Data.Projector();
                var retVal = projector.CreateFrom(GetHostTerminal());
                Log.Trace($"End method GetHostTerminal with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetTerminals()"/>/>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminals() {
            Log.Trace($"Start method GetTerminals");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);
                var projector = new Data.Projector();
                // ToList runs the projection eagerly while the PreventDisposing scope is still
                // open. A lazy Select would instead run after the scope ended. It also makes Count
                // available for the end trace.
                var retVal = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetTerminals with {retVal.Count} items");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetHostTerminalSettings()"/>/>
        IxteMex.Api.Data.Organization.IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings() {
            Log.Trace($"Start method GetHostTerminalSettings");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);
                // The settings object is returned without a projector, unlike the terminal and
                // restaurant getters.
                var retVal = GetHostTerminalSettings();
                Log.Trace($"End method GetHostTerminalSettings with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetHostTerminalPointsOfSale()"/>/>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale() {
            Log.Trace($"Start method GetHostTerminalPointsOfSale");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);
                var projector = new Data.Projector();
                // The points of sale come straight from the LocalDevices service rather than from
                // a member overload, and each one is projected and materialized inside the scope.
                var retVal = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetHostTerminalPointsOfSale with {retVal.Count} items");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetHostTerminalsGroup()"/>/>
        IxteMex.Api.Data.Organization.ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup() {
            Log.Trace($"Start method GetHostTerminalsGroup");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);
                var projector = new Data.Projector();
                var retVal = projector.CreateFrom(GetHostTerminalsGroup());
                Log.Trace($"End method GetHostTerminalsGroup with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetTerminalsGroupPointsOfSale(IxteMex.Api.Data.Organization.ITerminalsGroup)"/>/>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
            Log.Trace($"Start method GetTerminalsGroupPointsOfSale with argument(s) terminalsGroup={terminalsGroup} ");
            // Only a null group is rejected here; converting the group to its internal source
            // happens next, outside the scope.
            if (terminalsGroup == null) {
                throw new System.ArgumentNullException(nameof(terminalsGroup));
            }
            var groupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);
                var projector = new Data.Projector();
                // The internal points of sale for the converted group are projected one by one
                // into a new list.
                var retVal = GetTerminalsGroupPointsOfSale(groupSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetTerminalsGroupPointsOfSale with {retVal.Count} items");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetTerminalsGroupRestaurantSections(IxteMex.Api.Data.Organization.ITerminalsGroup)"/>/>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
            Log.Trace($"Start method GetTerminalsGroupRestaurantSections with argument(s) terminalsGroup={terminalsGroup} ");
            // Same validation and conversion as GetTerminalsGroupPointsOfSale, with restaurant
            // sections as the result.
            if (terminalsGroup == null) {
                throw new System.ArgumentNullException(nameof(terminalsGroup));
            }
            var groupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);
                var projector = new Data.Projector();
                // Each internal section becomes an API IRestaurantSection, and ToList fixes the
                // result before the scope closes.
                var retVal = GetTerminalsGroupRestaurantSections(groupSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetTerminalsGroupRestaurantSections with {retVal.Count} items");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetTerminalsGroupTerminals(IxteMex.Api.Data.Organization.ITerminalsGroup)"/>/>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
            Log.Trace($"Start method GetTerminalsGroupTerminals with argument(s) terminalsGroup={terminalsGroup} ");
            // Same group validation and conversion, here followed by a terminal listing.
            if (terminalsGroup == null) {
                throw new System.ArgumentNullException(nameof(terminalsGroup));
            }
            var groupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);
                var projector = new Data.Projector();
                // Terminals of the group are projected and materialized; the end trace logs how
                // many came back.
                var retVal = GetTerminalsGroupTerminals(groupSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetTerminalsGroupTerminals with {retVal.Count} items");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.TryGetTerminalAddress(IxteMex.Api.Data.Organization.ITerminal)"/>/>
        System.String IOperationServiceInternal.TryGetTerminalAddress(IxteMex.Api.Data.Organization.ITerminal terminal) {
            Log.Trace($"Start method TryGetTerminalAddress with argument(s) terminal={terminal} ");
            // The terminal is checked for null and converted to its internal source before the
            // scope, like the order and group arguments.
            if (terminal == null) {
                throw new System.ArgumentNullException(nameof(terminal));
            }
            var terminalSource = GetTerminalSource(terminal);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);
                // The address string is returned exactly as the member overload produced it, with
                // no projection.
                var retVal = TryGetTerminalAddress(terminalSource);
                Log.Trace($"End method TryGetTerminalAddress with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetHostRestaurant()"/>/>
        IxteMex.Api.Data.Organization.IRestaurant IOperationServiceInternal.GetHostRestaurant() {
            Log.Trace($"Start method GetHostRestaurant");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);
                var projector = new Data.Projector();
                // The host restaurant is projected into the API IRestaurant type.
                var retVal = projector.CreateFrom(GetHostRestaurant());
                Log.Trace($"End method GetHostRestaurant with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetHostDeliverySettings()"/>/>
        IxteMex.Api.Data.Organization.IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings() {
            Log.Trace($"Start method GetHostDeliverySettings");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);
                var projector = new Data.Projector();
                // The internal host delivery settings are projected to the API IDeliverySettings
                // type.
                var retVal = projector.CreateFrom(GetHostDeliverySettings());
                Log.Trace($"End method GetHostDeliverySettings with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetFrontDeliverySettings()"/>/>
        IxteMex.Api.Data.Orders.IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings() {
            Log.Trace($"Start method GetFrontDeliverySettings");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);
                var projector = new Data.Projector();
                // Reads the front delivery settings singleton from the FrontEntities service and
                // projects it to the API type.
                var retVal = projector.CreateFrom(Front.Api.V9Preview6.Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
                Log.Trace($"End method GetFrontDeliverySettings with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.RegisterDeliveryTerminal(System.Guid)"/>/>
        void IOperationServiceInternal.RegisterDeliveryTerminal(System.Guid deliveryTerminalId) {
            // The delivery terminal id is a Guid, so there is no null check; the extension point
            // guard is the only precondition.
            Log.Trace($"Start method RegisterDeliveryTerminal with argument(s) deliveryTerminalId={deliveryTerminalId} ");
            
            // Registering is refused from a notification event handler instance.
            if (extensionPoint != IxteMex.Api.V9Preview6.ExtensionPoints.Unknown) {
                throw new System.InvalidOperationException("Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);
                // The id is written straight into the DeliveryTerminals service; no member
                // overload or projection is involved.
                Front.Api.V9Preview6.Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
                Log.Trace($"End method RegisterDeliveryTerminal");
            }
        }
        
        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.TryGetOrderExternalDataByKey(IxteMex.Api.Data.Orders.IOrder, System.String)"/>/>
        System.String IOperationServiceInternal.TryGetOrderExternalDataByKey(IxteMex.Api.Data.Orders.IOrder order, System.String key) {
            Log.Trace($"Start method TryGetOrderExternalDataByKey with argument(s) order={order} key={key} ");
            // Order is checked before key, so when both are null the exception names order.
            if (order == null) {
                throw new System.ArgumentNullException(nameof(order));
            }
            if (key == null) {
                throw new System.ArgumentNullException(nameof(key));
            }
            // The order is converted to its internal source outside the scope, as in the delivery
            // methods.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);
                // Delegates the lookup by key; the resulting string is returned unprojected.
                var retVal = TryGetOrderExternalDataByKey(orderSource, key);
                Log.Trace($"End method TryGetOrderExternalDataByKey with {retVal}");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetOrderAllExternalData(IxteMex.Api.Data.Orders.IOrder, System.Boolean)"/>/>
        System.Collections.Generic.IReadOnlyDictionary<System.String, System.String> IOperationServiceInternal.GetOrderAllExternalData(IxteMex.Api.Data.Orders.IOrder order, System.Boolean publicDataOnly) {
            // Only order needs a null check, since publicDataOnly is a Boolean.
            Log.Trace($"Start method GetOrderAllExternalData with argument(s) order={order} publicDataOnly={publicDataOnly} ");
            if (order == null) {
                throw new System.ArgumentNullException(nameof(order));
            }
            var orderSource = GetOrderSource(order);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);
                // The flag is passed through unchanged, and the internal dictionary is returned
                // without copying or projection. The end trace prints the dictionary's ToString,
                // not its pairs.
                var retVal = GetOrderAllExternalData(orderSource, publicDataOnly);
                Log.Trace($"End method GetOrderAllExternalData with {retVal}");
                return retVal;
            }
        }
        
        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetActiveRemovalTypes()"/>/>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes() {
            Log.Trace($"Start method GetActiveRemovalTypes");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);
                var projector = new Data.Projector();
                // Takes every not-deleted removal type from ServerEntities and keeps only those
                // with IsAvailableForManualInFront set. Each one is projected, and the list is
                // materialized inside the scope.
                var retVal = Front.Api.V9Preview6.Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront).AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetActiveRemovalTypes with {retVal.Count} items");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetDonationTypesCompatibleWith(IxteMex.Api.Data.Orders.IOrder)"/>/>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Payments.IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IxteMex.Api.Data.Orders.IOrder order) {
            Log.Trace($"Start method GetDonationTypesCompatibleWith with argument(s) order={order} ");
            // The order is validated and converted before the scope; the internal source is what
            // the compatibility lookup receives.
            if (order == null) {
                throw new System.ArgumentNullException(nameof(order));
            }
            var orderSource = GetOrderSource(order);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);
                var projector = new Data.Projector();
                // Donation types found for the order are projected to IDonationType and collected
                // into a list.
                var retVal = GetDonationTypesCompatibleWith(orderSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetDonationTypesCompatibleWith with {retVal.Count} items");
                return retVal;
            }
        }

        /// <see cref="IxteMex.Api.V9Preview6.IOperationServiceInternal.GetActiveProducts()"/>/>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Assortment.IProduct> IOperationServiceInternal.GetActiveProducts() {
            // Unlike the other methods, this one writes no plugin-name debug line. It goes
            // straight from the start trace to the scope.
            Log.Trace($"Start method GetActiveProducts");

            using (PreventDisposing()) {
                var projector = new Data.Projector();
                // Active products from the member overload are projected to IProduct and
                // materialized while the scope is open.
                var retVal = GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetActiveProducts with {retVal.Count} items");
                return retVal;
            }
        }
    }
}
