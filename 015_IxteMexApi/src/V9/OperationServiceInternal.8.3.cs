/*
 * Implements the V9 operation service calls a plugin uses to delete kitchen order items, read
 * users and roles, check permissions and add buttons to several screens. Every call runs the same
 * sequence: record a metric tagged with the API version and the plugin's name and version, trace
 * the start under a fresh call id, validate the arguments, resolve API objects to their inner
 * sources, then delegate to the same-named inner overload inside the PreventDisposing scope and
 * trace the end. Results go back to the caller either converted by Data.Projector or, for buttons,
 * registered with the plugin and wrapped in RemotableDisposable.
 */
extern alias IxteMexApiV9;
using System;
using System.Diagnostics;
using System.Linq;
using log4net;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using Brarovo.Telemetry;
using ICashRegisterInfo = IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo;
using IDocument = IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument;
using IKitchenOrder = IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder;
using IRole = IxteMexApiV9::IxteMex.Api.Data.Security.IRole;
using IUser = IxteMexApiV9::IxteMex.Api.Data.Security.IUser;
using OrganizationDetailsInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using PastOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Rejects a null order, and any call made through a service bound to a non-default
		/// extension point, before any inner work starts.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
		{
			// The fresh id appears in both the Start and End trace lines, so the two entries of
			// one call can be matched even when calls interleave; a call that throws leaves only a
			// Start line.
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItems", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			// The order id is read with ?. because this trace runs before the null check below, so
			// a null argument is logged as an empty id instead of throwing here.
			Log.Trace(String.Format("Start method DeleteKitchenOrderItems from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})", plugin.Name, kitchenOrder?.Id, methodCallId));

			if (kitchenOrder == null)
			{
				throw new ArgumentNullException(nameof(kitchenOrder));
			}
			// Only the default ExtensionPoints value passes; a service instance tied to any other
			// extension point always gets InvalidOperationException, and nothing inner is called.
			if (extensionPoint != default(ExtensionPoints))
			{
				throw new InvalidOperationException(string.Format(@"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", "DeleteKitchenOrderItems"));
			}

			// The API order is resolved to its inner source outside the PreventDisposing scope, so
			// a failure during resolution happens before that scope is entered.
			var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
				// Nothing is returned; success is signalled only by the End trace that follows.
				DeleteKitchenOrderItems(kitchenOrderSource);
				Log.Trace(String.Format("End method DeleteKitchenOrderItems from plugin “{0}” ({1})", plugin.Name, methodCallId));
			}
		}

		/// <summary>
		/// Takes no arguments, so there is nothing to validate and the call goes straight to the
		/// inner lookup.
		/// </summary>
		IUser IOperationServiceInternal.GetCurrentUser()
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetCurrentUser", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method GetCurrentUser from plugin “{0}” ({1})", plugin.Name, methodCallId));

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
				// The inner user object is converted to the V9 API IUser by a new Projector; the
				// converted object, not the inner one, is logged and returned.
				var result = new Data.Projector().CreateFrom(GetCurrentUser());
				Log.Trace(String.Format("End method GetCurrentUser from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// Resolves the given API user to its inner source, asks the inner layer for the matching
		/// role and converts that role back to the API IRole.
		/// </summary>
		IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetStrictAccordanceToScheduleUserRole", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, methodCallId));

			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			// GetUserSource runs after the null check, so it is never handed a null user.
			var userSource = GetUserSource(user);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
				Log.Trace(String.Format("End method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// The user and permission code are required, while the role is optional; a null role
		/// reaches the inner check as a null role source.
		/// </summary>
		bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CheckPermission", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method CheckPermission from plugin “{0}” with argument(s) user=\"{1}\" permissionCode=\"{2}\" role=\"{3}\" ({4})", plugin.Name, user?.Id, permissionCode, role?.Id, methodCallId));

			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}
			// Only null is rejected; an empty permission code is passed on unchanged.
			if (permissionCode == null)
			{
				throw new ArgumentNullException(nameof(permissionCode));
			}

			var userSource = GetUserSource(user);
			// GetRoleSource is called only for a non-null role, so passing no role never invokes
			// the resolver.
			var roleSource = role != null ? GetRoleSource(role) : null;

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
				// The inner bool is returned as is, with no projection needed.
				var result = CheckPermission(userSource, permissionCode, roleSource);
				Log.Trace(String.Format("End method CheckPermission from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// Same rules as CheckPermission, but for an array of codes combined according to
		/// checkMode.
		/// </summary>
		bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CheckPermissions", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			// The array is logged as its item count rather than its contents, with the word "null"
			// when it is missing; for example three codes log "permissionCodes within 3 items".
			// The count is taken before the null check, hence the explicit test.
			Log.Trace(String.Format("Start method CheckPermissions from plugin “{0}” with argument(s) user=\"{1}\" permissionCodes within {2} items checkMode=\"{3}\" role=\"{4}\" ({5})", plugin.Name, user?.Id, permissionCodes == null ? "null" : (object)permissionCodes.Count(), checkMode, role?.Id, methodCallId));

			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}
			// Only a null array is rejected; an empty array or null entries inside it reach the
			// inner check unchanged.
			if (permissionCodes == null)
			{
				throw new ArgumentNullException(nameof(permissionCodes));
			}

			var userSource = GetUserSource(user);
			var roleSource = role != null ? GetRoleSource(role) : null;

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
				// checkMode is passed through without validation, so how codes are combined is
				// decided entirely by the inner CheckPermissions.
				var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
				Log.Trace(String.Format("End method CheckPermissions from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// Adds a button to the plugins menu and returns a token whose disposal is meant to remove
		/// it; caption and callback are both required.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotableAction<(IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method AddButtonToPluginsMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})", plugin.Name, caption, callback, methodCallId));

			if (caption == null)
			{
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
				// The inner token is registered with the plugin before being wrapped, so the
				// plugin keeps hold of the same registration the caller receives; if the inner
				// call throws, nothing is registered and no End trace is written.
				var innerResult = AddButtonToPluginsMenu(caption, callback);
				plugin.AddResource(innerResult);
				// The caller gets a RemotableDisposable wrapper around the inner token, not the
				// token itself.
				var result = new RemotableDisposable(innerResult);
				Log.Trace(String.Format("End method AddButtonToPluginsMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// iconGeometry is optional; it is logged and passed to the inner call but never checked
		/// for null.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotableAction<(IViewManager viewManager, IOrder order, ICashRegisterInfo cashRegisterInfo)> callback, string iconGeometry)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method AddButtonToClosedOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, methodCallId));

			if (caption == null)
			{
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
				// Follows the same register-then-wrap order as the plugins menu button.
				var innerResult = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);
				plugin.AddResource(innerResult);
				var result = new RemotableDisposable(innerResult);
				Log.Trace(String.Format("End method AddButtonToClosedOrderScreen from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// The callback receives the past order together with organization details; as with the
		/// other buttons, only caption and callback are validated.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, RemotableAction<(IViewManager viewManager, PastOrder order, OrganizationDetailsInfo organizationDetailsInfo)> callback, string iconGeometry)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToPastOrderScreen", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method AddButtonToPastOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, methodCallId));

			if (caption == null)
			{
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
				// The inner token is registered with the plugin and then wrapped for the caller in
				// the same order as the other button methods.
				var innerResult = AddButtonToPastOrderScreen(caption, callback, iconGeometry);
				plugin.AddResource(innerResult);
				var result = new RemotableDisposable(innerResult);
				Log.Trace(String.Format("End method AddButtonToPastOrderScreen from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// Unlike most other button methods here, this one takes no icon geometry; the callback
		/// receives the organization id and the cash register info.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, RemotableAction<(IViewManager viewManager, Guid organizationId, ICashRegisterInfo cashRegisterInfo)> callback)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method AddButtonToProductsReturnScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})", plugin.Name, caption, callback, methodCallId));

			if (caption == null)
			{
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
				// Registration and wrapping follow the shared button pattern.
				var innerResult = AddButtonToProductsReturnScreen(caption, callback);
				plugin.AddResource(innerResult);
				var result = new RemotableDisposable(innerResult);
				Log.Trace(String.Format("End method AddButtonToProductsReturnScreen from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// The callback receives an IOperationService alongside the order and view manager, so a
		/// handler can issue further operations while the edit screen is open.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback, string iconGeometry)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method AddButtonToOrderEditScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, methodCallId));

			if (caption == null)
			{
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
				// Registers the inner token with the plugin and wraps it for the caller, as in the
				// other button methods.
				var innerResult = AddButtonToOrderEditScreen(caption, callback, iconGeometry);
				plugin.AddResource(innerResult);
				var result = new RemotableDisposable(innerResult);
				Log.Trace(String.Format("End method AddButtonToOrderEditScreen from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// Adds a button to the documents screen; the callback receives the document and view
		/// manager.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, RemotableAction<(IDocument document, IViewManager viewManager)> callback, string iconGeometry)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToDocumentsScreen", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method AddButtonToDocumentsScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, methodCallId));

			if (caption == null)
			{
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
				// Same register-then-wrap sequence as the other button methods.
				var innerResult = AddButtonToDocumentsScreen(caption, callback, iconGeometry);
				plugin.AddResource(innerResult);
				var result = new RemotableDisposable(innerResult);
				Log.Trace(String.Format("End method AddButtonToDocumentsScreen from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		(Guid uniqueId, IDisposable token) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid itemId, string paymentKind, bool isChecked, string caption) currentItemState)> callback, string iconGeometry)
		{
			// Returns a pair: the inner layer's unique id for the button and a disposal token. The
			// callback's currentItemState carries the item id, payment kind, checked state and
			// caption.
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			// The initial isChecked and isEnabled flags are logged with the other arguments but
			// are not validated.
			Log.Trace(String.Format("Start method AddButtonToPaymentScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, methodCallId));

			if (caption == null)
			{
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
				var innerResult = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);
				// Only the token half of the inner pair is registered with the plugin; the unique
				// id is passed through to the caller unchanged.
				plugin.AddResource(innerResult.token);
				// The cast to IDisposable makes the tuple element match the declared return type,
				// because the wrapper is otherwise typed as RemotableDisposable.
				var result = (uniqueId: innerResult.uniqueId, token: (IDisposable)new RemotableDisposable(innerResult.token));
				Log.Trace(String.Format("End method AddButtonToPaymentScreen from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}

		/// <summary>
		/// The callback receives only an IViewManager; caption and callback are both required, and
		/// there is no icon parameter.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, RemotableAction<IViewManager> callback)
		{
			var methodCallId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToWindowsServiceMenu", new System.Collections.Generic.Dictionary<string, object>()
			{
				["ApiVersion"] = nameof(V9),
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version
			});
			Log.Trace(String.Format("Start method AddButtonToWindowsServiceMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})", plugin.Name, caption, callback, methodCallId));

			if (caption == null)
			{
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
				// Registered with the plugin and then wrapped, matching the other button methods.
				var innerResult = AddButtonToWindowsServiceMenu(caption, callback);
				plugin.AddResource(innerResult);
				var result = new RemotableDisposable(innerResult);
				Log.Trace(String.Format("End method AddButtonToWindowsServiceMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, methodCallId));
				return result;
			}
		}
	}
}
