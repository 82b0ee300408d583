/*
 * Exposes the V9 plugin-facing operations for past orders: searching them, storno of a whole order
 * or of selected items, and listing the removal types, payment types and taxation systems usable
 * for item storno. It also starts and stops a service item on an order and returns the
 * organization fingerprint. Each method follows the same path: record a tagged metric, optionally
 * write a start trace, validate arguments and permissions, and convert API objects to internal
 * sources. It then calls the class's own overload of the same name inside the PreventDisposing
 * scope and writes an end trace. The methods share the partial class's plugin and extensionPoint
 * fields.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Forwards the order-number and close-time filters unchanged to
        /// GetPastOrderByCloseTimeIntervalAndNumber. There are no null checks and no license check,
        /// so null bounds reach the query as they are.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
        {
            // The trace level is read once per call, so the start and end lines are either both
            // written or both skipped. The request id only pairs those two lines, so a GUID is
            // created only when tracing is on and is an empty string otherwise.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // The metric is recorded before any validation or work, so calls that later throw are
            // counted as well. The tags identify the API version and the calling plugin's name and
            // version.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // Null nullable arguments interpolate as an empty string, so a missing bound shows up
            // as empty quotes in the trace.
            if (isTraceEnabled)
                Log.Trace($@"Start method GetPastOrders from plugin “{plugin.Name}” with argument(s) orderNumber=""{orderNumber}"" minCloseTime=""{minCloseTime}"" maxCloseTime=""{maxCloseTime}"" isEndOfOrderNumber=""{isEndOfOrderNumber}"" ({requestId})");
            // The query runs inside the using scope. The scope object is disposed when the block
            // exits, even when the query throws. In that case the end trace is not written.
            using (PreventDisposing())
            {
                var pastOrders = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
                if (isTraceEnabled)
                    Log.Trace($"End method GetPastOrders from plugin “{plugin.Name}” with {pastOrders} ({requestId})");
                // Returning from inside the using block still disposes the scope, but only after
                // pastOrders has been computed.
                return pastOrders;
            }
        }

        /// <summary>
        /// Passes both payment-sum bounds and the optional close-time bounds unchanged to
        /// GetPastOrdersByPaymentSum. This method does not check that the minimum is below the
        /// maximum, and it makes no license check.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders_by_sum", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
                Log.Trace($@"Start method GetPastOrdersBySum from plugin “{plugin.Name}” with argument(s) minPaymentSum=""{minPaymentSum}"" maxPaymentSum=""{maxPaymentSum}"" minCloseTime=""{minCloseTime}"" maxCloseTime=""{maxCloseTime}"" ({requestId})");
            using (PreventDisposing())
            {
                // Like the other search methods, the result comes back as is, with no projection.
                var pastOrders = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
                if (isTraceEnabled)
                    Log.Trace($"End method GetPastOrdersBySum from plugin “{plugin.Name}” with {pastOrders} ({requestId})");
                return pastOrders;
            }
        }

        /// <summary>
        /// The external number and the isPartOfExternalNumber flag go straight to
        /// GetPastOrderByCloseTimeIntervalAndExternalNumber. How partial matching works is decided
        /// there.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders_by_external_number", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
                Log.Trace($@"Start method GetPastOrdersByExternalNumber from plugin “{plugin.Name}” with argument(s) externalNumber=""{externalNumber}"" minCloseTime=""{minCloseTime}"" maxCloseTime=""{maxCloseTime}"" isPartOfExternalNumber=""{isPartOfExternalNumber}"" ({requestId})");
            using (PreventDisposing())
            {
                // Unlike the two sibling searches, this method also writes a Debug line whatever
                // the trace level is.
                Log.DebugFormat("Plugin “{0}” is calling GetPastOrdersByExternalNumber operation", plugin.Name);
                var pastOrders = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);
                if (isTraceEnabled)
                    Log.Trace($"End method GetPastOrdersByExternalNumber from plugin “{plugin.Name}” with {pastOrders} ({requestId})");
                return pastOrders;
            }
        }

        /// <summary>
        /// Performs a storno of a whole past order. It validates the arguments, checks the license,
        /// turns the API payment, removal, section and order types into internal sources, resolves
        /// the user from the credentials, and then delegates.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.storno_past_order", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
                Log.Trace($@"Start method StornoPastOrder from plugin “{plugin.Name}” with argument(s) pastOrder=""{pastOrder}"" paymentType=""{paymentType?.Id}"" removalType=""{removalType?.Id}"" restaurantSection=""{restaurantSection?.Id}"" orderType=""{orderType?.Id}"" chequeAdditionalInfo=""{chequeAdditionalInfo}"" taxationSystem=""{taxationSystem}"" organizationDetailsInfo=""{organizationDetailsInfo}"" ({requestId})");
            // These checks run after the metric and the start trace, so rejected calls still leave
            // both behind. Credentials are checked first, so when several arguments are null the
            // exception names credentials. orderType, chequeAdditionalInfo, taxationSystem and
            // organizationDetailsInfo are not checked and may be null.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (pastOrder == null)
                throw new ArgumentNullException(nameof(pastOrder));
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            if (removalType == null)
                throw new ArgumentNullException(nameof(removalType));
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));
            // Bitwise test of the plugin's license flags. If AllowedOperations holds none of the
            // PaymentOperations bits, the AND yields None and the call throws. Because this runs
            // after the null checks, an unlicensed plugin that passes a null argument gets
            // ArgumentNullException rather than LicenseRestrictionException.
            if ((plugin.AllowedOperations & AllowedOperations.PaymentOperations) == AllowedOperations.None)
                throw new LicenseRestrictionException($"Method “{nameof(IOperationServiceInternal.StornoPastOrder)}” isn't licensed.");

            // The sources are resolved before entering the scope. If a conversion throws, GetUser
            // is never called and no storno starts.
            var paymentTypeSource     = GetPaymentTypeSource(paymentType);
            var removalTypeSource     = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // orderType is optional: a null value becomes a null source instead of being
            // converted.
            var orderTypeSource       = orderType != null ? GetOrderTypeSource(orderType) : null;
            using (PreventDisposing())
            {
                // The user is resolved inside the scope, just before the work that needs it.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
                // Delegates to the class's own overload, which takes the user and internal sources
                // instead of the API interfaces.
                StornoPastOrder(user, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                if (isTraceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.StornoPastOrder)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Item-level storno. It has the same validation, license and conversion sequence as
        /// StornoPastOrder, but takes a list of past-order items instead of one order.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.storno_past_order_items", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // The (object) cast gives both branches of the conditional a common type, so the trace
            // prints either "null" or the item count.
            if (isTraceEnabled)
                Log.Trace($@"Start method StornoPastOrderItems from plugin “{plugin.Name}” with argument(s) items within {(items == null ? "null" : (object)items.Count())} items paymentType=""{paymentType?.Id}"" removalType=""{removalType?.Id}"" restaurantSection=""{restaurantSection?.Id}"" orderType=""{orderType?.Id}"" chequeAdditionalInfo=""{chequeAdditionalInfo}"" taxationSystem=""{taxationSystem}"" organizationDetailsInfo=""{organizationDetailsInfo}"" ({requestId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // Only null is rejected here. An empty list passes, and what happens with zero items
            // is left to the overload.
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            if (removalType == null)
                throw new ArgumentNullException(nameof(removalType));
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));
            if ((plugin.AllowedOperations & AllowedOperations.PaymentOperations) == AllowedOperations.None)
                throw new LicenseRestrictionException($"Method “{nameof(IOperationServiceInternal.StornoPastOrderItems)}” isn't licensed.");

            var paymentTypeSource       = GetPaymentTypeSource(paymentType);
            var removalTypeSource       = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // As in StornoPastOrder, a null order type gives a null source.
            var orderTypeSource         = orderType != null ? GetOrderTypeSource(orderType) : null;
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
                // Runs the item storno with the resolved user and the converted sources.
                StornoPastOrderItems(user, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                if (isTraceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.StornoPastOrderItems)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Returns the removal types allowed for item storno, each projected from its internal form
        /// into the V9 API type.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_removal_types_to_storno_past_order_items", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” ({requestId})");
            using (PreventDisposing())
            {
                // This method has no arguments, so there is nothing to validate and no license
                // check before the lookup.
                Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);
                // A single Projector serves every element of this call.
                var projector = new Projector();
                // ToList forces the lazy Select to run now, inside the scope. Without it, the
                // projection would run only when the caller enumerates, after the scope has been
                // disposed. It also supplies the Count used in the end trace.
                var removalTypes = GetRemovalTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” with {removalTypes.Count} items ({requestId})");
                return removalTypes;
            }
        }

        /// <summary>
        /// Same pattern as GetRemovalTypesToStornoPastOrderItems, but for payment types.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_types_to_storno_past_order_items", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” ({requestId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
                var projector = new Projector();
                // Materialized inside the scope for the same reason as the removal types.
                var paymentTypes = GetPaymentTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems)} from plugin “{plugin.Name}” with {paymentTypes.Count} items ({requestId})");
                return paymentTypes;
            }
        }

        /// <summary>
        /// Returns the taxation systems allowed for item storno. These are TaxationSystem values,
        /// so no projection is needed.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_taxation_systems_to_storno_past_order_items", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems)} from plugin “{plugin.Name}” ({requestId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
                // The internal result is returned unchanged.
                var taxationSystems = GetTaxationSystemsToStornoPastOrderItems();
                if (isTraceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems)} from plugin “{plugin.Name}” with {taxationSystems} ({requestId})");
                return taxationSystems;
            }
        }

        /// <summary>
        /// Starts a service item on an order. The order is converted to its internal source and the
        /// user is resolved from the credentials, then the class's own StartService does the work.
        /// </summary>
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.start_service", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
                Log.Trace($@"Start method StartService from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" service=""{service?.Id}"" ({requestId})");
            // Credentials are checked first, then order, then service, so the first null in that
            // order is the one reported.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            // Calls are allowed only when extensionPoint is None or includes the Schedule flag.
            // For example, an extensionPoint that combines Schedule with other flags passes. A
            // value without Schedule throws InvalidOperationException naming that extension point.
            // Unlike storno, there is no license check here.
            if (extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag(ExtensionPoints.Schedule))
                throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.StartService)}” cannot be called using operation service of {extensionPoint} event handler.");

            // Only the order is converted before the scope. The service item is passed on
            // unconverted.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                // The user is resolved inside the scope, so a credentials failure still disposes
                // the scope on exit.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
                StartService(user, orderSource, service);
                if (isTraceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.StartService)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Mirrors StartService: the same null-check order, the same extension-point gate and the
        /// same conversion, then a call to the class's own StopService.
        /// </summary>
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.stop_service", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
                Log.Trace($@"Start method StopService from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" service=""{service?.Id}"" ({requestId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            // Same rule as StartService: only None or a value with the Schedule flag may stop a
            // service.
            if (extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag(ExtensionPoints.Schedule))
                throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.StopService)}” cannot be called using operation service of {extensionPoint} event handler.");

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
                // The converted order source and the original service item go to the internal
                // overload.
                StopService(user, orderSource, service);
                if (isTraceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.StopService)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Returns the organization fingerprint as a byte array. There are no arguments, permission
        /// checks or extension-point gate.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string requestId   = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_organization_fingerprint", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetOrganizationFingerprint)} from plugin “{plugin.Name}” ({requestId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                // The array from the internal overload is returned unchanged to the plugin.
                var fingerprint = GetOrganizationFingerprint();
                if (isTraceEnabled)
                    Log.Trace($"End method {nameof(IOperationServiceInternal.GetOrganizationFingerprint)} from plugin “{plugin.Name}” with {fingerprint} ({requestId})");
                return fingerprint;
            }
        }
    }
}
