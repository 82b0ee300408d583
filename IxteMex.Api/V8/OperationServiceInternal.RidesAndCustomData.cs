extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMex;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Device.Results;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Helpers;
using IxteMex.Api.V8.Data;
using Projector = IxteMex.Api.V8.Data.Projector;
using InternalData = IxteMex.Api.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Telemetry;
using RUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal Members

#if REPEAT_OF_OperationServiceInternal_AddButtonToPaymentScreen // a repeat: OperationServiceInternal.AddButtonToPaymentScreen is built in OperationServiceInternal.ScreenButtonsAndHandlers.cs
        (Guid buttonId, IDisposable invokeSubscription) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(InternalData::Orders.IOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonGuid, string caption, bool isChecked, string iconGeometry))> callback, string iconGeometry)
        {
            // Argument checks come before PreventDisposing and the metric, so a call rejected for
            // a null argument is never counted in telemetry.
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            // PreventDisposing is held for the whole body so the service cannot be torn down while
            // the plugin call is still using it.
            using (PreventDisposing())
            {
                // Every metric carries the API version "V8" plus the plugin name and version, so
                // calls can be grouped per plugin build.
                BrarovoMetrics.RecordWithTags ("AddButtonToPaymentScreen", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // The remote callback is turned into a local invoker before it is handed to the
                // button logic. The button never calls the remotable object directly.
                var (buttonId, invokeSubscription) = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
                // Registering the subscription as a plugin resource ties its lifetime to the
                // plugin, so the button's callback is released together with the plugin even if
                // the plugin never disposes the handle it was given.
                plugin.AddResource(invokeSubscription);
                // The plugin gets the same subscription wrapped in RemotableDisposable so it can
                // be disposed across the remoting boundary. The local reference stays with the
                // plugin resources.
                return (buttonId, new RemotableDisposable(invokeSubscription));
            }
        }
#endif

        /// <summary>
        /// The nullable flags and the unchecked caption are passed through unchanged to the
        /// internal overload.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("UpdatePaymentScreenButtonState", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
            }
        }

        /// <summary>
        /// Only the text is null-checked here. Rank and width rate are passed through as given.
        /// </summary>
        IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("AddStatusBarInfo", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                // The returned subscription controls how long the notice stays on the status bar.
                var subscription = AddStatusBarInfo(text, isError, rank, widthRate);
                // The subscription is registered with the plugin before it is returned, so the
                // notice still goes away with the plugin if the wrapper is lost.
                plugin.AddResource(subscription);
                return new RemotableDisposable(subscription);
            }
        }

#if REPEAT_OF_OperationServiceInternal_RegisterCustomRoundingHandler // a repeat: OperationServiceInternal.RegisterCustomRoundingHandler is built in OperationServiceInternal.ScreenButtonsAndHandlers.cs
        /// <summary>
        /// Follows the same pattern as the other handler registrations: validate, wrap the remote
        /// callback, register it as a plugin resource, and return a remotable handle.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<InternalData::Orders.IOrder, decimal> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("RegisterCustomRoundingHandler", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
                // InvokeRemotable adapts the remote function into a local delegate that the
                // rounding logic can call for each order.
                var subscription = RegisterCustomRoundingHandler(callback.InvokeRemotable());
                plugin.AddResource(subscription);
                return new RemotableDisposable(subscription);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterBeforePrintDocumentHandler // a repeat: OperationServiceInternal.RegisterBeforePrintDocumentHandler is built in OperationServiceInternal.ScreenButtonsAndHandlers.cs
        IDisposable IOperationServiceInternal.RegisterBeforePrintDocumentHandler(
            IRemotableFunc<(Guid orderId, InternalData::Print.Document document), InternalData::Cheques.TextDocumentExtensions> callback)
        {
            // nameof is used here while older methods use string literals. Both give the same
            // parameter name in the exception.
            if (callback == null) { throw new ArgumentNullException(nameof(callback)); }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterBeforePrintDocumentHandler", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterBeforePrintDocumentHandler operation", plugin.Name);
                // The document callback receives the order id together with the document and
                // returns the extensions to apply.
                var subscription = RegisterBeforePrintDocumentHandler(callback.InvokeRemotable());
                plugin.AddResource(subscription);
                return new RemotableDisposable(subscription);
            }
        }
