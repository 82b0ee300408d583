/*
 * Forwards V10Preview2 plugin API calls to internal members of the partial class. The calls cover
 * kitchen-order and order-item external data, kitchen-order tabs, the group main terminal, custom
 * data and an e-invoice item handler. Every explicit interface member follows one sequence: make a
 * fresh operation id, record a metric tagged with API version and plugin identity, write a Start
 * trace, check arguments and resolve any order or terminal argument. It then calls the internal
 * member inside a PreventDisposing scope and writes an End trace. All members share the plugin
 * field; the extensionPoint field gates two of them.
 */
namespace IxteMex.Api.V10Preview2
{
    using System;
    using System.Collections.Generic;
    using Brarovo.Framework.Common;
    using IxteMex.Api.Data.Common;
    using IxteMex.Api.Data.Kitchen;
    using IxteMex.Api.Data.Orders;
    using IxteMex.Api.Data.Payments;
    using IxteMex.Api.Data.Security;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.RemotingHelpers;
    using IxteMex.Api.UI;
    using IxteMex.Api.V10Preview2.Helpers;
    using Brarovo.Telemetry;

    internal sealed partial class OperationServiceInternal:  DisconnectableMarshalByRefObject, Api.V10Preview2.IOperationServiceInternal
    {
        /// <summary>
        /// Converts the plugin's remotable callback into a delegate with InvokeRemotable and
        /// registers that delegate through the internal overload. The resulting disposable goes to
        /// two places: it is added to the plugin's resources, and it is returned to the caller
        /// wrapped in a RemotableDisposable.
        /// </summary>
        System.IDisposable Api.V10Preview2.IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(
            IRemotableFunc<(IOrder order, Guid? parentItemId, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(Guid? billId, decimal sum, bool fiscalRecordExists)> payments, IReadOnlyCollection<VatInvoiceOrderItem> allOrderItems), IReadOnlyCollection<VatInvoiceOrderItem>> callback)
        {
            // The id is used only in the trace lines. It appears in both the Start and End
            // entries, so the two can be paired when calls from several plugins interleave in the
            // log.
            var operationId = Guid.NewGuid();

            // The metric is recorded before any argument check, so a call that then fails with
            // ArgumentNullException is still counted. The tags carry only the API version and
            // plugin identity, never per-call arguments.
            BrarovoMetrics.RecordWithTags(
                nameof(RegisterBuildEInvoiceOrderItemsHandler),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            // The callback is formatted with its own ToString. A null callback interpolates as an
            // empty string, so the Start line is written even for a call that the next check
            // rejects.
            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler)} from plugin “{plugin.Name}” " +
                      $"with argument(s) callback=\"{callback}\" ({operationId})");

            if (callback == null) throw new ArgumentNullException(nameof(callback));

            // Everything up to the return runs while the object from PreventDisposing is held. The
            // using statement disposes it both on normal return and when an exception escapes.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler));
                // This simple-name call reaches the class member, not this explicit interface
                // member, because explicit implementations cannot be found by simple-name lookup.
                // So there is no recursion here.
                var disposable = RegisterBuildEInvoiceOrderItemsHandler(callback.InvokeRemotable());
                // The registration is added to the plugin's resources before it is returned. The
                // plugin therefore holds a reference to it whether or not the caller keeps the
                // returned wrapper.
                plugin.AddResource(disposable);
                var res = new RemotableDisposable(disposable);

