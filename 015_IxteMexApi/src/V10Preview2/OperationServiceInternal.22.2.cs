/*
 * Serves the V10Preview2 plugin calls for the server URL, delivery SMS, kitchen orders, user and
 * permission lookups and screen buttons, each by wrapping a private method of the same partial
 * class in a fixed envelope. Every call records a metric tagged with the API version and the
 * plugin's name and version, then writes a start trace keyed by a fresh operation Guid. It then
 * checks its arguments and runs the work inside the scope returned by PreventDisposing, ending
 * with a matching trace on success. API objects are mapped to internal sources before that scope
 * opens. Internal results return through Projector, or for buttons through RemotableDisposable
 * after the handle is registered with the plugin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMex.Api.Attributes;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Deliveries;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;
using SmsSendingResultDto = IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;

namespace IxteMex.Api.V10Preview2
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <inheritdoc />
		string IOperationServiceInternal.GetServerUrl()
		{
			// A new Guid per call pairs the start and end trace lines; a call that throws leaves
			// only the start line carrying its Guid.
			var operationId = Guid.NewGuid();
			// The metric name matches the method, and nameof(V10Preview2) puts the literal text
			// V10Preview2 in the ApiVersion tag, so counts split by API version and by plugin name
			// and version. It is recorded before any check, so rejected calls are counted too.
			BrarovoMetrics.RecordWithTags(
				"GetServerUrl",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			Log.Trace($"Start method GetServerUrl from plugin “{plugin.Name}” ({operationId})");

			// Only an instance whose extensionPoint holds the default ExtensionPoints value may
			// run this call; any other value throws InvalidOperationException before the server
			// config is read.
			if(extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.GetServerUrl)}” cannot be called using operation service of notification event handler, use default operation service.");

			// The using statement disposes the scope from PreventDisposing whether the block
			// returns or throws.
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
				// The configured server URL goes back as its ToString text, and the same string
				// appears in the end trace.
				var returnValue = CashServerConfig.ServerUrl.ToString();
				Log.Trace($"End method GetServerUrl from plugin “{plugin.Name}” with {returnValue} ({operationId})");
				return returnValue;
			}
		}

		/// <inheritdoc />
		SmsSendingResultDto IOperationServiceInternal.
			SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"SendDeliverySms",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			// Only deliveryOrder's Id is logged, or an empty value when it is null, while phone
			// and message appear in full.
			Log.Trace(string.Format("Start method SendDeliverySms from plugin “{0}” with argument(s) phone=\"{1}\" message=\"{2}\" orderNumber=\"{3}\" deliveryOrder=\"{4}\" ({5})", plugin.Name, phone, message, orderNumber, deliveryOrder == null ? (Guid?)null : deliveryOrder.Id, operationId));

			// Null checks come before the extensionPoint check, so a null phone or message raises
			// ArgumentNullException even on a non-default instance; phone is checked first when
			// both are null.
			if(phone == null)
				throw new ArgumentNullException(nameof(phone));
			if(message == null)
				throw new ArgumentNullException(nameof(message));

			if(extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.SendDeliverySms)}” cannot be called using operation service of notification event handler, use default operation service.");

			// deliveryOrder is not null-checked here, so a null order reaches
			// GetDeliveryOrderSource as it is; the mapping runs before the PreventDisposing scope
			// opens.
			var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
				// Delegates to the private SendDeliverySms overload, which takes the mapped source
				// in place of the API interface.
				var returnValue = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
				Log.Trace($"End method SendDeliverySms from plugin “{plugin.Name}” with {returnValue} ({operationId})");
				return returnValue;
			}
		}

		/// <inheritdoc />
		Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"CreateKitchenOrder",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			// The kitchen order is logged through its string form, not by Id as object arguments
			// are elsewhere.
			Log.Trace($"Start method CreateKitchenOrder from plugin “{plugin.Name}” with argument(s) kitchenOrder=\"{kitchenOrder}\" ({operationId})");

			// credentials is checked before kitchenOrder, so when both are null the exception
			// names credentials.
			if(credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if(kitchenOrder == null)
				throw new ArgumentNullException(nameof(kitchenOrder));

			if(extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.CreateKitchenOrder)}” cannot be called using operation service of notification event handler, use default operation service.");

			using(PreventDisposing())
			{
				// Unlike the source lookups in other calls, GetUser resolves credentials inside
				// the PreventDisposing scope, after the argument and extensionPoint checks have
				// passed.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
				// The Guid from the private overload is passed back unchanged and also written to
				// the end trace.
				var returnValue = CreateKitchenOrder(user, kitchenOrder);
				Log.Trace($"End method CreateKitchenOrder from plugin “{plugin.Name}” with {returnValue} ({operationId})");
				return returnValue;
			}
		}

		/// <inheritdoc />
		void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"DeleteKitchenOrderItems",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			// Only the order's Id is logged; the null test keeps this trace from dereferencing a
			// null order before the check below rejects it.
			Log.Trace(string.Format("Start method DeleteKitchenOrderItems from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})", plugin.Name, kitchenOrder == null ? (Guid?)null : kitchenOrder.Id, operationId));

			if(kitchenOrder == null)
				throw new ArgumentNullException(nameof(kitchenOrder));

			if(extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.DeleteKitchenOrderItems)}” cannot be called using operation service of notification event handler, use default operation service.");

			// The API order is mapped to its internal source before the scope opens, so a failing
			// lookup throws without entering it.
			var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
				// Nothing is returned, so the end trace carries no result.
				DeleteKitchenOrderItems(kitchenOrderSource);
				Log.Trace($"End method DeleteKitchenOrderItems from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <inheritdoc />
		IUser IOperationServiceInternal.GetCurrentUser()
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"GetCurrentUser",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			// There is no extensionPoint check here, so any instance may ask for the current user.
			Log.Trace($"Start method GetCurrentUser from plugin “{plugin.Name}” ({operationId})");

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
				// A new Projector converts the internal user from GetCurrentUser into the IUser
				// handed back to the plugin.
				var returnValue = new Projector().CreateFrom(GetCurrentUser());
				Log.Trace($"End method GetCurrentUser from plugin “{plugin.Name}” with {returnValue} ({operationId})");
				return returnValue;
			}
		}

		/// <inheritdoc />
		IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"GetStrictAccordanceToScheduleUserRole",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			Log.Trace(string.Format("Start method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user == null ? (Guid?)null : user.Id, operationId));

			if(user == null)
				throw new ArgumentNullException(nameof(user));

			// The API user is mapped to its source after the null check and before the scope; as
			// with GetCurrentUser, no extensionPoint check applies.
			var userSource = GetUserSource(user);

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
				// A fresh Projector converts the role found for the user source into the returned
				// IRole.
				var returnValue = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
				Log.Trace($"End method GetStrictAccordanceToScheduleUserRole from plugin “{plugin.Name}” with {returnValue} ({operationId})");
				return returnValue;
			}
		}

		/// <inheritdoc />
		bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"CheckPermission",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			// user and role are logged by Id only; a null role is allowed and logs an empty value.
			Log.Trace(string.Format("Start method CheckPermission from plugin “{0}” with argument(s) user=\"{1}\" permissionCode=\"{2}\" role=\"{3}\" ({4})", plugin.Name, user == null ? (Guid?)null : user.Id, permissionCode, role == null ? (Guid?)null : role.Id, operationId));

			if(user == null)
				throw new ArgumentNullException(nameof(user));
			// permissionCode must not be null, but an empty code is passed on as it is.
			if(permissionCode == null)
				throw new ArgumentNullException(nameof(permissionCode));

			var userSource = GetUserSource(user);
			// role is optional: GetRoleSource runs only for a non-null role, and a null role goes
			// on as a null source.
			var roleSource = role != null ? GetRoleSource(role) : null;

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
				var returnValue = CheckPermission(userSource, permissionCode, roleSource);
				Log.Trace($"End method CheckPermission from plugin “{plugin.Name}” with {returnValue} ({operationId})");
				return returnValue;
			}
		}

		/// <inheritdoc />
		bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"CheckPermissions",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			// The codes array is logged by count, not contents; the cast to object lets the
			// conditional mix the text null with an int, so an array of two codes logs as within 2
			// items.
			Log.Trace(string.Format("Start method CheckPermissions from plugin “{0}” with argument(s) user=\"{1}\" permissionCodes within {2} items checkMode=\"{3}\" role=\"{4}\" ({5})", plugin.Name, user == null ? (Guid?)null : user.Id, permissionCodes == null ? (object)"null" : permissionCodes.Count(), checkMode, role == null ? (Guid?)null : role.Id, operationId));

			if(user == null)
				throw new ArgumentNullException(nameof(user));
			// Only the array itself must be non-null; its elements are not checked here, and an
			// empty array is passed on.
			if(permissionCodes == null)
				throw new ArgumentNullException(nameof(permissionCodes));

			var userSource = GetUserSource(user);
			var roleSource = role != null ? GetRoleSource(role) : null;

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
				// checkMode goes through unchanged together with the codes and the optional role
				// source, and the private overload produces the bool.
				var returnValue = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
				Log.Trace($"End method CheckPermissions from plugin “{plugin.Name}” with {returnValue} ({operationId})");
				return returnValue;
			}
		}

		/// <inheritdoc />
		IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, IRemotableAction<(IViewManager viewManager, IReceiptPrinter printer)> callback)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"AddButtonToPluginsMenu",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			Log.Trace($"Start method AddButtonToPluginsMenu from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({operationId})");

			// Button calls check caption and callback for null but apply no extensionPoint check,
			// so any instance may add buttons.
			if(caption == null)
				throw new ArgumentNullException(nameof(caption));
			if(callback == null)
				throw new ArgumentNullException(nameof(callback));

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
				// InvokeRemotable adapts the remotable callback into the form the private overload
				// takes before the button is added.
				var returnValue = AddButtonToPluginsMenu(caption, RemotableCallbackHelper.InvokeRemotable(callback));
				// The raw button handle is registered with the plugin through AddResource before
				// it is wrapped, so the plugin holds the same handle the caller receives inside
				// the wrapper.
				plugin.AddResource(returnValue);
				// The caller gets a RemotableDisposable around the handle, not the handle itself.
				var disposableRet = new RemotableDisposable(returnValue);
				Log.Trace($"End method AddButtonToPluginsMenu from plugin “{plugin.Name}” with {disposableRet} ({operationId})");
				return disposableRet;
			}
		}

		/// <inheritdoc />
		IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, IRemotableAction<(IViewManager viewManager, IOrder closedOrder, ICashRegisterInfo cashRegisterInfo)> callback, [CanBeNull] string iconGeometry)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"AddButtonToClosedOrderScreen",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			// iconGeometry is marked CanBeNull and is not checked; a null value logs as empty and
			// is passed on.
			Log.Trace($"Start method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationId})");

			if(caption == null)
				throw new ArgumentNullException(nameof(caption));
			if(callback == null)
				throw new ArgumentNullException(nameof(callback));

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
				// Same sequence as the plugins menu button: adapt the callback, add the button,
				// register the handle, return a wrapper; iconGeometry passes through unchanged.
				var returnValue = AddButtonToClosedOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(returnValue);
				var disposableRet = new RemotableDisposable(returnValue);
				Log.Trace($"End method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with {disposableRet} ({operationId})");
				return disposableRet;
			}
		}

		/// <inheritdoc />
		IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, IRemotableAction<(IViewManager viewManager, PastOrder pastOrder, OrganizationDetailsInfo organizationDetails)> callback, [CanBeNull] string iconGeometry)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"AddButtonToPastOrderScreen",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			Log.Trace($"Start method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationId})");

			if(caption == null)
				throw new ArgumentNullException(nameof(caption));
			if(callback == null)
				throw new ArgumentNullException(nameof(callback));

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
				var returnValue = AddButtonToPastOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				// Registration comes before wrapping, so if AddResource throws the caller receives
				// no wrapper for the button.
				plugin.AddResource(returnValue);
				var disposableRet = new RemotableDisposable(returnValue);
				Log.Trace($"End method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with {disposableRet} ({operationId})");
				return disposableRet;
			}
		}

		/// <inheritdoc />
		IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, IRemotableAction<(IViewManager viewManager, Guid revisionId, ICashRegisterInfo cashRegisterInfo)> callback)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"AddButtonToProductsReturnScreen",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			// This screen takes no icon, so only caption and callback are logged.
			Log.Trace($"Start method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({operationId})");

			if(caption == null)
				throw new ArgumentNullException(nameof(caption));
			if(callback == null)
				throw new ArgumentNullException(nameof(callback));

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
				// Per its type, this callback receives a revision Guid in place of an order
				// object; it is adapted the same way before the button is added.
				var returnValue = AddButtonToProductsReturnScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback));
				plugin.AddResource(returnValue);
				var disposableRet = new RemotableDisposable(returnValue);
				Log.Trace($"End method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with {disposableRet} ({operationId})");
				return disposableRet;
			}
		}

		/// <inheritdoc />
		IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback, [CanBeNull] string iconGeometry)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"AddButtonToOrderEditScreen",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			Log.Trace($"Start method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationId})");

			if(caption == null)
				throw new ArgumentNullException(nameof(caption));
			if(callback == null)
				throw new ArgumentNullException(nameof(callback));

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
				// Per its type, this callback receives an IOperationService along with the order
				// and view manager.
				var returnValue = AddButtonToOrderEditScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(returnValue);
				var disposableRet = new RemotableDisposable(returnValue);
				Log.Trace($"End method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with {disposableRet} ({operationId})");
				return disposableRet;
			}
		}

		/// <inheritdoc />
		IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, IRemotableAction<(IDocument document, IViewManager viewManager)> callback, [CanBeNull] string iconGeometry)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"AddButtonToDocumentsScreen",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			Log.Trace($"Start method AddButtonToDocumentsScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationId})");

			if(caption == null)
				throw new ArgumentNullException(nameof(caption));
			if(callback == null)
				throw new ArgumentNullException(nameof(callback));

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
				// The document screen button follows the same add, register and wrap steps as the
				// other button calls.
				var returnValue = AddButtonToDocumentsScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(returnValue);
				var disposableRet = new RemotableDisposable(returnValue);
				Log.Trace($"End method AddButtonToDocumentsScreen from plugin “{plugin.Name}” with {disposableRet} ({operationId})");
				return disposableRet;
			}
		}
		
		/// <inheritdoc />
		(Guid paymentRemovalHandlerId, IDisposable button) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid paymentId, string paymentTypeKind, bool paymentExternal, string externalPaymentTypeCode) paymentData)> callback, [CanBeNull] string iconGeometry)
		{
			var operationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(
				"AddButtonToPaymentScreen",
				new Dictionary<string, object>
				{
					["ApiVersion"] = nameof(V10Preview2),
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				}
			);
			
			// Both flags are logged as True or False alongside caption, callback and icon.
			Log.Trace($"Start method AddButtonToPaymentScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationId})");
			
			if(caption == null)
				throw new ArgumentNullException(nameof(caption));
			if(callback == null)
				throw new ArgumentNullException(nameof(callback));

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
				// The private overload returns a pair: an id for the payment removal handler and
				// the button handle.
				var returnValue = AddButtonToPaymentScreen(caption, isChecked, isEnabled, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				// Only the button is registered with the plugin; the handler id is a Guid and is
				// not registered.
				plugin.AddResource(returnValue.button);
				// The button is wrapped in RemotableDisposable while the handler id is copied
				// unchanged into the named tuple used for the end trace.
				var disposableRet = (paymentRemovalHandlerId: returnValue.paymentRemovalHandlerId, button: new RemotableDisposable(returnValue.button));
				Log.Trace($"End method AddButtonToPaymentScreen from plugin “{plugin.Name}” with {disposableRet} ({operationId})");
				// Returns the same handler id and wrapped button that the end trace showed.
				return (disposableRet.paymentRemovalHandlerId, disposableRet.button);
			}
		}
	}
}
