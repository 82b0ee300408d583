extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Registers a callback that runs before a document is formatted. The callback gets the
        /// pair (Guid, Document) and returns the Document to use. The returned handle unregisters
        /// it when disposed.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(RemotableFunc<System.ValueTuple<System.Guid, IxteMexApiV9::IxteMex.Api.Data.Print.Document>, IxteMexApiV9::IxteMex.Api.Data.Print.Document> callback) {
            Log.Trace(string.Format("Start method RegisterBeforeFormatDocumentHandler with argument(s) callback={0} ", callback));
            // A null callback fails here, before the lock is taken, so nothing is registered and
            // no resource is added to the plugin.
            if (callback == null) {
                throw new System.ArgumentNullException("callback");
            }
            // PreventDisposing holds this service open for the whole call. Keep every call to the
            // inner operation inside this block, and keep the End trace inside it too.
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
                var result = RegisterBeforeFormatDocumentHandler(Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                // The plugin records the registration as its own resource before the proxy is
                // made. The handler is then tied to the plugin's lifetime, not only to the caller
                // disposing the returned handle.
                plugin.AddResource(result);
                // The plugin gets a RemotableDisposable wrapping the registration rather than the
                // registration itself, because the handle crosses the .NET Remoting boundary.
                var remotable = new RemotableDisposable(result);
                Log.Trace("End method RegisterBeforeFormatDocumentHandler with "+remotable);
                return remotable;
            }
        }
        /// <summary>
        /// Same contract as RegisterBeforeFormatDocumentHandler, but the callback runs after
        /// formatting. Ownership is the same: the plugin resource is added first, then the
        /// remotable wrapper is returned.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(RemotableFunc<System.ValueTuple<System.Guid, IxteMexApiV9::IxteMex.Api.Data.Print.Document>, IxteMexApiV9::IxteMex.Api.Data.Print.Document> callback) {
            Log.Trace(string.Format("Start method RegisterAfterFormatDocumentHandler with argument(s) callback={0} ", callback));
            if (callback == null) {
                throw new System.ArgumentNullException("callback");
            }
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
                var result = RegisterAfterFormatDocumentHandler(Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                plugin.AddResource(result);
                var remotable = new RemotableDisposable(result);
                Log.Trace("End method RegisterAfterFormatDocumentHandler with "+remotable);
                return remotable;
            }
        }
