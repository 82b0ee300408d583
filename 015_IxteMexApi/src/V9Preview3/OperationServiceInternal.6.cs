/*
 * Plugin calls on a remoted operation service arrive here and are passed on to the class's own
 * non-interface overloads of the same names. Each wrapper follows the same order. It rejects null
 * required arguments, turns plugin-facing objects (users, roles, kitchen orders, sections,
 * delivery orders) into their source objects, opens a PreventDisposing scope, logs the call under
 * the plugin's name and delegates. Seven operations also refuse to run when `extensionPoint` is
 * set, meaning they only work from the default operation service. Registration calls hand their
 * result to `plugin.AddResource` and return it wrapped in a `RemotableDisposable` for the caller.
 */
namespace IxteMex.Api.V9Preview3
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reactive.Linq;

	using log4net;

	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.Framework.Common;
	using IxteMex.Api.Extensions;
	using IxteMex.Api.Data.Assortment;
	using IxteMex.Api.Data.Device;
	using IxteMex.Api.Data.Kitchen;
	using IxteMex.Api.Data.Orders;
	using IxteMex.Api.Data.Organization;
	using IxteMex.Api.Data.Organization.Sections;
	using IxteMex.Api.Data.Print;
	using IxteMex.Api.Data.Security;
	using IxteMex.Api.OperationContexts;
	using IxteMex.Api.RemotingHelpers;
	using IxteMex.Api.V9Preview3;
		using IDocument = IxteMex.Api.Data.Documents.IDocument;
		using KitchenOrderDto = IxteMex.Api.Data.Kitchen.KitchenOrderDto;
		using Projector = IxteMex.Api.V9Preview3.Data.Projector;
		using SmsSendingResultDto = IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;

	/// <summary>
	/// Plugin Operation Service
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Implementation of IOperationServiceInternal

		/// <summary>
		/// Both lists must be non-null but may be empty. The order is resolved to its source before
		/// the PreventDisposing scope opens, so a failure in that lookup happens before the scope
		/// is entered.
		/// </summary>
		bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (cookingItems == null)
				throw new ArgumentNullException("cookingItems");
			if (separateModifiers == null)
				throw new ArgumentNullException("separateModifiers");

			var kitchenOrderSource = GetKitchenOrderSource(order);
			
			// The delegated call and its logging run inside this scope, and the `using` block
			// disposes the scope when the call returns or throws.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
				return ChangeKitchenOrderItemsProcessingStatus(kitchenOrderSource, cookingItems, separateModifiers, newStatus);
			}
		}

		/// <summary>
		/// Only the section is required. It is converted to its source object, and the statuses
		/// come straight from the overload without going through the Projector.
		/// </summary>
		IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
		{
			if (restaurantSection == null)
				throw new ArgumentNullException("restaurantSection");

			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
				return GetAvailableKitchenStatuses(restaurantSectionSource);
			}
		}

		/// <summary>
		/// Only `credentials` is required. A null `role` or `user` is passed on as a null source
		/// rather than rejected.
		/// </summary>
		bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");

			var roleSource = role != null ? GetRoleSource(role) : null;
			var userSource = user != null ? GetUserSource(user) : null;
			
			using (PreventDisposing())
			{
				// The acting user comes from the credentials. Unlike the role and user sources, it
				// is resolved inside the PreventDisposing scope.
				var currentUserSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
				return OpenPersonalSession(currentUserSource, roleSource, userSource);
			}
		}

		/// <summary>
		/// Follows the same pattern as OpenPersonalSession but has no role. A null `user` reaches
		/// the overload as a null source.
		/// </summary>
		bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");

			var userSource = user != null ? GetUserSource(user) : null;
			
			using (PreventDisposing())
			{
				var currentUserSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
				return ClosePersonalSession(currentUserSource, userSource);
			}
		}

		/// <summary>
		/// Takes the active roles of the resolved user source and projects each one into a
		/// plugin-facing IRole.
		/// </summary>
		IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			var userSource = GetUserSource(user);
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
				var projector = new Projector();
				// `ToList` forces the lazy `Select` to run while the scope is still open. Without
				// it, projection would be deferred until the caller enumerated the result after
				// the block had exited.
				return userSource.GetActiveRoles().Select(projector.CreateFrom).ToList();
			}
		}

		/// <summary>
		/// Unlike most wrappers here, it passes the order item directly, with no source conversion
		/// and no debug log line. The groups are projected and materialised inside the scope.
		/// </summary>
		IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
		{
			if (orderRootItem == null)
				throw new ArgumentNullException("orderRootItem");
			
			using (PreventDisposing())
			{
				var projector = new Projector();
				
				return GetAllergenGroupsByOrderRootItem(orderRootItem).Select(projector.CreateFrom).ToList();
			}
		}

		/// <summary>
		/// The array must be non-null, but an empty array is allowed and is passed through
		/// unchanged. As in the previous method, nothing is logged.
		/// </summary>
		IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
		{
			if (productIds == null)
				throw new ArgumentNullException("productIds");
			
			using (PreventDisposing())
			{
				var projector = new Projector();
				
				return GetAllergenGroupsByProductIds(productIds).Select(projector.CreateFrom).ToList();
			}
		}

		/// <summary>
		/// Editing the current order is allowed only from the default operation service. The
		/// callback receives the order, an operation service and the view manager.
		/// </summary>
		void IOperationServiceInternal.TryEditCurrentOrder(RemotableAction<(IOrder, IOperationService, UI.IViewManager)> callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			// A non-default `extensionPoint` identifies a notification event handler's service, so
			// the call is refused before any scope is opened or anything is logged.
			if (extensionPoint != default)
				throw new InvalidOperationException($"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
				TryEditCurrentOrder(callback);
			}
		}
		/// <summary>
		/// The callback returns a collection of Guid and decimal pairs, which this wrapper forwards
		/// to the overload without inspecting them.
		/// </summary>
		void IOperationServiceInternal.TryEditCurrentPaymentScreen(RemotableFunc<(IOrder, IPaymentScreenUpdatedContext, IOperationService, UI.IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			if (extensionPoint != default)
				throw new InvalidOperationException($"Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
				TryEditCurrentPaymentScreen(callback);
			}
		}

		/// <summary>
		/// Runs a UI callback against the view manager, with the same extension-point restriction
		/// as the other Try methods.
		/// </summary>
		void IOperationServiceInternal.TryExecuteUiOperation(RemotableAction<UI.IViewManager> callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			if (extensionPoint != default)
				throw new InvalidOperationException($"Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
				TryExecuteUiOperation(callback);
			}
		}

		/// <summary>
		/// No arguments to check. This is one of the restricted operations, and it reads the value
		/// from configuration instead of calling an overload.
		/// </summary>
		string IOperationServiceInternal.GetServerUrl()
		{
			if (extensionPoint != default)
				throw new InvalidOperationException($"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
				// The server URL is read from the cash server configuration at call time and
				// returned as its string form.
				return Services.Config.CashServerConfig.ServerUrl.ToString();
			}
		}

		/// <summary>
		/// `phone` and `message` are required. `orderNumber` and `deliveryOrder` are not checked
		/// here and go to the source lookup and the overload as given.
		/// </summary>
		SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
		{
			if (phone == null)
				throw new ArgumentNullException("phone");
			if (message == null)
				throw new ArgumentNullException("message");

			if (extensionPoint != default)
				throw new InvalidOperationException($"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
			
			// The delivery order source is resolved after the extension-point check, so a refused
			// call never reaches the lookup.
			var deliveryOrderEntitySource = GetDeliveryOrderSource(deliveryOrder);
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
				return SendDeliverySms(phone, message, orderNumber, deliveryOrderEntitySource);
			}
		}

		/// <summary>
		/// Both `credentials` and the kitchen order DTO are required, and the call is restricted to
		/// the default service. It returns the Guid produced by the overload.
		/// </summary>
		Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (kitchenOrder == null)
				throw new ArgumentNullException("kitchenOrder");

			if (extensionPoint != default)
				throw new InvalidOperationException($"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
			
			using (PreventDisposing())
			{
				// The credentials resolve to the acting user, who is passed first to the overload
				// together with the unchanged DTO.
				var currentUserSource = GetUser(credentials);
				
				Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
				return CreateKitchenOrder(currentUserSource, kitchenOrder);
			}
		}

		/// <summary>
		/// Restricted like CreateKitchenOrder. The kitchen order is converted to its source after
		/// the restriction check and before the scope opens.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
		{
			if (kitchenOrder == null)
				throw new ArgumentNullException("kitchenOrder");

			if (extensionPoint != default)
				throw new InvalidOperationException($"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
			
			var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
				DeleteKitchenOrderItems(kitchenOrderSource);
			}
		}

		/// <summary>
		/// Takes no arguments. The overload's current user is projected into the plugin-facing
		/// IUser type.
		/// </summary>
		IUser IOperationServiceInternal.GetCurrentUser()
		{
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
				var projector = new Projector();
				return projector.CreateFrom(GetCurrentUser());
			}
		}

		/// <summary>
		/// Resolves the user to its source, asks the overload for the schedule-bound role and
		/// projects that role for the plugin.
		/// </summary>
		IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			var userSource = GetUserSource(user);
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
				var projector = new Projector();
				return projector.CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
			}
		}

		/// <summary>
		/// `user` and `permissionCode` are required, and `role` is optional. The boolean answer
		/// comes unchanged from the overload.
		/// </summary>
		bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			if (permissionCode == null)
				throw new ArgumentNullException("permissionCode");

			var userSource = GetUserSource(user);
			// A null `role` stays null, so the overload receives only the user source in that
			// case.
			var roleSource = role != null ? GetRoleSource(role) : null;
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
				return CheckPermission(userSource, permissionCode, roleSource);
			}
		}

		/// <summary>
		/// The code array must be non-null, but it may be empty and its elements are not checked.
		/// `checkMode` is forwarded to decide how the codes combine.
		/// </summary>
		bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			if (permissionCodes == null)
				throw new ArgumentNullException("permissionCodes");

			var userSource = GetUserSource(user);
			var roleSource = role != null ? GetRoleSource(role) : null;
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
				return CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
			}
		}

		/// <summary>
		/// Every AddButton wrapper here requires a caption and a callback. The returned button is
		/// registered with the plugin and wrapped for remoting.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotableAction<(UI.IViewManager, IReceiptPrinter)> callback)
		{
			if (caption == null)
				throw new ArgumentNullException("caption");
			if (callback == null)
				throw new ArgumentNullException("callback");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
				var button = AddButtonToPluginsMenu(caption, callback);
				// Registering the button as a plugin resource ties it to the plugin's resource
				// list, in addition to the disposable returned to the caller.
				plugin.AddResource(button);
				// The caller receives a `RemotableDisposable` around the same button object that
				// was registered on the previous line.
				return new RemotableDisposable(button);
			}
		}

		/// <summary>
		/// `iconGeometry` is not null-checked and is forwarded as given. The callback receives the
		/// view manager, the order and the cash register info.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotableAction<(UI.IViewManager, IOrder, ICashRegisterInfo)> callback, string iconGeometry)
		{
			if (caption == null)
				throw new ArgumentNullException("caption");
			if (callback == null)
				throw new ArgumentNullException("callback");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
				var button = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);
				plugin.AddResource(button);
				return new RemotableDisposable(button);
			}
		}

		/// <summary>
		/// Unlike the other screen buttons it takes no icon. Its callback receives a Guid instead
		/// of an order.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, RemotableAction<(UI.IViewManager, Guid, ICashRegisterInfo)> callback)
		{
			if (caption == null)
				throw new ArgumentNullException("caption");
			if (callback == null)
				throw new ArgumentNullException("callback");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
				var button = AddButtonToProductsReturnScreen(caption, callback);
				plugin.AddResource(button);
				return new RemotableDisposable(button);
			}
		}

		/// <summary>
		/// Follows the same register-and-wrap sequence. The callback has the same shape as the one
		/// used by TryEditCurrentOrder.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotableAction<(IOrder, IOperationService, UI.IViewManager)> callback, string iconGeometry)
		{
			if (caption == null)
				throw new ArgumentNullException("caption");
			if (callback == null)
				throw new ArgumentNullException("callback");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
				var button = AddButtonToOrderEditScreen(caption, callback, iconGeometry);
				plugin.AddResource(button);
				return new RemotableDisposable(button);
			}
		}

		/// <summary>
		/// The callback receives the selected document and the view manager. `IDocument` here is
		/// the alias to the Data.Documents type.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, RemotableAction<(IDocument, UI.IViewManager)> callback, string iconGeometry)
		{
			if (caption == null)
				throw new ArgumentNullException("caption");
			if (callback == null)
				throw new ArgumentNullException("callback");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
				var button = AddButtonToDocumentsScreen(caption, callback, iconGeometry);
				plugin.AddResource(button);
				return new RemotableDisposable(button);
			}
		}

		(Guid, IDisposable) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<(IOrder, IOperationService, UI.IViewManager, (Guid, string, bool, string))> callback, string iconGeometry)
		{
			if (caption == null)
				throw new ArgumentNullException("caption");
			if (callback == null)
				throw new ArgumentNullException("callback");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
				var button = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);
				// The overload returns a pair. Only the disposable in Item2 is tracked by the
				// plugin and wrapped, while the Guid in Item1 is returned as is.
				plugin.AddResource(button.Item2);
				return (button.Item1, new RemotableDisposable(button.Item2));
			}
		}

		/// <summary>
		/// Follows the same pattern with the smallest callback, which receives only the view
		/// manager.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, RemotableAction<UI.IViewManager> callback)
		{
			if (caption == null)
				throw new ArgumentNullException("caption");
			if (callback == null)
				throw new ArgumentNullException("callback");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
				var button = AddButtonToWindowsServiceMenu(caption, callback);
				plugin.AddResource(button);
				return new RemotableDisposable(button);
			}
		}

		/// <summary>
		/// No argument is checked. Null `caption`, `iconGeometry`, `isChecked` and `isEnabled`
		/// values reach the overload unchanged, and this wrapper gives them no meaning.
		/// </summary>
		void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
		{
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
				UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
			}
		}

		/// <summary>
		/// Only `text` is checked. `rank` and `widthRate` are forwarded without range checks, and
		/// the status bar entry is tracked and wrapped like the buttons.
		/// </summary>
		IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
				var statusBarInfo = AddStatusBarInfo(text, isError, rank, widthRate);
				plugin.AddResource(statusBarInfo);
				return new RemotableDisposable(statusBarInfo);
			}
		}

		/// <summary>
		/// The handler maps an order to a decimal. It is registered as a plugin resource, and the
		/// caller gets a remotable disposable for it.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(RemotableFunc<IOrder, decimal> callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
				var customRoundruingHandler = RegisterCustomRoundingHandler(callback);
				plugin.AddResource(customRoundruingHandler);
				return new RemotableDisposable(customRoundruingHandler);
			}
		}

		/// <summary>
		/// The callback receives a Guid and a Document and returns a Document. The wrapper uses the
		/// same register-and-wrap sequence as the other handlers.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(RemotableFunc<(Guid, Document), Document> callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
				var beforeFormatDocumentHandler = RegisterBeforeFormatDocumentHandler(callback);
				plugin.AddResource(beforeFormatDocumentHandler);
				return new RemotableDisposable(beforeFormatDocumentHandler);
			}
		}

		/// <summary>
		/// Mirrors RegisterBeforeFormatDocumentHandler, with the same callback shape and the same
		/// resource tracking.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(RemotableFunc<(Guid, Document), Document> callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
				var afterFormatDocumentHandler = RegisterAfterFormatDocumentHandler(callback);
				plugin.AddResource(afterFormatDocumentHandler);
				return new RemotableDisposable(afterFormatDocumentHandler);
			}
		}

		/// <summary>
		/// The barcode is required. `includeDeleted` is passed through, and the overload's product
		/// is projected into an IProduct.
		/// </summary>
		IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted)
		{
			if (barcode == null)
				throw new ArgumentNullException("barcode");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
				var projector = new Projector();
				return projector.CreateFrom(GetProductByBarcode(barcode, includeDeleted));
			}
		}

		/// <summary>
		/// Only `credentials` is checked. `rideId` and the three courier strings reach the overload
		/// as given, including null, after the acting user is resolved inside the scope.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");

			using (PreventDisposing())
			{
				var currentUserSource = GetUser(credentials);
				
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
				ChangeRideExternalCourier(currentUserSource, rideId, courierName, courierPhone, courierComment);
			}
		}

		#endregion
	}
}
