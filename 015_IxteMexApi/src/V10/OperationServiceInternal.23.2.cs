/*
 * Exposes the V10 plugin operation service's explicit interface methods and hands each call to a
 * same-named overload that takes server-side arguments. Every method follows one sequence. It
 * makes a fresh Guid to pair its start and end trace lines, records a metric tagged with the API
 * version and the plugin's name and version, traces the arguments and rejects null required
 * arguments. It then converts plugin-side objects to server-side sources and runs the real work
 * inside the scope returned by PreventDisposing(). All methods share the plugin and extensionPoint
 * fields, and the button methods also register the server's disposable with the plugin and return
 * a remotable wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns the configured cash server URL as text, but only from the default operation
		/// service and not from one built for a notification event handler.
		/// </summary>
		string IOperationServiceInternal.GetServerUrl()
		{
			// A per-call Guid that appears in both the start and end trace lines, so overlapping
			// calls from several plugins can be matched in the log; other methods repeat this
			// step.
			var guid = Guid.NewGuid();
			// The metric is recorded before any argument or extension-point check, so calls that
			// later throw are still counted.
			BrarovoMetrics.RecordWithTags("GetServerUrl", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace($"Start method GetServerUrl from plugin “{plugin.Name}” ({guid})");
			// Any extension point other than None marks this instance as a notification event
			// handler's service. Because the check comes before the using block, a refused call
			// leaves a start trace with no matching end trace.
			if(extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// Only the configuration read runs inside this scope, and the scope is disposed at the
			// end of the block even if the read throws.
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
				// The configured URL object is turned into its string form here, and that string
				// is what the plugin receives and what the end trace logs.
				var retVal = Services.Config.CashServerConfig.ServerUrl.ToString();
				Log.Trace($"End method GetServerUrl from plugin “{plugin.Name}” with {retVal} ({guid})");
				return retVal;
			}
		}
		/// <summary>
		/// Sends an SMS tied to a delivery order. phone and message are required, while
		/// deliveryOrder is not null-checked here and goes straight to GetDeliveryOrderSource.
		/// </summary>
		Api.Data.DataTransferObjects.SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, Api.Data.Orders.IDeliveryOrder deliveryOrder)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("SendDeliverySms", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			// Only the delivery order's Id is traced, and a null order formats as an empty value.
			// The phone and message text are written to the trace in full.
			Log.Trace(string.Format("Start method SendDeliverySms from plugin “{0}” with argument(s) phone=\"{1}\" message=\"{2}\" orderNumber=\"{3}\" deliveryOrder=\"{4}\" ({5})", plugin.Name, phone, message, orderNumber, (deliveryOrder == null) ? (Guid?) null : deliveryOrder.Id, guid));
			// Null checks run in parameter order, so if both phone and message are null the
			// exception names phone.
			if(phone == null)
			{
				throw new ArgumentNullException(nameof (phone));
			}
			if(message == null)
			{
				throw new ArgumentNullException(nameof (message));
			}
			if(extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The server-side order is resolved before the PreventDisposing scope is entered, so a
			// failure here skips the scope, the debug line and the end trace.
			var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
				// Calls the internal overload with the resolved order source instead of the
				// plugin's object, and returns its result DTO unchanged.
				var retVal = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
				Log.Trace(string.Format("End method SendDeliverySms from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Creates a kitchen order for the user identified by credentials and returns the Guid
		/// produced by the internal overload.
		/// </summary>
		Guid IOperationServiceInternal.CreateKitchenOrder(Api.Data.Kitchen.KitchenOrderDto kitchenOrder, Api.Data.Security.ICredentials credentials)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CreateKitchenOrder", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method CreateKitchenOrder from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})", plugin.Name, kitchenOrder, guid));
			// credentials is checked before kitchenOrder, although it comes second in the
			// signature, so if both are null the exception names credentials. The start trace logs
			// kitchenOrder through its string form and never logs credentials.
			if(credentials == null)
			{
				throw new ArgumentNullException(nameof (credentials));
			}
			if(kitchenOrder == null)
			{
				throw new ArgumentNullException(nameof (kitchenOrder));
			}
			if(extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			using(PreventDisposing())
			{
				// Unlike the source lookups in the other methods, the user is resolved from
				// credentials inside the PreventDisposing scope and before the debug line, so a
				// credentials failure skips that line.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
				var retVal = CreateKitchenOrder(user, kitchenOrder);
				Log.Trace(string.Format("End method CreateKitchenOrder from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Removes the items of an existing kitchen order, and like the methods above it is refused
		/// when called through a notification event handler's service.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchenOrderItems(Api.Data.Kitchen.IKitchenOrder kitchenOrder)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItems", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method DeleteKitchenOrderItems from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})", plugin.Name, (kitchenOrder == null) ? (Guid?) null : kitchenOrder.Id, guid));
			if(kitchenOrder == null)
			{
				throw new ArgumentNullException(nameof (kitchenOrder));
			}
			if(extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The plugin's kitchen order object is converted to its server-side source outside the
			// scope, and the internal overload only ever receives that source.
			var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
				DeleteKitchenOrderItems(kitchenOrderSource);
				Log.Trace(string.Format("End method DeleteKitchenOrderItems from plugin “{0}” ({1})", plugin.Name, guid));
			}
		}
		/// <summary>
		/// Returns the current user in the plugin-facing IUser form. It has no extension-point
		/// check, so a handler's service may call it too.
		/// </summary>
		Api.Data.Security.IUser IOperationServiceInternal.GetCurrentUser()
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetCurrentUser", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace($"Start method GetCurrentUser from plugin “{plugin.Name}” ({guid})");
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
				// The internal GetCurrentUser result is server-side, and Projector.CreateFrom
				// builds the object handed back to the plugin from it.
				var retVal = new Projector().CreateFrom(GetCurrentUser());
				Log.Trace(string.Format("End method GetCurrentUser from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Returns the role that the internal overload picks for the given user, projected to
		/// IRole. Only user is required, and no extension-point check applies.
		/// </summary>
		Api.Data.Security.IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(Api.Data.Security.IUser user)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetStrictAccordanceToScheduleUserRole", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, (user == null) ? (Guid?) null : user.Id, guid));
			if(user == null)
			{
				throw new ArgumentNullException(nameof (user));
			}
			// The user source is resolved before the scope, and the projection of the result is
			// built inside it.
			var userSource = GetUserSource(user);
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
				var retVal = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
				Log.Trace(string.Format("End method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Checks a single permission code for a user, optionally against a specific role, and
		/// returns the internal overload's answer.
		/// </summary>
		bool IOperationServiceInternal.CheckPermission(Api.Data.Security.IUser user, string permissionCode, Api.Data.Security.IRole role)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CheckPermission", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method CheckPermission from plugin “{0}” with argument(s) user=\"{1}\" permissionCode=\"{2}\" role=\"{3}\" ({4})", plugin.Name, (user == null) ? (Guid?) null : user.Id, permissionCode, (role == null) ? (Guid?) null : role.Id, guid));
			if(user == null)
			{
				throw new ArgumentNullException(nameof (user));
			}
			if(permissionCode == null)
			{
				throw new ArgumentNullException(nameof (permissionCode));
			}
			var userSource = GetUserSource(user);
			// role is optional, and a null role is passed on as a null source instead of being
			// resolved, so the internal check decides what a missing role means.
			var roleSource = (role != null) ? GetRoleSource(role) : null;
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
				var retVal = CheckPermission(userSource, permissionCode, roleSource);
				Log.Trace(string.Format("End method CheckPermission from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Multi-code form of CheckPermission. checkMode is passed unchecked to the internal
		/// overload, which decides how several codes combine into one bool.
		/// </summary>
		bool IOperationServiceInternal.CheckPermissions(Api.Data.Security.IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, Api.Data.Security.IRole role)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CheckPermissions", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			// Only the number of codes is traced, not the codes themselves, and a null array logs
			// as "null". For example, an array of three codes logs "permissionCodes within 3
			// items".
			Log.Trace(string.Format("Start method CheckPermissions from plugin “{0}” with argument(s) user=\"{1}\" permissionCodes within {2} items checkMode=\"{3}\" role=\"{4}\" ({5})", plugin.Name, (user == null) ? (Guid?) null : user.Id, (permissionCodes == null) ? "null" : (object) permissionCodes.Count(), checkMode, (role == null) ? (Guid?) null : role.Id, guid));
			if(user == null)
			{
				throw new ArgumentNullException(nameof (user));
			}
			// Only a null array is rejected here. An empty array, or null entries inside it, reach
			// the internal check as they are.
			if(permissionCodes == null)
			{
				throw new ArgumentNullException(nameof (permissionCodes));
			}
			var userSource = GetUserSource(user);
			var roleSource = (role != null) ? GetRoleSource(role) : null;
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
				var retVal = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
				Log.Trace(string.Format("End method CheckPermissions from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Adds a button with the given caption to the plugins menu and returns an IDisposable
		/// handle for that registration.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method AddButtonToPluginsMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})", plugin.Name, caption, callback, guid));
			if(caption == null)
			{
				throw new ArgumentNullException(nameof (caption));
			}
			if(callback == null)
			{
				throw new ArgumentNullException(nameof (callback));
			}
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
				// The server-side registration receives what
				// RemotableCallbackHelper.InvokeRemotable returns for the plugin's callback, not
				// the remotable callback itself.
				var serverDisposable = AddButtonToPluginsMenu(caption, Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
				// The server's disposable is also given to plugin.AddResource, so the plugin
				// object keeps it along with the wrapper returned to the caller.
				plugin.AddResource(serverDisposable);
				// The caller receives a RemotableDisposable that wraps the same server disposable,
				// never the server object itself.
				var retVal = new RemotableDisposable(serverDisposable);
				Log.Trace(string.Format("End method AddButtonToPluginsMenu from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Uses the same registration pattern as AddButtonToPluginsMenu for the closed order
		/// screen. iconGeometry is optional and is passed on without a null check.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager viewManager, Api.Data.Orders.IOrder order, Api.Data.Device.ICashRegisterInfo cashRegisterInfo)> callback, string iconGeometry)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method AddButtonToClosedOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, guid));
			if(caption == null)
			{
				throw new ArgumentNullException(nameof (caption));
			}
			if(callback == null)
			{
				throw new ArgumentNullException(nameof (callback));
			}
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
				var serverDisposable = AddButtonToClosedOrderScreen(caption, Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(serverDisposable);
				var retVal = new RemotableDisposable(serverDisposable);
				Log.Trace(string.Format("End method AddButtonToClosedOrderScreen from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Uses the same pattern for the past order screen, and its callback receives a PastOrder
		/// with the organization details. iconGeometry is passed on unchecked.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager viewManager, Api.Data.Orders.PastOrder order, Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)> callback, string iconGeometry)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToPastOrderScreen", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method AddButtonToPastOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, guid));
			if(caption == null)
			{
				throw new ArgumentNullException(nameof (caption));
			}
			if(callback == null)
			{
				throw new ArgumentNullException(nameof (callback));
			}
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
				var serverDisposable = AddButtonToPastOrderScreen(caption, Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(serverDisposable);
				var retVal = new RemotableDisposable(serverDisposable);
				Log.Trace(string.Format("End method AddButtonToPastOrderScreen from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Uses the same pattern for the products return screen. There is no icon parameter here,
		/// and the callback receives the past order as a Guid rather than an object.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager viewManager, Guid idPastOrder, Api.Data.Device.ICashRegisterInfo cashRegisterInfo)> callback)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method AddButtonToProductsReturnScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})", plugin.Name, caption, callback, guid));
			if(caption == null)
			{
				throw new ArgumentNullException(nameof (caption));
			}
			if(callback == null)
			{
				throw new ArgumentNullException(nameof (callback));
			}
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
				var serverDisposable = AddButtonToProductsReturnScreen(caption, Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
				plugin.AddResource(serverDisposable);
				var retVal = new RemotableDisposable(serverDisposable);
				Log.Trace(string.Format("End method AddButtonToProductsReturnScreen from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Uses the same pattern for the order edit screen, and its callback also receives an
		/// IOperationService for further calls on the order.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotingHelpers.IRemotableAction<(Api.Data.Orders.IOrder order, IOperationService operationService, UI.IViewManager viewManager)> callback, string iconGeometry)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method AddButtonToOrderEditScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, guid));
			if(caption == null)
			{
				throw new ArgumentNullException(nameof (caption));
			}
			if(callback == null)
			{
				throw new ArgumentNullException(nameof (callback));
			}
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
				var serverDisposable = AddButtonToOrderEditScreen(caption, Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(serverDisposable);
				var retVal = new RemotableDisposable(serverDisposable);
				Log.Trace(string.Format("End method AddButtonToOrderEditScreen from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		/// <summary>
		/// Uses the same pattern for the documents screen, and its callback receives the selected
		/// document and a view manager.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, RemotingHelpers.IRemotableAction<(Api.Data.Documents.IDocument document, UI.IViewManager viewManager)> callback, string iconGeometry)
		{
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToDocumentsScreen", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method AddButtonToDocumentsScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, guid));
			if(caption == null)
			{
				throw new ArgumentNullException(nameof (caption));
			}
			if(callback == null)
			{
				throw new ArgumentNullException(nameof (callback));
			}
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
				var serverDisposable = AddButtonToDocumentsScreen(caption, Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(serverDisposable);
				var retVal = new RemotableDisposable(serverDisposable);
				Log.Trace(string.Format("End method AddButtonToDocumentsScreen from plugin “{0}” with {1} ({2})", plugin.Name, retVal, guid));
				return retVal;
			}
		}
		(Guid id, IDisposable disposable) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotingHelpers.IRemotableAction<(Api.Data.Orders.IOrder order, IOperationService operationService, UI.IViewManager viewManager, (Guid id, string name, bool activated, string phone) oldLoyaltyClientOrganization)> callback, string iconGeometry)
		{
			// Payment screen registration also returns the new button's Guid alongside the handle.
			// isChecked and isEnabled are passed through unchanged, and only caption and callback
			// are null-checked.
			var guid = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen", new Dictionary<string, object>
			{
				["ApiVersion"] = "V10",
				["Plugin.name"] = plugin.Name,
				["Plugin.version"] = plugin.Version,
			});
			Log.Trace(string.Format("Start method AddButtonToPaymentScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, guid));
			if(caption == null)
			{
				throw new ArgumentNullException(nameof (caption));
			}
			if(callback == null)
			{
				throw new ArgumentNullException(nameof (callback));
			}
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
				var retVal = AddButtonToPaymentScreen(caption, isChecked, isEnabled, Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				// Only the disposable part of the result becomes a plugin resource, and the id is
				// returned as it is.
				plugin.AddResource(retVal.disposable);
				// The second element of this tuple has no name, which is why the return below
				// reads it as Item2.
				var retVal0 = (retVal.id, new RemotableDisposable(retVal.disposable));
				Log.Trace(string.Format("End method AddButtonToPaymentScreen from plugin “{0}” with {1} ({2})", plugin.Name, retVal0, guid));
				var tuple = retVal0;
				// Rebuilds the tuple in the declared (id, disposable) shape, with the
				// RemotableDisposable returned as the IDisposable element.
				return (tuple.id, tuple.Item2);
			}
		}
	}
}