#if REPEAT_OF_OperationServiceInternal_GetProductByBarcode // a repeat: OperationServiceInternal.GetProductByBarcode is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Looks up a product by barcode. When includeDeleted is true, deleted products are also
        /// matched. Only a null barcode is rejected. Any other string, including an empty one, is
        /// passed on unchanged.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted) {
            Log.Trace(string.Format("Start method GetProductByBarcode with argument(s) barcode={0} includeDeleted={1} ", barcode, includeDeleted));
            if (barcode == null) {
                throw new System.ArgumentNullException("barcode");
            }
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
                // The inner result goes through Projector.CreateFrom before it is returned, so the
                // plugin receives the projected IProduct and not the inner object.
                var result = new Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
                // String concatenation turns a null result into an empty suffix, so a lookup with
                // no match still logs its End line.
                Log.Trace("End method GetProductByBarcode with "+result);
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalCourier // a repeat: OperationServiceInternal.ChangeRideExternalCourier is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Changes the external courier on a ride. Credentials are required and are resolved to a
        /// user inside the lock. The courier fields are forwarded exactly as given.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalCourier(System.Guid rideId, string courierName, string courierPhone, string courierComment, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials) {
            // Credentials are left out of this trace on purpose in every method that takes them,
            // so they never reach the log.
            Log.Trace(string.Format("Start method ChangeRideExternalCourier with argument(s) rideId={0} courierName={1} courierPhone={2} courierComment={3} ", rideId, courierName, courierPhone, courierComment));
            if (credentials == null) {
                throw new System.ArgumentNullException("credentials");
            }
            using (var ___lock = PreventDisposing()) {
                // If the credentials are rejected, GetUser throws inside the using block. The lock
                // is released and neither the Debug line nor the End trace is written.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
                ChangeRideExternalCourier(userSource, rideId, courierName, courierPhone, courierComment);
                Log.Trace("End method ChangeRideExternalCourier");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_ChangeRideStatus // a repeat: OperationServiceInternal.ChangeRideStatus is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Sets a new status on a ride. Only credentials are checked for null here. The status and
        /// its details are passed through as given.
        /// </summary>
        void IOperationServiceInternal.ChangeRideStatus(System.Guid rideId, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus newStatus, string statusDetails, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials) {
            Log.Trace(string.Format("Start method ChangeRideStatus with argument(s) rideId={0} newStatus={1} statusDetails={2} ", rideId, newStatus, statusDetails));
            if (credentials == null) {
                throw new System.ArgumentNullException("credentials");
            }
            using (var ___lock = PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
                ChangeRideStatus(userSource, rideId, newStatus, statusDetails);
                Log.Trace("End method ChangeRideStatus");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalId // a repeat: OperationServiceInternal.ChangeRideExternalId is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Stores an external identifier on a ride. No arguments are checked at this layer.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalId(System.Guid rideId, string externalId) {
            Log.Trace(string.Format("Start method ChangeRideExternalId with argument(s) rideId={0} externalId={1} ", rideId, externalId));
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
                ChangeRideExternalId(rideId, externalId);
                Log.Trace("End method ChangeRideExternalId");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_ChangeRideRoutePointVisitInfo // a repeat: OperationServiceInternal.ChangeRideRoutePointVisitInfo is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Updates visit info for a ride's source and destination points. Both info objects are
        /// required, and source is checked before destination.
        /// </summary>
        void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(System.Guid rideId, IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo sourceInfo, IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo destinationInfo) {
            Log.Trace(string.Format("Start method ChangeRideRoutePointVisitInfo with argument(s) rideId={0} sourceInfo={1} destinationInfo={2} ", rideId, sourceInfo, destinationInfo));
            if (sourceInfo == null) {
                throw new System.ArgumentNullException("sourceInfo");
            }
            if (destinationInfo == null) {
                throw new System.ArgumentNullException("destinationInfo");
            }
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);
                ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
                Log.Trace("End method ChangeRideRoutePointVisitInfo");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_TryGetRideByDeliveryOrderId // a repeat: OperationServiceInternal.TryGetRideByDeliveryOrderId is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Returns the ride linked to a delivery order. The "Try" form implies there may be no
        /// match. The result is returned without projection.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Brd.Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(System.Guid orderId) {
            Log.Trace(string.Format("Start method TryGetRideByDeliveryOrderId with argument(s) orderId={0} ", orderId));
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);
                var result = TryGetRideByDeliveryOrderId(orderId);
                Log.Trace("End method TryGetRideByDeliveryOrderId with "+result);
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_TryGetWaiterTeamForUser // a repeat: OperationServiceInternal.TryGetWaiterTeamForUser is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Returns the waiter team for a user. The plugin-side IUser is mapped to its source object
        /// before the lock is taken.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Device.IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user) {
            Log.Trace(string.Format("Start method TryGetWaiterTeamForUser with argument(s) user={0} ", user));
            if (user == null) {
                throw new System.ArgumentNullException("user");
            }
            // If GetUserSource fails, the exception is raised outside the lock and no Debug line
            // is logged for this call.
            var userSource = GetUserSource(user);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
                var result = new Data.Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
                Log.Trace("End method TryGetWaiterTeamForUser with "+result);
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_RegisterBuildEInvoiceOrderItemsHandler // a repeat: OperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Registers a callback that builds the e-invoice order items. It receives the order, an
        /// optional Guid, the payment split mode, a collection of (Guid?, decimal, bool) entries
        /// and the current items. It returns the items to use. Ownership follows the document
        /// handlers: the plugin resource is added, then the remotable wrapper is returned.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(RemotableFunc<System.ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Guid?, IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode, System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<System.Guid?, decimal, bool>>, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.UI.VatInvoiceOrderItem>>, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.UI.VatInvoiceOrderItem>> callback) {
            Log.Trace(string.Format("Start method RegisterBuildEInvoiceOrderItemsHandler with argument(s) callback={0} ", callback));
            if (callback == null) {
                throw new System.ArgumentNullException("callback");
            }
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
                var result = RegisterBuildEInvoiceOrderItemsHandler(callback);
                plugin.AddResource(result);
                var remotable = new RemotableDisposable(result);
                Log.Trace("End method RegisterBuildEInvoiceOrderItemsHandler with "+remotable);
                return remotable;
            }
        }
