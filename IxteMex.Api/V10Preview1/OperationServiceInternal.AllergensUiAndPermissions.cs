/*
 * Explicit IOperationServiceInternal members that a plugin calls for sessions, user roles,
 * allergen groups, UI and order editing callbacks, the server URL, delivery SMS and kitchen
 * orders. Every method follows the same envelope: it records a tagged usage metric, optionally
 * traces the start under a per-call correlation id, validates arguments, and then runs the
 * matching inner overload inside a PreventDisposing scope before tracing the end. Several methods
 * also refuse to run when extensionPoint is nonzero, which their error message ties to a
 * notification event handler's operation service. Plugin-supplied users, delivery orders and
 * kitchen orders are first resolved to server-side objects through the Get...Source helpers.
 * Server-side results are mapped back to API objects through a fresh Projector.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.OperationContexts;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Helpers;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Credentials are required but user is optional: a null user skips GetUserSource, and null
		/// is passed on to the inner overload.
		/// </summary>
		bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user) {
			// The trace level is read once, so the start and end traces agree even if the level
			// changes mid-call, and no Guid is generated when tracing is off.
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			// The id appears in both the start and end trace so that the two can be matched when
			// calls interleave; it stays empty when not tracing.
			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before any argument check, so calls that later throw
			// ArgumentNullException are still counted.
			BrarovoMetrics.RecordWithTags("brarovo.api.close_personal_session", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				// The null-conditional is needed because this trace runs before argument
				// validation; a null user logs an empty id.
				Log.Trace(string.Format("Start method ClosePersonalSession from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, id));
			}

			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}

			// The plugin user is resolved before entering the PreventDisposing scope, while the
			// credentials user is resolved inside it.
			var cashServerUser = user != null ? GetUserSource(user) : null;

			// The scope returned by PreventDisposing is disposed when the block exits, including
			// when the inner call throws.
			using (PreventDisposing()) {
				var credentialsUser = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
				var result = ClosePersonalSession(credentialsUser, cashServerUser);
				if (isTraceEnabled) {
					Log.Trace(string.Format("End method ClosePersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
				}

				return result;
			}
		}

		/// <summary>
		/// Returns the user's active roles as API roles; if the user has no active roles, the
		/// result is an empty list rather than null.
		/// </summary>
		IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_user_roles", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method GetUserRoles from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, id));
			}

			if (user == null) {
				throw new ArgumentNullException("user");
			}

			// A null user is rejected above, so GetUserSource is only reached with a non-null
			// argument here.
			var cashServerUser = GetUserSource(user);

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
				// One Projector instance maps every role of this call.
				var projector = new Projector();
				// ToList forces the query to run while still inside the using block, not later
				// when the caller enumerates the result; its Count also feeds the end trace.
				var result = cashServerUser.GetActiveRoles()
					.Select(e => projector.CreateFrom(e))
					.ToList();
				if (isTraceEnabled) {
					Log.Trace(string.Format("End method GetUserRoles from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, id));
				}

				return result;
			}
		}

		/// <summary>
		/// Same shape as GetUserRoles, but the inner overload receives the plugin's order root item
		/// directly, with no Get...Source resolution.
		/// </summary>
		IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_allergen_groups_by_order_root_item", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method GetAllergenGroupsByOrderRootItem from plugin “{0}” with argument(s) orderRootItem=\"{1}\" ({2})", plugin.Name, orderRootItem?.Id, id));
			}

			if (orderRootItem == null) {
				throw new ArgumentNullException("orderRootItem");
			}

			using (PreventDisposing()) {
				var projector = new Projector();
				var result = GetAllergenGroupsByOrderRootItem(orderRootItem)
					.Select(e => projector.CreateFrom(e))
					.ToList();
				if (isTraceEnabled) {
					Log.Trace(string.Format("End method GetAllergenGroupsByOrderRootItem from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, id));
				}

				return result;
			}
		}

		/// <summary>
		/// An empty array is not rejected; it passes through to the inner lookup unchanged.
		/// </summary>
		IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_allergen_groups_by_product_ids", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				// Only the element count is traced, not the ids; a null array logs the text "null"
				// because this runs before the null check.
				Log.Trace(string.Format("Start method GetAllergenGroupsByProductIds from plugin “{0}” with argument(s) productIds within {1} items ({2})", plugin.Name, productIds == null ? "null" : productIds.Count().ToString(), id));
			}

			if (productIds == null) {
				throw new ArgumentNullException("productIds");
			}

			using (PreventDisposing()) {
				var projector = new Projector();
				var result = GetAllergenGroupsByProductIds(productIds)
					.Select(e => projector.CreateFrom(e))
					.ToList();
				if (isTraceEnabled) {
					Log.Trace(string.Format("End method GetAllergenGroupsByProductIds from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, id));
				}

				return result;
			}
		}

		/// <summary>
		/// The plugin callback is wrapped by RemotableCallbackHelper.InvokeRemotable before it is
		/// handed to the inner TryEditCurrentOrder, which supplies the order, operation service and
		/// view manager tuple.
		/// </summary>
		void IOperationServiceInternal.TryEditCurrentOrder(IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_edit_current_order", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				// The callback is logged through its string form, not an id.
				Log.Trace(string.Format("Start method TryEditCurrentOrder from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, id));
			}

			if (callback == null) {
				throw new ArgumentNullException("callback");
			}

			// Checked after the null check, so a null callback from a notification handler reports
			// ArgumentNullException, not InvalidOperationException.
			if (extensionPoint != 0) {
				throw new InvalidOperationException($"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
				TryEditCurrentOrder(RemotableCallbackHelper.InvokeRemotable(callback));
				if (isTraceEnabled) {
					Log.Trace($"End method TryEditCurrentOrder from plugin “{plugin.Name}” ({id})");
				}
			}
		}

		/// <summary>
		/// Like TryEditCurrentOrder, but the wrapped callback returns a collection of payment
		/// method menu item definition ids with amounts for the inner payment screen call.
		/// </summary>
		void IOperationServiceInternal.TryEditCurrentPaymentScreen(IRemotableFunc<(IOrder order, IPaymentScreenUpdatedContext paymentScreenUpdatedContext, IOperationService operationService, IViewManager viewManager), IReadOnlyCollection<(Guid paymentMethodMenuItemDefinitionId, decimal amount)>> callback) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_edit_current_payment_screen", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryEditCurrentPaymentScreen from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, id));
			}

			if (callback == null) {
				throw new ArgumentNullException("callback");
			}

			if (extensionPoint != 0) {
				throw new InvalidOperationException($"Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
				TryEditCurrentPaymentScreen(RemotableCallbackHelper.InvokeRemotable(callback));
				if (isTraceEnabled) {
					Log.Trace($"End method TryEditCurrentPaymentScreen from plugin “{plugin.Name}” ({id})");
				}
			}
		}

		/// <summary>
		/// Wraps a callback that only receives the view manager; the same null and extensionPoint
		/// rules apply as for the order editing methods.
		/// </summary>
		void IOperationServiceInternal.TryExecuteUiOperation(IRemotableAction<IViewManager> callback) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_execute_ui_operation", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryExecuteUiOperation from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, id));
			}

			if (callback == null) {
				throw new ArgumentNullException("callback");
			}

			if (extensionPoint != 0) {
				throw new InvalidOperationException($"Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
				TryExecuteUiOperation(RemotableCallbackHelper.InvokeRemotable(callback));
				if (isTraceEnabled) {
					Log.Trace($"End method TryExecuteUiOperation from plugin “{plugin.Name}” ({id})");
				}
			}
		}

		/// <summary>
		/// Takes no arguments, so the only check is extensionPoint; the start trace uses
		/// interpolation because there is nothing to format besides the plugin name.
		/// </summary>
		string IOperationServiceInternal.GetServerUrl() {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_server_url", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				Log.Trace($"Start method GetServerUrl from plugin “{plugin.Name}” ({id})");
			}

			if (extensionPoint != 0) {
				throw new InvalidOperationException($"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
				// The URL comes from the cash server configuration through its ToString form, not
				// from the plugin.
				var result = Services.Config.CashServerConfig.ServerUrl.ToString();
				if (isTraceEnabled) {
					Log.Trace($"End method GetServerUrl from plugin “{plugin.Name}” with {result} ({id})");
				}

				return result;
			}
		}

		/// <summary>
		/// Phone and message must be non-null, but deliveryOrder is not null-checked here and is
		/// handed to GetDeliveryOrderSource as given; orderNumber is passed through without range
		/// checks.
		/// </summary>
		SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.send_delivery_sms", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				// The trace includes the full phone and message text as well as the delivery order
				// id.
				Log.Trace(string.Format("Start method SendDeliverySms from plugin “{0}” with argument(s) phone=\"{1}\" message=\"{2}\" orderNumber=\"{3}\" deliveryOrder=\"{4}\" ({5})", plugin.Name, phone, message, orderNumber, deliveryOrder?.Id, id));
			}

			if (phone == null) {
				throw new ArgumentNullException(nameof(phone));
			}

			if (message == null) {
				throw new ArgumentNullException(nameof(message));
			}

			if (extensionPoint != 0) {
				throw new InvalidOperationException($"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// Resolution happens after validation and the extensionPoint check but outside the
			// PreventDisposing scope.
			var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
				var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
				if (isTraceEnabled) {
					Log.Trace(string.Format("End method SendDeliverySms from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
				}

				return result;
			}
		}

		/// <summary>
		/// Creates a kitchen order on behalf of the user behind the credentials and returns the
		/// Guid produced by the inner overload.
		/// </summary>
		Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.create_kitchen_order", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method CreateKitchenOrder from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})", plugin.Name, kitchenOrder, id));
			}

			// Credentials are checked before kitchenOrder, so when both are null the exception
			// names credentials.
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}

			if (kitchenOrder == null) {
				throw new ArgumentNullException("kitchenOrder");
			}

			if (extensionPoint != 0) {
				throw new InvalidOperationException($"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing()) {
				// The acting user is resolved inside the scope, after every argument check has
				// passed.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
				var result = CreateKitchenOrder(user, kitchenOrder);
				if (isTraceEnabled) {
					Log.Trace(string.Format("End method CreateKitchenOrder from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
				}

				return result;
			}
		}

		/// <summary>
		/// The plugin's kitchen order is resolved to its server-side source and the inner
		/// DeleteKitchenOrderItems works on that object; nothing is returned.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_items", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method DeleteKitchenOrderItems from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})", plugin.Name, kitchenOrder?.Id, id));
			}

			if (kitchenOrder == null) {
				throw new ArgumentNullException("kitchenOrder");
			}

			if (extensionPoint != 0) {
				throw new InvalidOperationException($"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
				DeleteKitchenOrderItems(kitchenOrderSource);
				if (isTraceEnabled) {
					Log.Trace($"End method DeleteKitchenOrderItems from plugin “{plugin.Name}” ({id})");
				}
			}
		}

		/// <summary>
		/// Has no arguments and no extensionPoint check, so it is also callable from a notification
		/// handler's operation service.
		/// </summary>
		IUser IOperationServiceInternal.GetCurrentUser() {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_current_user", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				Log.Trace($"Start method GetCurrentUser from plugin “{plugin.Name}” ({id})");
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
				// The inner GetCurrentUser result is mapped by a single-use Projector, and the end
				// trace logs the mapped object.
				var result = new Projector().CreateFrom(GetCurrentUser());
				if (isTraceEnabled) {
					Log.Trace(string.Format("End method GetCurrentUser from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
				}

				return result;
			}
		}

		/// <summary>
		/// Resolves the plugin user to the server user, asks the inner overload for its role, and
		/// maps that role through a new Projector; there is no extensionPoint check.
		/// </summary>
		IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

			var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_strict_accordance_to_schedule_user_role", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, id));
			}

			// This check runs after the start trace, which is why that trace reads the id through
			// a null-conditional.
			if (user == null) {
				throw new ArgumentNullException("user");
			}

			var cashServerUser = GetUserSource(user);

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
				var result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(cashServerUser));
				if (isTraceEnabled) {
					Log.Trace(string.Format("End method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with {1} ({2})", plugin.Name, result, id));
				}

				return result;
			}
		}
	}
}
