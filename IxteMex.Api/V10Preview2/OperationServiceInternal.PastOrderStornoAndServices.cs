/*
 * Gives plugins past-order search and storno, service start and stop, the lookups of removal
 * types, payment types and taxation systems for item storno, the organization fingerprint and
 * kitchen order status changes, each as an explicit implementation of the internal operation
 * service interface. Every method follows one path: it checks once whether trace logging is on,
 * records a usage metric tagged with the API version and the calling plugin's name and version,
 * and logs the call start. Where the method needs it, it then rejects null arguments, checks
 * licence or extension-point rules and converts API objects into CashServices objects. Last, it
 * calls a helper of the same partial class inside a PreventDisposing scope and logs the end. The
 * state shared by all methods is the plugin descriptor and, for the service methods, the extension
 * point field.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using CashServices = Brarovo.CashServer.Services;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Searches closed orders by payment total and close time; the bounds go to
        /// GetPastOrdersByPaymentSum unchecked, so an inverted range or null times are handled, or
        /// not, by that helper.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            // Read once so the start and end trace lines are both written or both skipped, even if
            // the log level changes during the call.
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // The GUID ties this call's start and end trace lines together when several plugin
            // calls interleave; with tracing off no GUID is made and the empty string is never
            // used.
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Recorded before any check, so calls that later throw are still counted under this
            // metric name.
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_past_orders_by_sum",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPastOrdersBySum)} from plugin “{plugin.Name}” with argument(s) minPaymentSum=\"{minPaymentSum}\" maxPaymentSum=\"{maxPaymentSum}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" ({methodCallId})");
            }

            // The lookup runs inside the PreventDisposing scope, which the using block ends even
            // when the helper throws, so the end trace line is skipped on failure.
            using (PreventDisposing())
            {
                // The result is returned as the helper built it, with no projection or copy in
                // this layer.
                var result = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetPastOrdersBySum)} from plugin “{plugin.Name}” with {result} ({methodCallId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Same wrapper pattern as the sum search, but matches on an external number;
        /// isPartOfExternalNumber is only passed through, so how partial matching works lies in the
        /// helper.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_past_orders_by_external_number",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPastOrdersByExternalNumber)} from plugin “{plugin.Name}” with argument(s) externalNumber=\"{externalNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" isPartOfExternalNumber=\"{isPartOfExternalNumber}\" ({methodCallId})");
            }

            using (PreventDisposing())
            {
                // Unlike the sum search, this call also writes a debug line, so it appears in logs
                // even when trace output is off.
                Log.DebugFormat("Plugin “{0}” is calling GetPastOrdersByExternalNumber operation", plugin.Name);
                var result = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetPastOrdersByExternalNumber)} from plugin “{plugin.Name}” with {result} ({methodCallId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Reverses a whole past order. paymentType and removalType are declared nullable by the
        /// interface, yet both are rejected below, and only orderType may really be null.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, IPaymentType? paymentType, IRemovalType? removalType, IRestaurantSection restaurantSection, IOrderType? orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.storno_past_order",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                // Reference arguments are logged by Id with null-conditional access, because this
                // line runs before the null checks and must not throw itself.
                Log.Trace($"Start method {nameof(IOperationServiceInternal.StornoPastOrder)} from plugin “{plugin.Name}” with argument(s) pastOrder=\"{pastOrder}\" paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({methodCallId})");
            }

            // Credentials are checked first, so a call missing several arguments always reports
            // credentials.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (pastOrder == null) throw new ArgumentNullException(nameof(pastOrder));
            if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
            if (removalType == null) throw new ArgumentNullException(nameof(removalType));
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
            // Needs the PaymentExecuting bit in the plugin's allowed operations; e.g. flags
            // without that bit AND to None and throw, while any set containing it passes whatever
            // other bits it has.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None) throw new LicenseRestrictionException($"Method “{nameof(IOperationServiceInternal.StornoPastOrder)}” isn't licensed.");

            // The API objects are turned into their CashServices sources before the
            // PreventDisposing scope, so a conversion failure throws before that scope is entered.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // orderType is optional; null stays null instead of being converted.
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;

            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the scope, so the storno runs
                // as that user.
                CashServices.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
                // All of the storno work, including how chequeAdditionalInfo, taxationSystem and
                // organizationDetailsInfo are used and whether they may be null, is done by this
                // helper.
                StornoPastOrder(user, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.StornoPastOrder)} from plugin “{plugin.Name}” ({methodCallId})");
                }
            }
        }

        /// <summary>
        /// Item-level counterpart of StornoPastOrder, with the same checks and order, except that
        /// the items list takes the place of the past order; an empty list passes these checks.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType? paymentType, IRemovalType? removalType, IRestaurantSection restaurantSection, IOrderType? orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.storno_past_order_items",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                // The item count is logged in place of the items; the null test is needed because
                // this runs before the null checks.
                Log.Trace($"Start method {nameof(IOperationServiceInternal.StornoPastOrderItems)} from plugin “{plugin.Name}” with argument(s) items within {(items == null ? "null" : items.Count())} items paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({methodCallId})");
            }

            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (items == null) throw new ArgumentNullException(nameof(items));
            if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
            if (removalType == null) throw new ArgumentNullException(nameof(removalType));
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
            // Same PaymentExecuting licence rule as whole-order storno, checked only after every
            // required argument is non-null.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None) throw new LicenseRestrictionException($"Method “{nameof(IOperationServiceInternal.StornoPastOrderItems)}” isn't licensed.");

            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;

            using (PreventDisposing())
            {
                CashServices.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
                // The converted sources and resolved user are handed on together; the items
                // themselves go on as API objects without conversion.
                StornoPastOrderItems(user, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.StornoPastOrderItems)} from plugin “{plugin.Name}” ({methodCallId})");
                }
            }
        }

        /// <summary>
        /// Lists the removal types a plugin may pass to the item storno methods, as API objects.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_removal_types_to_storno_past_order_items",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” ({methodCallId})");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);
                // One Projector serves every element of this call's list.
                var projector = new Projector();
                // ToList runs the lazy Select at once, inside the PreventDisposing scope; left
                // lazy, the projection would run after the scope ends, when the caller enumerates.
                var result = GetRemovalTypesToStornoPastOrderItems()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” with {result.Count} items ({methodCallId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Payment-type counterpart of the removal-type lookup, built the same way.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_payment_types_to_storno_past_order_items",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” ({methodCallId})");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
                var projector = new Projector();
                // Like the removal types, projected and fully materialised before the scope ends;
                // an empty source gives an empty list, not null.
                var result = GetPaymentTypesToStornoPastOrderItems()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” with {result.Count} items ({methodCallId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns taxation systems for item storno as plain values, so unlike the other two
        /// lookups no projection is needed.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_taxation_systems_to_storno_past_order_items",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems)} from plugin “{plugin.Name}” ({methodCallId})");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
                // The helper's list is returned as it is.
                var result = GetTaxationSystemsToStornoPastOrderItems();
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems)} from plugin “{plugin.Name}” with {result} ({methodCallId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Starts a service item of an order for the user behind the credentials; it is allowed
        /// only from a service with no extension point or one that includes the order editor.
        /// </summary>
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.start_service",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.StartService)} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({methodCallId})");
            }

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            // Passes when extensionPoint is None or has the OrderEditor bit; e.g. OrderEditor
            // combined with other flags passes, while any non-None value without that bit throws.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.StartService)}” cannot be called using operation service of {extensionPoint} event handler.");

            // The converted source is declared nullable and passed on as is, so a missing match is
            // left for StartService to handle.
            CashServices.Data.Orders.IBaseOrderEntity? orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                // The user is resolved inside the scope, after all argument and extension-point
                // checks have passed.
                CashServices.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
                // The service item goes on as the API object; only the order and user are
                // converted.
                StartService(user, orderSource, service);
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.StartService)} from plugin “{plugin.Name}” ({methodCallId})");
                }
            }
        }

        /// <summary>
        /// Mirror of StartService: same checks in the same order, calling StopService instead.
        /// </summary>
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.stop_service",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.StopService)} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" service=\"{service?.Id}\" ({methodCallId})");
            }

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            // Same order-editor rule as StartService; an event handler service of another kind
            // cannot stop a service.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.StopService)}” cannot be called using operation service of {extensionPoint} event handler.");

            // Converted before the PreventDisposing scope, so a failing conversion throws before
            // the scope is entered and the stop helper is never reached.
            CashServices.Data.Orders.IBaseOrderEntity? orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                CashServices.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
                StopService(user, orderSource, service);
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.StopService)} from plugin “{plugin.Name}” ({methodCallId})");
                }
            }
        }

        /// <summary>
        /// Returns the organization fingerprint bytes from the helper, after the usual metric and
        /// trace wrapping; the call takes no arguments and has no checks.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_organization_fingerprint",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetOrganizationFingerprint)} from plugin “{plugin.Name}” ({methodCallId})");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                // The array is returned directly, so the caller gets whatever instance the helper
                // built.
                var result = GetOrganizationFingerprint();
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetOrganizationFingerprint)} from plugin “{plugin.Name}” with {result} ({methodCallId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Sets the processing status of a kitchen order; the call needs no credentials and has no
        /// licence or extension-point check.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
        {
            var logEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var methodCallId = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.set_kitchen_order_processing_status",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview2"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            if (logEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.SetKitchenOrderProcessingStatus)} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" newStatus=\"{newStatus}\" ({methodCallId})");
            }

            // Only the order is required; newStatus may be null and is passed on unchanged.
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Conversion runs outside the PreventDisposing scope, as in the other order methods.
            CashServices.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                // What a null newStatus means for the kitchen order is decided by this helper.
                SetKitchenOrderProcessingStatus(orderSource, newStatus);
                if (logEnabled)
                {
                    Log.Trace($"End method {nameof(IOperationServiceInternal.SetKitchenOrderProcessingStatus)} from plugin “{plugin.Name}” ({methodCallId})");
                }
            }
        }
    }
}
