/*
 * Exposes a set of plugin-facing operations for API version V9Preview6 as explicit
 * IOperationServiceInternal implementations on a remotable object, and each one forwards to a
 * class member of the same name. Every method follows one pipeline. It builds a tag dictionary and
 * records a metric, traces its arguments, and rejects null reference arguments where it checks
 * them. The real work then runs inside a PreventDisposing scope. Methods that create buttons,
 * status bar entries or handlers register the returned disposable with the plugin and give the
 * caller a RemotableDisposable around it, while the ride methods that take credentials first
 * resolve them to a user through GetUser.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview6.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9Preview6
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Adds a button to the order edit screen for the calling plugin, and the callback receives
        /// the order, the operation service and the view manager. It returns a RemotableDisposable
        /// whose underlying resource is also recorded with the plugin.
        /// </summary>
        System.IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> callback, string iconGeometry)
        {
            // The three tags identify the API version and the calling plugin. Their keys are
            // distinct literals, so Dictionary.Add never meets a duplicate key here. A call from a
            // plugin named "A" at version "1.0" is recorded as AddButtonToOrderEditScreen with
            // ApiVersion=V9Preview6, Plugin.name=A and Plugin.version=1.0.
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            // The metric is recorded before any argument check, so a call that is rejected below
            // with ArgumentNullException is still counted.
            BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", tags); 
            // String.Format renders a null argument as an empty string, so a null caption shows up
            // here as "caption= " rather than failing, and it is rejected only at the next check.
            // iconGeometry is logged but never checked, so it can reach the inner call as null.
            Log.Trace(String.Format("Start method AddButtonToOrderEditScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));

            // caption and callback are the only arguments validated, and each throws an
            // ArgumentNullException naming the parameter before any work starts.
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            
            // Everything that touches the service happens inside this using block. The object
            // returned by PreventDisposing is therefore disposed when the block exits, whether it
            // exits through the return or through an exception from the inner call.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
                // An explicit interface implementation can't be called by its simple name, so this
                // call resolves to the class's own AddButtonToOrderEditScreen member and not back
                // to this method.
                var resource = AddButtonToOrderEditScreen(caption, callback, iconGeometry);
                // The plugin keeps its own reference to the raw resource. This step comes before
                // the wrapping, so if AddResource throws, no wrapper is created or returned.
                plugin.AddResource(resource);
                // The caller gets the resource wrapped in a RemotableDisposable rather than the
                // raw object, and this wrapper is what the trace line below prints.
                var output = new RemotableDisposable(resource);
                Log.Trace("End method AddButtonToOrderEditScreen with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// Uses the same pipeline as the order edit button, but for the documents screen. Its
        /// callback receives the document and the view manager, without the operation service.
        /// </summary>
        System.IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, RemotableAction<ValueTuple<IDocument, IViewManager>> callback, string iconGeometry)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("AddButtonToDocumentsScreen", tags); 
            Log.Trace(String.Format("Start method AddButtonToDocumentsScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));

            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
                var resource = AddButtonToDocumentsScreen(caption, callback, iconGeometry);
                plugin.AddResource(resource);
                var output = new RemotableDisposable(resource);
                Log.Trace("End method AddButtonToDocumentsScreen with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// Payment screen buttons start with a given checked and enabled state. The method returns
        /// a pair made of a Guid produced by the inner call and a disposable, and the callback's
        /// inner tuple of Guid, string, bool and string is passed through unchanged.
        /// </summary>
        ValueTuple<System.Guid, System.IDisposable> IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager, ValueTuple<System.Guid, string, bool, string>>> callback, string iconGeometry)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen", tags); 
            // bool values format as True or False, so caption "Pay" with isChecked true and
            // isEnabled false traces as "caption=Pay isChecked=True isEnabled=False ...".
            Log.Trace(String.Format("Start method AddButtonToPaymentScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));

            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
                var resource = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // Only Item2, the disposable half of the pair, is registered with the plugin,
                // because the Guid in Item1 is not a resource.
                plugin.AddResource(resource.Item2);
                // Item1 is copied into the result unchanged and Item2 is wrapped. The tuple of
                // Guid and RemotableDisposable converts implicitly to the declared ValueTuple of
                // Guid and IDisposable on return.
                var output = new ValueTuple<System.Guid, RemotableDisposable>(resource.Item1, new RemotableDisposable(resource.Item2));
                Log.Trace("End method AddButtonToPaymentScreen with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// The service menu button takes no icon, and its callback receives only the view manager.
        /// The result is a single disposable, as with the order edit button.
        /// </summary>
        System.IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, RemotableAction<IViewManager> callback)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("AddButtonToWindowsServiceMenu", tags); 
            Log.Trace(String.Format("Start method AddButtonToWindowsServiceMenu with argument(s) caption={0} callback={1} ", caption, callback));

            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
                var resource = AddButtonToWindowsServiceMenu(caption, callback);
                plugin.AddResource(resource);
                var output = new RemotableDisposable(resource);
                Log.Trace("End method AddButtonToWindowsServiceMenu with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// Has the same pair-returning shape as the payment button. The callback receives the view
        /// manager and the inner tuple, with no order and no operation service.
        /// </summary>
        ValueTuple<System.Guid, System.IDisposable> IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<ValueTuple<IViewManager, ValueTuple<System.Guid, string, bool, string>>> callback, string iconGeometry)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("AddButtonToDeliveriesScreen", tags); 
            Log.Trace(String.Format("Start method AddButtonToDeliveriesScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));

            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
                var resource = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // As with the payment button, only the disposable half of the inner result is
                // added to the plugin's resources.
                plugin.AddResource(resource.Item2);
                var output = new ValueTuple<System.Guid, RemotableDisposable>(resource.Item1, new RemotableDisposable(resource.Item2));
                Log.Trace("End method AddButtonToDeliveriesScreen with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// Changes a deliveries screen button identified by buttonId. Nothing is validated, and
        /// nothing is registered with the plugin because no new resource is created. caption,
        /// iconGeometry and the nullable flags are forwarded exactly as given, including null.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(System.Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("UpdateDeliveriesScreenButtonState", tags); 
            // A nullable bool with no value formats as an empty string, so a null isChecked traces
            // as "isChecked= " while true traces as "isChecked=True".
            Log.Trace(String.Format("Start method UpdateDeliveriesScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdateDeliveriesScreenButtonState");
            }
        }
        
        /// <summary>
        /// This is the payment screen counterpart of UpdateDeliveriesScreenButtonState. It has the
        /// same absence of checks and passes null values through the same way.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(System.Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", tags); 
            Log.Trace(String.Format("Start method UpdatePaymentScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdatePaymentScreenButtonState");
            }
        }
        
        /// <summary>
        /// Adds a delivery order edit screen button that returns the same Guid-and-disposable pair
        /// as the payment button. Its callback receives an IDeliveryOrder in place of an IOrder.
        /// </summary>
        ValueTuple<System.Guid, System.IDisposable> IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<ValueTuple<IDeliveryOrder, IOperationService, IViewManager, ValueTuple<System.Guid, string, bool, string>>> callback, string iconGeometry)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("AddButtonToDeliveryOrderEditScreen", tags); 
            Log.Trace(String.Format("Start method AddButtonToDeliveryOrderEditScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));

            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
                var resource = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                plugin.AddResource(resource.Item2);
                var output = new ValueTuple<System.Guid, RemotableDisposable>(resource.Item1, new RemotableDisposable(resource.Item2));
                Log.Trace("End method AddButtonToDeliveryOrderEditScreen with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// This is the delivery order edit screen counterpart of the two update methods above. It
        /// forwards buttonId, caption, the nullable flags and iconGeometry without any check.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(System.Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("UpdateDeliveryOrderEditScreenButtonState", tags); 
            Log.Trace(String.Format("Start method UpdateDeliveryOrderEditScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdateDeliveryOrderEditScreenButtonState");
            }
        }
        
        /// <summary>
        /// Adds an entry to the status bar and returns a disposable that the plugin tracks, as the
        /// button methods do. Only text is checked for null. rank is a byte, so its type limits it
        /// to 0 through 255, while widthRate is a double that is passed on with no range check
        /// here.
        /// </summary>
        System.IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("AddStatusBarInfo", tags); 
            Log.Trace(String.Format("Start method AddStatusBarInfo with argument(s) text={0} isError={1} rank={2} widthRate={3} ", text, isError, rank, widthRate));

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                var resource = AddStatusBarInfo(text, isError, rank, widthRate);
                plugin.AddResource(resource);
                var output = new RemotableDisposable(resource);
                Log.Trace("End method AddStatusBarInfo with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// Registers a callback that maps an order to a decimal. The registration is a disposable
        /// that is recorded with the plugin and returned wrapped in a RemotableDisposable.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(RemotableFunc<IOrder, decimal> callback)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("RegisterCustomRoundingHandler", tags); 
            Log.Trace(String.Format("Start method RegisterCustomRoundingHandler with argument(s) callback={0} ", callback));

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
                var resource = RegisterCustomRoundingHandler(callback);
                plugin.AddResource(resource);
                var output = new RemotableDisposable(resource);
                Log.Trace("End method RegisterCustomRoundingHandler with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// Registers a callback that takes a Guid and a Document and returns a Document. It follows
        /// the same register-and-wrap steps as RegisterCustomRoundingHandler, and only the callback
        /// is checked for null.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(RemotableFunc<ValueTuple<System.Guid, Document>, Document> callback)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("RegisterBeforeFormatDocumentHandler", tags); 
            Log.Trace(String.Format("Start method RegisterBeforeFormatDocumentHandler with argument(s) callback={0} ", callback));

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
                var resource = RegisterBeforeFormatDocumentHandler(callback);
                plugin.AddResource(resource);
                var output = new RemotableDisposable(resource);
                Log.Trace("End method RegisterBeforeFormatDocumentHandler with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// Takes the same steps as RegisterBeforeFormatDocumentHandler but forwards to the class's
        /// own RegisterAfterFormatDocumentHandler member.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(RemotableFunc<ValueTuple<System.Guid, Document>, Document> callback)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("RegisterAfterFormatDocumentHandler", tags); 
            Log.Trace(String.Format("Start method RegisterAfterFormatDocumentHandler with argument(s) callback={0} ", callback));

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
                var resource = RegisterAfterFormatDocumentHandler(callback);
                plugin.AddResource(resource);
                var output = new RemotableDisposable(resource);
                Log.Trace("End method RegisterAfterFormatDocumentHandler with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// Looks up a product by barcode and returns an IProduct. Unlike the registration methods,
        /// it adds nothing to the plugin's resources.
        /// </summary>
        IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("GetProductByBarcode", tags); 
            Log.Trace(String.Format("Start method GetProductByBarcode with argument(s) barcode={0} includeDeleted={1} ", barcode, includeDeleted));

            // Only a null barcode is rejected, so an empty string passes this check and reaches
            // the lookup.
            if (barcode == null)
            {
                throw new ArgumentNullException("barcode");
            }

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
                // The inner lookup result is passed through a new Projector's CreateFrom. That
                // projected object, not the inner result, is what gets traced and returned.
                var output = new Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
                Log.Trace("End method GetProductByBarcode with " + output);
                return output;
            }
        }
        
        /// <summary>
        /// Sets courier details on the ride identified by rideId, acting as the user behind
        /// credentials. The three courier strings are not checked here and may be null, and only
        /// credentials is required.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalCourier(System.Guid rideId, string courierName, string courierPhone, string courierComment, ICredentials credentials)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("ChangeRideExternalCourier", tags); 
            // The trace line lists the ride and courier values, but credentials is not among its
            // format arguments.
            Log.Trace(String.Format("Start method ChangeRideExternalCourier with argument(s) rideId={0} courierName={1} courierPhone={2} courierComment={3} ", rideId, courierName, courierPhone, courierComment));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            
            using (PreventDisposing())
            {
                // GetUser runs inside the PreventDisposing scope and before the debug log and the
                // inner call, and the user it yields becomes the inner call's first argument. An
                // exception from GetUser ends the method before anything is forwarded.
                var user0 = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
                ChangeRideExternalCourier(user0, rideId, courierName, courierPhone, courierComment);
                Log.Trace("End method ChangeRideExternalCourier");
            }
        }
        
        /// <summary>
        /// Moves a ride to newStatus with statusDetails, acting as the user resolved from
        /// credentials. newStatus is an enum value forwarded without a range check, and
        /// statusDetails is not checked here.
        /// </summary>
        void IOperationServiceInternal.ChangeRideStatus(System.Guid rideId, RideStatus newStatus, string statusDetails, ICredentials credentials)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("ChangeRideStatus", tags); 
            Log.Trace(String.Format("Start method ChangeRideStatus with argument(s) rideId={0} newStatus={1} statusDetails={2} ", rideId, newStatus, statusDetails));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            
            using (PreventDisposing())
            {
                // The order of steps matches ChangeRideExternalCourier: GetUser runs first, then
                // the log line, then the inner call with the resolved user.
                var user0 = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
                ChangeRideStatus(user0, rideId, newStatus, statusDetails);
                Log.Trace("End method ChangeRideStatus");
            }
        }
        
        /// <summary>
        /// Sets an external id on a ride. Unlike the other two ride methods it takes no
        /// credentials, so no user is resolved, and externalId is forwarded without a null check.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalId(System.Guid rideId, string externalId)
        {
            var tags = new Dictionary<string, object>();
            tags.Add("ApiVersion", "V9Preview6");
            tags.Add("Plugin.name", plugin.Name);
            tags.Add("Plugin.version", plugin.Version);
            BrarovoMetrics.RecordWithTags("ChangeRideExternalId", tags); 
            Log.Trace(String.Format("Start method ChangeRideExternalId with argument(s) rideId={0} externalId={1} ", rideId, externalId));

            
            // The inner call receives only rideId and externalId because no user is resolved in
            // this method.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
                ChangeRideExternalId(rideId, externalId);
                Log.Trace("End method ChangeRideExternalId");
            }
        }
     }
}
