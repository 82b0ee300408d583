/*
 * Explicit IOperationServiceInternal members that a plugin calls. Each one traces its arguments
 * and throws ArgumentNullException on the null arguments it checks. It then logs the plugin name
 * inside a PreventDisposing scope and forwards to a class member of the same name, passing the
 * arguments as given or converted. Explicit interface implementations can't be reached by simple
 * name, so these unqualified calls bind to other members of the partial class, not back to
 * themselves. Members that add a button, a status bar entry or a handler pass the inner result to
 * plugin.AddResource and return it wrapped in a RemotableDisposable. Users, credentials and
 * kitchen orders are converted by GetUserSource, GetUser or GetKitchenOrderSource before
 * forwarding.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using Brarovo.Framework.Common.Log;
using Guid = System.Guid;
using Document = IxteMex.Api.Data.Print.Document;
using IProduct = IxteMex.Api.Data.Assortment.IProduct;
using IUser = IxteMex.Api.Data.Security.IUser;
using VatInvoiceOrderItem = IxteMex.Api.UI.VatInvoiceOrderItem;
using RemotableAction = IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMex.Api.V9Preview7.IOperationService, IxteMex.Api.UI.IViewManager, System.ValueTuple<System.Guid, string, bool, string>>>;

namespace IxteMex.Api.V9Preview7
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Forwards a state change of a deliveries-screen button to the class member of the same
        /// signature. No argument is checked for null here, and a null isChecked or isEnabled
        /// reaches the inner member unchanged.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            // Interpolating a null string or a null bool? writes nothing, so a trace such as
            // "isChecked= isEnabled=True" means isChecked was null.
            Log.Trace($"Start method UpdateDeliveriesScreenButtonState with argument(s) buttonId={buttonId} caption={caption} isChecked={isChecked} isEnabled={isEnabled} iconGeometry={iconGeometry} ");
            // The inner call and the end trace run inside the PreventDisposing scope. The using
            // statement disposes the scope object when the block exits, even when the inner call
            // throws, and in that case the end trace is not written.
            using (PreventDisposing())
            {
                // plugin is a member of this class; its Name identifies the calling plugin in the
                // debug log.
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdateDeliveriesScreenButtonState");
            }
        }

        /// <summary>
        /// Same shape as the deliveries-screen variant above, but forwards to the payment-screen
        /// member.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            Log.Trace($"Start method UpdatePaymentScreenButtonState with argument(s) buttonId={buttonId} caption={caption} isChecked={isChecked} isEnabled={isEnabled} iconGeometry={iconGeometry} ");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdatePaymentScreenButtonState");
            }
        }

        (Guid, IDisposable) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, RemotableAction callback, string iconGeometry)
        {
            // Caption and callback are checked before the PreventDisposing scope is entered. A
            // null in either throws ArgumentNullException before the debug line is written or the
            // inner member is called. iconGeometry is not checked.
            Log.Trace($"Start method AddButtonToDeliveryOrderEditScreen with argument(s) caption={caption} isChecked={isChecked} isEnabled={isEnabled} callback={callback} iconGeometry={iconGeometry} ");

            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
                // The inner member returns a pair: Item1 is the button id handed back to the
                // plugin, and Item2 is the object that gets registered and wrapped.
                var buttonData = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // Item2 is registered with the plugin before it is wrapped, so the plugin holds
                // the same object that the returned wrapper is built from. If AddResource throws,
                // nothing is returned.
                plugin.AddResource(buttonData.Item2);
                // The pair is built as a ValueTuple, so the end trace prints it through
                // ValueTuple.ToString, for example "(id, wrapper)", with each part shown by its
                // own ToString.
                var operationHandler = new ValueTuple<Guid, RemotableDisposable>(buttonData.Item1, new RemotableDisposable(buttonData.Item2));
                Log.Trace("End method AddButtonToDeliveryOrderEditScreen with " + operationHandler);
                // Deconstructs the pair into the declared (Guid, IDisposable) return, so the
                // RemotableDisposable reaches the caller typed as IDisposable.
                return (operationHandler.Item1, operationHandler.Item2);
            }
        }

        /// <summary>
        /// Delivery-order edit screen counterpart of the button-state updates above. buttonId and
        /// the nullable flags are passed on unchanged, with no null checks.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            Log.Trace($"Start method UpdateDeliveryOrderEditScreenButtonState with argument(s) buttonId={buttonId} caption={caption} isChecked={isChecked} isEnabled={isEnabled} iconGeometry={iconGeometry} ");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdateDeliveryOrderEditScreenButtonState");
            }
        }

        /// <summary>
        /// Adds a status bar entry. Only text is checked for null; rank (a byte, so 0 to 255) and
        /// widthRate are passed on without validation here.
        /// </summary>
        IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            Log.Trace($"Start method AddStatusBarInfo with argument(s) text={text} isError={isError} rank={rank} widthRate={widthRate} ");

            if (text == null) throw new ArgumentNullException("text");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                // The same object from the inner call is registered with the plugin and wrapped
                // for return, so the plugin's resources and the caller's wrapper refer to one
                // inner object.
                var resultData = AddStatusBarInfo(text, isError, rank, widthRate);
                plugin.AddResource(resultData);
                var result = new RemotableDisposable(resultData);
                Log.Trace("End method AddStatusBarInfo with " + result);
                return result;
            }
        }

        /// <summary>
        /// The callback, a RemotableFunc from IOrder to decimal, is not invoked here. It is only
        /// handed to the inner member, whose result takes the same register-then-wrap path as
        /// AddStatusBarInfo.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(RemotableFunc<IOrder, decimal> callback)
        {
            Log.Trace($"Start method RegisterCustomRoundingHandler with argument(s) callback={callback} ");

            if (callback == null) throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
                var resultData = RegisterCustomRoundingHandler(callback);
                plugin.AddResource(resultData);
                var result = new RemotableDisposable(resultData);
                Log.Trace("End method RegisterCustomRoundingHandler with " + result);
                return result;
            }
        }

        /// <summary>
        /// The callback takes a (Guid, Document) pair and returns a Document. Document is the print
        /// Document from the alias at the top. Registration takes the register-then-wrap path.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(RemotableFunc<(Guid, Document), Document> callback)
        {
            Log.Trace($"Start method RegisterBeforeFormatDocumentHandler with argument(s) callback={callback} ");

            if (callback == null) throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
                var resultData = RegisterBeforeFormatDocumentHandler(callback);
                plugin.AddResource(resultData);
                var result = new RemotableDisposable(resultData);
                Log.Trace("End method RegisterBeforeFormatDocumentHandler with " + result);
                return result;
            }
        }

        /// <summary>
        /// After-format counterpart of the method above: same callback shape and same handling,
        /// differing only in the inner member it forwards to.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(RemotableFunc<(Guid, Document), Document> callback)
        {
            Log.Trace($"Start method RegisterAfterFormatDocumentHandler with argument(s) callback={callback} ");

            if (callback == null) throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
                var resultData = RegisterAfterFormatDocumentHandler(callback);
                plugin.AddResource(resultData);
                var result = new RemotableDisposable(resultData);
                Log.Trace("End method RegisterAfterFormatDocumentHandler with " + result);
                return result;
            }
        }

        /// <summary>
        /// Looks up a product by barcode. barcode must not be null, and includeDeleted is forwarded
        /// as is.
        /// </summary>
        IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted)
        {
            Log.Trace($"Start method GetProductByBarcode with argument(s) barcode={barcode} includeDeleted={includeDeleted} ");

            if (barcode == null) throw new ArgumentNullException("barcode");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
                // Each call creates a new Data.Projector and passes the inner lookup result to
                // CreateFrom. The caller receives CreateFrom's output, not the inner object.
                var operationData = new Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
                // If operationData is null, the concatenation writes only the prefix "End method
                // GetProductByBarcode with ".
                Log.Trace("End method GetProductByBarcode with " + operationData);
                return operationData;
            }
        }

        /// <summary>
        /// Only credentials are required; courierName, courierPhone and courierComment are
        /// forwarded without checks.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, ICredentials credentials)
        {
            // The trace lists every argument except credentials.
            Log.Trace($"Start method ChangeRideExternalCourier with argument(s) rideId={rideId} courierName={courierName} courierPhone={courierPhone} courierComment={courierComment} ");

            if (credentials == null) throw new ArgumentNullException("credentials");

            using (PreventDisposing())
            {
                // GetUser turns the credentials into the user value passed first to the inner
                // member. It runs inside the scope and before the debug line, so if it throws, the
                // debug line is not written.
                var userData = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
                ChangeRideExternalCourier(userData, rideId, courierName, courierPhone, courierComment);
                Log.Trace("End method ChangeRideExternalCourier");
            }
        }

        /// <summary>
        /// Same credentials handling as ChangeRideExternalCourier. newStatus, a Brd.RideStatus, is
        /// forwarded together with statusDetails, which is not checked.
        /// </summary>
        void IOperationServiceInternal.ChangeRideStatus(Guid rideId, IxteMex.Api.Data.Brd.RideStatus newStatus, string statusDetails, ICredentials credentials)
        {
            Log.Trace($"Start method ChangeRideStatus with argument(s) rideId={rideId} newStatus={newStatus} statusDetails={statusDetails} ");

            if (credentials == null) throw new ArgumentNullException("credentials");

            using (PreventDisposing())
            {
                var userData = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
                ChangeRideStatus(userData, rideId, newStatus, statusDetails);
                Log.Trace("End method ChangeRideStatus");
            }
        }

        /// <summary>
        /// No argument is checked here; rideId and externalId go straight to the inner member.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId)
        {
            Log.Trace($"Start method ChangeRideExternalId with argument(s) rideId={rideId} externalId={externalId} ");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
                ChangeRideExternalId(rideId, externalId);
                Log.Trace("End method ChangeRideExternalId");
            }
        }

        void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId, IxteMex.Api.Data.Brd.RoutePointVisitInfo sourceInfo, IxteMex.Api.Data.Brd.RoutePointVisitInfo destinationInfo)
        {
            Log.Trace($"Start method ChangeRideRoutePointVisitInfo with argument(s) rideId={rideId} sourceInfo={sourceInfo} destinationInfo={destinationInfo} ");

            // Both visit infos must be non-null, and they are forwarded in source, destination
            // order.
            if (sourceInfo == null) throw new ArgumentNullException("sourceInfo");
            if (destinationInfo == null) throw new ArgumentNullException("destinationInfo");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);
                ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
                Log.Trace("End method ChangeRideRoutePointVisitInfo");
            }
        }

        /// <summary>
        /// Returns the inner result directly, without the projection step that GetProductByBarcode
        /// uses.
        /// </summary>
        IxteMex.Api.Data.Brd.Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
        {
            Log.Trace($"Start method TryGetRideByDeliveryOrderId with argument(s) orderId={orderId} ");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);
                var result = TryGetRideByDeliveryOrderId(orderId);
                Log.Trace("End method TryGetRideByDeliveryOrderId with " + result);
                return result;
            }
        }

        /// <summary>
        /// user is checked, then GetUserSource converts it before the scope is entered. If that
        /// conversion throws, it does so outside PreventDisposing.
        /// </summary>
        IxteMex.Api.Data.Device.IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IUser user)
        {
            Log.Trace($"Start method TryGetWaiterTeamForUser with argument(s) user={user} ");

            if (user == null) throw new ArgumentNullException("user");

            var userData = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
                // As in GetProductByBarcode, the inner result goes through a new Data.Projector's
                // CreateFrom before it is returned as IWaiterTeam.
                var result = new Data.Projector().CreateFrom(TryGetWaiterTeamForUser(userData));
                Log.Trace("End method TryGetWaiterTeamForUser with " + result);
                return result;
            }
        }

        /// <summary>
        /// The callback receives a tuple of the order, an optional Guid, the payment split mode, a
        /// collection of (Guid?, decimal, bool) entries and the current VatInvoiceOrderItem
        /// collection. It returns a VatInvoiceOrderItem collection. Registration takes the
        /// register-then-wrap path.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(RemotableFunc<(IOrder, Guid?, IxteMex.Api.Data.Payments.PaymentSplitMode, IReadOnlyCollection<(Guid?, decimal, bool)>, IReadOnlyCollection<VatInvoiceOrderItem>), IReadOnlyCollection<VatInvoiceOrderItem>> callback)
        {
            Log.Trace($"Start method RegisterBuildEInvoiceOrderItemsHandler with argument(s) callback={callback} ");

            if (callback == null) throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
                var resultData = RegisterBuildEInvoiceOrderItemsHandler(callback);
                plugin.AddResource(resultData);
                var result = new RemotableDisposable(resultData);
                Log.Trace("End method RegisterBuildEInvoiceOrderItemsHandler with " + result);
                return result;
            }
        }

        /// <summary>
        /// Overload taking a kitchen order object. All three reference arguments are checked, then
        /// the order is converted with GetKitchenOrderSource before the scope is entered.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key, ExternalDataItem externalDataItem)
        {
            Log.Trace($"Start method AddOrUpdateKitchevaldeNexternalData with argument(s) order={order} key={key} externalDataItem={externalDataItem} ");

            if (order == null) throw new ArgumentNullException("order");
            if (key == null) throw new ArgumentNullException("key");
            if (externalDataItem == null) throw new ArgumentNullException("externalDataItem");

            // The inner member receives this converted order, not the interface object the plugin
            // passed.
            var orderData = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(orderData, key, externalDataItem);
                Log.Trace("End method AddOrUpdateKitchevaldeNexternalData");
            }
        }

        /// <summary>
        /// Overload by kitchen order id. There is no order object to check or convert, so the Guid
        /// goes straight through; key and externalDataItem are still required.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem)
        {
            Log.Trace($"Start method AddOrUpdateKitchevaldeNexternalData with argument(s) kitchenOrderId={kitchenOrderId} key={key} externalDataItem={externalDataItem} ");

            if (key == null) throw new ArgumentNullException("key");
            if (externalDataItem == null) throw new ArgumentNullException("externalDataItem");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);
                Log.Trace("End method AddOrUpdateKitchevaldeNexternalData");
            }
        }

        /// <summary>
        /// Deletes the entry for key from a kitchen order, using the same check-then-convert order
        /// as the add overload.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
        {
            Log.Trace($"Start method DeleteKitchevaldeNexternalData with argument(s) order={order} key={key} ");

            if (order == null) throw new ArgumentNullException("order");
            if (key == null) throw new ArgumentNullException("key");

            var orderData = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
                DeleteKitchevaldeNexternalData(orderData, key);
                Log.Trace("End method DeleteKitchevaldeNexternalData");
            }
        }

        /// <summary>
        /// Reads the value for key. The result string is returned unchanged, and if it is null the
        /// end trace stops after "with ".
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
        {
            Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey with argument(s) order={order} key={key} ");

            if (order == null) throw new ArgumentNullException("order");
            if (key == null) throw new ArgumentNullException("key");

            var orderData = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                var result = TryGetKitchevaldeNexternalDataByKey(orderData, key);
                Log.Trace("End method TryGetKitchevaldeNexternalDataByKey with " + result);
                return result;
            }
        }

        /// <summary>
        /// Id-based read: only key is checked, and the Guid is forwarded without conversion.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
        {
            Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey with argument(s) kitchenOrderId={kitchenOrderId} key={key} ");

            if (key == null) throw new ArgumentNullException("key");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                var result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
                Log.Trace("End method TryGetKitchevaldeNexternalDataByKey with " + result);
                return result;
            }
        }

        /// <summary>
        /// Item-level add. order, key and externalDataItem are required and the order is converted
        /// first, while baseOrderItemId is a Guid passed through unchecked.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
        {
            Log.Trace($"Start method AddOrUpdateKitchenOrderItemExternalData with argument(s) order={order} baseOrderItemId={baseOrderItemId} key={key} externalDataItem={externalDataItem} ");

            if (order == null) throw new ArgumentNullException("order");
            if (key == null) throw new ArgumentNullException("key");
            if (externalDataItem == null) throw new ArgumentNullException("externalDataItem");

            var orderData = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                AddOrUpdateKitchenOrderItemExternalData(orderData, baseOrderItemId, key, externalDataItem);
                Log.Trace("End method AddOrUpdateKitchenOrderItemExternalData");
            }
        }

        /// <summary>
        /// Item-level delete mirrors the item-level add, minus the externalDataItem argument.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            Log.Trace($"Start method DeleteKitchenOrderItemExternalData with argument(s) order={order} baseOrderItemId={baseOrderItemId} key={key} ");

            if (order == null) throw new ArgumentNullException("order");
            if (key == null) throw new ArgumentNullException("key");

            var orderData = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                DeleteKitchenOrderItemExternalData(orderData, baseOrderItemId, key);
                Log.Trace("End method DeleteKitchenOrderItemExternalData");
            }
        }
    }
}
