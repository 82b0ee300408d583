/*
 * Exposes cash memo printing and markup, kitchen order lookup and external data deletion, the
 * order counter reset, card loyalty discounts, external notifications and alcohol-mark events to
 * plugins, as explicit implementations of IOperationServiceInternal. Each of these hands the work
 * to a same-named member of this partial class. Every entry point runs the same sequence: decide
 * once whether trace logging is on, record a usage metric tagged with the API version and the
 * plugin's name and version, log the start, validate arguments, map interface arguments to source
 * objects through the Get...Source helpers, and then run the inner call inside a PreventDisposing
 * scope before logging the end. Every method reads the shared plugin field for tags and log text.
 * Some methods also read extensionPoint and refuse to run when it is anything other than
 * ExtensionPoints.None.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.License;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Print;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;
using CashServerData = Brarovo.CashServer.Services.Data;
using Data = IxteMex.Api.V10Preview2.Data;
using Core = Brarovo.CashServer.Services.Data.Core;
using log4net.Core;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;

// ReSharper disable CheckNamespace

namespace IxteMex.Api.V10Preview2
// ReSharper restore CheckNamespace
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    /// <summary>
    /// Represents service, which provides data and operation brarovo cashier system.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Deletes the given external-data keys from a kitchen order and from selected cooking
        /// items in one call. The order is required. The two key collections are passed on without
        /// any check here, so how null or empty collections behave depends on the inner overload.
        /// </summary>
        void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
        {
            // The trace level is read once and reused for both the start and end messages, so one
            // call never logs only half of the pair because the level changed midway.
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A fresh GUID ties the start and end trace lines of one call together in the log.
            // When tracing is off, no GUID is generated and the empty string is never logged.
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before any argument validation, so calls that later throw
            // ArgumentNullException are still counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.complex_delete_kitchen_order_and_items_external_data", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                // The order is logged through order?.Id because this trace line runs before the
                // null check below. A null order therefore logs an empty value instead of throwing
                // NullReferenceException here. The key collections are formatted with their own
                // ToString.
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" {6}=\"{7}\" ({8})", "ComplexDeleteKitchenOrderAndItemsExternalData", plugin.Name, "order", order?.Id, "orderExternalDataKeys", orderExternalDataKeys, "itemsExternalDataKeys", itemsExternalDataKeys, traceId));
            }

            // This check comes after the metric and the start trace. A rejected call therefore
            // shows a start line but never an end line.
            if (order is null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            
            // The interface object is converted to its source order outside the PreventDisposing
            // scope. Any exception from that conversion surfaces before the scope is entered.
            var sourceOrder = GetKitchenOrderSource(order);
            // The scope returned by PreventDisposing stays open for the whole inner call. Because
            // of using, it is disposed when the block exits, whether by return or by exception.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", plugin.Name);
                // The converted sourceOrder is passed on, not the caller's interface object. The
                // key collections are forwarded as they are.
                ComplexDeleteKitchenOrderAndItemsExternalData(sourceOrder, orderExternalDataKeys, itemsExternalDataKeys);

                // The end trace runs only if the inner call returned normally. An exception skips
                // it, so a start line with no matching end line, found by its trace id, marks a
                // failed call.
                if (logTraceEnabled)
                {
                    Log.Trace($"End method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{plugin.Name}” ({traceId})");
                }

            }
        }

        /// <summary>
        /// Prints the cheque for a closed order on behalf of the user resolved from the
        /// credentials. The printer is optional.
        /// </summary>
        void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.print_cash_memo_cheque", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                // pastOrder is formatted whole through its ToString, while printer is logged by
                // printer?.Id so that a null printer is accepted here.
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", "PrintCashMemoCheque", plugin.Name, "pastOrder", pastOrder, "printer", printer?.Id, traceId));
            }

            // The credentials check comes before the pastOrder check. When both are null, the
            // exception names credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (pastOrder == null)
            {
                throw new ArgumentNullException("pastOrder");
            }

            // Event-handler operation services carry a non-None extension point. Printing is
            // allowed only from the default service, and this check runs after both null checks,
            // so null arguments are reported first.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “PrintCashMemoCheque” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // A null printer stays null and is passed down as null. The choice of device is then
            // left to the inner PrintCashMemoCheque.
            var printingDevice = printer != null ? GetPrintingDeviceInfoSource(printer) : null;

            using (PreventDisposing())
            {
                // The credentials are resolved to a cash user inside the scope. A failure in
                // GetUser is therefore raised while PreventDisposing is held, and the scope is
                // still disposed.
                var cashUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation", plugin.Name);
                PrintCashMemoCheque(cashUser, pastOrder, printingDevice);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method PrintCashMemoCheque from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }

        /// <summary>
        /// Builds the cash memo document for a closed order without printing it. Unlike
        /// PrintCashMemoCheque, this method takes no credentials and has no extension point check,
        /// so notification handlers may call it too.
        /// </summary>
        Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_cash_memo_markup", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", "GetCashMemoMarkup", plugin.Name, "pastOrder", pastOrder, "printingDeviceInfo", printingDeviceInfo?.Id, traceId));
            }

            if (pastOrder == null)
            {
                throw new ArgumentNullException("pastOrder");
            }

            // A missing printing device info is passed on as null, matching the optional printer
            // in PrintCashMemoCheque.
            var printingDevice = printingDeviceInfo != null ? GetPrintingDeviceInfoSource(printingDeviceInfo) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
                var result = GetCashMemoMarkup(pastOrder, printingDevice);

                if (logTraceEnabled)
                {
                    // The returned Document is formatted through its ToString only when tracing is
                    // on.
                    Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "GetCashMemoMarkup", plugin.Name, result, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Resets the order counter. It takes no arguments, so the only guard is the extension
        /// point check.
        /// </summary>
        void IOperationServiceInternal.ResetOrderCounter()
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.reset_order_counter", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", "ResetOrderCounter", plugin.Name, traceId));
            }

            // No argument validation precedes this check, so a call from a notification handler
            // fails immediately after the start trace.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
                ResetOrderCounter();

                if (logTraceEnabled)
                {
                    Log.Trace($"End method ResetOrderCounter from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }

        /// <summary>
        /// Returns the card loyalty discounts for an order id. Guid is a value type, so there is
        /// nothing to null-check. There is no extension point restriction and no debug line before
        /// the inner call.
        /// </summary>
        IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_card_loyalty_discounts", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "GetCardLoyaltyDiscounts", plugin.Name, "orderId", orderId, traceId));
            }

            using (PreventDisposing())
            {
                // The inner result is returned as is, with no projection, unlike
                // TryGetKitchenOrderByOrder.
                var result = GetCardLoyaltyDiscounts(orderId);

                if (logTraceEnabled)
                {
                    Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "GetCardLoyaltyDiscounts", plugin.Name, result, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Lists kitchen orders. includeExternalData is forwarded unchanged, so the inner method
        /// decides how much external data each order carries.
        /// </summary>
        IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_orders", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "GetKitchenOrders", plugin.Name, "includeExternalData", includeExternalData, traceId));
            }

            using (PreventDisposing())
            {
                // No debug log or extension point check precedes this read, so notification
                // handlers may call it too.
                var result = GetKitchenOrders(includeExternalData);

                if (logTraceEnabled)
                {
                    Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "GetKitchenOrders", plugin.Name, result, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Looks up the kitchen order linked to a regular order. baseOrder is not null-checked
        /// here, and the trace uses baseOrder?.Id so that a null argument does not fail during
        /// logging.
        /// </summary>
        IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IOrder baseOrder)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_by_order", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "TryGetKitchenOrderByOrder", plugin.Name, "baseOrder", baseOrder?.Id, traceId));
            }

            using (PreventDisposing())
            {
                // The inner lookup's result goes through a new Data.Projector, and the value
                // returned to the plugin is that projection rather than the inner object.
                var result = new Data.Projector().CreateFrom(TryGetKitchenOrderByOrder(baseOrder));

                if (logTraceEnabled)
                {
                    Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "TryGetKitchenOrderByOrder", plugin.Name, result, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Returns an observable stream of string notifications for the named subscription.
        /// subscriptionName is passed on without a null or empty check.
        /// </summary>
        IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_external_notification_subscription", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "GetExternalNotificationSubscription", plugin.Name, "subscriptionName", subscriptionName, traceId));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
                // The observable is created inside the PreventDisposing scope, but values arrive
                // after the scope is disposed. Subscribing to the result and receiving
                // notifications both happen outside this method.
                var result = GetExternalNotificationSubscription(subscriptionName);

                if (logTraceEnabled)
                {
                    Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "GetExternalNotificationSubscription", plugin.Name, result, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Publishes one string notification to the named subscription. Neither argument is
        /// validated here.
        /// </summary>
        void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // Unlike the other methods, this one always generates the trace id, even when tracing
            // is off, because the id is also passed into the inner InvokeExternalNotification call
            // and must not be empty there.
            var traceId = Guid.NewGuid().ToString();
            BrarovoMetrics.RecordWithTags("brarovo.api.invoke_external_notification", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                // notificationData is written into the trace line in full, so large payloads
                // produce equally large trace lines.
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", "InvokeExternalNotification", plugin.Name, "subscriptionName", subscriptionName, "notificationData", notificationData, traceId));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
                // The same traceId seen in the start and end trace lines goes to the inner call.
                // This lets the publish be matched with this plugin call.
                InvokeExternalNotification(subscriptionName, notificationData, traceId);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method InvokeExternalNotification from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }

        /// <summary>
        /// Records alcohol-mark events for cocktail volumes. Each tuple pairs a string with an
        /// optional int and is forwarded unchanged. The user is required, the section is optional,
        /// and the collection and fsRarId are not checked here.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string, int?)> egaisUnsealProductData, string fsRarId, DateTime chequeDate, IUser user, IRestaurantSection section)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_event_for_cocktails_volume", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                // The collection is formatted through its ToString. The user and section are
                // logged through ?.Id so that nulls are tolerated before validation.
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" {6}=\"{7}\" {8}=\"{9}\" {10}=\"{11}\" ({12})", "AddEgaisMarkEventForCocktailsVolume", plugin.Name, "egaisUnsealProductData", egaisUnsealProductData, "fsRarId", fsRarId, "chequeDate", chequeDate, "user", user?.Id, "section", section?.Id, traceId));
            }

            // Only user is required. A null section is accepted and becomes a null section source
            // below.
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // This check comes after the user check, so a notification-handler call with a null
            // user reports the missing user first.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Both conversions run before the PreventDisposing scope is entered. chequeDate is
            // forwarded as a value and not checked against any range.
            var sourceUser = GetUserSource(user);
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
                AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, sourceUser, sectionSource);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method AddEgaisMarkEventForCocktailsVolume from plugin “{plugin.Name}” ({traceId})");
                }

            }
        }

        /// <summary>
        /// Records alcohol-mark events for beer, with one tuple per product holding a Guid and an
        /// optional decimal. It mirrors the cocktail variant: the user is required, the section is
        /// optional, and openTime takes the place of the cheque date.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForBeer(IReadOnlyCollection<(Guid, decimal?)> egaisUnsealProductData, string fsRarId, DateTime openTime, IUser user, IRestaurantSection section)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_event_for_beer", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" {6}=\"{7}\" {8}=\"{9}\" {10}=\"{11}\" ({12})", "AddEgaisMarkEventForBeer", plugin.Name, "egaisUnsealProductData", egaisUnsealProductData, "fsRarId", fsRarId, "openTime", openTime, "user", user?.Id, "section", section?.Id, traceId));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “AddEgaisMarkEventForBeer” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The user and optional section are mapped to source objects here, in the same order
            // and with the same null handling as in AddEgaisMarkEventForCocktailsVolume.
            var sourceUser = GetUserSource(user);
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForBeer operation", plugin.Name);
                AddEgaisMarkEventForBeer(egaisUnsealProductData, fsRarId, openTime, sourceUser, sectionSource);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method AddEgaisMarkEventForBeer from plugin “{plugin.Name}” ({traceId})");
                }

            }
        }

        /// <summary>
        /// Returns the alcohol-marking product nomenclature available to plugins. It takes no
        /// arguments, but it is blocked for notification-handler services, unlike the other read
        /// methods in this file.
        /// </summary>
        IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_alcohol_marking_plugin_nomenclature", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", "GetAlcoholMarkingPluginNomenclature", plugin.Name, traceId));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
                // The collection returned by the inner call is handed straight back to the plugin
                // without projection or copying here.
                var result = GetAlcoholMarkingPluginNomenclature();

                if (logTraceEnabled)
                {
                    Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", "GetAlcoholMarkingPluginNomenclature", plugin.Name, result, traceId));
                }

                return result;
            }
        }

        /// <summary>
        /// Queues an event that processes product data into a closed state for a given cheque. Each
        /// tuple has five parts: Guid, optional int, two strings and a decimal. The method requires
        /// every reference argument, namely productDatas, fsRarId, user, cashRegisterNumber, shift
        /// and chequeNumber, while date is a value type and needs no check.
        /// </summary>
        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid, int?, string, string, decimal)> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            var logTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var traceId = logTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.add_event_to_process_product_datas_into_closed", new Dictionary<string, object>
                                                                          {
                                                                            { "brarovo.api_version", "V10Preview2" },
                                                                            { "brarovo.plugin.name", plugin.Name },
                                                                            { "brarovo.plugin.version", plugin.Version },
                                                                          });

            if (logTraceEnabled)
            {
                // Only the count of productDatas is logged, never its contents. For example, three
                // tuples produce "productDatas within 3 items", and a null list logs the word null
                // instead of throwing, because the null check comes afterwards.
                Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2} within {3} items {4}=\"{5}\" {6}=\"{7}\" {8}=\"{9}\" {10}=\"{11}\" {12}=\"{13}\" {14}=\"{15}\" ({16})", "AddEventToProcessProductDatasIntoClosed", plugin.Name, "productDatas", productDatas == null ? "null" : productDatas.Count, "fsRarId", fsRarId, "date", date, "user", user?.Id, "cashRegisterNumber", cashRegisterNumber, "shift", shift, "chequeNumber", chequeNumber, traceId));
            }

            // The null checks run in argument order and stop at the first failure. If both fsRarId
            // and shift are null, only fsRarId is reported. Empty strings and an empty
            // productDatas list pass these checks.
            if (productDatas is null)
            {
                throw new ArgumentNullException(nameof(productDatas));
            }

            if (fsRarId is null)
            {
                throw new ArgumentNullException(nameof(fsRarId));
            }

            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (cashRegisterNumber is null)
            {
                throw new ArgumentNullException(nameof(cashRegisterNumber));
            }

            if (shift is null)
            {
                throw new ArgumentNullException(nameof(shift));
            }

            if (chequeNumber is null)
            {
                throw new ArgumentNullException(nameof(chequeNumber));
            }

            // This restriction is checked only after all six null checks, so argument errors are
            // reported ahead of the wrong-service error.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Only the user needs mapping to a source object. The strings, the date and the tuple
            // list are forwarded unchanged.
            var sourceUser = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
                // The inner call gets the arguments in the same order as the interface method.
                // Swapping cashRegisterNumber, shift and chequeNumber would still compile, because
                // all three are strings.
                AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, sourceUser, cashRegisterNumber, shift, chequeNumber);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method AddEventToProcessProductDatasIntoClosed from plugin “{plugin.Name}” ({traceId})");
                }

            }
        }
    }
}