                // The End line is written only on success. An exception from the internal call
                // skips it, so a Start entry with no End under the same operation id marks a
                // failed call.
                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler)} from plugin “{plugin.Name}” " +
                          $"with {res} ({operationId})");

                return res;
            }
        }

        /// <summary>
        /// Keyed by an IKitchenOrder, which is first translated into its source for the internal
        /// call. The Guid overload below passes the id straight through instead.
        /// </summary>
        void Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, ExternalDataItem externalDataItem)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(AddOrUpdateKitchevaldeNexternalData),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            // order?.Id keeps the Start trace from throwing when order is null. A null order logs
            // as order="" and the exception then comes from the check below.
            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData)} from plugin “{plugin.Name}” " +
                      $"with argument(s) order=\"{order?.Id}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({operationId})");

            // Checks run in parameter order. With order and key both null, the exception names
            // order, not key.
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));


            // GetKitchenOrderSource runs before the PreventDisposing scope is entered. An
            // exception from it leaves the method without the scope ever having been taken.
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                this.Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData));
                // Calls the class member that takes the resolved source rather than the
                // IKitchenOrder.
                AddOrUpdateKitchevaldeNexternalData(orderSource, key, externalDataItem);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData)} from plugin “{plugin.Name}” " +
                          $"({operationId})");
            }
        }

        /// <summary>
        /// Same work keyed by a kitchen order id. nameof yields only the simple method name, so
        /// this overload's metric is recorded under the same name as the IKitchenOrder overload.
        /// </summary>
        void Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(AddOrUpdateKitchevaldeNexternalData),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData)} from plugin “{plugin.Name}” " +
                      $"with argument(s) kitchenOrderId=\"{kitchenOrderId}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({operationId})");

            // kitchenOrderId is not checked, because a Guid is a value type and cannot be null.
            // Only key and externalDataItem are validated.
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData));
                // This call has the same parameter list as this member, yet it resolves to the
                // class member. Explicit interface implementations are not reachable by simple
                // name.
                AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData)} from plugin “{plugin.Name}” " +
                          $"({operationId})");
            }
        }

        /// <summary>
        /// Removal takes no value argument, so only order and key are checked.
        /// </summary>
        void Api.V10Preview2.IOperationServiceInternal.DeleteKitchevaldeNexternalData(IKitchenOrder order, string key)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(DeleteKitchevaldeNexternalData),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.DeleteKitchevaldeNexternalData)} from plugin “{plugin.Name}” " +
                      $"with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({operationId})");

            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                this.Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.DeleteKitchevaldeNexternalData));
                DeleteKitchevaldeNexternalData(orderSource, key);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.DeleteKitchevaldeNexternalData)} from plugin “{plugin.Name}” " +
                          $"({operationId})");
            }
        }

        /// <summary>
        /// Returns whatever the internal lookup returns, unchanged. The End trace prints that
        /// result, and a null result prints as an empty string.
        /// </summary>
        string Api.V10Preview2.IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(TryGetKitchevaldeNexternalDataByKey),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey)} from plugin “{plugin.Name}” " +
                      $"with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({operationId})");

            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));

            // The order is resolved before the scope and before the Debug line. An order that
            // cannot be resolved leaves a Start entry with no Debug or End entry after it.
            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                this.Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey));
                var res = TryGetKitchevaldeNexternalDataByKey(orderSource, key);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey)} from plugin “{plugin.Name}” " +
                          $"with {res} ({operationId})");

                return res;
            }
        }

        /// <summary>
        /// Id-keyed lookup. No order object is resolved, so the only failure raised in this method
        /// is a null key.
        /// </summary>
        string Api.V10Preview2.IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(TryGetKitchevaldeNexternalDataByKey),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey)} from plugin “{plugin.Name}” " +
                      $"with argument(s) kitchenOrderId=\"{kitchenOrderId}\" key=\"{key}\" ({operationId})");

            if (key == null) throw new ArgumentNullException(nameof(key));

            using (PreventDisposing())
            {
                this.Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey));
                var res = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey)} from plugin “{plugin.Name}” " +
                          $"with {res} ({operationId})");

                return res;
            }
        }

        /// <summary>
        /// Order-item variant. baseOrderItemId picks the item within the resolved order and is
        /// passed through unchecked, since a Guid cannot be null.
        /// </summary>
        void Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(AddOrUpdateKitchenOrderItemExternalData),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData)} from plugin “{plugin.Name}” " +
                      $"with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({operationId})");

            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                this.Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData));
                AddOrUpdateKitchenOrderItemExternalData(orderSource, baseOrderItemId, key, externalDataItem);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData)} from plugin “{plugin.Name}” " +
                          $"({operationId})");
            }
        }

        /// <summary>
        /// Removes one keyed entry of an order item. It validates order and key, the same arguments
        /// the item lookup below checks, since no value is involved.
        /// </summary>
        void Api.V10Preview2.IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(DeleteKitchenOrderItemExternalData),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.DeleteKitchenOrderItemExternalData)} from plugin “{plugin.Name}” " +
                      $"with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({operationId})");

            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                this.Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.DeleteKitchenOrderItemExternalData));
                DeleteKitchenOrderItemExternalData(orderSource, baseOrderItemId, key);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.DeleteKitchenOrderItemExternalData)} from plugin “{plugin.Name}” " +
                          $"({operationId})");
            }
        }

        /// <summary>
        /// Item-level lookup. The result from the internal member is returned as is, after being
        /// printed in the End trace.
        /// </summary>
        string Api.V10Preview2.IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(TryGetKitchenOrderItemExternalDataByKey),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey)} from plugin “{plugin.Name}” " +
                      $"with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({operationId})");

            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                this.Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey));
                var res = TryGetKitchenOrderItemExternalDataByKey(orderSource, baseOrderItemId, key);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey)} from plugin “{plugin.Name}” " +
                          $"with {res} ({operationId})");

                return res;
            }
        }

        /// <summary>
        /// Returns an item's external data as a read-only string map. publicDataOnly is only logged
        /// and passed through here, so any filtering it drives happens in the internal member.
        /// </summary>
        IReadOnlyDictionary<string, string> Api.V10Preview2.IOperationServiceInternal.GetKitchenOrderItemAllExternalData(
            IKitchenOrder order,
            Guid baseOrderItemId,
            bool publicDataOnly)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(GetKitchenOrderItemAllExternalData),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.GetKitchenOrderItemAllExternalData)} from plugin “{plugin.Name}” " +
                      $"with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" publicDataOnly=\"{publicDataOnly}\" ({operationId})");

            // Only order is checked, since there is neither a key nor a value.
            if (order == null) throw new ArgumentNullException(nameof(order));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                // nameof(this.GetKitchenOrderItemAllExternalData) yields the same simple name as
                // the interface-qualified form in the trace lines, so the Debug and Trace entries
                // agree.
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(this.GetKitchenOrderItemAllExternalData));
                var res = GetKitchenOrderItemAllExternalData(orderSource, baseOrderItemId, publicDataOnly);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.GetKitchenOrderItemAllExternalData)} from plugin “{plugin.Name}” " +
                          $"with {res} ({operationId})");

                return res;
            }
        }

        /// <summary>
        /// Order-level counterpart of the item method above. It follows the same checks and flow
        /// but takes no item id.
        /// </summary>
        IReadOnlyDictionary<string, string> Api.V10Preview2.IOperationServiceInternal.GetKitchenOrderAllExternalData(
            IKitchenOrder order,
            bool publicDataOnly)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(GetKitchenOrderAllExternalData),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.GetKitchenOrderAllExternalData)} from plugin “{plugin.Name}” " +
                      $"with argument(s) order=\"{order?.Id}\" publicDataOnly=\"{publicDataOnly}\" ({operationId})");

            if (order == null) throw new ArgumentNullException(nameof(order));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(this.GetKitchenOrderAllExternalData));
                // publicDataOnly is forwarded unchanged with the resolved order source.
                var res = GetKitchenOrderAllExternalData(orderSource, publicDataOnly);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.GetKitchenOrderAllExternalData)} from plugin “{plugin.Name}” " +
                          $"with {res} ({operationId})");

                return res;
            }
        }
        /// <summary>
        /// The interface member carries "External" in its name, but the call goes to
        /// AddOrUpdateKitchenOrderTab. The metric and all three log lines use the interface name.
        /// </summary>
        void Api.V10Preview2.IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IKitchenOrder order, string tabName)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(AddOrUpdateExternalKitchenOrderTab),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab)} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" tabName=\"{tabName}\" ({operationId})");

            if (order == null) throw new ArgumentNullException(nameof(order));
            // tabName is checked only for null. An empty name passes on to the internal member.
            if (tabName == null) throw new ArgumentNullException(nameof(tabName));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab));
                AddOrUpdateKitchenOrderTab(orderSource, tabName);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Takes only the order. No tab name is passed, so the internal call works from the order
        /// source alone.
        /// </summary>
        void Api.V10Preview2.IOperationServiceInternal.DeleteExternalKitchenOrderTab(IKitchenOrder order)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(DeleteExternalKitchenOrderTab),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.DeleteExternalKitchenOrderTab)} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({operationId})");

            if (order == null) throw new ArgumentNullException(nameof(order));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.DeleteExternalKitchenOrderTab));
                // Calls DeleteKitchenOrderTab, whose name differs from the interface member name
                // that is logged.
                DeleteKitchenOrderTab(orderSource);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.DeleteExternalKitchenOrderTab)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Unlike the order methods, this one resolves a user from credentials as well as a
        /// terminal source. It also refuses to run on an operation service bound to an extension
        /// point.
        /// </summary>
        void Api.V10Preview2.IOperationServiceInternal.ChangeGroupMainTerminal(IxteMex.Api.Data.Organization.ITerminal newTerminal, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(ChangeGroupMainTerminal),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            // The Start trace logs only the terminal id. Credentials are never written to the log.
            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.ChangeGroupMainTerminal)} from plugin “{plugin.Name}” with argument(s) " +
                      $"newTerminal=\"{newTerminal?.Id}\" ({operationId})");

            // credentials is checked first, so a call with both arguments null reports
            // credentials.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (newTerminal == null) throw new ArgumentNullException(nameof(newTerminal));
            // extensionPoint must equal ExtensionPoints.None. This check comes after the null
            // checks, so a call with a null argument on the wrong service reports the null
            // argument first.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException($"Method “{nameof(Api.V10Preview2.IOperationServiceInternal.ChangeGroupMainTerminal)}” cannot be called using operation service of notification event handler, use default operation service.");

            // The terminal is resolved outside the PreventDisposing scope, while the user below is
            // resolved inside it.
            var access = GetTerminalSource(newTerminal);

            using (PreventDisposing())
            {
                // GetUser runs before the Debug line. A failure to resolve the user is therefore
                // raised before the call is logged as starting.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.ChangeGroupMainTerminal));
                // The internal call takes the resolved user first and the terminal source second.
                ChangeGroupMainTerminal(user, access);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.ChangeGroupMainTerminal)} from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Stores a string value under a string key through the internal member. Both must be
        /// non-null. As with ChangeGroupMainTerminal, the call is rejected when extensionPoint is
        /// anything but None.
        /// </summary>
        void Api.V10Preview2.IOperationServiceInternal.AddOrUpdateCustomData(string key, string value)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                nameof(AddOrUpdateCustomData),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview2",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });

            // Both key and value appear in the Start trace exactly as given, before they are
            // checked.
            Log.Trace($"Start method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateCustomData)} from plugin “{plugin.Name}” with argument(s) key=\"{key}\" value=\"{value}\" ({operationId})");

            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException($"Method “{nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateCustomData));
                // The validated key and value are passed on unchanged, with no further checks in
                // this method.
                AddOrUpdateCustomData(key, value);

                Log.Trace($"End method {nameof(Api.V10Preview2.IOperationServiceInternal.AddOrUpdateCustomData)} from plugin “{plugin.Name}” ({operationId})");
            }
        }
    }
}
