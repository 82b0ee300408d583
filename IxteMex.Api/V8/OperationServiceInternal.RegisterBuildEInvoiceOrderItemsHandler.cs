extern alias IxteMexApiV8;
using System;
using System.Linq;
using System.Collections.Generic;
using log4net;
using Brarovo.Framework.Common;
using IScheduler = System.Reactive.Concurrency.IScheduler;
using IxteMex.Api;
using IxteMexApiV8::IxteMex.Api;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Cheques;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Results;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.UI;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using ICity = Brarovo.CashServer.Services.Data.ICity;
using IxteMexApiV8::IxteMex.Api.Data.View;
using CoreOrders = Brarovo.CashServer.Services.Data.Orders;

using IxteMex.Api.V8.Helpers;
namespace IxteMex.Api.V8 {
	using IxteMexApiV8::IxteMex.Api;
	partial class OperationServiceInternal {

#if REPEAT_OF_OperationServiceInternal_RegisterBeforePrintDocumentHandler // a repeat: OperationServiceInternal.RegisterBeforePrintDocumentHandler is built in OperationServiceInternal.ScreenButtonsAndHandlers.cs
		IDisposable IOperationServiceInternal.RegisterBeforePrintDocumentHandler(
			RemotableFunc<(Guid, Document), TextDocumentExtensions> callback) {

			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}

