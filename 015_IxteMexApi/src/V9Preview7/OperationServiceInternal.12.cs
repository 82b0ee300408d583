/*
 * Part of a class that exposes operation-service calls to a plugin through explicit
 * implementations of IOperationServiceInternal. Each call follows one pattern: trace the start
 * with its arguments, reject null or disallowed input, convert the plugin-facing objects into
 * internal source objects, then do the real work inside a PreventDisposing() scope. Inside that
 * scope it resolves credentials to a user where needed, logs the calling plugin's name, and calls
 * a same-named or Impl member of the class. Results are projected back into plugin-facing types by
 * a Projector, and the end is traced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview7.Data;

using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
using IDeliveryTerminalWorkload = IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IDiscountType = IxteMex.Api.Data.Orders.IDiscountType;
using IRestaurantSection = IxteMex.Api.Data.Organization.Sections.IRestaurantSection;

namespace IxteMex.Api.V9Preview7
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// This is an explicit interface implementation, so it cannot be called by its simple name.
        /// The inner GetChangedOrders call therefore binds to another member of the class with
        /// matching parameters rather than recursing here.
        /// </summary>
        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
        {
            // The start and end traces bracket the inner call. When a trace has a start line and
            // no end line, the inner call threw, because nothing here catches exceptions.
            Log.Trace(string.Format("Start method GetChangedOrders with argument(s) revisionFrom={0} excludeDeliveryOrders={1} ", revisionFrom, excludeDeliveryOrders));
            // The inner call and the result's string conversion for the end trace both run while
            // disposal is prevented. Moving either outside the using block would let the service
            // be torn down mid-call.
            using (PreventDisposing())
            {
                // Unlike the delivery and host members below, the GetChanged* members log no
                // plugin name and return the inner result without projection.
                var result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
                Log.Trace("End method GetChangedOrders with " + result);
                return result;
            }
        }

        /// <summary>
        /// Same wrapper shape as GetChangedOrders, but with no excludeDeliveryOrders flag. The
        /// result is typed to delivery orders only.
        /// </summary>
        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            Log.Trace(string.Format("Start method GetChangedDeliveryOrders with argument(s) revisionFrom={0} ", revisionFrom));
            using (PreventDisposing())
            {
                var result = GetChangedDeliveryOrders(revisionFrom);
                Log.Trace("End method GetChangedDeliveryOrders with " + result);
                return result;
            }
        }

        /// <summary>
        /// Forwards revisionFrom to the class's own GetChangedKitchenOrders. The revision value is
        /// passed through unchecked.
        /// </summary>
        ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
        {
            Log.Trace(string.Format("Start method GetChangedKitchenOrders with argument(s) revisionFrom={0} ", revisionFrom));
            using (PreventDisposing())
            {
                var result = GetChangedKitchenOrders(revisionFrom);
                Log.Trace("End method GetChangedKitchenOrders with " + result);
                return result;
            }
        }

        /// <summary>
        /// Forwards revisionFrom to the class's own GetChangedReserves. The returned change set is
        /// handed back as is.
        /// </summary>
        ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
        {
            Log.Trace(string.Format("Start method GetChangedReserves with argument(s) revisionFrom={0} ", revisionFrom));
            using (PreventDisposing())
            {
                var result = GetChangedReserves(revisionFrom);
                Log.Trace("End method GetChangedReserves with " + result);
                return result;
            }
        }

        /// <summary>
        /// Unlike the other GetChanged* members, this returns a ChangedStopListItemsDto rather than
        /// a ChangedEntities&lt;T&gt; wrapper.
        /// </summary>
        ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(int revisionFrom)
        {
            Log.Trace(string.Format("Start method GetChangedStopListItems with argument(s) revisionFrom={0} ", revisionFrom));
            using (PreventDisposing())
            {
                var result = GetChangedStopListItems(revisionFrom);
                Log.Trace("End method GetChangedStopListItems with " + result);
                return result;
            }
        }

        /// <summary>
        /// Null is rejected before any lookup, so GetDiscountTypeSource never sees a null argument.
        /// </summary>
        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
        {
            Log.Trace(string.Format("Start method IsActiveForDeliveries with argument(s) discountType={0} ", discountType));
            if (discountType == null)
                throw new ArgumentNullException(nameof(discountType));
            // The conversion to the internal source object happens before the PreventDisposing
            // scope is entered. Any exception it raises escapes before the plugin-name debug log
            // is written.
            var discountTypeSource = GetDiscountTypeSource(discountType);
            using (PreventDisposing())
            {
                // The debug line names the calling plugin through the plugin field, so each
                // plugin-initiated operation can be attributed in the log.
                Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);
                var result = IsActiveForDeliveriesImpl(discountTypeSource);
                Log.Trace("End method IsActiveForDeliveries with " + result);
                return result;
            }
        }

        /// <summary>
        /// Takes no arguments, so there is no validation step before the scope is entered.
        /// </summary>
        IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
        {
            Log.Trace("Start method CalculateDeliveryTerminalWorkload");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);
                // The internal workload object is projected into the plugin-facing
                // IDeliveryTerminalWorkload before it leaves the scope. The end trace then formats
                // the projected object.
                var result = new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
                Log.Trace("End method CalculateDeliveryTerminalWorkload with " + result);
                return result;
            }
        }

        /// <summary>
        /// Calls GetDeliverySectionImpl, not a same-named member, and projects the section it
        /// returns into IRestaurantSection.
        /// </summary>
        IRestaurantSection IOperationServiceInternal.GetDeliverySection()
        {
            Log.Trace("Start method GetDeliverySection");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
                var result = new Projector().CreateFrom(GetDeliverySectionImpl());
                Log.Trace("End method GetDeliverySection with " + result);
                return result;
            }
        }

        /// <summary>
        /// Returns the inner boolean unchanged. No projection is needed for a primitive.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryActive()
        {
            Log.Trace("Start method IsDeliveryActive");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);
                bool result = IsDeliveryActive();
                Log.Trace("End method IsDeliveryActive with " + result);
                return result;
            }
        }

        /// <summary>
        /// orderId is a Guid value type, so there is no null check. An empty Guid is passed
        /// straight to the inner IsOrderHasVatInvoice.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
        {
            Log.Trace(string.Format("Start method IsOrderHasVatInvoice with argument(s) orderId={0} ", orderId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
                bool result = IsOrderHasVatInvoice(orderId);
                Log.Trace("End method IsOrderHasVatInvoice with " + result);
                return result;
            }
        }

        bool IOperationServiceInternal.IsDeliveryConfirmationActive()
        {
            Log.Trace("Start method IsDeliveryConfirmationActive");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);
                bool result = IsDeliveryConfirmationActive();
                Log.Trace("End method IsDeliveryConfirmationActive with " + result);
                return result;
            }
        }

        /// <summary>
        /// The four mutating delivery members (CancelNewDelivery, PrepareDeliveryForSending,
        /// SendDelivery, CancelSend) and PrintDeliveryBill share one guard order: credentials, then
        /// delivery, then any further required argument, then the extension-point check. When
        /// several arguments are null, the credentials error is the one reported.
        /// </summary>
        void IOperationServiceInternal.CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials)
        {
            // The trace includes the cancel comment but not the credentials object.
            Log.Trace(string.Format("Start method CancelNewDelivery with argument(s) delivery={0} cancelCause={1} cancelComment={2} ", delivery, cancelCause, cancelComment));
            // cancelComment is the only reference argument without a null check here, so a null
            // comment reaches the inner CancelNewDelivery unchanged.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (cancelCause == null)
                throw new ArgumentNullException(nameof(cancelCause));
            // This only runs when extensionPoint equals ExtensionPoints.Empty. A service instance
            // bound to any extension point throws, as the message says, before any source lookup
            // or user resolution happens.
            if (extensionPoint != ExtensionPoints.Empty)
                throw new InvalidOperationException("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            // Both source conversions run outside the PreventDisposing scope, ahead of credential
            // resolution. An unrecognised delivery or cancel cause therefore fails before GetUser
            // is called.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            using (PreventDisposing())
            {
                // Unlike argument conversion, GetUser runs inside the protected scope. The
                // resolved user is passed as the first argument of the inner operation.
                var credentialsSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                CancelNewDelivery(credentialsSource, deliverySource, cancelCauseSource, cancelComment);
                Log.Trace("End method CancelNewDelivery");
            }
        }

        /// <summary>
        /// throwOnChanges is forwarded unchanged to the inner PrepareDeliveryForSending. This
        /// wrapper does not read the flag.
        /// </summary>
        void IOperationServiceInternal.PrepareDeliveryForSending(IDeliveryOrder delivery, ICredentials credentials, bool throwOnChanges)
        {
            Log.Trace(string.Format("Start method PrepareDeliveryForSending with argument(s) delivery={0} throwOnChanges={1} ", delivery, throwOnChanges));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (extensionPoint != ExtensionPoints.Empty)
                throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");
            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var credentialsSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
                // The argument order changes from the interface's (delivery, credentials, flag) to
                // the inner call's (user, delivery, flag).
                PrepareDeliveryForSending(credentialsSource, deliverySource, throwOnChanges);
                Log.Trace("End method PrepareDeliveryForSending");
            }
        }

        /// <summary>
        /// Same guards and order as PrepareDeliveryForSending, with no extra flag.
        /// </summary>
        void IOperationServiceInternal.SendDelivery(IDeliveryOrder delivery, ICredentials credentials)
        {
            Log.Trace(string.Format("Start method SendDelivery with argument(s) delivery={0} ", delivery));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (extensionPoint != ExtensionPoints.Empty)
                throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var credentialsSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
                SendDelivery(credentialsSource, deliverySource);
                Log.Trace("End method SendDelivery");
            }
        }

        /// <summary>
        /// Shares SendDelivery's guard sequence and extension-point restriction. Only the inner
        /// operation called differs.
        /// </summary>
        void IOperationServiceInternal.CancelSend(IDeliveryOrder delivery, ICredentials credentials)
        {
            Log.Trace(string.Format("Start method CancelSend with argument(s) delivery={0} ", delivery));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (extensionPoint != ExtensionPoints.Empty)
                throw new InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");
            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var credentialsSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelSend operation", plugin.Name);
                CancelSend(credentialsSource, deliverySource);
                Log.Trace("End method CancelSend");
            }
        }

        /// <summary>
        /// Printing is also refused for extension-point-bound service instances, even though it
        /// takes the same arguments as the send operations.
        /// </summary>
        void IOperationServiceInternal.PrintDeliveryBill(IDeliveryOrder delivery, ICredentials credentials)
        {
            Log.Trace(string.Format("Start method PrintDeliveryBill with argument(s) delivery={0} ", delivery));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (extensionPoint != ExtensionPoints.Empty)
                throw new InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");
            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var credentialsSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
                PrintDeliveryBill(credentialsSource, deliverySource);
                Log.Trace("End method PrintDeliveryBill");
            }
        }

        /// <summary>
        /// No argument is checked for null and there is no extension-point restriction or
        /// credentials parameter. DeliveryId, OpinionComment and Marks reach the inner
        /// ChangeDeliveryOpinion exactly as received.
        /// </summary>
        void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks)
        {
            Log.Trace(string.Format("Start method ChangeDeliveryOpinion with argument(s) DeliveryId={0} OpinionComment={1} Marks={2} ", DeliveryId, OpinionComment, Marks));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
                Log.Trace("End method ChangeDeliveryOpinion");
            }
        }

        /// <summary>
        /// GetHostAgentId and GetHostDatabaseId return the inner Guid directly. Their end traces
        /// print the Guid's string form.
        /// </summary>
        Guid IOperationServiceInternal.GetHostAgentId()
        {
            Log.Trace("Start method GetHostAgentId");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);
                var result = GetHostAgentId();
                Log.Trace("End method GetHostAgentId with " + result);
                return result;
            }
        }

        Guid IOperationServiceInternal.GetHostDatabaseId()
        {
            Log.Trace("Start method GetHostDatabaseId");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);
                var result = GetHostDatabaseId();
                Log.Trace("End method GetHostDatabaseId with " + result);
                return result;
            }
        }

        /// <summary>
        /// The host terminal is projected into ITerminal, while the raw internal terminal stays
        /// inside this class.
        /// </summary>
        ITerminal IOperationServiceInternal.GetHostTerminal()
        {
            Log.Trace("Start method GetHostTerminal");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);
                var result = new Projector().CreateFrom(GetHostTerminal());
                Log.Trace("End method GetHostTerminal with " + result);
                return result;
            }
        }

        /// <summary>
        /// Each terminal is projected into the plugin-facing ITerminal type, and the list is built
        /// eagerly inside the PreventDisposing scope.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminals()
        {
            Log.Trace("Start method GetTerminals");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);
                var projector = new Projector();
                // ToList forces the deferred Select to run now, inside the using block. Returning
                // the lazy sequence would make the projections run after disposal is allowed
                // again. One Projector instance serves every element.
                var result = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();
                // Only the item count is traced for list results, not the elements themselves.
                Log.Trace("End method GetTerminals with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// This member returns the inner result directly without a Projector, unlike the other host
        /// getters.
        /// </summary>
        IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
        {
            Log.Trace("Start method GetHostTerminalSettings");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);

                // Whatever GetHostTerminalSettings returns is handed to the plugin without
                // conversion.
                var result = GetHostTerminalSettings();

                Log.Trace("End method GetHostTerminalSettings with " + result);
                return result;
            }
        }

        /// <summary>
        /// The host's terminals group is projected into ITerminalsGroup. A plugin can pass that
        /// object back to the two TerminalsGroup members below.
        /// </summary>
        ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
        {
            Log.Trace("Start method GetHostTerminalsGroup");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);
                var result = new Projector().CreateFrom(GetHostTerminalsGroup());
                Log.Trace("End method GetHostTerminalsGroup with " + result);
                return result;
            }
        }

        /// <summary>
        /// Points of sale are read from Services.LocalDevices.PointsOfSale rather than through an
        /// inner helper method.
        /// </summary>
        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
        {
            Log.Trace("Start method GetHostTerminalPointsOfSale");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);
                var projector = new Projector();
                // AsEnumerable then Select then ToList projects every local point of sale while
                // still inside the protected scope. An empty collection yields an empty list.
                var result = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace("End method GetHostTerminalPointsOfSale with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// The plugin-facing group is converted back to its internal source before the scope is
        /// entered. This is the reverse of the projection done by GetHostTerminalsGroup.
        /// </summary>
        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup)
        {
            Log.Trace(string.Format("Start method GetTerminalsGroupPointsOfSale with argument(s) terminalsGroup={0} ", terminalsGroup));
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));
            // A terminals group that GetTerminalsGroupSource cannot map raises its exception here,
            // outside the PreventDisposing scope.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);
                var projector = new Projector();
                var result = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace("End method GetTerminalsGroupPointsOfSale with " + result.Count + " items");
                return result;
            }
        }

        /// <summary>
        /// This mirrors GetTerminalsGroupPointsOfSale, projecting the group's restaurant sections
        /// into IRestaurantSection.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup)
        {
            Log.Trace(string.Format("Start method GetTerminalsGroupRestaurantSections with argument(s) terminalsGroup={0} ", terminalsGroup));
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);
                var projector = new Projector();
                // The list is materialized before the scope ends, for the same reason as in
                // GetTerminals.
                var result = GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace("End method GetTerminalsGroupRestaurantSections with " + result.Count + " items");
                return result;
            }
        }
    }
}
