/*
 * Exposes host operations to a plugin: external operations, transport and kitchen settings,
 * continuous operations, cafe sessions, payment system keys, hotel-card transactions, and the
 * lookup and reversal of past orders. Every interface method follows one pattern: check trace
 * logging once, record a tagged metric, trace the start, check arguments and permissions, resolve
 * plugin-facing objects into host-side sources, then call the private method of the same purpose
 * inside a PreventDisposing scope and trace the end. State shared across the partial class is read
 * here: plugin, extensionPoint, lockedObjectsToken and continuousLocks. Argument, extension-point
 * and licence checks all run before the scope is entered, so a refused call throws without opening
 * it.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using JetBrains.Annotations;
using log4net;
using log4net.Core;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Printing.Filters;
using Brarovo.Framework.Services.Macros;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Helpers;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
   internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns the private GetExternalOperations result unchanged as (int, string, string)
        /// tuples; the end trace interpolates the list object itself, so it shows the collection's
        /// ToString rather than its items.
        /// </summary>
        IReadOnlyList<(int, string, string)> IOperationServiceInternal.GetExternalOperations() {
            // Read once per call so the start and end traces agree even if the log level changes
            // while the call runs.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A fresh Guid is built only when tracing is on and is written into both the start and
            // end trace lines, so one call's pair can be matched when calls from several plugins
            // interleave; otherwise the empty string is never logged.
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // The metric is recorded before any check, so calls that later throw, for example on a
            // null argument or a missing licence, are still counted under their method's name.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_external_operations", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace($"Start method GetExternalOperations from plugin “{plugin.Name}” ({guid})");
            }
            // The value from PreventDisposing is disposed when the block exits by return or by
            // exception, so the scope it opens is always closed again.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalOperations operation", plugin.Name);
                // Calls the parameterless private overload; this wrapper adds only metrics,
                // logging and the scope.
                var result = GetExternalOperations();

                if (isTraceEnabled) {
                    // Reached only when the call succeeds; an exception skips it, so a start trace
                    // without a matching end trace for the same Guid marks a failed call.
                    Log.Trace($"End method GetExternalOperations from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
         }

        /// <summary>
        /// Reads transport settings from Services.RmsConfig and projects them into the API type;
        /// unlike most wrappers here it writes no Debug line.
        /// </summary>
        ITransportSettings IOperationServiceInternal.GetTransportSettings() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_transport_settings", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace($"Start method GetTransportSettings from plugin “{plugin.Name}” ({guid})");
            }
            using (PreventDisposing()) {
                // A new Projector is made per call to map the host settings object into the
                // ITransportSettings handed back to the plugin.
                var result = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());

                if (isTraceEnabled) {
                    Log.Trace($"End method GetTransportSettings from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Reads the kitchen settings from Services.Config.CafeSetup and returns them projected
        /// through a new Projector, with no argument checks and no Debug line.
        /// </summary>
        IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings IOperationServiceInternal.GetRestaurantKitchenSettings() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_restaurant_kitchen_settings", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace($"Start method GetRestaurantKitchenSettings from plugin “{plugin.Name}” ({guid})");
            }
            using (PreventDisposing()) {
                // The host settings object is not returned directly; the Projector builds the
                // API-facing IRestaurantKitchenSettings from it.
                var result = new Projector().CreateFrom(Services.Config.CafeSetup.GetRestaurantKitchenSettings());

                if (isTraceEnabled) {
                    Log.Trace($"End method GetRestaurantKitchenSettings from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// As V10's: the callback runs on a continuous service of this plugin, extension point and
        /// locked-objects token, whose locks outlive each single call until that service is disposed.
        /// </summary>
        private void ExecuteContinuousOperation(Action<IOperationService> continuousOperation)
        {
            // A non-null continuousLocks means this instance is itself the service of a running
            // continuous operation, so starting another one from it is refused; unrelated ones
            // must go through another service as the message says.
            if (continuousLocks != null)
                throw new InvalidOperationException(
                    "Cannot execute nested continuous operation inside current continuous operation. Use PluginContext.Operations to execute unrelated continuous operations.");

            try
            {
                // The inner service gets the same plugin, extension point and locked-objects token
                // plus a true flag, and is wrapped in an OperationService; the using disposes it
                // after the callback returns or throws, so a reference the callback keeps
                // afterwards points at a disposed service.
                using (var serviceContext = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken, true)))
                {
                    Log.Debug($"Begin calling “{plugin.Name}” plugin's continuousOperation callback");
                    // The callback runs synchronously on the calling thread; this method does not
                    // return until it finishes.
                    continuousOperation(serviceContext);
                    // Logged only when the callback returns normally; an exception goes straight
                    // to the catch block.
                    Log.Debug($"End calling “{plugin.Name}” plugin's continuousOperation callback");
                }
            }
            catch (Exception ex)
            {
                // Covers failures both in building the service and in the callback; the bare throw
                // rethrows the same exception object with its original stack trace after logging.
                Log.Error($"Exception on executing continuous operation for plugin {plugin.Name}", ex);
                throw;
            }
        }

        /// <summary>
        /// Public entry for continuous operations: validates the callback and the handler context,
        /// then hands a plain Action to the private ExecuteContinuousOperation.
        /// </summary>
        void IOperationServiceInternal.ExecuteContinuousOperation(IRemotableAction<IOperationService> continuousOperation) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.execute_continuous_operation", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method ExecuteContinuousOperation from plugin “{plugin.Name}” with argument(s) continuousOperation=\"{continuousOperation}\" ({guid})");
            }
            // Checked after the start trace, so a null callback still shows up in the trace before
            // the ArgumentNullException.
            if (continuousOperation == null) {
                throw new ArgumentNullException(nameof(continuousOperation));
            }
            // None means the service was not handed to an event handler, and any call is
            // allowed then. Inside a handler, the handler's extension point must include the
            // OrderEditor flag, or the call is refused. For example, a point carrying only
            // other flags fails the mask test and throws.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “ExecuteContinuousOperation” cannot be called using operation service of {extensionPoint} event handler.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                // InvokeRemotable turns the remotable callback into the Action<IOperationService>
                // the private helper takes; the nesting check there runs inside this scope.
                ExecuteContinuousOperation(RemotableCallbackHelper.InvokeRemotable(continuousOperation));

                if (isTraceEnabled) {
                    Log.Trace($"End method ExecuteContinuousOperation from plugin “{plugin.Name}” ({guid})");
                }
            }
        }

        /// <summary>
        /// The annotation marks that the returned session may be null, so callers must handle a
        /// null result.
        /// </summary>
        [CanBeNull]
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_cafe_session_by_cash_register", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                // cashRegister?.Id keeps the trace from throwing on a null argument; the null
                // check right after then reports it.
                Log.Trace($"Start method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({guid})");
            }
            if (cashRegister == null) {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            // The plugin-facing register is resolved into its host-side source before the scope
            // opens, so a failure to resolve it throws outside PreventDisposing.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);
                // The host session found for the register is mapped through a new Projector; a
                // null lookup result is what makes the annotated null return possible.
                var result = new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));

                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// The NotNull annotation is only a hint to tools, so the runtime null check below is still
        /// needed.
        /// </summary>
        string IOperationServiceInternal.GetPaymentSystemKey([NotNull] IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_system_key", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace($"Start method GetPaymentSystemKey from plugin “{plugin.Name}” with argument(s) paymentType=\"{paymentType?.Id}\" ({guid})");
            }
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }
            // Resolved outside the scope, like the other source lookups, so an unknown payment
            // type fails before the private call is reached.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);
                // The key string from the private method is returned as is, with no projection.
                var result = GetPaymentSystemKey(paymentTypeSource);

                if (isTraceEnabled) {
                    Log.Trace($"End method GetPaymentSystemKey from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Forwards a guest's name, id and room number for the given order to the private method;
        /// orderId is a value type, so it is not null-checked and Guid.Empty passes through.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.send_hrs_card_transaction_to_server", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method SendHrsCardTransactionToServer from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" guestName=\"{guestName}\" guestId=\"{guestId}\" roomNumber=\"{roomNumber}\" ({guid})");
            }
            // Only null is refused for the three strings; empty strings pass these checks
            // unchanged.
            if (guestName == null) {
                throw new ArgumentNullException(nameof(guestName));
            }
            if (guestId == null) {
                throw new ArgumentNullException(nameof(guestId));
            }
            if (roomNumber == null) {
                throw new ArgumentNullException(nameof(roomNumber));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);
                // Arguments are forwarded unchanged; no source lookup is needed because all are
                // plain values.
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);

                if (isTraceEnabled) {
                    Log.Trace($"End method SendHrsCardTransactionToServer from plugin “{plugin.Name}” ({guid})");
                }
            }
        }

        /// <summary>
        /// Returns the private GetPastOrder result directly, since it already has the API PastOrder
        /// type; there is no Debug line and no argument check here.
        /// </summary>
        IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_past_order", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace($"Start method GetPastOrder from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({guid})");
            }
            using (PreventDisposing()) {
                var result = GetPastOrder(orderId);

                if (isTraceEnabled) {
                    Log.Trace($"End method GetPastOrder from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Delegates to GetPastOrderByCloseTimeIntervalAndNumber with all filters unchanged; this
        /// wrapper neither checks nor combines the nullable number and close-time bounds, so their
        /// meaning, including isEndOfOrderNumber, is set there.
        /// </summary>
        IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace($"Start method GetPastOrders from plugin “{plugin.Name}” with argument(s) orderNumber=\"{orderNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" isEndOfOrderNumber=\"{isEndOfOrderNumber}\" ({guid})");
            }
            using (PreventDisposing()) {
                // The nullable filters reach the search as given; for example, null minCloseTime
                // and maxCloseTime leave both bounds to the private method's handling of null.
                var result = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);

                if (isTraceEnabled) {
                    Log.Trace($"End method GetPastOrders from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Delegates to GetPastOrdersByPaymentSum; no check here that minPaymentSum is at most
        /// maxPaymentSum, so an inverted range reaches the search as given.
        /// </summary>
        IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders_by_sum", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace($"Start method GetPastOrdersBySum from plugin “{plugin.Name}” with argument(s) minPaymentSum=\"{minPaymentSum}\" maxPaymentSum=\"{maxPaymentSum}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" ({guid})");
            }
            using (PreventDisposing()) {
                var result = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);

                if (isTraceEnabled) {
                    Log.Trace($"End method GetPastOrdersBySum from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Delegates to GetPastOrderByCloseTimeIntervalAndExternalNumber; externalNumber is not
        /// null-checked here, and isPartOfExternalNumber is passed through for the search to
        /// interpret.
        /// </summary>
        IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders_by_external_number", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                Log.Trace($"Start method GetPastOrdersByExternalNumber from plugin “{plugin.Name}” with argument(s) externalNumber=\"{externalNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" isPartOfExternalNumber=\"{isPartOfExternalNumber}\" ({guid})");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPastOrdersByExternalNumber operation", plugin.Name);
                var result = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);

                if (isTraceEnabled) {
                    Log.Trace($"End method GetPastOrdersByExternalNumber from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Reverses a whole past order: checks required arguments and the licence, resolves payment
        /// type, removal type, section and optional order type to host sources, resolves
        /// credentials to a user, then calls the private StornoPastOrder.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder pastOrder, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType removalType, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.TaxationSystem? taxationSystem, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.storno_past_order", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                // Credentials are the one argument left out of the start trace; the others are
                // shown by Id or ToString, with ?. so null values do not throw here.
                Log.Trace($"Start method StornoPastOrder from plugin “{plugin.Name}” with argument(s) pastOrder=\"{pastOrder}\" paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({guid})");
            }
            // The checks run in this order, so when several required arguments are null the caller
            // sees the exception for credentials first; orderType, chequeAdditionalInfo,
            // taxationSystem and organizationDetailsInfo may be null.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (pastOrder == null) {
                throw new ArgumentNullException(nameof(pastOrder));
            }
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }
            if (removalType == null) {
                throw new ArgumentNullException(nameof(removalType));
            }
            if (restaurantSection == null) {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            // Reversing a past order needs the PaymentExecuting licence bit (as V10). A plugin
            // without that bit gets LicenseRestrictionException before any host object is
            // resolved.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None) {
                throw new LicenseRestrictionException("Method “StornoPastOrder” isn't licensed.");
            }
            // All source lookups happen before the scope; if one throws, later ones and the user
            // lookup are not reached.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // The order type is optional: a null orderType stays null instead of being resolved.
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;
            using (PreventDisposing()) {
                // Credentials are resolved to a user inside the scope, after the Debug line's
                // guards but before the reversal itself.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
                // pastOrder, chequeAdditionalInfo, taxationSystem and organizationDetailsInfo are
                // passed through as received, only the resolved sources and user replace plugin
                // objects.
                StornoPastOrder(user, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);

                if (isTraceEnabled) {
                    Log.Trace($"End method StornoPastOrder from plugin “{plugin.Name}” ({guid})");
                }
            }
        }

        /// <summary>
        /// Reverses chosen items of past orders with the same checks, licence rule and resolution
        /// steps as StornoPastOrder, differing only in taking a list of PastOrderItem.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderItem> items, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType removalType, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.TaxationSystem? taxationSystem, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.storno_past_order_items", new Dictionary<string, object>
            {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version},
            });

            if (isTraceEnabled) {
                // The trace prints only the item count, or "null" for a missing list, rather than
                // the items themselves.
                Log.Trace($"Start method StornoPastOrderItems from plugin “{plugin.Name}” with argument(s) items within {(items == null ? "null" : items.Count())} items paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({guid})");
            }
            // Same check order as StornoPastOrder with items in place of pastOrder; an empty list
            // is not refused here.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (items == null) {
                throw new ArgumentNullException(nameof(items));
            }
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }
            if (removalType == null) {
                throw new ArgumentNullException(nameof(removalType));
            }
            if (restaurantSection == null) {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            // Needs the same PaymentExecuting bit; for example, AllowedOperations holding other
            // bits but not this one masks to None and the call throws LicenseRestrictionException
            // before any lookup.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None) {
                throw new LicenseRestrictionException("Method “StornoPastOrderItems” isn't licensed.");
            }
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // A null orderType is passed on as null; a non-null one is resolved to its host
            // source.
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
                // The items list is forwarded as received; deciding what to do with its entries,
                // including an empty list, is left to the private method.
                StornoPastOrderItems(user, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);

                if (isTraceEnabled) {
                    Log.Trace($"End method StornoPastOrderItems from plugin “{plugin.Name}” ({guid})");
                }
            }
        }
    }
}
