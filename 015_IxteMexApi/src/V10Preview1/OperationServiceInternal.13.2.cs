/*
 * Exposes the V10Preview1 plugin operations for searching streets and clients, reading product
 * scale sizes and related delivery orders, working with edit sessions, showing messages, and
 * printing, billing and cooking orders. Every explicit interface method follows the same sequence:
 * it creates an invocation id, records a metric tagged with the API version and the plugin's name
 * and version, writes a start trace, and then checks its arguments. Some methods also check
 * whether the current extension point allows the call. Plugin-side objects are then mapped to
 * internal sources, and inside a PreventDisposing scope the credentials are resolved to a user and
 * a same-named internal overload does the work. List results are projected by a new
 * Data.Projector, and an end trace closes the call, sharing the plugin and extensionPoint fields
 * across all methods.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Menu;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Search;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Localization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Core;
using Brarovo.Telemetry;
using SystemObject = System.Object;
using SearchType = IxteMex.Api.Data.Search.SearchType;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Searches streets for a plugin. Only query is required; cities may be null. Each city is
        /// mapped through GetCitySource, and the internal SearchStreets overload's results are
        /// projected into view objects.
        /// </summary>
        IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(String query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
        {
            // The id only correlates the Start and End trace lines of one call. It is not passed
            // to the internal operation.
            var invocationId = Guid.NewGuid();
            // The metric is recorded before any argument check, so a call that then throws
            // ArgumentNullException is still counted.
            BrarovoMetrics.RecordWithTags(
                operationName: "SearchStreets",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            // The conditional mixes the string "null" with an Int32 count. The cast to Object
            // gives both branches a common type, so it logs "null" for no list and "3" for three
            // cities.
            Log.Trace($"Start method SearchStreets from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" " +
                $"cities within {(cities == null ? "null" : (Object)cities.Count())} items ({invocationId})");
            // The check comes after the start trace, so a rejected call still leaves a start line
            // but no end line. Cities are not checked.
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            // A null cities list stays null and is not turned into an empty list, so the internal
            // search can tell "no filter" apart from "no cities". Select keeps order, so cities
            // [A, B] become sources [source(A), source(B)].
            var citySources = cities == null ? null : cities.Select(GetCitySource).ToList();
            // The returned disposable is ended by the using on both return and exception, so the
            // scope covers the internal call and the projection.
            using (PreventDisposing())
            {
                // One projector instance serves every element of this result through the lambda
                // below.
                var viewModelConverter = new Data.Projector();
                // ToList forces the lazy Select to run now, inside the scope. This yields a
                // materialized list whose Count the end trace can read.
                var result = SearchStreets(query, searchType, fields, citySources).Select(e => viewModelConverter.CreateFrom(e)).ToList();
                Log.Trace($"End method SearchStreets from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Searches clients on behalf of the user behind the credentials. Credentials are checked
        /// before query, so a call with both null reports credentials. The internal operation is
        /// named SearchCustomers.
        /// </summary>
        IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(String query, ICredentials credentials, SearchType searchType, ClientFields fields)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "SearchClients",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method SearchClients from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" ({invocationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            using (PreventDisposing())
            {
                // The user is resolved inside the scope, after both null checks have passed.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
                var viewModelConverter = new Data.Projector();
                var result = SearchCustomers(user, query, searchType, fields).Select(e => viewModelConverter.CreateFrom(e)).ToList();
                Log.Trace($"End method SearchClients from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Lists the sizes of a product scale. The start trace uses productScale?.Id, so a null
        /// scale logs an empty id before the ArgumentNullException.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "GetProductScaleSizes",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method GetProductScaleSizes from plugin “{plugin.Name}” with argument(s) productScale=\"{productScale?.Id}\" ({invocationId})");
            if (productScale == null)
                throw new ArgumentNullException(nameof(productScale));
            // The scale source is resolved before the PreventDisposing scope opens, unlike the
            // user lookup in the credentialed methods.
            var productScaleSource = GetProductScaleSource(productScale);
            using (PreventDisposing())
            {
                var viewModelConverter = new Data.Projector();
                var result = GetProductScaleSizes(productScaleSource).Select(e => viewModelConverter.CreateFrom(e)).ToList();
                Log.Trace($"End method GetProductScaleSizes from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the delivery orders related to the given delivery. This method takes no
        /// credentials and does no extension point check.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "GetRelatedDeliveryOrders",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method GetRelatedDeliveryOrders from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({invocationId})");
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            // The plugin-side delivery is mapped to its internal source before the scope; the
            // internal overload works only on that source.
            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
                var viewModelConverter = new Data.Projector();
                // This projector overload takes a customer argument. It receives the default Maybe
                // value here, so no customer entity is supplied for any projected order.
                var result = GetRelatedDeliveryOrders(deliverySource).Select(e => viewModelConverter.CreateFrom(e, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>))).ToList();
                Log.Trace($"End method GetRelatedDeliveryOrders from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Submits the pending changes of an edit session as the user behind the credentials.
        /// Credentials are checked first, then editSession. The returned object is written into the
        /// end trace via its string form.
        /// </summary>
        ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "SubmitChanges",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            // Only editSession is logged; the credentials are left out of the trace.
            Log.Trace($"Start method SubmitChanges from plugin “{plugin.Name}” with argument(s) editSession=\"{editSession}\" ({invocationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (editSession == null)
                throw new ArgumentNullException(nameof(editSession));
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
                // The edit session is forwarded as given, with no mapping to an internal source,
                // unlike orders and deliveries.
                var result = SubmitChanges(user, editSession);
                Log.Trace($"End method SubmitChanges from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Creates a new edit session. It takes no arguments and no credentials, and only the
        /// extension point check can reject it.
        /// </summary>
        IEditSession IOperationServiceInternal.CreateEditSession()
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "CreateEditSession",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method CreateEditSession from plugin “{plugin.Name}” ({invocationId})");
            // Rejects the call only when the handler's extension point is non-empty and consists
            // solely of BeforeOrderBill. With None, the call proceeds. With BeforeOrderBill alone,
            // removing that flag leaves None and it throws. With BeforeOrderBill|ButtonClick,
            // ButtonClick remains and the call proceeds.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ~ExtensionPoints.BeforeOrderBill) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CreateEditSession” cannot be called using operation service of {extensionPoint} event handler.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateEditSession operation", plugin.Name);
                var result = CreateEditSession();
                Log.Trace($"End method CreateEditSession from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Shows an error message from the named sender. Message and sender are required; a null
        /// timeout is passed unchanged to AddErrorMessageImpl.
        /// </summary>
        void IOperationServiceInternal.AddErrorMessage(String message, String sender, Nullable<TimeSpan> timeout)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "AddErrorMessage",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method AddErrorMessage from plugin “{plugin.Name}” with argument(s) message=\"{message}\" sender=\"{sender}\" " +
                $"timeout=\"{timeout}\" ({invocationId})");
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                AddErrorMessageImpl(message, sender, timeout);
                Log.Trace($"End method AddErrorMessage from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Same sequence as AddErrorMessage, but it delegates to AddWarningMessageImpl. The timeout
        /// may again be null.
        /// </summary>
        void IOperationServiceInternal.AddWarningMessage(String message, String sender, Nullable<TimeSpan> timeout)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "AddWarningMessage",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method AddWarningMessage from plugin “{plugin.Name}” with argument(s) message=\"{message}\" sender=\"{sender}\" " +
                $"timeout=\"{timeout}\" ({invocationId})");
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                AddWarningMessageImpl(message, sender, timeout);
                Log.Trace($"End method AddWarningMessage from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Same sequence as the other message methods, delegating to AddNotificationMessageImpl
        /// with the timeout passed through unchanged.
        /// </summary>
        void IOperationServiceInternal.AddNotificationMessage(String message, String sender, Nullable<TimeSpan> timeout)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "AddNotificationMessage",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method AddNotificationMessage from plugin “{plugin.Name}” with argument(s) message=\"{message}\" sender=\"{sender}\" " +
                $"timeout=\"{timeout}\" ({invocationId})");
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                AddNotificationMessageImpl(message, sender, timeout);
                Log.Trace($"End method AddNotificationMessage from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Prints selected cooking items of an order as the credentialed user. The checks run in a
        /// fixed order: credentials, order, orderItems, then the extension point.
        /// </summary>
        void IOperationServiceInternal.PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> orderItems, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "PrintOrderItems",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            // The item count is boxed to SystemObject so it can share the conditional with the
            // "null" string. For example, five items log as "within 5 items".
            Log.Trace($"Start method PrintOrderItems from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" orderItems within {(orderItems == null ? "null" : (SystemObject)orderItems.Count())} " +
                $"items ({invocationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (orderItems == null)
                throw new ArgumentNullException(nameof(orderItems));
            // The call is allowed when there is no extension point or when its flags include
            // ButtonClick. A ButtonClick handler passes, while a handler for another point alone,
            // such as BeforeOrderBill, throws InvalidOperationException. The same rule guards the
            // billing, cheque and course methods below.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ButtonClick) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “PrintOrderItems” cannot be called using operation service of {extensionPoint} event handler.");
            // Only the order is mapped to an internal source; the item list goes to the internal
            // PrintOrderItems exactly as the plugin passed it.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                PrintOrderItems(user, orderSource, orderItems);
                Log.Trace($"End method PrintOrderItems from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Prints the bill cheque of an order as the credentialed user, with printerSelectionMode
        /// forwarded unchanged. It uses the same null checks and ButtonClick rule as
        /// PrintOrderItems.
        /// </summary>
        void IOperationServiceInternal.PrintBillCheque(IOrder order, ICredentials credentials, PrinterSelectionMode printerSelectionMode)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "PrintBillCheque",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method PrintBillCheque from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" printerSelectionMode=\"{printerSelectionMode}\" ({invocationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ButtonClick) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “PrintBillCheque” cannot be called using operation service of {extensionPoint} event handler.");
            // The order source is resolved only after all checks pass, so a rejected call never
            // performs the lookup.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                PrintBillCheque(user, orderSource, printerSelectionMode);
                Log.Trace($"End method PrintBillCheque from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Bills an order as the credentialed user and returns the string produced by the internal
        /// BillOrder. tapeWidth is logged and forwarded as given.
        /// </summary>
        String IOperationServiceInternal.BillOrder(IOrder order, Int32 tapeWidth, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "BillOrder",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method BillOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" tapeWidth=\"{tapeWidth}\" ({invocationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ButtonClick) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “BillOrder” cannot be called using operation service of {extensionPoint} event handler.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
                // The string result is both written into the end trace and returned to the plugin.
                var result = BillOrder(user, orderSource, tapeWidth);
                Log.Trace($"End method BillOrder from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Cancels the bill of an order as the credentialed user. It uses the same checks as
        /// BillOrder, but returns nothing.
        /// </summary>
        void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "CancelBill",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method CancelBill from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({invocationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ButtonClick) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CancelBill” cannot be called using operation service of {extensionPoint} event handler.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
                CancelBill(user, orderSource);
                Log.Trace($"End method CancelBill from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Starts cooking the given course of an order as the credentialed user. The course value
        /// is logged and forwarded without checks, while the order and credentials follow the same
        /// rules as the billing methods.
        /// </summary>
        void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                operationName: "StartCourseCooking",
                tagDictionary: new Dictionary<String, Object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method StartCourseCooking from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" course=\"{course}\" ({invocationId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ButtonClick) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “StartCourseCooking” cannot be called using operation service of {extensionPoint} event handler.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                StartCourseCooking(user, orderSource, course);
                Log.Trace($"End method StartCourseCooking from plugin “{plugin.Name}” ({invocationId})");
            }
        }
    }
}
