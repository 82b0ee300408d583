/*
 * Lets plugins work with kitchen-order external data, cash memo printing and markup, the order
 * counter, loyalty discounts, kitchen order lookups, external notifications and alcohol marking
 * events, through explicit implementations of the internal operation service interface. Every
 * method records a usage metric tagged with the API version and the calling plugin's name and
 * version, traces its start when trace logging is on, and then calls a same-named method inside
 * the scope returned by PreventDisposing. Most methods also check arguments and convert API
 * objects into internal sources before that scope opens. The plugin and extensionPoint fields are
 * shared by all methods, and several methods refuse to run when extensionPoint is not None.
 * Argument checks come after the metric and the start trace, so a rejected call is still counted
 * and logged.
 */
extern alias IxteMexApiV10Preview1;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using System;
using System.Collections.Generic;
using IUser = IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser;
using PastOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Passes a plugin's external data for a kitchen order and its cooking items to the inner
        /// method. Only order is checked for null: orderExternalData and itemsExternalData go
        /// through unchecked. There is no extension point check, so a notification handler's
        /// operation service can call it too.
        /// </summary>
        void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
        {
            // The trace level is read once per call, so the start and end traces are either both
            // written or both skipped. When trace is off, no GUID is made and id stays
            // String.Empty, but that empty id is never logged because both trace messages are
            // guarded by this same flag.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            // The metric is recorded before any argument check, so a call that goes on to throw
            // ArgumentNullException is still counted under this method's name.
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.complex_add_or_update_kitchen_order_and_items_external_data", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                // order?.Id keeps this trace from throwing when order is null, so the null
                // argument appears in the log before the check below rejects it.
                Log.Trace(String.Format("Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalData=\"{2}\" itemsExternalData=\"{3}\" ({4})", plugin.Name, order?.Id, orderExternalData, itemsExternalData, id));
            }

            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            // The order is converted to its internal source before the PreventDisposing scope
            // opens, so if the conversion throws, no scope is created.
            var complexAddOrUpdateKitchenOrderAndItemsExternalDataOrderSource = GetKitchenOrderSource(order);
            // The inner call and the end trace run inside this using block. The scope is disposed
            // when the block exits, whether normally or through an exception. An exception skips
            // the end trace, so a "Start" line with no matching "End" line for the same id marks a
            // call that threw.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation", plugin.Name);
                ComplexAddOrUpdateKitchenOrderAndItemsExternalData(complexAddOrUpdateKitchenOrderAndItemsExternalDataOrderSource, orderExternalData, itemsExternalData);
                if (isTraceEnabled)
                {
                    Log.Trace("End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “" + plugin.Name + "” (" + id + ")");
                }
            }
        }

        /// <summary>
        /// Follows the same flow as the add-or-update method but takes key sets instead of data
        /// dictionaries. Only order is null-checked: orderExternalDataKeys and
        /// itemsExternalDataKeys pass through as given. There is no extension point check.
        /// </summary>
        void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.complex_delete_kitchen_order_and_items_external_data", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                Log.Trace(String.Format("Start method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalDataKeys=\"{2}\" itemsExternalDataKeys=\"{3}\" ({4})", plugin.Name, order?.Id, orderExternalDataKeys, itemsExternalDataKeys, id));
            }

            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            var complexDeleteKitchenOrderAndItemsExternalDataOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", plugin.Name);
                ComplexDeleteKitchenOrderAndItemsExternalData(complexDeleteKitchenOrderAndItemsExternalDataOrderSource, orderExternalDataKeys, itemsExternalDataKeys);
                if (isTraceEnabled)
                {
                    Log.Trace("End method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “" + plugin.Name + "” (" + id + ")");
                }
            }
        }

        /// <summary>
        /// Prints a cash memo for a past order. credentials is checked before pastOrder, so when
        /// both are null the exception names credentials. printer is optional: a null printer
        /// becomes a null source, and the inner method decides what happens then.
        /// </summary>
        void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_cash_memo_cheque", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                // pastOrder is formatted whole rather than by Id, unlike printer, so the trace
                // shows whatever its ToString returns.
                Log.Trace(String.Format("Start method PrintCashMemoCheque from plugin “{0}” with argument(s) pastOrder=\"{1}\" printer=\"{2}\" ({3})", plugin.Name, pastOrder, printer?.Id, id));
            }

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (pastOrder == null)
            {
                throw new ArgumentNullException("pastOrder");
            }
            // This check runs after both null checks, so a null argument is reported before the
            // extension point restriction. Any value other than None makes the call throw, which
            // keeps printing to the default operation service.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “PrintCashMemoCheque” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The printer is converted before the scope opens, while the user is resolved inside
            // it.
            var printDeviceDataSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;
            using (PreventDisposing())
            {
                // If GetUser throws, the using block still disposes the scope, and the debug line
                // and the inner print call are skipped.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation", plugin.Name);
                PrintCashMemoCheque(user, pastOrder, printDeviceDataSource);
                if (isTraceEnabled)
                {
                    Log.Trace("End method PrintCashMemoCheque from plugin “" + plugin.Name + "” (" + id + ")");
                }
            }
        }

        /// <summary>
        /// Returns the cash memo Document without printing it. Unlike PrintCashMemoCheque, it takes
        /// no credentials and has no extension point check, so any operation service can call it. A
        /// null printingDeviceInfo is passed on as a null source.
        /// </summary>
        Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_cash_memo_markup", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                Log.Trace(String.Format("Start method GetCashMemoMarkup from plugin “{0}” with argument(s) pastOrder=\"{1}\" printingDeviceInfo=\"{2}\" ({3})", plugin.Name, pastOrder, printingDeviceInfo?.Id, id));
            }

            if (pastOrder == null)
            {
                throw new ArgumentNullException("pastOrder");
            }
            var printingDeviceInfoSource = printingDeviceInfo != null ? GetPrintingDeviceInfoSource(printingDeviceInfo) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
                var markup = GetCashMemoMarkup(pastOrder, printingDeviceInfoSource);
                if (isTraceEnabled)
                {
                    // The interpolation writes whatever Document's ToString returns, not the
                    // markup's full contents.
                    Log.Trace($"End method GetCashMemoMarkup from plugin “{plugin.Name}” with {markup} ({id})");
                }
                return markup;
            }
        }

        /// <summary>
        /// Takes no arguments. Its only gate is the extension point check, which runs after the
        /// metric and the start trace, so a refused call from a handler's service is still counted.
        /// </summary>
        void IOperationServiceInternal.ResetOrderCounter()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.reset_order_counter", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                Log.Trace("Start method ResetOrderCounter from plugin “" + plugin.Name + "” (" + id + ")");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
                // This calls the parameterless inner method, not this explicit interface
                // implementation, so it does not recurse.
                ResetOrderCounter();
                if (isTraceEnabled)
                {
                    Log.Trace("End method ResetOrderCounter from plugin “" + plugin.Name + "” (" + id + ")");
                }
            }
        }

        /// <summary>
        /// This method has no debug "is calling" line and no extension point check, so any
        /// operation service can use it. orderId is a value type and cannot be null, so it is
        /// passed on without checks, including Guid.Empty.
        /// </summary>
        IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_card_loyalty_discounts", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                Log.Trace(String.Format("Start method GetCardLoyaltyDiscounts from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", plugin.Name, orderId, id));
            }

            using (PreventDisposing())
            {
                // The inner result is returned as is, with no projection, unlike the kitchen order
                // returned by TryGetKitchenOrderByOrder.
                var result = GetCardLoyaltyDiscounts(orderId);
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetCardLoyaltyDiscounts from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }

        /// <summary>
        /// Like GetCardLoyaltyDiscounts, this has no debug line and no extension point check.
        /// includeExternalData is passed through unchanged.
        /// </summary>
        IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_orders", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                Log.Trace(String.Format("Start method GetKitchenOrders from plugin “{0}” with argument(s) includeExternalData=\"{1}\" ({2})", plugin.Name, includeExternalData, id));
            }

            using (PreventDisposing())
            {
                var result = GetKitchenOrders(includeExternalData);
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetKitchenOrders from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }

        /// <summary>
        /// baseOrder is not null-checked here; a null value goes straight to the inner method. The
        /// start trace uses baseOrder?.Id, so it can still be written in that case.
        /// </summary>
        IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IOrder baseOrder)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_by_order", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetKitchenOrderByOrder from plugin “{0}” with argument(s) baseOrder=\"{1}\" ({2})", plugin.Name, baseOrder?.Id, id));
            }

            using (PreventDisposing())
            {
                // The inner result goes through a new Data.Projector made for each call, so the
                // plugin gets the projected IKitchenOrder rather than the object the inner method
                // returned.
                var result = new Data.Projector().CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
                if (isTraceEnabled)
                {
                    Log.Trace($"End method TryGetKitchenOrderByOrder from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns an observable of strings for the named subscription. subscriptionName is not
        /// checked, and there is no extension point restriction.
        /// </summary>
        IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_external_notification_subscription", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                // String concatenation turns a null name into an empty string, so with
                // subscriptionName null the trace reads subscriptionName="" instead of throwing.
                Log.Trace("Start method GetExternalNotificationSubscription from plugin “" + plugin.Name + "” with argument(s) subscriptionName=\"" + subscriptionName + "\" (" + id + ")");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
                var result = GetExternalNotificationSubscription(subscriptionName);
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetExternalNotificationSubscription from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }

        /// <summary>
        /// This method has no argument checks or extension point restriction. subscriptionName and
        /// notificationData go to the inner method unchanged, together with the call id.
        /// </summary>
        void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // Unlike the other methods, id is created even when trace is off, because the inner
            // InvokeExternalNotification receives it as an argument. Every call therefore gets a
            // fresh GUID, whatever the log level.
            var id = Guid.NewGuid().ToString();
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.invoke_external_notification", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                // notificationData is written into the trace line in full, so with trace on, a
                // large payload makes an equally long log entry.
                Log.Trace("Start method InvokeExternalNotification from plugin “" + plugin.Name + "” with argument(s) subscriptionName=\"" + subscriptionName + "\" notificationData=\"" + notificationData + "\" (" + id + ")");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
                InvokeExternalNotification(subscriptionName, notificationData, id);
                if (isTraceEnabled)
                {
                    Log.Trace("End method InvokeExternalNotification from plugin “" + plugin.Name + "” (" + id + ")");
                }
            }
        }

        /// <summary>
        /// Only user is null-checked here. egaisUnsealProductData and fsRarId go to the inner
        /// method as given, and section is optional. The extension point check comes after the user
        /// check.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<ValueTuple<string, int?>> egaisUnsealProductData, string fsRarId, DateTime chequeDate, IUser user, IRestaurantSection section)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_event_for_cocktails_volume", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                // user and section are logged by Id with null-conditional access, while the tuple
                // collection is formatted whole by its ToString.
                Log.Trace(String.Format("Start method AddEgaisMarkEventForCocktailsVolume from plugin “{0}” with argument(s) egaisUnsealProductData=\"{1}\" fsRarId=\"{2}\" chequeDate=\"{3}\" user=\"{4}\" section=\"{5}\" ({6})", plugin.Name, egaisUnsealProductData, fsRarId, chequeDate, user?.Id, section?.Id, id));
            }

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // user and section are turned into internal sources before the scope opens. A null
            // section becomes a null source without calling GetRestaurantSectionSource.
            var userSource = GetUserSource(user);
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
                AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userSource, sectionSource);
                if (isTraceEnabled)
                {
                    Log.Trace("End method AddEgaisMarkEventForCocktailsVolume from plugin “" + plugin.Name + "” (" + id + ")");
                }
            }
        }

        /// <summary>
        /// Follows the same flow as the cocktails method: user is required, section is optional,
        /// and only the default operation service may call it. Here each tuple pairs a Guid with a
        /// nullable decimal, and the timestamp parameter is openTime.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForBeer(IReadOnlyCollection<ValueTuple<Guid, decimal?>> egaisUnsealProductData, string fsRarId, DateTime openTime, IUser user, IRestaurantSection section)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_event_for_beer", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                // openTime, like chequeDate above, is formatted with DateTime's default ToString,
                // so its text depends on the current culture.
                Log.Trace(String.Format("Start method AddEgaisMarkEventForBeer from plugin “{0}” with argument(s) egaisUnsealProductData=\"{1}\" fsRarId=\"{2}\" openTime=\"{3}\" user=\"{4}\" section=\"{5}\" ({6})", plugin.Name, egaisUnsealProductData, fsRarId, openTime, user?.Id, section?.Id, id));
            }

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “AddEgaisMarkEventForBeer” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var userSource = GetUserSource(user);
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForBeer operation", plugin.Name);
                AddEgaisMarkEventForBeer(egaisUnsealProductData, fsRarId, openTime, userSource, sectionSource);
                if (isTraceEnabled)
                {
                    Log.Trace("End method AddEgaisMarkEventForBeer from plugin “" + plugin.Name + "” (" + id + ")");
                }
            }
        }

        /// <summary>
        /// Takes no arguments, and the extension point check is its only gate. The collection from
        /// the inner method is returned unchanged, with no projection.
        /// </summary>
        IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_alcohol_marking_plugin_nomenclature", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1"},
                { "brarovo.plugin.name", plugin.Name},
                { "brarovo.plugin.version", plugin.Version},
            });
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetAlcoholMarkingPluginNomenclature from plugin “" + plugin.Name + "” (" + id + ")");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
                var result = GetAlcoholMarkingPluginNomenclature();
                if (isTraceEnabled)
                {
                    // The end trace records the collection's ToString, not its items.
                    Log.Trace($"End method GetAlcoholMarkingPluginNomenclature from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
    }
}