#endif

        IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted)
        {
            if (barcode == null)
            {
                throw new ArgumentNullException("barcode");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("GetProductByBarcode", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // A new Projector is created per call. The projection runs inside the using block,
                // so the service is still alive while the internal product is converted to the API
                // type.
                var projector = new Projector();
                return projector.CreateFrom(GetProductByBarcode(barcode, includeDeleted));
            }
        }

        void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("ChangeRideExternalCourier", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // Credentials are resolved to a user inside PreventDisposing, and the ride change
                // is made on behalf of that user.
                var user = GetUser(credentials);
                ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);
            }
        }

#if REPEAT_OF_OperationServiceInternal_ChangeRideStatus // a repeat: OperationServiceInternal.ChangeRideStatus is built in OperationServiceInternal.ScreenButtonsAndHandlers.cs
        void IOperationServiceInternal.ChangeRideStatus(Guid rideId, InternalData::Brd.RideStatus newStatus, string statusDetails, ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("ChangeRideStatus", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                ChangeRideStatus(user, rideId, newStatus, statusDetails);
            }
        }
#endif
       
        /// <summary>
        /// This method takes no credentials, unlike the other ride changes, and the external id is
        /// passed through without a null check.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("ChangeRideExternalId", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                ChangeRideExternalId(rideId, externalId);
            }
        }

        IxteMexApiV8::IxteMex.Api.Data.Brd.Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("TryGetRideByDeliveryOrderId", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // Returns the internal Ride as is, without projection.
                return TryGetRideByDeliveryOrderId(orderId);
            }
        }

#if REPEAT_OF_OperationServiceInternal_TryGetWaiterTeamForUser // a repeat: OperationServiceInternal.TryGetWaiterTeamForUser is built in OperationServiceInternal.ScreenButtonsAndHandlers.cs
        InternalData.Device.IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(InternalData.Security.IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            // The API user is mapped to its internal source before PreventDisposing and before the
            // metric, so a user that cannot be mapped fails without being counted.
            var userCashService = GetUserSource(user);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("TryGetWaiterTeamForUser", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var projector = new Projector();
                // The team lookup result goes through the projector. What happens when no team is
                // found depends on the projector.
                return projector.CreateFrom(TryGetWaiterTeamForUser(userCashService));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterBuildEInvoiceOrderItemsHandler // a repeat: OperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler is built in OperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler.cs
        /// <summary>
        /// The handler receives the order, the optional user id, the split mode, each partial
        /// payment (operation id, sum, prepayment flag) and the default items, and returns the
        /// items to use.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(
            IRemotableFunc<(InternalData::Orders.IOrder order, Guid? userId, IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode partialSplit, IReadOnlyCollection<(Guid? operationId, decimal sum, bool isPrepayment)> partialPayments, IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.UI.VatInvoiceOrderItem> items), IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.UI.VatInvoiceOrderItem>> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterBuildEInvoiceOrderItemsHandler", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
                var subscription = RegisterBuildEInvoiceOrderItemsHandler(callback.InvokeRemotable());
                plugin.AddResource(subscription);
                return new RemotableDisposable(subscription);
            }
        }
