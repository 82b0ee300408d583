/*
 * Explicit implementations of IOperationServiceInternal members for V9 plugins, each a thin
 * wrapper that records a tagged usage metric, optionally traces start and end, checks reference
 * arguments for null and then forwards to a same-named member of the class. Every wrapper follows
 * one order: decide whether Trace logging is on, record the metric, write the start trace,
 * validate, convert plugin-side objects (credentials, user, kitchen order) where needed, then run
 * the forwarded call inside the scope returned by PreventDisposing. Results are either returned as
 * they are or first passed through a new Data.Projector's CreateFrom. The plugin field supplies
 * the name and version used in metrics and log lines, and also receives the handler registration
 * as a resource. The extern alias lets V9 contract types be named with the IxteMexApiV9:: prefix
 * alongside types from the current IxteMex.Api namespaces.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.Attributes.JetBrains;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V9
{
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Looks up a product by barcode for a plugin. this.GetProductByBarcode binds to the
        /// class's own member, because an explicit interface implementation is reachable only
        /// through the interface. CreateFrom then turns that member's result into the V9 IProduct
        /// returned here. includeDeleted is passed along unchanged.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct IOperationServiceInternal.GetProductByBarcode(string barcode,
            bool includeDeleted)
        {
            // Checked once per call so that the GUID, the string formatting and both trace lines
            // are skipped entirely when Trace is off; the same flag gates the end trace.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // Correlation token that ties a call's start and end trace lines together; it is only
            // ever written into trace messages, so the empty string used when tracing is off is
            // never output.
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // Recorded before any argument check, so every invocation is counted, including calls
            // that then throw; the tags carry the API version and the calling plugin's name and
            // version.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_product_by_barcode",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                // The raw barcode is formatted as given, so a null barcode shows as an empty value
                // inside the quotes rather than failing here.
                Log.Trace(string.Format("Start method GetProductByBarcode from plugin “{0}” with argument(s) barcode=\"{1}\" includeDeleted=\"{2}\" ({3})", this.plugin.Name, barcode, includeDeleted, id));
            }
            
            // Only null is rejected; an empty barcode passes this check and reaches the lookup as
            // given.
            if (barcode == null)
            {
                throw new ArgumentNullException("barcode");
            }

            // The forwarded call runs inside the scope returned by PreventDisposing, which is
            // disposed when the block exits, whether by return or by exception.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", this.plugin.Name);
                var returnValue = new Api.V9.Data.Projector().CreateFrom(this.GetProductByBarcode(barcode, includeDeleted));
                if (isTraceEnabled)
                {
                    // The end trace is reached only when the forwarded call returns; if it throws,
                    // the log holds a start line with this id and no matching end line.
                    Log.Trace(string.Format("End method GetProductByBarcode from plugin “{0}” with {1} ({2})", this.plugin.Name, returnValue, id));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Only credentials is required here. rideId is a value type and the three courier strings
        /// go through unchecked, so null or empty values reach the forwarded call as given. The
        /// resolved user is passed first, ahead of the ride id.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName,
            string courierPhone, string courierComment, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.change_ride_external_courier",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                // All courier fields are written to the start trace, but credentials are not.
                Log.Trace(string.Format("Start method ChangeRideExternalCourier from plugin “{0}” with argument(s) rideId=\"{1}\" courierName=\"{2}\" courierPhone=\"{3}\" courierComment=\"{4}\" ({5})", this.plugin.Name, rideId, courierName, courierPhone, courierComment, id));
            }
            
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            using (PreventDisposing())
            {
                // GetUser turns the plugin's credentials into the user object that the class's own
                // ChangeRideExternalCourier takes. Because it runs inside the scope, a failure in
                // GetUser still ends the PreventDisposing scope on the way out.
                var credentialsSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", this.plugin.Name);
                this.ChangeRideExternalCourier(credentialsSource, rideId, courierName, courierPhone, courierComment);
                if (isTraceEnabled)
                {
                    // Concat is used because there is no return value to include in the end line.
                    Log.Trace(string.Concat("End method ChangeRideExternalCourier from plugin “", this.plugin.Name, "” (", id, ")"));
                }
            }
        }

        /// <summary>
        /// Same shape as ChangeRideExternalCourier: credentials are required and resolved with
        /// GetUser inside the scope, while newStatus and statusDetails pass through unvalidated.
        /// newStatus stays the V9 RideStatus value and is handed on without conversion.
        /// </summary>
        void IOperationServiceInternal.ChangeRideStatus(Guid rideId, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus newStatus,
            string statusDetails, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.change_ride_status",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                // newStatus is printed through the enum's ToString, so a value outside the
                // declared members shows as its number.
                Log.Trace(string.Format("Start method ChangeRideStatus from plugin “{0}” with argument(s) rideId=\"{1}\" newStatus=\"{2}\" statusDetails=\"{3}\" ({4})", this.plugin.Name, rideId, newStatus, statusDetails, id));
            }
            
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            using (PreventDisposing())
            {
                var credentialsSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", this.plugin.Name);
                this.ChangeRideStatus(credentialsSource, rideId, newStatus, statusDetails);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Concat("End method ChangeRideStatus from plugin “", this.plugin.Name, "” (", id, ")"));
                }
            }
        }

        /// <summary>
        /// No argument is checked and no credentials are taken. rideId is a value type, and
        /// externalId, even when null, is forwarded as given to the class's own
        /// ChangeRideExternalId.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.change_ride_external_id",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method ChangeRideExternalId from plugin “{0}” with argument(s) rideId=\"{1}\" externalId=\"{2}\" ({3})", this.plugin.Name, rideId, externalId, id));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", this.plugin.Name);
                this.ChangeRideExternalId(rideId, externalId);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Concat("End method ChangeRideExternalId from plugin “", this.plugin.Name, "” (", id, ")"));
                }
            }
        }

        /// <summary>
        /// Both visit-info objects must be non-null and are checked in parameter order, so when
        /// both are null the exception names sourceInfo. They are forwarded as the same V9
        /// RoutePointVisitInfo instances, with no conversion step like the one used for users and
        /// kitchen orders.
        /// </summary>
        void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId, IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo sourceInfo,
            IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo destinationInfo)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.change_ride_route_point_visit_info",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                // sourceInfo and destinationInfo are formatted through their ToString, so the
                // trace shows whatever text those types produce.
                Log.Trace(string.Format("Start method ChangeRideRoutePointVisitInfo from plugin “{0}” with argument(s) rideId=\"{1}\" sourceInfo=\"{2}\" destinationInfo=\"{3}\" ({4})", this.plugin.Name, rideId, sourceInfo, destinationInfo, id));
            }
            
            if (sourceInfo == null)
            {
                throw new ArgumentNullException("sourceInfo");
            }
            if (destinationInfo == null)
            {
                throw new ArgumentNullException("destinationInfo");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", this.plugin.Name);
                this.ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Concat("End method ChangeRideRoutePointVisitInfo from plugin “", this.plugin.Name, "” (", id, ")"));
                }
            }
        }

        /// <summary>
        /// Returns the V9 Ride from the class's own TryGetRideByDeliveryOrderId directly, without a
        /// Projector. Nothing here substitutes a default, so whatever that call returns, null
        /// included, goes back to the plugin.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Brd.Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_ride_by_delivery_order_id",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetRideByDeliveryOrderId from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", this.plugin.Name, orderId, id));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", this.plugin.Name);
                var returnValue = this.TryGetRideByDeliveryOrderId(orderId);
                if (isTraceEnabled)
                {
                    // A null result formats as an empty value in the end trace.
                    Log.Trace(string.Format("End method TryGetRideByDeliveryOrderId from plugin “{0}” with {1} ({2})", this.plugin.Name, returnValue, id));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Converts the plugin's IUser with GetUserSource and passes it to the class's own
        /// TryGetWaiterTeamForUser. The answer is projected into the V9 IWaiterTeam with CreateFrom
        /// before it is returned.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Device.IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_waiter_team_for_user",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                // user?.Id keeps the start trace from throwing when user is null; the
                // ArgumentNullException below is what reports the null.
                Log.Trace(string.Format("Start method TryGetWaiterTeamForUser from plugin “{0}” with argument(s) user=\"{1}\" ({2})", this.plugin.Name, user?.Id, id));
            }
            
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // GetUserSource runs before the PreventDisposing scope is entered, so an exception
            // from it leaves without that scope ever being created.
            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", this.plugin.Name);
                var returnValue = new Api.V9.Data.Projector().CreateFrom(this.TryGetWaiterTeamForUser(userSource));
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method TryGetWaiterTeamForUser from plugin “{0}” with {1} ({2})", this.plugin.Name, returnValue, id));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Registers a plugin callback. The callback takes a tuple of an order, an optional Guid, a
        /// PaymentSplitMode, a collection of (optional Guid, decimal, bool) entries and a
        /// VatInvoiceOrderItem collection, and returns a VatInvoiceOrderItem collection. The plugin
        /// gets back a disposable wrapper over the registration.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(Api.RemotingHelpers.IRemotableFunc<ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, Guid?, IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode, IReadOnlyCollection<ValueTuple<Guid?, decimal, bool>>, IReadOnlyCollection<UI.VatInvoiceOrderItem>>, IReadOnlyCollection<UI.VatInvoiceOrderItem>> callback)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.register_build_e_invoice_order_items_handler",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", this.plugin.Name, callback, id));
            }
            
            // A null callback is rejected after the metric and start trace have already recorded
            // the call.
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", this.plugin.Name);
                // RemotableCallbackHelper.InvokeRemotable adapts the remotable callback into the
                // form that the class's own RegisterBuildEInvoiceOrderItemsHandler accepts; the
                // value that call returns is the registration handle.
                var result = this.RegisterBuildEInvoiceOrderItemsHandler(Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                // The raw handle goes to plugin.AddResource before it is wrapped, so the plugin
                // resource and the returned wrapper refer to the same handle object.
                this.plugin.AddResource(result);
                // RemotableDisposable wraps the handle in the remotable IDisposable type that the
                // interface returns to the plugin.
                var returnValue = new Extensions.RemotableDisposable(result);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method RegisterBuildEInvoiceOrderItemsHandler from plugin “{0}” with {1} ({2})", this.plugin.Name, returnValue, id));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Adds or replaces an ExternalDataItem stored under key on a kitchen order that is passed
        /// as an object. order, key and externalDataItem are checked in that order.
        /// GetKitchenOrderSource then converts the order outside the scope, before the class's own
        /// overload is called.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order,
            string key, IxteMexApiV9::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // Both overloads of this method record this same metric name and tags, so the metric
            // cannot tell whether the order came as an object or as an id.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_or_update_kitchen_order_external_data",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                // Only order?.Id is traced rather than the whole order, and ?. keeps the start
                // trace from failing before the null check.
                Log.Trace(string.Format("Start method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" externalDataItem=\"{3}\" ({4})", this.plugin.Name, order?.Id, key, externalDataItem, id));
            }
            
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (externalDataItem == null)
            {
                throw new ArgumentNullException("externalDataItem");
            }

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", this.plugin.Name);
                this.AddOrUpdateKitchevaldeNexternalData(orderSource, key, externalDataItem);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Concat("End method AddOrUpdateKitchevaldeNexternalData from plugin “", this.plugin.Name, "” (", id, ")"));
                }
            }
        }

        /// <summary>
        /// Counterpart that takes the kitchen order id directly. There is no order to check or
        /// convert, so only key and externalDataItem are validated, and the id goes straight to the
        /// class's own overload.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key,
            IxteMexApiV9::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_or_update_kitchen_order_external_data",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" key=\"{2}\" externalDataItem=\"{3}\" ({4})", this.plugin.Name, kitchenOrderId, key, externalDataItem, id));
            }
            
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (externalDataItem == null)
            {
                throw new ArgumentNullException("externalDataItem");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", this.plugin.Name);
                this.AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Concat("End method AddOrUpdateKitchevaldeNexternalData from plugin “", this.plugin.Name, "” (", id, ")"));
                }
            }
        }

        /// <summary>
        /// Removes the entry stored under key for the given kitchen order. Both arguments are
        /// required. The order is converted with GetKitchenOrderSource before the scope, and the
        /// converted order is what the delete is forwarded with.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.delete_kitchen_order_external_data",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method DeleteKitchevaldeNexternalData from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})", this.plugin.Name, order?.Id, key, id));
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // As in the other kitchen order methods, the conversion happens outside the
            // PreventDisposing scope.
            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", this.plugin.Name);
                this.DeleteKitchevaldeNexternalData(orderSource, key);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Concat("End method DeleteKitchevaldeNexternalData from plugin “", this.plugin.Name, "” (", id, ")"));
                }
            }
        }

        /// <summary>
        /// Returns the string that the class's own lookup gives for key on the converted order. No
        /// projection is needed because the result is already a string, and nothing here turns a
        /// missing entry into an exception.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order,
            string key)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_kitchen_order_external_data_by_key",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})", this.plugin.Name, order?.Id, key, id));
            }
            
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", this.plugin.Name);
                var returnValue = this.TryGetKitchevaldeNexternalDataByKey(orderSource, key);
                if (isTraceEnabled)
                {
                    // string.Concat treats a null result as empty, so a lookup that finds nothing
                    // logs "with  (" followed by the id and does not throw.
                    Log.Trace(string.Concat("End method TryGetKitchevaldeNexternalDataByKey from plugin “", this.plugin.Name, "” with ", returnValue, " (", id, ")"));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Id-based counterpart: only key is checked, and the id and key are forwarded as given.
        /// This overload records the same metric name as the order-based one.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_kitchen_order_external_data_by_key",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" key=\"{2}\" ({3})", this.plugin.Name, kitchenOrderId, key, id));
            }

            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", this.plugin.Name);
                // The kitchen order id goes to the class's own overload without any lookup or
                // conversion here.
                var returnValue = this.TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Concat("End method TryGetKitchevaldeNexternalDataByKey from plugin “", this.plugin.Name, "” with ", returnValue, " (", id, ")"));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Adds or replaces an ExternalDataItem stored under key for one item of a kitchen order,
        /// with the item chosen by baseOrderItemId. Because baseOrderItemId is a Guid it is never
        /// null-checked, so Guid.Empty is forwarded like any other value. order, key and
        /// externalDataItem are checked in that order.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order,
            Guid baseOrderItemId, string key, IxteMexApiV9::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_or_update_kitchen_order_item_external_data",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V9"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });

            if (isTraceEnabled)
            {
                // Both the order id and the item id are traced, so a start line identifies the
                // exact item being changed.
                Log.Trace(string.Format("Start method AddOrUpdateKitchenOrderItemExternalData from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" key=\"{3}\" externalDataItem=\"{4}\" ({5})", this.plugin.Name, order?.Id, baseOrderItemId, key, externalDataItem, id));
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (externalDataItem == null)
            {
                throw new ArgumentNullException("externalDataItem");
            }

            // The order is converted before the scope, as in the other kitchen order methods. The
            // converted order and the unchanged item id are forwarded together.
            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", this.plugin.Name);
                this.AddOrUpdateKitchenOrderItemExternalData(orderSource, baseOrderItemId, key, externalDataItem);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Concat("End method AddOrUpdateKitchenOrderItemExternalData from plugin “", this.plugin.Name, "” (", id, ")"));
                }
            }
        }
    }
}
