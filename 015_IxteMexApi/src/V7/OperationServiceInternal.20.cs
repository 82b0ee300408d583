/*
 * Gives plugins the V7 operation-service calls for reading the user, orders, delivery orders,
 * reserves, their changes and delivery settings, and for cancelling, preparing and sending a new
 * delivery. Every method follows the same path: it checks once whether trace logging is on, writes
 * a start trace line, rejects null reference arguments, enters a PreventDisposing scope, records a
 * metric tagged with the API version and the plugin's name and version, and calls a same-named
 * class member or an Impl member. Results are returned as they are or converted to V7 API types
 * with Data.Projector. The three delivery-changing methods also require the default
 * operation-service extension point and turn the credentials into a user with GetUser before they
 * delegate.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region Implementation of IOperationServiceInternal

        IUser IOperationServiceInternal.GetUser(ICredentials credentials) {
            // The trace level is read once per call, so the start and end lines are both written
            // or both skipped, even if the level changes during the call.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A new GUID is made only when tracing is on; it ties a start line to its end line
            // when calls from several plugins interleave in the log, and the empty string is never
            // logged.
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method GetUser from plugin “{plugin.Name}” ({transactionId})");
            }

            // The null check comes after the start trace, so a call with null credentials still
            // shows in the trace log before ArgumentNullException is thrown.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            // The scope spans the metric, the delegated call and the projection; the using block
            // releases it on return and also when any of these throws.
            using (PreventDisposing()) {
                // The metric is recorded before the work is done, so calls that then throw inside
                // GetUser or the projector are still counted.
                BrarovoMetrics.RecordWithTags("brarovo.api.get_user",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // This resolves to the class's own GetUser overload, which returns the value that
                // the projector converts to the V7 IUser.
                var result = GetUser(credentials);

                // A fresh projector is made per call, so no projection state is shared between
                // calls.
                var returnValue = new Data.Projector().CreateFrom(result);
                if (isTraceEnabled) {
                    // The end line relies on the projected object's ToString; it is written only
                    // when the call succeeds, so a missing end line for a transaction id marks a
                    // failed call.
                    Log.Trace($"End method GetUser from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted,
            bool excludeDeliveryOrders) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method GetOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=\"{includeDeleted}\" excludeDeliveryOrders=\"{excludeDeliveryOrders}\" ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_orders",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // One projector is reused for every element of this call's result.
                var projector = new Data.Projector();
                // ToList runs every projection inside the PreventDisposing scope; returning the
                // lazy Select would defer the projections until the caller enumerates, after the
                // scope has closed.
                var returnValue = GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e))
                    .ToList();

                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method GetOrders from plugin “{plugin.Name}” with {returnValue.Count} items ({transactionId})");
                }
                return returnValue;
            }
        }

        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method GetDeliveryOrders from plugin “{plugin.Name}” with argument(s) includeDeleted=\"{includeDeleted}\" ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_orders",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                var projector = new Data.Projector();
                // The cast is checked at run time, so a projected object that does not implement
                // IDeliveryOrder throws InvalidCastException; the list it builds is a
                // List<IDeliveryOrder> matching the return type.
                var returnValue = GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder)projector.CreateFrom(e)).ToList();

                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method GetDeliveryOrders from plugin “{plugin.Name}” with {returnValue.Count} items ({transactionId})");
                }
                return returnValue;
            }
        }

        IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method GetReserves from plugin “{plugin.Name}” ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_reserves",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                var projector = new Data.Projector();
                // GetReserves takes no filter, so the reserves are returned as the class member
                // supplies them, each projected and materialised within the scope.
                var returnValue = GetReserves().Select(e => projector.CreateFrom(e)).ToList();

                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method GetReserves from plugin “{plugin.Name}” with {returnValue.Count} items ({transactionId})");
                }
                return returnValue;
            }
        }

        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom,
            bool excludeDeliveryOrders) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method GetChangedOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" excludeDeliveryOrders=\"{excludeDeliveryOrders}\" ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_orders",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // No projector is used here; the class member's result is returned as it is, so it
                // must already be, or convert implicitly to, ChangedEntities<IOrder>.
                var returnValue = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method GetChangedOrders from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method GetChangedDeliveryOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_delivery_orders",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // Like the order variant, the changed delivery orders are returned without
                // projection, and the end line uses the result's ToString.
                var returnValue = GetChangedDeliveryOrders(revisionFrom);
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method GetChangedDeliveryOrders from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method GetChangedReserves from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_reserves",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // Reserve changes follow the same pattern: revisionFrom is passed through
                // unchecked and the result is returned without projection.
                var returnValue = GetChangedReserves(revisionFrom);
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method GetChangedReserves from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method IsActiveForDeliveries from plugin “{plugin.Name}” with argument(s) discountType=\"{discountType?.Id}\" ({transactionId})");
            }

            if (discountType == null) {
                throw new ArgumentNullException(nameof(discountType));
            }

            // The plugin's discount type is resolved to the value that IsActiveForDeliveriesImpl
            // takes; this runs before the scope and the metric, so a call that fails here is not
            // counted.
            var extDiscountType = GetDiscountTypeSource(discountType);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.is_active_for_deliveries",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // The Impl suffix keeps this call apart from the interface method of the same
                // name, which takes a different argument type.
                var returnValue = IsActiveForDeliveriesImpl(extDiscountType);
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method IsActiveForDeliveries from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.calculate_delivery_terminal_workload",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // The workload is computed by the class member and then projected into the V7
                // IDeliveryTerminalWorkload in a single expression.
                var returnValue = new Data.Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        IRestaurantSection IOperationServiceInternal.GetDeliverySection() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method GetDeliverySection from plugin “{plugin.Name}” ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_section",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // GetDeliverySectionImpl supplies the section and the projector turns it into the
                // V7 IRestaurantSection.
                var returnValue = new Data.Projector().CreateFrom(GetDeliverySectionImpl());
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method GetDeliverySection from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        bool IOperationServiceInternal.IsDeliveryActive() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method IsDeliveryActive from plugin “{plugin.Name}” ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_active",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // The bool from the class member is returned directly; there is nothing to
                // project.
                var returnValue = IsDeliveryActive();
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method IsDeliveryActive from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        /// <summary>
        /// orderId is a struct, so there is no null check; Guid.Empty is logged and forwarded like
        /// any other id.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method IsOrderHasVatInvoice from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.is_order_has_vat_invoice",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // The answer comes from the class member as a plain bool, with no projection.
                var returnValue = IsOrderHasVatInvoice(orderId);
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method IsOrderHasVatInvoice from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        bool IOperationServiceInternal.IsDeliveryConfirmationActive() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method IsDeliveryConfirmationActive from plugin “{plugin.Name}” ({transactionId})");
            }

            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_confirmation_active",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // Like IsDeliveryActive, this only forwards a bool from the class member and adds
                // trace and metric around it.
                var returnValue = IsDeliveryConfirmationActive();
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method IsDeliveryConfirmationActive from plugin “{plugin.Name}” with {returnValue} ({transactionId})");
                }
                return returnValue;
            }
        }

        void IOperationServiceInternal.CancelNewDelivery(ICredentials credentials, IDeliveryOrder delivery,
            IDeliveryCancelCause cancelCause, string cancelComment) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                // The comment text is written into the trace line verbatim; delivery and cancel
                // cause use null-conditional access because they have not been checked yet.
                Log.Trace(
                    $"Start method CancelNewDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" cancelComment=\"{cancelComment}\" ({transactionId})");
            }

            // Credentials, delivery and cancel cause are required; cancelComment is not checked,
            // so null reaches CancelNewDelivery unchanged.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (delivery == null) {
                throw new ArgumentNullException(nameof(delivery));
            }
            if (cancelCause == null) {
                throw new ArgumentNullException(nameof(cancelCause));
            }

            // The extension-point check follows the null checks, so a null argument gives
            // ArgumentNullException even when called through a notification handler's service.
            if (extensionPoint != ExtensionPoints.DefaultOperationService) {
                throw new InvalidOperationException(
                    "Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Both plugin objects are resolved before the scope is entered, so a failure here
            // happens before the metric is recorded and before GetUser runs.
            var extDelivery = GetDeliveryOrderSource(delivery);
            var extCancelCause = GetDeliveryCancelCauseSource(cancelCause);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.cancel_new_delivery",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // The user is resolved only after the metric, so calls with credentials that
                // GetUser rejects are still counted.
                var extUser = GetUser(credentials);
                // This debug line is written whatever the trace level, so the change is logged
                // even when trace is off.
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                // The method returns nothing; if CancelNewDelivery throws, the end trace line is
                // skipped and the exception reaches the plugin after the scope is released.
                CancelNewDelivery(extUser, extDelivery, extCancelCause, cancelComment);
                if (isTraceEnabled) {
                    Log.Trace($"End method CancelNewDelivery from plugin “{plugin.Name}” ({transactionId})");
                }
            }
        }

        void IOperationServiceInternal.PrepareDeliveryForSending(ICredentials credentials, IDeliveryOrder delivery,
            bool throwOnChanges) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                // throwOnChanges is only logged and forwarded; what it changes is decided by the
                // class member PrepareDeliveryForSending.
                Log.Trace(
                    $"Start method PrepareDeliveryForSending from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" throwOnChanges=\"{throwOnChanges}\" ({transactionId})");
            }

            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (delivery == null) {
                throw new ArgumentNullException(nameof(delivery));
            }

            // As with cancelling, preparing a delivery is refused on any service other than the
            // default one, and this check follows the argument checks.
            if (extensionPoint != ExtensionPoints.DefaultOperationService) {
                throw new InvalidOperationException(
                    "Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The delivery is resolved outside the scope, so a delivery that cannot be resolved
            // fails before the metric and the user lookup.
            var extDelivery = GetDeliveryOrderSource(delivery);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.prepare_delivery_for_sending",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // The user from the credentials is passed to PrepareDeliveryForSending along with
                // the resolved delivery.
                var extUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
                // The end trace line is written only if this call returns normally.
                PrepareDeliveryForSending(extUser, extDelivery, throwOnChanges);
                if (isTraceEnabled) {
                    Log.Trace(
                        $"End method PrepareDeliveryForSending from plugin “{plugin.Name}” ({transactionId})");
                }
            }
        }

        void IOperationServiceInternal.SendDelivery(ICredentials credentials, IDeliveryOrder delivery) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method SendDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({transactionId})");
            }

            // Only credentials and delivery are needed to send; both are checked before the
            // extension point, in the same order as the other delivery operations.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (delivery == null) {
                throw new ArgumentNullException(nameof(delivery));
            }

            // Sending is refused on any service other than the default one, as with cancelling and
            // preparing.
            if (extensionPoint != ExtensionPoints.DefaultOperationService) {
                throw new InvalidOperationException(
                    "Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The delivery is resolved before the scope is entered, so a failure here is not
            // counted in the metric.
            var extDelivery = GetDeliveryOrderSource(delivery);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.send_delivery",
                    new Dictionary<string, object> {
                        {"brarovo.api_version", "V7"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

                // Credentials are turned into a user inside the scope, after the metric, and
                // before the debug line and the send.
                var extUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
                // SendDelivery returns nothing; an exception from it skips the end trace line and
                // propagates once the using block releases the scope.
                SendDelivery(extUser, extDelivery);
                if (isTraceEnabled) {
                    Log.Trace($"End method SendDelivery from plugin “{plugin.Name}” ({transactionId})");
                }
            }
        }

        #endregion
    }
}