			// PreventDisposing is held for the whole registration, so the service cannot be torn
			// down between creating the handler and attaching it to the plugin.
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RegisterBeforePrintDocumentHandler));
				var resource = RegisterBeforePrintDocumentHandler(callback);
				// The plugin takes ownership of the resource, so the handler is also released when
				// the plugin's resources are released, even if the caller never disposes the
				// returned wrapper.
				plugin.AddResource(resource);
				// The raw resource is wrapped in a RemotableDisposable so the plugin can dispose
				// it across the remoting boundary. Disposing it releases the same resource the
				// plugin holds.
				return new RemotableDisposable(resource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductByBarcode // a repeat: OperationServiceInternal.GetProductByBarcode is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// The core product is converted into a V8 plugin model. The same barcode string and
		/// includeDeleted flag are passed through unchanged.
		/// </summary>
		IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted) {

			if (barcode == null) {
				throw new ArgumentNullException(nameof(barcode));
			}

			using (PreventDisposing())
				return new V8.Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalCourier // a repeat: OperationServiceInternal.ChangeRideExternalCourier is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// Delivery ride changes run under the user resolved from the credentials. No check is made
		/// on the courier fields, so null strings go to the core as given.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			// The user is resolved inside the disposal guard, so the credentials lookup does not
			// run on a disposed service.
			using (PreventDisposing()) {
				IUser user = GetUser(credentials);
				ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeRideStatus // a repeat: OperationServiceInternal.ChangeRideStatus is built in OperationServiceInternal.RidesAndCustomData.cs
		void IOperationServiceInternal.ChangeRideStatus(Guid rideId, RideStatus newStatus, string statusDetails, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			using (PreventDisposing()) {
				IUser user = GetUser(credentials);
				ChangeRideStatus(user, rideId, newStatus, statusDetails);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalId // a repeat: OperationServiceInternal.ChangeRideExternalId is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// No argument checks and no credentials are involved. The id and the external id are
		/// forwarded as given.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId) {

			using (PreventDisposing())
				ChangeRideExternalId(rideId, externalId);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRideByDeliveryOrderId // a repeat: OperationServiceInternal.TryGetRideByDeliveryOrderId is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// A Try method: the result of the core lookup is returned directly, without projection.
		/// </summary>
		IxteMexApiV8::IxteMex.Api.Data.Brd.Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId) {

			using (PreventDisposing())
				return TryGetRideByDeliveryOrderId(orderId);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetWaiterTeamForUser // a repeat: OperationServiceInternal.TryGetWaiterTeamForUser is built in OperationServiceInternal.RidesAndCustomData.cs
		IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMexApiV8::IxteMex.Api.Data.Security.IUser user) {

			if (user == null) {
				throw new ArgumentNullException(nameof(user));
			}

			// As with kitchen orders, the plugin user is mapped to the core user before the
			// disposal guard is taken.
			IUser userSource = GetUserSource(user);
			using (PreventDisposing())
				return new V8.Data.Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
		}
#endif

		/// <summary>
		/// Registers a plugin callback that builds e-invoice order items. The callback receives the
		/// order, the optional customer id, the split mode, the payments and the default items. Its
		/// ownership works the same way as RegisterBeforePrintDocumentHandler.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(
			RemotableFunc<(
				IOrder order, 
				Guid? customerId, 
				PaymentSplitMode paymentMode, 
				IReadOnlyCollection<(Guid? paymentTypeId, decimal paymentSum, bool hasTips)> payments, 
				IReadOnlyCollection<VatInvoiceOrderItem> defaultItems),
				IReadOnlyCollection<VatInvoiceOrderItem>> callback) {

			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RegisterBuildEInvoiceOrderItemsHandler));
				// The handler is created inside the disposal guard, so a handler is never
				// registered on a service that is already disposed.
				var resource = RegisterBuildEInvoiceOrderItemsHandler(callback.InvokeRemotable());
				plugin.AddResource(resource);
				return new RemotableDisposable(resource);
			}
		}

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateKitchevaldeNexternalData // a repeat: OperationServiceInternal.AddOrUpdateKitchevaldeNexternalData is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// The key, the value and the order must all be non-null. Only mutating calls are logged.
		/// Reads such as TryGetKitchevaldeNexternalDataByKey are not.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, string value, bool isPublic) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}

			if (value == null) {
				throw new ArgumentNullException(nameof(value));
			}

			// The plugin-facing order is mapped to its core counterpart before the disposal guard
			// is taken, so a mapping failure throws without entering the guarded section. The same
			// ordering is used in every kitchen-order method below.
			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddOrUpdateKitchevaldeNexternalData));
				AddOrUpdateKitchevaldeNexternalData(orderSource, key, value, isPublic);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteKitchevaldeNexternalData // a repeat: OperationServiceInternal.DeleteKitchevaldeNexternalData is built in OperationServiceInternal.RidesAndCustomData.cs
		void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IKitchenOrder order, string key) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(DeleteKitchevaldeNexternalData));
				DeleteKitchevaldeNexternalData(orderSource, key);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetKitchevaldeNexternalDataByKey // a repeat: OperationServiceInternal.TryGetKitchevaldeNexternalDataByKey is built in OperationServiceInternal.RidesAndCustomData.cs
		string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
				return TryGetKitchevaldeNexternalDataByKey(orderSource, key);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateKitchenOrderItemExternalData // a repeat: OperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// Item-level data is addressed by baseOrderItemId inside the mapped order. The Guid itself
		/// is not validated here.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, string value, bool isPublic) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}

			if (value == null) {
				throw new ArgumentNullException(nameof(value));
			}

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddOrUpdateKitchenOrderItemExternalData));
				AddOrUpdateKitchenOrderItemExternalData(orderSource, baseOrderItemId, key, value, isPublic);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteKitchenOrderItemExternalData // a repeat: OperationServiceInternal.DeleteKitchenOrderItemExternalData is built in OperationServiceInternal.RidesAndCustomData.cs
		void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(DeleteKitchenOrderItemExternalData));
				DeleteKitchenOrderItemExternalData(orderSource, baseOrderItemId, key);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetKitchenOrderItemExternalDataByKey // a repeat: OperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey is built in OperationServiceInternal.RidesAndCustomData.cs
		string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
				return TryGetKitchenOrderItemExternalDataByKey(orderSource, baseOrderItemId, key);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetKitchenOrderItemAllExternalData // a repeat: OperationServiceInternal.GetKitchenOrderItemAllExternalData is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// publicDataOnly is forwarded to the core, which decides the filtering. The list comes
		/// back without projection.
		/// </summary>
		IReadOnlyList<string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
				return GetKitchenOrderItemAllExternalData(orderSource, baseOrderItemId, publicDataOnly);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetKitchenOrderAllExternalData // a repeat: OperationServiceInternal.GetKitchenOrderAllExternalData is built in OperationServiceInternal.RidesAndCustomData.cs
		IReadOnlyList<string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IKitchenOrder order, bool publicDataOnly) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
				return GetKitchenOrderAllExternalData(orderSource, publicDataOnly);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateExternalKitchenOrderTab // a repeat: OperationServiceInternal.AddOrUpdateExternalKitchenOrderTab is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// The external tab name is passed to AddOrUpdateKitchenOrderTab. The interface method name
		/// differs from the core method it calls.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IKitchenOrder order, string tabName) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			if (tabName == null) {
				throw new ArgumentNullException(nameof(tabName));
			}

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddOrUpdateExternalKitchenOrderTab));
				AddOrUpdateKitchenOrderTab(orderSource, tabName);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteExternalKitchenOrderTab // a repeat: OperationServiceInternal.DeleteExternalKitchenOrderTab is built in OperationServiceInternal.RidesAndCustomData.cs
		void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IKitchenOrder order) {

			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}

			Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(DeleteExternalKitchenOrderTab));
				DeleteKitchenOrderTab(orderSource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeGroupMainTerminal // a repeat: OperationServiceInternal.ChangeGroupMainTerminal is built in OperationServiceInternal.RidesAndCustomData.cs
		void IOperationServiceInternal.ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			if (newTerminal == null) {
				throw new ArgumentNullException(nameof(newTerminal));
			}

			// Notification handlers receive an operation service bound to another extension point.
			// Only the default service, bound to ExtensionPoints.__Now, may change the group's
			// main terminal, so any other binding throws before the terminal is resolved or the
			// user is looked up.
			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(ChangeGroupMainTerminal)));
			}
			Brarovo.CashServer.Services.Data.ITerminal terminalSource = GetTerminalSource(newTerminal);
			using (PreventDisposing())
				ChangeGroupMainTerminal(GetUser(credentials), terminalSource);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateCustomData // a repeat: OperationServiceInternal.AddOrUpdateCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
		void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value) {

			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}

			if (value == null) {
				throw new ArgumentNullException(nameof(value));
			}

			// Custom data may only be read or changed through the default operation service.
			// Handlers of notification events get an InvalidOperationException naming the method.
			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(AddOrUpdateCustomData)));
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddOrUpdateCustomData));
				AddOrUpdateCustomData(key, value);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryRemoveCustomData // a repeat: OperationServiceInternal.TryRemoveCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// Returns the core result unchanged. Only the key is checked for null here, and whether
		/// the key existed is decided by the core.
		/// </summary>
		bool IOperationServiceInternal.TryRemoveCustomData(string key) {

			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(TryRemoveCustomData)));
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(TryRemoveCustomData));
				return TryRemoveCustomData(key);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetCustomData // a repeat: OperationServiceInternal.TryGetCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// This read is rejected from notification handlers just like the writes, unlike the
		/// kitchen-order external-data reads, which have no such check.
		/// </summary>
		string IOperationServiceInternal.TryGetCustomData(string key) {

			if (key == null) {
				throw new ArgumentNullException(nameof(key));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(TryGetCustomData)));
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(TryGetCustomData));
				return TryGetCustomData(key);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ClearCustomData // a repeat: OperationServiceInternal.ClearCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
		void IOperationServiceInternal.ClearCustomData() {

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(ClearCustomData)));
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(ClearCustomData));
				ClearCustomData();
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetAllCustomData // a repeat: OperationServiceInternal.GetAllCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
		IDictionary<string, string> IOperationServiceInternal.GetAllCustomData() {

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(GetAllCustomData)));
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetAllCustomData));
				return GetAllCustomData();
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalRestaurantSections // a repeat: OperationServiceInternal.GetHostTerminalRestaurantSections is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// Each core section is projected into a plugin model, and the results are materialized
		/// with ToList while the guard is still held, so no projection runs after the guard is
		/// released.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections() {

			using (PreventDisposing()) {
				// A single projector instance is reused for all the sections in this call.
				var projector = new V8.Data.Projector();
				return GetHostTerminalRestaurantSections().Select(e => projector.CreateFrom(e)).ToList();
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_OpenCashRegisterSession // a repeat: OperationServiceInternal.OpenCashRegisterSession is built in OperationServiceInternal.RidesAndCustomData.cs
		PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			// Cash-register and fiscal operations are restricted to the default operation service.
			// The extension point check runs after the argument checks, so a null credentials
			// argument is reported first even from a handler.
			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(OpenCashRegisterSession)));
			}
			// The register is mapped to its core counterpart before the disposal guard is taken.
			// Unlike in CashRegisterDrawerIsOpened, this method does not check it for null first.
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				// The cashier is resolved from the credentials inside the guard, and the operation
				// then runs under that user.
				var cashier = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(OpenCashRegisterSession));
				return OpenCashRegisterSession(cashier, cashRegisterSource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DoZReport // a repeat: OperationServiceInternal.DoZReport is built in OperationServiceInternal.RidesAndCustomData.cs
		PostResult IOperationServiceInternal.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(DoZReport)));
			}
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var cashier = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(DoZReport));
				return DoZReport(cashier, cashRegisterSource, printCashRegisterTape);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterOpenDrawer // a repeat: OperationServiceInternal.CashRegisterOpenDrawer is built in OperationServiceInternal.CashRegisterOperations.cs
		void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(CashRegisterOpenDrawer)));
			}
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var cashier = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CashRegisterOpenDrawer));
				CashRegisterOpenDrawer(cashier, cashRegisterSource, ignoreSuspending);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDrawerIsOpened // a repeat: OperationServiceInternal.CashRegisterDrawerIsOpened is built in OperationServiceInternal.CashRegisterOperations.cs
		bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			// This is the only cash-register method here that checks cashRegister for null before
			// mapping it.
			if (cashRegister == null) {
				throw new ArgumentNullException(nameof(cashRegister));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(CashRegisterDrawerIsOpened)));
			}
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var cashier = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CashRegisterDrawerIsOpened));
				return CashRegisterDrawerIsOpened(cashier, cashRegisterSource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetCashRegisterStatus // a repeat: OperationServiceInternal.GetCashRegisterStatus is built in OperationServiceInternal.CashRegisterOperations.cs
		CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			if (statusFields == null) {
				throw new ArgumentNullException(nameof(statusFields));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(GetCashRegisterStatus)));
			}
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			// A status query is not logged. GetUser is evaluated inline, inside the disposal
			// guard.
			using (PreventDisposing())
				return GetCashRegisterStatus(GetUser(credentials), cashRegisterSource, statusFields);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetQueryInfo // a repeat: OperationServiceInternal.GetQueryInfo is built in OperationServiceInternal.CashRegisterOperations.cs
		QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(GetQueryInfo)));
			}
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
				return GetQueryInfo(GetUser(credentials), cashRegisterSource);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDirectIO // a repeat: OperationServiceInternal.CashRegisterDirectIO is built in OperationServiceInternal.CashRegisterOperations.cs
		DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, CommandExecute command, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			if (command == null) {
				throw new ArgumentNullException(nameof(command));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(CashRegisterDirectIO)));
			}
			// Direct I/O passes the command through to the core unchanged. The command is checked
			// for null above, before the extension point check.
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var cashier = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CashRegisterDirectIO));
				return CashRegisterDirectIO(cashier, cashRegisterSource, command);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterStart // a repeat: OperationServiceInternal.CashRegisterStart is built in OperationServiceInternal.CashRegisterOperations.cs
		void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(CashRegisterStart)));
			}
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var cashier = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CashRegisterStart));
				CashRegisterStart(cashier, cashRegisterSource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterStop // a repeat: OperationServiceInternal.CashRegisterStop is built in OperationServiceInternal.CashRegisterOperations.cs
		void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(CashRegisterStop)));
			}
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var cashier = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CashRegisterStop));
				CashRegisterStop(cashier, cashRegisterSource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CheckFfd12Marking // a repeat: OperationServiceInternal.CheckFfd12Marking is built in OperationServiceInternal.CashRegisterOperations.cs
		/// <summary>
		/// The cheque sale must be non-null. The result of the core check is returned without
		/// logging.
		/// </summary>
		CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials) {

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}

			if (chequeSale == null) {
				throw new ArgumentNullException(nameof(chequeSale));
			}

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(CheckFfd12Marking)));
			}
			ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
				return CheckFfd12Marking(GetUser(credentials), cashRegisterSource, chequeSale);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_IsConnectedToMainTerminal // a repeat: OperationServiceInternal.IsConnectedToMainTerminal is built in OperationServiceInternal.CashRegisterOperations.cs
		/// <summary>
		/// Even this read-only connectivity query is limited to the default operation service.
		/// </summary>
		bool IOperationServiceInternal.IsConnectedToMainTerminal() {

			if (extensionPoint != ExtensionPoints.__Now) {
				throw new InvalidOperationException(
					string.Format(
						"Method “{0}” cannot be called using operation service of notification event handler, use default operation service.",
						nameof(IsConnectedToMainTerminal)));
			}

			using (PreventDisposing())
				return IsConnectedToMainTerminal();
		}
#endif

	}

	sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

#if REPEAT_OF_OperationServiceInternal_OperationServiceInternal // a repeat: OperationServiceInternal.OperationServiceInternal is built in OperationServiceInternal.CashRegisterOperations.cs
		/// <summary>
		/// The logger is created once per type in the static constructor and shared by every
		/// instance and both partial declarations.
		/// </summary>
		static OperationServiceInternal() {
			Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
		}
#endif
	}
}