#endif

        #region KitchenOrder ExternalData methods

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateKitchevaldeNexternalData // a repeat: OperationServiceInternal.AddOrUpdateKitchevaldeNexternalData is built in OperationServiceInternal.ScreenButtonsAndHandlers.cs
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(InternalData::Kitchen.IKitchenOrder order, string key, string value, bool isPublic)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }
            if (key == null) { throw new ArgumentNullException(nameof(key)); }
            // The value must be non-null. Removing an entry goes through
            // DeleteKitchevaldeNexternalData instead of storing null.
            if (value == null) { throw new ArgumentNullException(nameof(value)); }

            // The kitchen order is mapped to its internal source before PreventDisposing, so a
            // foreign order object fails before the metric is recorded. The other kitchen-order
            // methods follow the same order of steps.
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddOrUpdateKitchevaldeNexternalData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                // isPublic is stored with the entry. GetKitchenOrderAllExternalData can later
                // filter on it through publicDataOnly.
                AddOrUpdateKitchevaldeNexternalData(orderSource, key, value, isPublic);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteKitchevaldeNexternalData // a repeat: OperationServiceInternal.DeleteKitchevaldeNexternalData is built in OperationServiceInternal.ScreenButtonsAndHandlers.cs
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(InternalData::Kitchen.IKitchenOrder order, string key)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }
            if (key == null) { throw new ArgumentNullException(nameof(key)); }

            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeleteKitchevaldeNexternalData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
                DeleteKitchevaldeNexternalData(orderSource, key);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetKitchevaldeNexternalDataByKey // a repeat: OperationServiceInternal.TryGetKitchevaldeNexternalDataByKey is built in OperationServiceInternal.KitchenExternalData.cs
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(InternalData::Kitchen.IKitchenOrder order, string key)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }
            if (key == null) { throw new ArgumentNullException(nameof(key)); }

            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("TryGetKitchevaldeNexternalDataByKey", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // Read-only calls in this region record a metric but write no debug log line.
                return TryGetKitchevaldeNexternalDataByKey(orderSource, key);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateKitchenOrderItemExternalData // a repeat: OperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData is built in OperationServiceInternal.KitchenExternalData.cs
        /// <summary>
        /// Item-level data is addressed by baseOrderItemId inside the given kitchen order. The same
        /// null rules apply as for order-level data.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(InternalData::Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key, string value, bool isPublic)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }
            if (key == null) { throw new ArgumentNullException(nameof(key)); }
            if (value == null) { throw new ArgumentNullException(nameof(value)); }

            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddOrUpdateKitchenOrderItemExternalData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                AddOrUpdateKitchenOrderItemExternalData(orderSource, baseOrderItemId, key, value, isPublic);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteKitchenOrderItemExternalData // a repeat: OperationServiceInternal.DeleteKitchenOrderItemExternalData is built in OperationServiceInternal.KitchenExternalData.cs
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(InternalData::Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }
            if (key == null) { throw new ArgumentNullException(nameof(key)); }

            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItemExternalData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                DeleteKitchenOrderItemExternalData(orderSource, baseOrderItemId, key);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetKitchenOrderItemExternalDataByKey // a repeat: OperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey is built in OperationServiceInternal.KitchenExternalData.cs
        string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(InternalData::Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }
            if (key == null) { throw new ArgumentNullException(nameof(key)); }

            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("TryGetKitchenOrderItemExternalDataByKey", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                return TryGetKitchenOrderItemExternalDataByKey(orderSource, baseOrderItemId, key);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetKitchenOrderItemAllExternalData // a repeat: OperationServiceInternal.GetKitchenOrderItemAllExternalData is built in OperationServiceInternal.KitchenExternalData.cs
        /// <summary>
        /// The key is not needed here. Only the order is checked, and publicDataOnly selects which
        /// entries are returned.
        /// </summary>
        IReadOnlyList<string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(InternalData::Kitchen.IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }

            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("GetKitchenOrderItemAllExternalData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                return GetKitchenOrderItemAllExternalData(orderSource, baseOrderItemId, publicDataOnly);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetKitchenOrderAllExternalData // a repeat: OperationServiceInternal.GetKitchenOrderAllExternalData is built in OperationServiceInternal.KitchenExternalData.cs
        IReadOnlyList<string> IOperationServiceInternal.GetKitchenOrderAllExternalData(InternalData::Kitchen.IKitchenOrder order, bool publicDataOnly)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }

            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("GetKitchenOrderAllExternalData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                return GetKitchenOrderAllExternalData(orderSource, publicDataOnly);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateExternalKitchenOrderTab // a repeat: OperationServiceInternal.AddOrUpdateExternalKitchenOrderTab is built in OperationServiceInternal.KitchenExternalData.cs
        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(InternalData::Kitchen.IKitchenOrder order, string tabName)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }
            if (tabName == null) { throw new ArgumentNullException(nameof(tabName)); }
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddOrUpdateExternalKitchenOrderTab", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
                // The interface name says External, but the call goes to
                // AddOrUpdateKitchenOrderTab. Only the tab name is supplied.
                AddOrUpdateKitchenOrderTab(orderSource, tabName);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteExternalKitchenOrderTab // a repeat: OperationServiceInternal.DeleteExternalKitchenOrderTab is built in OperationServiceInternal.KitchenExternalData.cs
        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(InternalData::Kitchen.IKitchenOrder order)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeleteExternalKitchenOrderTab", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
                // A tab is removed by order alone, so each kitchen order holds at most one such
                // tab through this API.
                DeleteKitchenOrderTab(orderSource);
            }
        }