#endif
        /// <summary>
        /// This overload takes the kitchen order object. The overload below takes only its Guid and
        /// skips the GetKitchenOrderSource mapping. Argument checks run in order: order, key, item.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key, IxteMexApiV9::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem) {
            Log.Trace(string.Format("Start method AddOrUpdateKitchevaldeNexternalData with argument(s) order={0} key={1} externalDataItem={2} ", order, key, externalDataItem));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            if (externalDataItem == null) {
                throw new System.ArgumentNullException("externalDataItem");
            }
            // The order is mapped to its source before the lock, as in every method that takes an
            // IKitchenOrder. Mapping failures surface without holding the lock.
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(kitchenOrderSource, key, externalDataItem);
                Log.Trace("End method AddOrUpdateKitchevaldeNexternalData");
            }
        }
        /// <summary>
        /// This overload identifies the kitchen order by Guid, so only key and item are checked.
        /// Resolving the Guid is left to the inner operation.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(System.Guid kitchenOrderId, string key, IxteMexApiV9::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem) {
            Log.Trace(string.Format("Start method AddOrUpdateKitchevaldeNexternalData with argument(s) kitchenOrderId={0} key={1} externalDataItem={2} ", kitchenOrderId, key, externalDataItem));
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            if (externalDataItem == null) {
                throw new System.ArgumentNullException("externalDataItem");
            }
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);
                Log.Trace("End method AddOrUpdateKitchevaldeNexternalData");
            }
        }
#if REPEAT_OF_OperationServiceInternal_DeleteKitchevaldeNexternalData // a repeat: OperationServiceInternal.DeleteKitchevaldeNexternalData is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Removes the entry stored under key on the kitchen order. Only null arguments are
        /// rejected here.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key) {
            Log.Trace(string.Format("Start method DeleteKitchevaldeNexternalData with argument(s) order={0} key={1} ", order, key));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
                DeleteKitchevaldeNexternalData(kitchenOrderSource, key);
                Log.Trace("End method DeleteKitchevaldeNexternalData");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_TryGetKitchevaldeNexternalDataByKey // a repeat: OperationServiceInternal.TryGetKitchevaldeNexternalDataByKey is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Returns the value stored under key. The "Try" form implies the result may be absent when
        /// no entry exists.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key) {
            Log.Trace(string.Format("Start method TryGetKitchevaldeNexternalDataByKey with argument(s) order={0} key={1} ", order, key));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                var result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderSource, key);
                Log.Trace("End method TryGetKitchevaldeNexternalDataByKey with "+result);
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_TryGetKitchevaldeNexternalDataByKey // a repeat: OperationServiceInternal.TryGetKitchevaldeNexternalDataByKey is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Same as the overload above, but the order is identified by Guid instead of by an
        /// IKitchenOrder object.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(System.Guid kitchenOrderId, string key) {
            Log.Trace(string.Format("Start method TryGetKitchevaldeNexternalDataByKey with argument(s) kitchenOrderId={0} key={1} ", kitchenOrderId, key));
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                var result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
                Log.Trace("End method TryGetKitchevaldeNexternalDataByKey with "+result);
                return result;
            }
        }
