/*
 * Explicit implementations of IOperationServiceInternal that expose host operations to a calling
 * plugin. Most methods follow one pattern: trace the start with arguments, reject null arguments,
 * turn API-side objects into host-side sources through Get…Source helpers, and then work inside a
 * PreventDisposing scope. In that scope they log the calling plugin, call the matching host
 * member, and project the result back to an API type with a new Data.Projector before tracing the
 * end. Delivery-changing operations also need credentials, which GetUser resolves inside the
 * scope, and they run only when the shared extensionPoint field holds its default value. The
 * plugin, extensionPoint and Services members are shared with the rest of the partial class.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V9 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns the host's stop-list changes for the given revision without projecting them.
        /// Unlike its siblings, it does not write the DebugFormat line naming the calling plugin.
        /// </summary>
        ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(int revisionFrom) {
            Log.Trace(string.Format("Start method GetChangedStopListItems with argument(s) revisionFrom={0} ", revisionFrom));
            // The whole call, including the end trace, runs inside the PreventDisposing scope, so
            // the scope is released only after the result is built.
            using (PreventDisposing()) {
                // This calls the class's own GetChangedStopListItems member, not this method. An
                // explicit interface implementation cannot be reached by its simple name, so this
                // is not recursion.
                var result = GetChangedStopListItems(revisionFrom);
                Log.Trace("End method GetChangedStopListItems with " + result);
                return result;
            }
        }

        /// <summary>
        /// Tells whether a discount type is active for deliveries, using the host's
        /// IsActiveForDeliveriesImpl on the discount's host-side source.
        /// </summary>
        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType) {
            Log.Trace(string.Format("Start method IsActiveForDeliveries with argument(s) discountType={0} ", discountType));

            // The start trace is already written when this check runs, so a null argument is still
            // logged, as an empty value.
            if (discountType == null) throw new ArgumentNullException("discountType");

            // The API object is converted before the PreventDisposing scope opens, so a conversion
            // failure throws without entering the scope.
            var discountTypeSource = GetDiscountTypeSource(discountType);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);

                // The result is a plain bool, so no projection is needed.
                var result = IsActiveForDeliveriesImpl(discountTypeSource);

                Log.Trace("End method IsActiveForDeliveries with " + result);
                return result;
            }
        }

        /// <summary>
        /// The host computes the workload and it is projected into the API's
        /// IDeliveryTerminalWorkload.
        /// </summary>
        IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload() {
            Log.Trace("Start method CalculateDeliveryTerminalWorkload");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);

                // Each call creates its own projector; nothing here keeps one between calls.
                var result = new Data.Projector().CreateFrom(CalculateDeliveryTerminalWorkload());

                Log.Trace("End method CalculateDeliveryTerminalWorkload with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns the delivery restaurant section, projecting the host's section into
        /// IRestaurantSection.
        /// </summary>
        IRestaurantSection IOperationServiceInternal.GetDeliverySection() {
            Log.Trace("Start method GetDeliverySection");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);

                // The host lookup is GetDeliverySectionImpl and not a same-named member, because
                // this explicit method already takes the GetDeliverySection name on the interface.
                var result = new Data.Projector().CreateFrom(GetDeliverySectionImpl());

                Log.Trace("End method GetDeliverySection with " + result);
                return result;
            }
        }

        bool IOperationServiceInternal.IsDeliveryActive() {
            Log.Trace("Start method IsDeliveryActive");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);

                var result = IsDeliveryActive();

                Log.Trace("End method IsDeliveryActive with " + result);
                return result;
            }
        }

        /// <summary>
        /// Takes the order only by Guid, so no source conversion or null check is needed. The host
        /// answers directly for that id.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId) {
            Log.Trace(string.Format("Start method IsOrderHasVatInvoice with argument(s) orderId={0} ", orderId));

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);

                var result = IsOrderHasVatInvoice(orderId);

                Log.Trace("End method IsOrderHasVatInvoice with " + result);
                return result;
            }
        }

        bool IOperationServiceInternal.IsDeliveryConfirmationActive() {
            Log.Trace("Start method IsDeliveryConfirmationActive");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);

                var result = IsDeliveryConfirmationActive();

                Log.Trace("End method IsDeliveryConfirmationActive with " + result);
                return result;
            }
        }

        /// <summary>
        /// Cancels a new delivery on behalf of the user resolved from the credentials, with a
        /// cancel cause and an optional comment.
        /// </summary>
        void IOperationServiceInternal.CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials) {
            Log.Trace(string.Format("Start method CancelNewDelivery with argument(s) delivery={0} cancelCause={1} cancelComment={2} ", delivery, cancelCause, cancelComment));

            // Nulls are checked in this order: credentials, then delivery, then cause. When
            // several are null, the first one in this order is the one reported.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (delivery == null) throw new ArgumentNullException("delivery");
            if (cancelCause == null) throw new ArgumentNullException("cancelCause");
            // The call is refused with InvalidOperationException whenever extensionPoint is not
            // default(ExtensionPoints). This check runs after the null checks but before any
            // source conversion or user lookup.
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");

            // Both API objects are turned into host sources before the scope opens. cancelComment
            // is passed through unchecked and may be null.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

            using (PreventDisposing()) {
                // The user is resolved from the credentials only after PreventDisposing has been
                // entered. This differs from the source conversions above, which happen outside
                // the scope.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);

                // The host call that does the work receives the user as its first argument, then
                // the delivery, the cause and the comment.
                CancelNewDelivery(userSource, deliverySource, cancelCauseSource, cancelComment);

                Log.Trace("End method CancelNewDelivery");
            }
        }

        /// <summary>
        /// Prepares a delivery for sending as the resolved user. throwOnChanges is passed unchanged
        /// to the host member, which decides what it does.
        /// </summary>
        void IOperationServiceInternal.PrepareDeliveryForSending(IDeliveryOrder delivery, ICredentials credentials, bool throwOnChanges) {
            Log.Trace(string.Format("Start method PrepareDeliveryForSending with argument(s) delivery={0} throwOnChanges={1} ", delivery, throwOnChanges));

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (delivery == null) throw new ArgumentNullException("delivery");
            // The same rule as the other delivery actions applies: only the default extension
            // point may call this.
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");

            var deliverySource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);

                // This method has no return value, so the only outcome a caller sees is completion
                // or an exception thrown by the host member.
                PrepareDeliveryForSending(userSource, deliverySource, throwOnChanges);

                Log.Trace("End method PrepareDeliveryForSending");
            }
        }

        /// <summary>
        /// Sends a delivery as the resolved user. Validation, the extension-point rule and the user
        /// lookup follow the same order as in PrepareDeliveryForSending.
        /// </summary>
        void IOperationServiceInternal.SendDelivery(IDeliveryOrder delivery, ICredentials credentials) {
            Log.Trace(string.Format("Start method SendDelivery with argument(s) delivery={0} ", delivery));

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (delivery == null) throw new ArgumentNullException("delivery");
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");

            var deliverySource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);

                SendDelivery(userSource, deliverySource);

                Log.Trace("End method SendDelivery");
            }
        }

        /// <summary>
        /// Calls the host's CancelSend for the delivery as the resolved user, guarded by the same
        /// credential, null and extension-point checks.
        /// </summary>
        void IOperationServiceInternal.CancelSend(IDeliveryOrder delivery, ICredentials credentials) {
            Log.Trace(string.Format("Start method CancelSend with argument(s) delivery={0} ", delivery));

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (delivery == null) throw new ArgumentNullException("delivery");
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");

            var deliverySource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelSend operation", plugin.Name);

                CancelSend(userSource, deliverySource);

                Log.Trace("End method CancelSend");
            }
        }

        /// <summary>
        /// Prints the delivery bill as the resolved user. It has the same checks and order as the
        /// other delivery actions.
        /// </summary>
        void IOperationServiceInternal.PrintDeliveryBill(IDeliveryOrder delivery, ICredentials credentials) {
            Log.Trace(string.Format("Start method PrintDeliveryBill with argument(s) delivery={0} ", delivery));

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (delivery == null) throw new ArgumentNullException("delivery");
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");

            var deliverySource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);

                PrintDeliveryBill(userSource, deliverySource);

                Log.Trace("End method PrintDeliveryBill");
            }
        }

        /// <summary>
        /// Unlike the other delivery operations, this needs no credentials, has no null checks and
        /// no extension-point rule. The id, the comment and the marks dictionary go to the host as
        /// given.
        /// </summary>
        void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks) {
            Log.Trace(string.Format("Start method ChangeDeliveryOpinion with argument(s) DeliveryId={0} OpinionComment={1} Marks={2} ", DeliveryId, OpinionComment, Marks));

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);

                // Marks is passed by reference, so the host member receives the caller's
                // dictionary instance and not a copy.
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);

                Log.Trace("End method ChangeDeliveryOpinion");
            }
        }

        /// <summary>
        /// GetHostAgentId and GetHostDatabaseId return Guid values straight from the host. The end
        /// trace formats them with Guid.ToString.
        /// </summary>
        Guid IOperationServiceInternal.GetHostAgentId() {
            Log.Trace("Start method GetHostAgentId");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);

                var result = GetHostAgentId();

                Log.Trace("End method GetHostAgentId with " + result);
                return result;
            }
        }

        Guid IOperationServiceInternal.GetHostDatabaseId() {
            Log.Trace("Start method GetHostDatabaseId");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);

                var result = GetHostDatabaseId();

                Log.Trace("End method GetHostDatabaseId with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns the host terminal, projected into the API's ITerminal.
        /// </summary>
        ITerminal IOperationServiceInternal.GetHostTerminal() {
            Log.Trace("Start method GetHostTerminal");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);

                var result = new Data.Projector().CreateFrom(GetHostTerminal());

                Log.Trace("End method GetHostTerminal with " + result);
                return result;
            }
        }

        /// <summary>
        /// Lists all terminals known to the host, each projected with one shared projector
        /// instance.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminals() {
            Log.Trace("Start method GetTerminals");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);

                var projector = new Data.Projector();
                // ToList makes the Select run here, inside the PreventDisposing scope. A lazy
                // sequence would be projected only later, after the scope had ended.
                var result = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();

                // The end trace logs only the item count: an empty host sequence gives an empty
                // list and "0 items".
                Log.Trace("End method GetTerminals with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// The host settings object is returned without projection, which differs from most getters
        /// in this file.
        /// </summary>
        IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings() {
            Log.Trace("Start method GetHostTerminalSettings");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);

                var result = GetHostTerminalSettings();

                Log.Trace("End method GetHostTerminalSettings with " + result);
                return result;
            }
        }

        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale() {
            Log.Trace("Start method GetHostTerminalPointsOfSale");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);

                var projector = new Data.Projector();
                // This reads the point-of-sale collection directly from Services.LocalDevices
                // instead of through a host method, then projects and materializes each entry.
                var result = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace("End method GetHostTerminalPointsOfSale with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// Returns the host terminal's group, projected into ITerminalsGroup. That projected value
        /// is what the three group queries below accept back as input.
        /// </summary>
        ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup() {
            Log.Trace("Start method GetHostTerminalsGroup");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);

                var result = new Data.Projector().CreateFrom(GetHostTerminalsGroup());

                Log.Trace("End method GetHostTerminalsGroup with " + result);
                return result;
            }
        }

        /// <summary>
        /// Turns the group back into its host source, then lists that group's points of sale.
        /// </summary>
        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup) {
            Log.Trace(string.Format("Start method GetTerminalsGroupPointsOfSale with argument(s) terminalsGroup={0} ", terminalsGroup));

            if (terminalsGroup == null) throw new ArgumentNullException("terminalsGroup");

            // A null group is rejected above, but an object that GetTerminalsGroupSource cannot
            // map fails inside that helper, before the scope opens.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);

                var projector = new Data.Projector();
                var result = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace("End method GetTerminalsGroupPointsOfSale with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// Lists the restaurant sections of a terminals group, following the same conversion,
        /// projection and ToList pattern as the points-of-sale query.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup) {
            Log.Trace(string.Format("Start method GetTerminalsGroupRestaurantSections with argument(s) terminalsGroup={0} ", terminalsGroup));

            if (terminalsGroup == null) throw new ArgumentNullException("terminalsGroup");

            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);

                var projector = new Data.Projector();
                var result = GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace("End method GetTerminalsGroupRestaurantSections with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// Lists the terminals of a group, projecting each host terminal into ITerminal with one
        /// projector.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup) {
            Log.Trace(string.Format("Start method GetTerminalsGroupTerminals with argument(s) terminalsGroup={0} ", terminalsGroup));

            if (terminalsGroup == null) throw new ArgumentNullException("terminalsGroup");

            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);

                var projector = new Data.Projector();
                var result = GetTerminalsGroupTerminals(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace("End method GetTerminalsGroupTerminals with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// Looks up the address of one terminal from its host source.
        /// </summary>
        string IOperationServiceInternal.TryGetTerminalAddress(ITerminal terminal) {
            Log.Trace(string.Format("Start method TryGetTerminalAddress with argument(s) terminal={0} ", terminal));

            if (terminal == null) throw new ArgumentNullException("terminal");

            var terminalSource = GetTerminalSource(terminal);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);

                var result = TryGetTerminalAddress(terminalSource);

                // If the host returns null, string concatenation treats it as empty, so the trace
                // ends right after "with ".
                Log.Trace("End method TryGetTerminalAddress with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns the host restaurant, projected into IRestaurant.
        /// </summary>
        IRestaurant IOperationServiceInternal.GetHostRestaurant() {
            Log.Trace("Start method GetHostRestaurant");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);

                var result = new Data.Projector().CreateFrom(GetHostRestaurant());

                Log.Trace("End method GetHostRestaurant with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns the host's delivery settings, projected into IDeliverySettings.
        /// </summary>
        IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings() {
            Log.Trace("Start method GetHostDeliverySettings");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);

                var result = new Data.Projector().CreateFrom(GetHostDeliverySettings());

                Log.Trace("End method GetHostDeliverySettings with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns the front delivery settings singleton from the front entity store.
        /// </summary>
        IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings() {
            Log.Trace("Start method GetFrontDeliverySettings");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);

                // The fully qualified Brarovo.CashServer.Services.Data.IFrontDeliverySettings
                // picks the host-side interface for GetSingleton. The projector then converts that
                // object into the API's IFrontDeliverySettings, which has the same simple name.
                var result = new Data.Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());

                Log.Trace("End method GetFrontDeliverySettings with " + result);
                return result;
            }
        }
    }
}