#endif

        #endregion

#if REPEAT_OF_OperationServiceInternal_ChangeGroupMainTerminal // a repeat: OperationServiceInternal.ChangeGroupMainTerminal is built in OperationServiceInternal.KitchenExternalData.cs
        void IOperationServiceInternal.ChangeGroupMainTerminal(InternalData::Organization.ITerminal newTerminal, ICredentials credentials)
        {
            // Credentials are checked before the terminal, so when both are null the exception
            // names credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (newTerminal == null)
            {
                throw new ArgumentNullException("newTerminal");
            }
            // Operations that change state or read shared storage are refused on a service created
            // for a notification handler. Only the default service, with ExtensionPoints.None, may
            // call them.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The terminal is mapped after the extension point check, so a handler-bound service
            // is rejected even when the terminal is invalid.
            var newTerminalCashService = GetTerminalSource(newTerminal);
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("ChangeGroupMainTerminal", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // GetUser is called inside PreventDisposing, just before the change of main
                // terminal.
                ChangeGroupMainTerminal(GetUser(credentials), newTerminalCashService);
            }
        }
#endif

        #region Блок функций, для работы со специальной областью данных

        /// <summary>
        /// Custom data is a string key/value store. Both key and value must be non-null, and all
        /// custom data calls require the default operation service.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("AddOrUpdateCustomData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
                // An existing key is overwritten, so repeating the call with the same key leaves
                // one entry.
                AddOrUpdateCustomData(key, value);
            }
        }

        bool IOperationServiceInternal.TryRemoveCustomData(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("TryRemoveCustomData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
                // Returns whether a removal happened. A missing key is not treated as an error.
                return TryRemoveCustomData(key);
            }
        }

        string IOperationServiceInternal.TryGetCustomData(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("TryGetCustomData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
                // A missing key is expected here, as the Try name suggests, rather than raised as
                // an error.
                return TryGetCustomData(key);
            }
        }

        void IOperationServiceInternal.ClearCustomData()
        {
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("ClearCustomData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
                // Clears every custom data entry this store holds, not a single key.
                ClearCustomData();
            }
        }

        IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
        {
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("GetAllCustomData", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
                return GetAllCustomData();
            }
        }

        #endregion

        System.Collections.Generic.IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("GetHostTerminalRestaurantSections", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var projector = new Projector();
                // ToList forces projection inside the using block. A lazy Select returned from
                // here would run after PreventDisposing had ended.
                return GetHostTerminalRestaurantSections().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

#if REPEAT_OF_OperationServiceInternal_OpenCashRegisterSession // a repeat: OperationServiceInternal.OpenCashRegisterSession is built in OperationServiceInternal.KitchenExternalData.cs
        PostResult IOperationServiceInternal.OpenCashRegisterSession(InternalData::Device.ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The cash register is mapped only after the credentials and extension point checks
            // have passed.
            var cashRegisterInfo = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("OpenCashRegisterSession", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                // The user is resolved before the debug log, so a credentials failure leaves no
                // "is calling" line in the log even though the metric was already recorded.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
                // The outcome is returned as a PostResult rather than thrown, so callers must
                // inspect it.
                return OpenCashRegisterSession(user, cashRegisterInfo);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DoZReport // a repeat: OperationServiceInternal.DoZReport is built in OperationServiceInternal.KitchenExternalData.cs
        /// <summary>
        /// Same guards and order of steps as OpenCashRegisterSession. printCashRegisterTape is only
        /// forwarded.
        /// </summary>
        PostResult IOperationServiceInternal.DoZReport(InternalData::Device.ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterInfo = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags ("DoZReport", new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
                return DoZReport(user, cashRegisterInfo, printCashRegisterTape);
            }
        }
#endif

        #endregion
    }
}
