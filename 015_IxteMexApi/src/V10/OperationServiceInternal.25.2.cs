/*
 * Exposes version 10 plugin calls on the host side, so that a plugin's request is checked and
 * logged before it is forwarded to an internal overload of the same operation. Every method
 * follows the same path. It creates a correlation id and records a usage metric tagged with the
 * API version and the plugin's name and version. It writes a start trace, rejects null reference
 * arguments, and turns kitchen orders or terminals into the objects the inner overloads take.
 * Inside a PreventDisposing scope it writes a debug line, calls the inner overload and writes an
 * end trace. Two methods also refuse to run when the service belongs to a notification handler,
 * that is, when extensionPoint is not None.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using Brarovo.Telemetry;
using IxteMex.Api.V10.Helpers;
using PaymentSplitMode = IxteMex.Api.Data.Payments.PaymentSplitMode;
using VatInvoiceOrderItem = IxteMex.Api.UI.VatInvoiceOrderItem;

namespace IxteMex.Api.V10 
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal 
    {
    #region IOperationServiceInternal Members

        /// <summary>
        /// Registers a callback that takes an order, an optional terminal id, a split mode,
        /// per-payment-type sums and the initial invoice items, and returns a collection of invoice
        /// items. The plugin gets back a disposable wrapper around the registration, which it can
        /// dispose to undo it.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(IRemotableFunc<(IOrder order, Guid? terminalIdentId, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(Guid? paymentTypeIdentId, decimal sumOfPayments, bool checkAmountEqualsSumOfPayments)> paymentsInfo, IReadOnlyCollection<VatInvoiceOrderItem> initialOrderItems), IReadOnlyCollection<VatInvoiceOrderItem>> callback)
        {
            // The id appears only in the Start and End trace lines, so the two entries for one
            // call can be matched. If anything throws in between, the End line is never written
            // and the Start line has no partner.
            var id = Guid.NewGuid();
            
            // The metric is recorded before any argument check, so calls that are later rejected
            // with ArgumentNullException or InvalidOperationException are still counted.
            BrarovoMetrics.RecordWithTags("RegisterBuildEInvoiceOrderItemsHandler", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            // The trace is written before validation, so a null callback is logged with an empty
            // value just before the exception is thrown.
            Log.Trace($"Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({id})");
            // The argument name is passed as a literal string. It must be kept in step with the
            // parameter name if that is renamed, because nameof is not used.
            if (callback == null)
                throw new System.ArgumentNullException("callback");
            // The using block releases the PreventDisposing scope on every exit from the block,
            // including an exception from the inner call. The debug log, the inner call and the
            // end trace all run inside the scope.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
                // InvokeRemotable adapts the remotable callback before it reaches the internal
                // overload, so the internal code never receives the raw remotable object.
                var __result = RegisterBuildEInvoiceOrderItemsHandler(callback.InvokeRemotable());
                // The registration is recorded with the plugin through AddResource before it is
                // wrapped and returned. The plugin therefore holds the registration as a resource,
                // not only through the wrapper given to the caller.
                plugin.AddResource(__result);
                // The caller receives a RemotableDisposable built around the registration, not the
                // registration object itself.
                var result = new RemotableDisposable(__result);
                // The end trace interpolates the wrapper, so its ToString text is what appears in
                // the log.
                Log.Trace($"End method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Adds or updates a keyed external data item on a kitchen order that the plugin passes as
        /// an object. Order, key and item must all be non-null.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key, IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("AddOrUpdateKitchevaldeNexternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            // order?.Id keeps the trace from failing on a null order, so the log shows an empty
            // order id before the ArgumentNullException is thrown.
            Log.Trace($"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            if (key == null)
                throw new System.ArgumentNullException("key");
            if (externalDataItem == null)
                throw new System.ArgumentNullException("externalDataItem");
            // The plugin-facing order is resolved before the PreventDisposing scope is entered, so
            // a failure here happens outside the scope. The internal overload receives only the
            // resolved object.
            var __KitchenOrder = GetKitchenOrderSource(order);
            // The scope is held over the call to the inner overload of the same name, which takes
            // the resolved order in place of the interface.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(__KitchenOrder, key, externalDataItem);
                Log.Trace($"End method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Overload that identifies the kitchen order by Guid. No order needs resolving and no null
        /// check applies to a Guid, so an empty Guid is passed through unchanged.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(System.Guid kitchenOrderId, string key, IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("AddOrUpdateKitchevaldeNexternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({id})");
            // The key and the item are still required to be non-null, in the same order of checks
            // as the object-based overload.
            if (key == null)
                throw new System.ArgumentNullException("key");
            if (externalDataItem == null)
                throw new System.ArgumentNullException("externalDataItem");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                // Overload resolution picks the internal method that takes a Guid, so the id goes
                // straight to it.
                AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);
                Log.Trace($"End method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Removes the external data stored under a key from a kitchen order. The order and the key
        /// are checked for null before the order is resolved.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("DeleteKitchevaldeNexternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            if (key == null)
                throw new System.ArgumentNullException("key");
            // The order is resolved only after both null checks pass, so a null key never causes a
            // lookup.
            var __KitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
                DeleteKitchevaldeNexternalData(__KitchenOrder, key);
                Log.Trace($"End method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Reads the external data stored under a key on a kitchen order and returns the string
        /// that the internal overload produces.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("TryGetKitchevaldeNexternalDataByKey", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            if (key == null)
                throw new System.ArgumentNullException("key");
            var __KitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                // The value from the internal overload is written to the end trace and then
                // returned as it is, with no conversion.
                var result = TryGetKitchevaldeNexternalDataByKey(__KitchenOrder, key);
                Log.Trace($"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Guid-based variant of the read. Only the key is validated before the id is forwarded
        /// unchanged.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(System.Guid kitchenOrderId, string key)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("TryGetKitchevaldeNexternalDataByKey", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" key=\"{key}\" ({id})");
            if (key == null)
                throw new System.ArgumentNullException("key");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                // The internal overload taking a Guid supplies the result. It is logged and
                // returned without change.
                var result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
                Log.Trace($"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Adds or updates keyed external data on one item of a kitchen order. The item is picked
        /// by baseOrderItemId, which is forwarded without any check.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Guid baseOrderItemId, string key, IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("AddOrUpdateKitchenOrderItemExternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            if (key == null)
                throw new System.ArgumentNullException("key");
            if (externalDataItem == null)
                throw new System.ArgumentNullException("externalDataItem");
            // Only the order is resolved here. The item id is passed on to the internal overload
            // together with the resolved order.
            var __KitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                AddOrUpdateKitchenOrderItemExternalData(__KitchenOrder, baseOrderItemId, key, externalDataItem);
                Log.Trace($"End method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Removes keyed external data from one item of a kitchen order. The order and the key must
        /// be non-null, and the item id is passed through as given.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Guid baseOrderItemId, string key)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItemExternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            if (key == null)
                throw new System.ArgumentNullException("key");
            var __KitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                DeleteKitchenOrderItemExternalData(__KitchenOrder, baseOrderItemId, key);
                Log.Trace($"End method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Reads keyed external data for one item of a kitchen order and returns the string from
        /// the internal overload.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Guid baseOrderItemId, string key)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("TryGetKitchenOrderItemExternalDataByKey", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            if (key == null)
                throw new System.ArgumentNullException("key");
            var __KitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", plugin.Name);
                var result = TryGetKitchenOrderItemExternalDataByKey(__KitchenOrder, baseOrderItemId, key);
                Log.Trace($"End method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Returns all external data of one kitchen order item as a read-only string-to-string
        /// dictionary. publicDataOnly is forwarded so that the internal overload can narrow the
        /// entries.
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Guid baseOrderItemId, bool publicDataOnly)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("GetKitchenOrderItemAllExternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            // Both publicDataOnly and the item id appear in the start trace, so the log shows
            // which set of data was asked for.
            Log.Trace($"Start method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" publicDataOnly=\"{publicDataOnly}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            var __KitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", plugin.Name);
                // The dictionary from the internal overload is returned as it is. The end trace
                // contains the dictionary's ToString text, not its entries.
                var result = GetKitchenOrderItemAllExternalData(__KitchenOrder, baseOrderItemId, publicDataOnly);
                Log.Trace($"End method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Returns all external data of a kitchen order as a read-only dictionary. publicDataOnly
        /// is passed to the internal overload, and only the order is null-checked.
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, bool publicDataOnly)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("GetKitchenOrderAllExternalData", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" publicDataOnly=\"{publicDataOnly}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            var __KitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", plugin.Name);
                var result = GetKitchenOrderAllExternalData(__KitchenOrder, publicDataOnly);
                Log.Trace($"End method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Sets a named tab on a kitchen order. The order and the tab name must be non-null, and
        /// the name is passed on as given, so an empty string is not rejected here.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string tabName)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("AddOrUpdateExternalKitchenOrderTab", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" tabName=\"{tabName}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            if (tabName == null)
                throw new System.ArgumentNullException("tabName");
            var __KitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
                // The forwarding target is AddOrUpdateKitchenOrderTab, whose name differs from the
                // interface method. Searches by the public name will not find this call.
                AddOrUpdateKitchenOrderTab(__KitchenOrder, tabName);
                Log.Trace($"End method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Removes the tab from a kitchen order. It needs only the order, which is null-checked and
        /// resolved first.
        /// </summary>
        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IxteMex.Api.Data.Kitchen.IKitchenOrder order)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("DeleteExternalKitchenOrderTab", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({id})");
            if (order == null)
                throw new System.ArgumentNullException("order");
            var __KitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
                // This call is forwarded to DeleteKitchenOrderTab, whose name differs from the
                // interface member.
                DeleteKitchenOrderTab(__KitchenOrder);
                Log.Trace($"End method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Changes the group's main terminal to newTerminal on behalf of the user named by
        /// credentials. It can only be called from a default operation service, not from one
        /// created for a notification handler.
        /// </summary>
        void IOperationServiceInternal.ChangeGroupMainTerminal(IxteMex.Api.Data.Organization.ITerminal newTerminal, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("ChangeGroupMainTerminal", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            // The start trace includes only the terminal id. Credentials are left out of the log.
            Log.Trace($"Start method ChangeGroupMainTerminal from plugin “{plugin.Name}” with argument(s) newTerminal=\"{newTerminal?.Id}\" ({id})");
            // Credentials are checked before the terminal, so when both are null the exception
            // names credentials.
            if (credentials == null)
                throw new System.ArgumentNullException("credentials");
            if (newTerminal == null)
                throw new System.ArgumentNullException("newTerminal");
            // Calls made through a service whose extensionPoint is anything other than None are
            // rejected here, after the null checks and before the terminal is resolved.
            if (extensionPoint != ExtensionPoints.None)
                throw new System.InvalidOperationException("Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            // The terminal is resolved before the scope is entered. The user is only looked up
            // after this step succeeds.
            var __Terminal = GetTerminalSource(newTerminal);
            using (PreventDisposing())
            {
                // GetUser turns the credentials into the user passed to the internal method, and
                // it runs inside the PreventDisposing scope.
                var __user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", plugin.Name);
                // The internal overload takes the resolved user first and the resolved terminal
                // second, which is the reverse of the interface parameter order.
                ChangeGroupMainTerminal(__user, __Terminal);
                Log.Trace($"End method ChangeGroupMainTerminal from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Stores a custom key and value pair. Both must be non-null, and the call is refused on
        /// notification handler services.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value)
        {
            var id = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags("AddOrUpdateCustomData", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            
            Log.Trace($"Start method AddOrUpdateCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" value=\"{value}\" ({id})");
            if (key == null)
                throw new System.ArgumentNullException("key");
            // Only null is rejected, so empty strings for key or value are passed on to the
            // internal method.
            if (value == null)
                throw new System.ArgumentNullException("value");
            // The same extension point rule as for ChangeGroupMainTerminal applies here. The check
            // comes after both null checks, so a null argument is reported before the context
            // error.
            if (extensionPoint != ExtensionPoints.None)
                throw new System.InvalidOperationException("Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
                // The key and value are forwarded without any change, trimming or other
                // processing.
                AddOrUpdateCustomData(key, value);
                Log.Trace($"End method AddOrUpdateCustomData from plugin “{plugin.Name}” ({id})");
            }
        }

    #endregion
    }
} 