#endif
        /// <summary>
        /// Item-level entries are addressed by the pair (order, baseOrderItemId), with key as the
        /// entry name. The baseOrderItemId is a Guid and is not checked here.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Guid baseOrderItemId, string key, IxteMexApiV9::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem) {
            Log.Trace(string.Format("Start method AddOrUpdateKitchenOrderItemExternalData with argument(s) order={0} baseOrderItemId={1} key={2} externalDataItem={3} ", order, baseOrderItemId, key, externalDataItem));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            if (externalDataItem == null) {
                throw new System.ArgumentNullException("externalDataItem");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                AddOrUpdateKitchenOrderItemExternalData(kitchenOrderSource, baseOrderItemId, key, externalDataItem);
                Log.Trace("End method AddOrUpdateKitchenOrderItemExternalData");
            }
        }
#if REPEAT_OF_OperationServiceInternal_DeleteKitchenOrderItemExternalData // a repeat: OperationServiceInternal.DeleteKitchenOrderItemExternalData is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Guid baseOrderItemId, string key) {
            Log.Trace(string.Format("Start method DeleteKitchenOrderItemExternalData with argument(s) order={0} baseOrderItemId={1} key={2} ", order, baseOrderItemId, key));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                DeleteKitchenOrderItemExternalData(kitchenOrderSource, baseOrderItemId, key);
                Log.Trace("End method DeleteKitchenOrderItemExternalData");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_TryGetKitchenOrderItemExternalDataByKey // a repeat: OperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Guid baseOrderItemId, string key) {
            Log.Trace(string.Format("Start method TryGetKitchenOrderItemExternalDataByKey with argument(s) order={0} baseOrderItemId={1} key={2} ", order, baseOrderItemId, key));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", plugin.Name);
                var result = TryGetKitchenOrderItemExternalDataByKey(kitchenOrderSource, baseOrderItemId, key);
                Log.Trace("End method TryGetKitchenOrderItemExternalDataByKey with "+result);
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_GetKitchenOrderItemAllExternalData // a repeat: OperationServiceInternal.GetKitchenOrderItemAllExternalData is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        /// <summary>
        /// Returns all item-level entries as a key-to-value map. When publicDataOnly is true, the
        /// inner operation is asked for public entries only.
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Guid baseOrderItemId, bool publicDataOnly) {
            Log.Trace(string.Format("Start method GetKitchenOrderItemAllExternalData with argument(s) order={0} baseOrderItemId={1} publicDataOnly={2} ", order, baseOrderItemId, publicDataOnly));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", plugin.Name);
                var result = GetKitchenOrderItemAllExternalData(kitchenOrderSource, baseOrderItemId, publicDataOnly);
                // A dictionary logs through its ToString, so the trace shows the type name and not
                // its contents.
                Log.Trace("End method GetKitchenOrderItemAllExternalData with "+result);
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_GetKitchenOrderAllExternalData // a repeat: OperationServiceInternal.GetKitchenOrderAllExternalData is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        /// <summary>
        /// Order-level counterpart of GetKitchenOrderItemAllExternalData. The same publicDataOnly
        /// rule applies.
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, bool publicDataOnly) {
            Log.Trace(string.Format("Start method GetKitchenOrderAllExternalData with argument(s) order={0} publicDataOnly={1} ", order, publicDataOnly));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", plugin.Name);
                var result = GetKitchenOrderAllExternalData(kitchenOrderSource, publicDataOnly);
                Log.Trace("End method GetKitchenOrderAllExternalData with "+result);
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_AddOrUpdateExternalKitchenOrderTab // a repeat: OperationServiceInternal.AddOrUpdateExternalKitchenOrderTab is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        /// <summary>
        /// The plugin-facing name says "External", but the call goes to AddOrUpdateKitchenOrderTab.
        /// Each order gets one tab name, given by tabName.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string tabName) {
            Log.Trace(string.Format("Start method AddOrUpdateExternalKitchenOrderTab with argument(s) order={0} tabName={1} ", order, tabName));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            if (tabName == null) {
                throw new System.ArgumentNullException("tabName");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
                AddOrUpdateKitchenOrderTab(kitchenOrderSource, tabName);
                Log.Trace("End method AddOrUpdateExternalKitchenOrderTab");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_DeleteExternalKitchenOrderTab // a repeat: OperationServiceInternal.DeleteExternalKitchenOrderTab is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        /// <summary>
        /// Removes the tab set by AddOrUpdateExternalKitchenOrderTab. No tab name is needed because
        /// the order alone identifies it.
        /// </summary>
        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order) {
            Log.Trace(string.Format("Start method DeleteExternalKitchenOrderTab with argument(s) order={0} ", order));
            if (order == null) {
                throw new System.ArgumentNullException("order");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
                DeleteKitchenOrderTab(kitchenOrderSource);
                Log.Trace("End method DeleteExternalKitchenOrderTab");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_ChangeGroupMainTerminal // a repeat: OperationServiceInternal.ChangeGroupMainTerminal is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        /// <summary>
        /// Moves the group's main terminal to newTerminal. Credentials are checked before the
        /// terminal.
        /// </summary>
        void IOperationServiceInternal.ChangeGroupMainTerminal(IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal newTerminal, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials) {
            Log.Trace(string.Format("Start method ChangeGroupMainTerminal with argument(s) newTerminal={0} ", newTerminal));
            if (credentials == null) {
                throw new System.ArgumentNullException("credentials");
            }
            if (newTerminal == null) {
                throw new System.ArgumentNullException("newTerminal");
            }
            // This call is allowed only through the default operation service, where
            // extensionPoint is None. Services given to notification handlers carry another
            // extension point and are refused before any lookup or lock.
            if (extensionPoint != ExtensionPoints.None) {
                throw new System.InvalidOperationException("Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The terminal is mapped before the lock. The user is resolved after the lock is
            // taken, so a bad terminal fails before the credentials are checked.
            var terminalSource = GetTerminalSource(newTerminal);
            using (var ___lock = PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", plugin.Name);
                ChangeGroupMainTerminal(userSource, terminalSource);
                Log.Trace("End method ChangeGroupMainTerminal");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_AddOrUpdateCustomData // a repeat: OperationServiceInternal.AddOrUpdateCustomData is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        /// <summary>
        /// Stores a custom value under key, replacing any existing value. Both key and value must
        /// be non-null.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value) {
            Log.Trace(string.Format("Start method AddOrUpdateCustomData with argument(s) key={0} value={1} ", key, value));
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            if (value == null) {
                throw new System.ArgumentNullException("value");
            }
            // Custom data shares the restriction on ChangeGroupMainTerminal: it can be written
            // only from the default operation service, never from a notification handler's
            // service.
            if (extensionPoint != ExtensionPoints.None) {
                throw new System.InvalidOperationException("Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
                AddOrUpdateCustomData(key, value);
                Log.Trace("End method AddOrUpdateCustomData");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_TryRemoveCustomData // a repeat: OperationServiceInternal.TryRemoveCustomData is built in OperationServiceInternal.CustomDataAndCurrencyRates.cs
        /// <summary>
        /// Removes the custom value under key. It returns the inner operation's result, which the
        /// "Try" form implies is false when nothing was removed.
        /// </summary>
        bool IOperationServiceInternal.TryRemoveCustomData(string key) {
            Log.Trace(string.Format("Start method TryRemoveCustomData with argument(s) key={0} ", key));
            if (key == null) {
                throw new System.ArgumentNullException("key");
            }
            // Removal is also refused from a notification handler's operation service, matching
            // AddOrUpdateCustomData.
            if (extensionPoint != ExtensionPoints.None) {
                throw new System.InvalidOperationException("Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (var ___lock = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
                var result = TryRemoveCustomData(key);
                Log.Trace("End method TryRemoveCustomData with "+result);
                return result;
            }
        }
#endif
    }
}
