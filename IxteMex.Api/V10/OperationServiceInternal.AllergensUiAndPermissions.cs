/*
 * Explicitly implements part of IOperationServiceInternal for the V10 plugin API: allergen group
 * lookups, callbacks that edit the current order, payment screen or UI, server URL, delivery SMS,
 * kitchen orders, and user, role and permission queries. Every method follows one sequence: check
 * the trace level once, record a metric tagged with the API version and the plugin name and
 * version, trace the start, validate arguments, and for some methods reject calls from a
 * non-default extension point. It then runs the inner overload inside a PreventDisposing scope,
 * traces the end and returns. API objects are turned into internal ones through the Get…Source and
 * GetUser helpers, and internal results go back out through a Projector. All methods share the
 * plugin and extensionPoint fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.UI;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
using IOrderRootItem = IxteMex.Api.Data.Orders.IOrderRootItem;
using IPaymentScreenUpdatedContext = IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext;
using IKitchenOrder = IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IUser = IxteMex.Api.Data.Security.IUser;
using IRole = IxteMex.Api.Data.Security.IRole;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Helpers;
using Telemetry = Brarovo.Telemetry;

using IAllergenGroup = IxteMex.Api.Data.Orders.IAllergenGroup;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal implementation

        /// <summary>
        /// Returns the allergen groups of one order root item as projected API objects. It has no
        /// extensionPoint check, so a notification-handler operation service may also call it.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            // The trace flag is read once, so the start and end lines of one call are either both
            // written or both skipped. The GUID that pairs them is only generated when tracing is
            // on; otherwise an empty string is used.
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            // The metric is recorded before any argument check, so calls that then throw
            // ArgumentNullException are still counted.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_allergen_groups_by_order_root_item", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                // Uses ?. on the Id because this runs before the null check; a null item is logged
                // with an empty value instead of failing here.
                Log.Trace(string.Format("Start method GetAllergenGroupsByOrderRootItem from plugin “{0}” with argument(s) orderRootItem=\"{1}\" ({2})",
                    plugin.Name, orderRootItem?.Id, methodCallId));
            }

			if (orderRootItem == null)
			{
                throw new ArgumentNullException(nameof(orderRootItem));
			}

            // The inner lookup, the projection and the end trace all happen inside the scope
            // returned by PreventDisposing. The using block releases that scope on both normal
            // exit and exception.
            using (PreventDisposing())
            {
				// A single Projector instance is shared by every group in this result.
				var projector = new Projector();
				// ToList forces the deferred Select to run while the using block is still open.
				// Returning the lazy query would project the groups only after the
				// PreventDisposing scope had ended. For example, three internal groups become a
				// list of three projected groups, and the end trace reports "with 3 items".
				var result = GetAllergenGroupsByOrderRootItem(orderRootItem).Select((e) =>
                {
                    return projector.CreateFrom(e);
                }).ToList();

                // The end line is written only on success. If the lookup throws, the call's id
                // appears only in a start line.
                if (needTrace)
                {
                    var resultsCounter = result.Count;
                    Log.Trace(string.Format("End method GetAllergenGroupsByOrderRootItem from plugin “{0}” with {1} items ({2})",
                        plugin.Name, resultsCounter, methodCallId));
                }

                return result;
            }
        }

        /// <summary>
        /// Same flow as the order-root-item lookup, but keyed by an array of product ids. It
        /// likewise has no extension-point restriction.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_allergen_groups_by_product_ids", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                // Only the number of ids is logged, or the text "null". An empty array passes
                // validation and is forwarded unchanged.
                Log.Trace(string.Format("Start method GetAllergenGroupsByProductIds from plugin “{0}” with argument(s) productIds within {1} items ({2})",
                    plugin.Name, productIds == null ? "null" : productIds.Count(), methodCallId));
            }

			if (productIds == null)
			{
                throw new ArgumentNullException(nameof(productIds));
			}

            using (PreventDisposing())
            {
				var projector = new Projector();
				// The same ToList materialisation keeps the projection inside the PreventDisposing
				// scope.
				var result = GetAllergenGroupsByProductIds(productIds).Select((e) =>
                {
                    return projector.CreateFrom(e);
                }).ToList();

                if (needTrace)
                {
                    var resultsCounter = result.Count;
                    Log.Trace(string.Format("End method GetAllergenGroupsByProductIds from plugin “{0}” with {1} items ({2})",
                        plugin.Name, resultsCounter, methodCallId));
                }

                return result;
            }
        }

        /// <summary>
        /// Hands a remotable callback to the inner TryEditCurrentOrder. The callback's argument is
        /// a tuple of the order, an operation service and a view manager. Nothing is returned to
        /// the caller.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder(IRemotableAction<(IOrder, IOperationService, IViewManager)> callback)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_edit_current_order", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                // The callback is formatted through its own ToString, because it has no Id to log.
                Log.Trace(string.Format("Start method TryEditCurrentOrder from plugin “{0}” with argument(s) callback=\"{1}\" ({2})",
                    plugin.Name,callback, methodCallId));
            }

			if (callback == null)
			{
                throw new ArgumentNullException(nameof(callback));
			}
            // Only the default operation service, whose extensionPoint is None, may start this. A
            // service created for a notification handler gets InvalidOperationException, after the
            // metric and start trace have already been written.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(@"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                // This Debug line is written whatever the trace level, so every call by a plugin
                // leaves one entry at Debug.
                Log.DebugFormat(@"Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                // The callback is passed through RemotableCallbackHelper.InvokeRemotable, and the
                // outcome goes to this class's own TryEditCurrentOrder overload.
                TryEditCurrentOrder(RemotableCallbackHelper.InvokeRemotable(callback));

                if (needTrace)
                {
                    Log.Trace(string.Format("End method TryEditCurrentOrder from plugin “{0}” ({1})",
                        plugin.Name, methodCallId));
                }
            }
        }

        /// <summary>
        /// Like TryEditCurrentOrder, but the callback also receives the payment screen context. It
        /// returns a collection of (Guid, decimal) pairs, which the inner overload consumes.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(IRemotableFunc<(IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_edit_current_payment_screen", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                Log.Trace(string.Format("Start method TryEditCurrentPaymentScreen from plugin “{0}” with argument(s) callback=\"{1}\" ({2})",
                    plugin.Name,callback, methodCallId));
            }

			if (callback == null)
			{
                throw new ArgumentNullException(nameof(callback));
			}
            // The same default-service-only rule as the order edit applies here.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(@"Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                // The wrapped function goes to the inner overload; its returned pairs are not seen
                // or checked at this level.
                TryEditCurrentPaymentScreen(RemotableCallbackHelper.InvokeRemotable(callback));

                if (needTrace)
                {
                    Log.Trace(string.Format("End method TryEditCurrentPaymentScreen from plugin “{0}” ({1})",
                        plugin.Name, methodCallId));
                }
            }
        }

        /// <summary>
        /// The narrowest of the three callback entry points: the callback receives only the view
        /// manager, with no order or operation service.
        /// </summary>
        void IOperationServiceInternal.TryExecuteUiOperation(IRemotableAction<IViewManager> callback)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_execute_ui_operation", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                Log.Trace(string.Format("Start method TryExecuteUiOperation from plugin “{0}” with argument(s) callback=\"{1}\" ({2})",
                    plugin.Name,callback, methodCallId));
            }

			if (callback == null)
			{
                throw new ArgumentNullException(nameof(callback));
			}
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(@"Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                // As with the other callbacks, the remotable action is wrapped by InvokeRemotable
                // before the inner overload runs it.
                TryExecuteUiOperation(RemotableCallbackHelper.InvokeRemotable(callback));

                if (needTrace)
                {
                    Log.Trace(string.Format("End method TryExecuteUiOperation from plugin “{0}” ({1})",
                        plugin.Name, methodCallId));
                }
            }
        }

        /// <summary>
        /// Returns the cash server URL as a string. There are no arguments to validate, so the only
        /// guard is the extension-point check.
        /// </summary>
        string IOperationServiceInternal.GetServerUrl()
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_server_url", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                Log.Trace(string.Format("Start method GetServerUrl from plugin “{0}” ({1})",
                    plugin.Name, methodCallId));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(@"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
                // The URL is read from the ServiceFactory singleton's configuration on every call;
                // nothing is cached here. ToString yields the text form of the configured value.
                var result = global::Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CashServerConfig.ServerUrl.ToString();

                if (needTrace)
                {
                    // The full URL is written into the end trace line.
                    Log.Trace(string.Format("End method GetServerUrl from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, methodCallId));
                }

                return result;
            }
        }

        /// <summary>
        /// Sends an SMS tied to a delivery order. phone and message must be non-null, while
        /// orderNumber is a value type and is forwarded as given.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(String phone, String message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.send_delivery_sms", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                // The phone number and full message text go into the trace line as they are, and
                // the delivery order is logged by Id.
                Log.Trace(string.Format("Start method SendDeliverySms from plugin “{0}” with argument(s) phone=\"{1}\" message=\"{2}\" orderNumber=\"{3}\" deliveryOrder=\"{4}\" ({5})",
                    plugin.Name,phone,message,orderNumber,deliveryOrder?.Id, methodCallId));
            }

			// deliveryOrder is not null-checked here. It is passed straight to
			// GetDeliveryOrderSource, so how a null is handled depends on that helper.
			if (phone == null)
			{
                throw new ArgumentNullException(nameof(phone));
			}
			if (message == null)
			{
                throw new ArgumentNullException(nameof(message));
			}
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(@"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            }

			// The delivery order is converted before the PreventDisposing scope opens;
			// CreateKitchenOrder, by contrast, resolves its user inside the scope.
			var deliveryOrder_converted = GetDeliveryOrderSource(deliveryOrder);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
                // The inner SmsSendingResultDto is returned unchanged, and the end trace prints it
                // through its ToString.
                var result = SendDeliverySms(phone,message,orderNumber,deliveryOrder_converted);

                if (needTrace)
                {
                    Log.Trace(string.Format("End method SendDeliverySms from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, methodCallId));
                }

                return result;
            }
        }

        /// <summary>
        /// Creates a kitchen order on behalf of the user identified by credentials and returns the
        /// new order's Guid. The trace logs kitchenOrder but never the credentials.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(IxteMex.Api.Data.Kitchen.KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.create_kitchen_order", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                Log.Trace(string.Format("Start method CreateKitchenOrder from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})",
                    plugin.Name,kitchenOrder, methodCallId));
            }

			// credentials is checked before kitchenOrder, so when both are null the exception
			// names credentials.
			if (credentials == null)
			{
                throw new ArgumentNullException(nameof(credentials));
			}
			if (kitchenOrder == null)
			{
                throw new ArgumentNullException(nameof(kitchenOrder));
			}
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(@"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
			    // GetUser runs inside the scope, and any failure in it surfaces before the inner
			    // creation starts.
			    var user_converted = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
                // The resolved user comes first and the DTO second, the reverse of this method's
                // parameter order.
                var result = CreateKitchenOrder(user_converted,kitchenOrder);

                if (needTrace)
                {
                    Log.Trace(string.Format("End method CreateKitchenOrder from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, methodCallId));
                }

                return result;
            }
        }

        /// <summary>
        /// Removes the items of an existing kitchen order. The order is logged by Id, null-safely,
        /// because logging precedes validation.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_items", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                Log.Trace(string.Format("Start method DeleteKitchenOrderItems from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})",
                    plugin.Name, kitchenOrder?.Id, methodCallId));
            }

			if (kitchenOrder == null)
			{
                throw new ArgumentNullException(nameof(kitchenOrder));
			}
            // The default-service-only rule applies here as well.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(@"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            }

			// The API order is mapped to its internal source before the scope opens; only the
			// deletion itself runs inside it.
			var kitchenOrder_converted = GetKitchenOrderSource(kitchenOrder);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
                DeleteKitchenOrderItems(kitchenOrder_converted);

                if (needTrace)
                {
                    Log.Trace(string.Format("End method DeleteKitchenOrderItems from plugin “{0}” ({1})",
                        plugin.Name, methodCallId));
                }
            }
        }

        /// <summary>
        /// Returns the current user as an API object. It takes no arguments and has no
        /// extension-point check, so any operation service may call it.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_current_user", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                Log.Trace(string.Format("Start method GetCurrentUser from plugin “{0}” ({1})",
                    plugin.Name, methodCallId));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
                // A new Projector converts the internal user, and the conversion happens while the
                // PreventDisposing scope is still held.
                var result = new Projector().CreateFrom(GetCurrentUser());

                if (needTrace)
                {
                    Log.Trace(string.Format("End method GetCurrentUser from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, methodCallId));
                }

                return result;
            }
        }

        /// <summary>
        /// Looks up the role that the inner GetStrictAccordanceToScheduleUserRole returns for the
        /// given user, and projects it back to the API IRole.
        /// </summary>
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_strict_accordance_to_schedule_user_role", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                Log.Trace(string.Format("Start method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with argument(s) user=\"{1}\" ({2})",
                    plugin.Name,user?.Id, methodCallId));
            }

			// user is required. A null user throws here, after the metric and start trace have
			// already been recorded.
			if (user == null)
			{
                throw new ArgumentNullException(nameof(user));
			}

			// The user is converted before the scope, matching CheckPermission and
			// CheckPermissions.
			var user_converted = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
                // The inner role passes through a fresh Projector before it is logged and
                // returned.
                var result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(user_converted));

                if (needTrace)
                {
                    Log.Trace(string.Format("End method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, methodCallId));
                }

                return result;
            }
        }

        /// <summary>
        /// Checks one permission code for a user, optionally against a given role. user and
        /// permissionCode must be non-null, but role may be null.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.check_permission", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                Log.Trace(string.Format("Start method CheckPermission from plugin “{0}” with argument(s) user=\"{1}\" permissionCode=\"{2}\" role=\"{3}\" ({4})",
                    plugin.Name,user?.Id,permissionCode,role?.Id, methodCallId));
            }

			if (user == null)
			{
                throw new ArgumentNullException(nameof(user));
			}
			if (permissionCode == null)
			{
                throw new ArgumentNullException(nameof(permissionCode));
			}

			var user_converted = GetUserSource(user);
			// GetRoleSource is called only for a non-null role; a null role reaches the inner
			// CheckPermission as null.
			var role_converted = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling CheckPermission operation", plugin.Name);
                // The inner boolean is returned as is; no further logic is applied at this level.
                var result = CheckPermission(user_converted,permissionCode,role_converted);

                if (needTrace)
                {
                    Log.Trace(string.Format("End method CheckPermission from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, methodCallId));
                }

                return result;
            }
        }

        /// <summary>
        /// Checks several permission codes at once. checkMode is forwarded unchanged, and the inner
        /// CheckPermissions decides how the codes combine under that mode.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            bool needTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string methodCallId = needTrace ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.check_permissions", new Dictionary<string,object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

			if (needTrace)
            {
                // Like the product-id lookup, only the number of codes is logged, or "null".
                Log.Trace(string.Format("Start method CheckPermissions from plugin “{0}” with argument(s) user=\"{1}\" permissionCodes within {2} items checkMode=\"{3}\" role=\"{4}\" ({5})",
                    plugin.Name,user?.Id,permissionCodes == null ? "null" : permissionCodes.Count(), checkMode,role?.Id, methodCallId));
            }

			if (user == null)
			{
                throw new ArgumentNullException(nameof(user));
			}
			// An empty permissionCodes array passes this check and goes to the inner call, which
			// decides the result for zero codes.
			if (permissionCodes == null)
			{
                throw new ArgumentNullException(nameof(permissionCodes));
			}

			var user_converted = GetUserSource(user);
			// The optional role is handled as in CheckPermission: a null role stays null instead
			// of being converted.
			var role_converted = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
                // The user, codes, mode and role are passed in the same order as this method's
                // parameters.
                var result = CheckPermissions(user_converted,permissionCodes,checkMode,role_converted);

                if (needTrace)
                {
                    Log.Trace(string.Format("End method CheckPermissions from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, methodCallId));
                }

                return result;
            }
        }

        #endregion
    }
}
