/*
 * Exposes the V10Preview1 operation-service calls a plugin can make: street and client search,
 * product scale sizes, related delivery orders, edit sessions and submitted changes, error,
 * warning and notification messages, and order printing and billing. Every method here runs the
 * same sequence: decide once whether tracing is on, record a tagged metric with the API version
 * and the plugin's name and version, trace the start, and validate the arguments it has. Some
 * methods also check the extensionPoint field against the handler kind, and several convert API
 * objects into internal sources. The work then runs through a same-named overload of this class
 * inside a PreventDisposing scope; search results are mapped back through a new Projector, and the
 * end trace reuses the start's operation id.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Search;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    using Data;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Streets are searched in the cities given; the city list is optional, and a null list is
        /// passed on as null rather than rejected.
        /// </summary>
        IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
        {
            // Tracing is decided once, so the start and end traces of one call either both appear
            // or both don't, even if the log level changes during the call.
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // The id is only a correlation tag pairing the start and end trace lines of one call;
            // when tracing is off it stays empty and is never written.
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before any argument check, so calls that later throw
            // ArgumentNullException are still counted under this metric name.
            BrarovoMetrics.RecordWithTags("brarovo.api.search_streets", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // The start trace runs before validation, so a call with a null query is still traced,
            // with the query shown as an empty string by string.Format.
            if (tracingEnabled)
            {
                // ReSharper disable once PossibleMultipleEnumeration
                Log.Trace(string.Format("Start method SearchStreets from plugin “{0}” with argument(s) query=\"{1}\" searchType=\"{2}\" fields=\"{3}\" cities within {4} items ({5})",
                    plugin.Name,
                    query,
                    searchType,
                    fields,
                    cities == null ? "null" : cities.Count().ToString(),
                    opId));
            }

            // Only query is required; searchType and fields are value arguments passed through
            // unchanged.
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            // Each API city is converted to its internal source with GetCitySource before the
            // scope is entered, so a failing conversion throws without entering PreventDisposing.
            // For example, two cities give a two-element source list, and a null cities list
            // leaves citiesSource null.
            var citiesSource = cities?.Select(GetCitySource).ToList();

            // The using block disposes the returned scope on every exit path, including when the
            // search or projection throws.
            using (PreventDisposing())
            {
                var projector = new Projector();
                // ToList forces the whole search and projection inside the scope, so no lazy
                // enumeration outlives it; one Projector serves all entities of this call.
                var result = SearchStreets(query, searchType, fields, citiesSource).Select(e => projector.CreateFrom(e)).ToList();

                if (tracingEnabled)
                {
                    // The end trace reports the count after projection; an empty search logs 0
                    // items and still returns an empty list, not null.
                    Log.Trace(string.Format("End method SearchStreets from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, opId));
                }

                return result;
            }
        }

        /// <summary>
        /// Client search needs credentials because the search runs for a resolved user, unlike
        /// street search.
        /// </summary>
        IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, SearchType searchType, ClientFields fields)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.search_clients", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                Log.Trace(string.Format("Start method SearchClients from plugin “{0}” with argument(s) query=\"{1}\" searchType=\"{2}\" fields=\"{3}\" ({4})",
                    plugin.Name,
                    query,
                    searchType,
                    fields,
                    opId));
            }

            // Credentials are checked before query, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            using (PreventDisposing())
            {
                // The user is resolved inside the scope, so a failure in GetUser still disposes
                // it.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
                var projector = new Projector();
                // The user-scoped customer search result is projected into API clients with one
                // Projector for the whole call and materialised before the scope ends.
                var result = SearchCustomers(user, query, searchType, fields).Select(e => projector.CreateFrom(e)).ToList();

                if (tracingEnabled)
                {
                    Log.Trace(string.Format("End method SearchClients from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, opId));
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the sizes of the given scale; the scale argument itself is required.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_product_scale_sizes", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                // productScale?.Id keeps the start trace from throwing on a null scale; the null
                // check below still throws afterwards.
                Log.Trace(string.Format("Start method GetProductScaleSizes from plugin “{0}” with argument(s) productScale=\"{1}\" ({2})",
                    plugin.Name,
                    productScale?.Id,
                    opId));
            }

            if (productScale == null)
                throw new ArgumentNullException(nameof(productScale));

            // The scale is converted to its internal source outside the scope, so a conversion
            // error leaves the scope unopened.
            var productScaleSource = GetProductScaleSource(productScale);

            using (PreventDisposing())
            {
                var projector = new Projector();
                // Each internal size becomes an API size through the same Projector, and ToList
                // materialises them before the scope is disposed.
                var result = GetProductScaleSizes(productScaleSource).Select(e => projector.CreateFrom(e)).ToList();

                if (tracingEnabled)
                {
                    Log.Trace(string.Format("End method GetProductScaleSizes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, opId));
                }

                return result;
            }
        }

        /// <summary>
        /// Returns delivery orders related to the given delivery; the delivery must not be null.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_related_delivery_orders", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                Log.Trace(string.Format("Start method GetRelatedDeliveryOrders from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})",
                    plugin.Name,
                    delivery?.Id,
                    opId));
            }

            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            // The delivery is converted to its internal source before the scope and before the
            // debug log, so a failed lookup produces no debug line.
            var deliverySource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
                var projector = new Projector();
                // The related orders are projected back into API delivery orders and materialised
                // inside the scope; an empty result returns an empty list.
                var result = GetRelatedDeliveryOrders(deliverySource).Select(e => projector.CreateFrom(e)).ToList();

                if (tracingEnabled)
                {
                    Log.Trace(string.Format("End method GetRelatedDeliveryOrders from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, opId));
                }

                return result;
            }
        }

        /// <summary>
        /// Submits the changes collected in an edit session on behalf of the user resolved from the
        /// credentials.
        /// </summary>
        ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.submit_changes", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                // The edit session is formatted with its own ToString, so what the trace shows
                // depends on that type.
                Log.Trace(string.Format("Start method SubmitChanges from plugin “{0}” with argument(s) editSession=\"{1}\" ({2})", plugin.Name, editSession, opId));
            }

            // Credentials are validated before the edit session, so with both null the credentials
            // error is reported.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (editSession == null)
                throw new ArgumentNullException(nameof(editSession));

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
                // The submitted-entities result is returned as it comes from the overload, with no
                // Projector step, unlike the search methods.
                var result = SubmitChanges(user, editSession);

                if (tracingEnabled)
                {
                    Log.Trace(string.Format("End method SubmitChanges from plugin “{0}” with {1} ({2})", plugin.Name, result, opId));
                }

                return result;
            }
        }

        /// <summary>
        /// Takes no arguments, so the extension point check below is the only reason this method
        /// can be rejected.
        /// </summary>
        IEditSession IOperationServiceInternal.CreateEditSession()
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.create_edit_session", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                Log.Trace($"Start method CreateEditSession from plugin “{plugin.Name}” ({opId})");
            }

            // ExtensionPoints.None means the service was not created for a specific event handler
            // and allows every call. Otherwise the handler's flags must include
            // one of the flags of the mask (every point up to BeforeOrderBillWithOrderId but
            // ProcessPayment, as V10 checks); flags holding only ProcessPayment throw.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints)0x1FFEF) == 0)
            {
                // The rejection comes after the metric and start trace, so a refused call is still
                // counted and traced, but no scope is opened and no session is created.
                throw new InvalidOperationException($"Method “CreateEditSession” cannot be called using operation service of {extensionPoint} event handler.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateEditSession operation", plugin.Name);
                // The session comes straight from the parameterless overload; the end trace
                // formats it with its ToString.
                var result = CreateEditSession();

                if (tracingEnabled)
                {
                    Log.Trace(string.Format("End method CreateEditSession from plugin “{0}” with {1} ({2})", plugin.Name, result, opId));
                }

                return result;
            }
        }

        /// <summary>
        /// Adds an error message for display; timeout is optional and passed through unchanged, so
        /// null reaches AddErrorMessageImpl as null.
        /// </summary>
        void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.add_error_message", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                // A null timeout prints as timeout="" because string.Format writes null arguments
                // as empty strings.
                Log.Trace(string.Format("Start method AddErrorMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})",
                    plugin.Name,
                    message,
                    sender,
                    timeout,
                    opId));
            }

            // Both message and sender are required, and message is checked first; an empty string
            // passes both checks.
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                // The call runs inside the scope and returns nothing, so the end trace carries
                // only the plugin name and the id.
                AddErrorMessageImpl(message, sender, timeout);

                if (tracingEnabled)
                {
                    Log.Trace($"End method AddErrorMessage from plugin “{plugin.Name}” ({opId})");
                }
            }
        }

        /// <summary>
        /// Same flow as AddErrorMessage, with the message handed to AddWarningMessageImpl instead.
        /// </summary>
        void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.add_warning_message", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                Log.Trace(string.Format("Start method AddWarningMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})",
                    plugin.Name,
                    message,
                    sender,
                    timeout,
                    opId));
            }

            // Message is validated before sender; an empty string is accepted for either.
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                // The timeout stays nullable through this call; no default is chosen in this
                // method.
                AddWarningMessageImpl(message, sender, timeout);

                if (tracingEnabled)
                {
                    Log.Trace($"End method AddWarningMessage from plugin “{plugin.Name}” ({opId})");
                }
            }
        }

        /// <summary>
        /// Same flow as the error and warning variants, with the message handed to
        /// AddNotificationMessageImpl.
        /// </summary>
        void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.add_notification_message", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                Log.Trace(string.Format("Start method AddNotificationMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})",
                    plugin.Name,
                    message,
                    sender,
                    timeout,
                    opId));
            }

            // Null message or sender throws only after the metric and start trace have been
            // recorded.
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                // The debug line before this call is written for every accepted call, whatever the
                // trace level.
                AddNotificationMessageImpl(message, sender, timeout);

                if (tracingEnabled)
                {
                    Log.Trace($"End method AddNotificationMessage from plugin “{plugin.Name}” ({opId})");
                }
            }
        }

        /// <summary>
        /// Prints the given cooking items of an order for the user resolved from the credentials.
        /// </summary>
        void IOperationServiceInternal.PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> orderItems, ICredentials credentials)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.print_order_items", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                // The item count is taken before validation, so a null list traces as "null" and
                // then throws below.
                Log.Trace(string.Format("Start method PrintOrderItems from plugin “{0}” with argument(s) order=\"{1}\" orderItems within {2} items ({3})",
                    plugin.Name,
                    order?.Id,
                    orderItems == null ? "null" : orderItems.Count().ToString(),
                    opId));
            }

            // The checks run in the order credentials, order, orderItems, then extension point; an
            // empty item list passes all of them.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (orderItems == null)
                throw new ArgumentNullException(nameof(orderItems));
            // Printing is allowed when no extension point is set, or when the handler flags
            // include OrderEditor.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
            {
                throw new InvalidOperationException($"Method “PrintOrderItems” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // Only the order is converted to an internal source; the item list is handed to the
            // overload as the API objects it arrived as.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                // The user is resolved inside the scope, so failures from GetUser or from printing
                // both leave through the using block.
                PrintOrderItems(user, orderSource, orderItems);

                if (tracingEnabled)
                {
                    Log.Trace($"End method PrintOrderItems from plugin “{plugin.Name}” ({opId})");
                }
            }
        }

        /// <summary>
        /// Prints the bill cheque of an order, passing the printer selection mode through
        /// unchanged.
        /// </summary>
        void IOperationServiceInternal.PrintBillCheque(IOrder order, ICredentials credentials, PrinterSelectionMode printerSelectionMode)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.print_bill_cheque", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                Log.Trace(string.Format("Start method PrintBillCheque from plugin “{0}” with argument(s) order=\"{1}\" printerSelectionMode=\"{2}\" ({3})",
                    plugin.Name,
                    order?.Id,
                    printerSelectionMode,
                    opId));
            }

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // As in PrintOrderItems, the arguments are checked before the extension point, so a
            // null order throws ArgumentNullException even for a handler that would be refused.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Bill printing is allowed when no extension point is set, or when the handler flags
            // include OrderEditor.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
            {
                throw new InvalidOperationException($"Method “PrintBillCheque” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // The order lookup runs only after the extension point check has passed, so refused
            // calls never touch the order.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                // The printer selection mode reaches the overload exactly as given; this method
                // does not check its value.
                PrintBillCheque(user, orderSource, printerSelectionMode);

                if (tracingEnabled)
                {
                    Log.Trace($"End method PrintBillCheque from plugin “{plugin.Name}” ({opId})");
                }
            }
        }

        /// <summary>
        /// Bills the order and returns the string produced by the overload; tapeWidth is not
        /// range-checked, so zero or negative values are passed on as given.
        /// </summary>
        string IOperationServiceInternal.BillOrder(IOrder order, int tapeWidth, ICredentials credentials)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var opId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.bill_order", new Dictionary<string, object> {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (tracingEnabled)
            {
                Log.Trace(string.Format("Start method BillOrder from plugin “{0}” with argument(s) order=\"{1}\" tapeWidth=\"{2}\" ({3})",
                    plugin.Name,
                    order?.Id,
                    tapeWidth,
                    opId));
            }

            // Credentials are required before the order, matching the printing methods.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Billing is allowed when no extension point is set, or when the handler flags include
            // OrderEditor.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
            {
                throw new InvalidOperationException($"Method “BillOrder” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // The order is converted outside the scope, so an order that cannot be resolved fails
            // before the user is looked up.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
                // The returned string comes straight from the overload with no projection step.
                var result = BillOrder(user, orderSource, tapeWidth);

                if (tracingEnabled)
                {
                    // The end trace embeds the whole returned string, so long results make long
                    // trace lines.
                    Log.Trace($"End method BillOrder from plugin “{plugin.Name}” with {result} ({opId})");
                }

                return result;
            }
        }
    }
}
