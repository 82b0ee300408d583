/*
 * Part of the plugin-facing operation service. It forwards the explicit IOperationService members
 * to the internal interface and sends delivery SMS through the server's SMS client. It also checks
 * user permissions and registers plugin UI buttons, status bar items and order hooks, most of them
 * returning an IDisposable token. Ride status and external courier changes follow one order: find
 * the delivery by ride id, take and check its lock, edit a builder, then save with the locked
 * objects. Every registration and log line uses the shared plugin field's name, and the Services
 * and Log members.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using log4net.Core;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using Brarovo.Framework.Data;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Cheques;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using IExternalCourierService = Brarovo.CashServer.Services.Data.IExternalCourierService;
using IOrderPrices = Brarovo.CashServer.Services.Data.PriceList.IOrderPrices;
using IOrderTaxes = Brarovo.CashServer.Services.Data.PriceList.IOrderTaxes;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IRole = Brarovo.CashServer.Services.Data.IRole;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using PaymentSplitMode = IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode;
using Ride = IxteMexApiV8::IxteMex.Api.Data.Brd.Ride;
using RideStatus = IxteMexApiV8::IxteMex.Api.Data.Brd.RideStatus;
using TextDocumentExtensions = IxteMexApiV8::IxteMex.Api.Data.Cheques.TextDocumentExtensions;
using VatInvoiceOrderItem = IxteMexApiV8::IxteMex.Api.UI.VatInvoiceOrderItem;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV8::IxteMex.Api.Extensions.IReceiptPrinter;
	/// <summary>
	/// <see cref="IOperationService"/> SDK implementation
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal, IOperationService
	{
		// The handlers' operation service (the buttons below pass this one) is this service: its members are the internal ones.
		void IOperationService.AddOrUpdateCustomData(string key, string value) => ((IOperationServiceInternal)this).AddOrUpdateCustomData(key, value);
		/// <summary>
		/// Each explicit member casts this to IOperationServiceInternal, so the call is bound to
		/// that interface's member of the same name and its arguments pass through unchanged.
		/// </summary>
		void IOperationService.CancelNewDelivery(IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV8::IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause, string cancelComment, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials) => ((IOperationServiceInternal)this).CancelNewDelivery(delivery, cancelCause, cancelComment, credentials);
		void IOperationService.ChangeGroupMainTerminal(IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal newTerminal, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials) => ((IOperationServiceInternal)this).ChangeGroupMainTerminal(newTerminal, credentials);
		void IOperationService.ClearCustomData() => ((IOperationServiceInternal)this).ClearCustomData();
		IxteMexApiV8::IxteMex.Api.Data.Device.Results.PostResult IOperationService.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials) => ((IOperationServiceInternal)this).DoZReport(cashRegister, printCashRegisterTape, credentials);
		IDictionary<string, string> IOperationService.GetAllCustomData() => ((IOperationServiceInternal)this).GetAllCustomData();
		IxteMexApiV8::IxteMex.Api.Data.Device.Results.PostResult IOperationService.OpenCashRegisterSession(ICashRegisterInfo cashRegister, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials) => ((IOperationServiceInternal)this).OpenCashRegisterSession(cashRegister, credentials);
		string IOperationService.TryGetCustomData(string key) => ((IOperationServiceInternal)this).TryGetCustomData(key);
		bool IOperationService.TryRemoveCustomData(string key) => ((IOperationServiceInternal)this).TryRemoveCustomData(key);

		#region SendDeliverySms

		/// <summary>
		/// Builds an SMS request from the delivery order and sends it synchronously. A lost server
		/// connection surfaces as ServerConnectionException, while other service errors come back
		/// as a result with IsError set, so callers must check both paths.
		/// </summary>
		private SmsSendingResultDto SendDeliverySms(
			string phone,
			string message,
			int orderNumber,
			IDeliveryOrder deliveryOrder)
		{
			if(phone == null)
				throw new ArgumentNullException(nameof(phone));
			if(message == null)
				throw new ArgumentNullException(nameof(message));

			// Formatted with the invariant culture so the text does not depend on the thread
			// culture; the same string fills two request fields.
			var orderNumberStr = orderNumber.ToString(CultureInfo.InvariantCulture);
			var delivery = deliveryOrder.Delivery;

			try
			{
				// Computed inside the try so that server exceptions from the sum lookup also go
				// through the same exception mapping as the send.
				var fullSum = Services.Orders.GetFullSum(deliveryOrder);
				// CallSync blocks until the SMS service replies; the trailing false is passed as
				// given.
				var result = Brarovo.Data.ServiceClientFactory.SmsSendingService.SendSms(
					new Brarovo.Data.SmsSendingRequest(
					message,
					phone,
					orderNumberStr,
					orderNumberStr,
					delivery.Id,
					delivery.Status.ToServerStatus(),
					fullSum,
					delivery.Comment,
					deliveryOrder.OrderType.Name,
					deliveryOrder.OriginName,
					false)).CallSync();
				return new SmsSendingResultDto {IsError = result.IsError, ErrorText = result.ErrorText};
			}
			catch(Brarovo.Data.BrarovoServiceConnectionException ex)
			{
				// Only the message is kept; the original exception is not attached.
				throw new ServerConnectionException(ex.Message);
			}
			catch(Brarovo.Data.BrarovoServiceException ex)
			{
				// Service-side failures are reported as data, with the exception message as the
				// error text.
				return new SmsSendingResultDto { IsError = true, ErrorText = ex.Message };
			}
		}

		#endregion

		#region User permissions

		/// <summary>
		/// Returns null when there is no active session.
		/// </summary>
		private IUser GetCurrentUser()
		{
			return Services.CurrentUser.ActiveSession?.User;
		}

		/// <summary>
		/// The role looked up here is what callers pass as the role argument of CheckPermission and
		/// CheckPermissions.
		/// </summary>
		private IRole GetStrictAccordanceToScheduleUserRole(IUser user)
		{
			if(user == null)
				throw new ArgumentNullException(nameof(user));
			return Services.Users.TryGetCurrentRole(user);
		}

		private bool CheckPermission(IUser user, string permissionCode, IRole role)
		{
			if(user == null)
				throw new ArgumentNullException(nameof(user));
			if(permissionCode == null)
				throw new ArgumentNullException(nameof(permissionCode));
			// A single code checked in Any mode gives the same answer as asking whether the user
			// holds that one permission.
			return CheckPermissions(user, new[] { permissionCode }, PermissionsCheckMode.Any, role);
		}

		/// <summary>
		/// Resolves permission codes to known permission objects and asks the user whether they are
		/// allowed under the given mode and role. Null or empty input throws before any lookup, and
		/// so does any code that is not found.
		/// </summary>
		private bool CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
		{
			if(user == null)
				throw new ArgumentNullException(nameof(user));
			if(permissionCodes == null)
				throw new ArgumentNullException(nameof(permissionCodes));
			if(permissionCodes.Length == 0)
				throw new InvalidOperationException("Permission codes array is empty");

			// Removing duplicates keeps the length check below valid: without it ["A", "A"] would
			// match one permission against two codes and be reported as missing.
			permissionCodes = permissionCodes.Distinct().ToArray();
			var permissions = Brarovo.Data.Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
			// Example: codes ["A", "X"] where only A exists give one permission against two codes,
			// so the exception lists "X".
			if(permissions.Length < permissionCodes.Length)
				throw new ArgumentException(
					"Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "),
					nameof(permissionCodes));

			// The check mode is converted to the server's enum; the role is passed through as
			// given, including null.
			return user.Allowed(role, checkMode.ToBrarovoType(), permissions);
		}

		#endregion

		#region Buttons and widgets

		/// <summary>
		/// Each click creates a printer and a view manager, runs the plugin callback with them, and
		/// disposes both afterwards. The host receives the screen the callback requested, or null
		/// when none was set.
		/// </summary>
		private IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager viewManager, IReceiptPrinter printer)> callback) {
			return ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(
				plugin.Name, caption,
				(_, changeMessage) => {
					// The nested using blocks dispose the view manager first and then the printer,
					// after the callback has returned.
					using(var printer = new PluginPrinter(null)) {
						using(var viewManager = new PluginViewManager(changeMessage, true)) {
							callback((viewManager, printer));
							if(viewManager.ScreenToNavigateAfterOperation != null) {
								Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
							}
							// Read inside the using block, so the value is taken before the view
							// manager is disposed.
							return viewManager.ScreenToNavigateAfterOperation;
						}
					}
				});
		}

		/// <summary>
		/// The host's order and cash register are projected into API objects before the callback
		/// sees them; iconGeometry is handed to the host unchanged.
		/// </summary>
		private IDisposable AddButtonToClosedOrderScreen(string caption, Action<(IViewManager viewManager, IOrder order, ICashRegisterInfo cashRegister)> callback, string iconGeometry) {
			return ServiceProviderFactory.Integrations.ClosedOrderScreenButtons.AddLegacy(
				plugin.Name, caption, (x, changeMessage) => {
					// One projector serves both conversions for this click.
					var projector = new Projector();
					using(var viewManager = new PluginViewManager(changeMessage, true)) {
						callback((viewManager, projector.CreateFrom(x.order), projector.CreateFrom(x.cashRegister)));
						if(viewManager.ScreenToNavigateAfterOperation != null) {
							Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
						}
						return viewManager.ScreenToNavigateAfterOperation;
					}
				}, iconGeometry
			);
		}

		/// <summary>
		/// This screen passes the order only as its id, so the callback gets a Guid rather than a
		/// projected order.
		/// </summary>
		private IDisposable AddButtonToProductsReturnScreen(string caption, Action<(IViewManager viewManager, Guid orderId, ICashRegisterInfo cashRegister)> callback) {
			return ServiceProviderFactory.Integrations.ProductsReturnScreenButtons.AddLegacy(
				plugin.Name, caption, (x, changeMessage) => {
					using(var viewManager = new PluginViewManager(changeMessage, true)) {
						callback((viewManager, x.orderId, new Projector().CreateFrom(x.cashRegister)));
						if(viewManager.ScreenToNavigateAfterOperation != null) {
							Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
						}
						return viewManager.ScreenToNavigateAfterOperation;
					}
				}
			);
		}

		/// <summary>
		/// The callback gets this service as its IOperationService, so calls it makes go through
		/// the explicit forwarding members above.
		/// </summary>
		private IDisposable AddButtonToOrderEditScreen(string caption, Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback, string iconGeometry) {
			return ServiceProviderFactory.Integrations.OrderEditScreenButtons.AddLegacy(
				plugin.Name, caption,
				(x, changeMessage) => {
					using(var viewManager = new PluginViewManager(changeMessage, true)) {
						callback((new Projector().CreateFrom(x.order), this, viewManager));
						if(viewManager.ScreenToNavigateAfterOperation != null) {
							Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
						}
						return viewManager.ScreenToNavigateAfterOperation;
					}
				},
				iconGeometry);
		}

		/// <summary>
		/// Uses Add rather than AddLegacy and returns the button id along with the token; that id
		/// is what UpdatePaymentScreenButtonState needs later. The payment item details tuple from
		/// the host reaches the callback as given.
		/// </summary>
		private (Guid buttonId, IDisposable token) AddButtonToPaymentScreen(
				string caption,
				bool isChecked,
				bool isEnabled,
				Action<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid, string, bool, string) paymentItemDetails)> callback,
				string iconGeometry) {
			return ServiceProviderFactory.Integrations.PaymentScreenButtons.Add(
				plugin.Name,
				caption,
				isChecked,
				isEnabled,
				(x, d, changeMessage) => {
					using(var viewManager = new PluginViewManager(changeMessage, true)) {
						callback((new Projector().CreateFrom(x.order), this, viewManager, d));
						if(viewManager.ScreenToNavigateAfterOperation != null) {
							Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
						}
						// Unlike the other buttons, a requested navigation screen is only logged
						// here and never returned; the host gets Unit.
						return Unit.Default;
					}
				},
				iconGeometry);
		}

		/// <summary>
		/// Forwards the id and the optional values to ApplyButtonState unchanged; parameters left
		/// out arrive as null.
		/// </summary>
		private static void UpdatePaymentScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null, bool? isEnabled = null, string iconGeometry = null) {
			ServiceProviderFactory.Integrations.PaymentScreenButtons
				.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
		}

		private IDisposable AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
		{
			// Example: a 300-character text keeps only its first 255 characters.
			if(text.Length > 255){
				text = text.Substring(0, 255);
			}
			var statusBar = Services.StatusBar.RegisterStatusBar(rank, widthRate);
			statusBar.ChangeStatus(text, isError);
			// The registered status bar itself is the token handed back to the caller.
			return statusBar;
		}

		#endregion

		/// <summary>
		/// Wraps the plugin's rounding function for the host. A throwing handler is logged and
		/// yields an empty value instead of failing. The host returns null when a rounding handler
		/// is already registered, and that becomes InvalidOperationException.
		/// </summary>
		private IDisposable RegisterCustomRoundingHandler(Func<IOrder, decimal> handler) {
			var result = ServiceProviderFactory.Integrations.TryRegisterCustomRoundingHandler(
				x => {
					// The host may pass either a saved order entity or a builder; a builder is
					// converted to a base order first. This cast runs before the try, so only the
					// plugin handler's own exceptions are caught below.
					var x1 = (x.order as IBaseOrderEntity) ?? ((IBaseOrderBuilder)x.order).ToBaseOrder();
					var value = new Projector().CreateFrom(x1, x.orderPrices, x.orderTaxes, x.appliedDiscountItems, x.appliedDiscountItemsItems);
					try {
						return Maybe<decimal>.Return(handler(value));
					} catch(Exception e) {
						Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{x1.Number} ({x1.Id}): {e}");
						// An empty result gives the host no rounding value from this plugin for
						// this order.
						return Maybe<decimal>.Empty;
					}
				}, plugin.Name);
			if(result == null)
				throw new InvalidOperationException($"Custom rounding handler has already been registered.");
			return result;
		}

		/// <summary>
		/// Lets the plugin add text before and after a document on a given printing device. A null
		/// result, or one with both parts null, adds nothing. Cancellation is rethrown unchanged,
		/// and any other failure is logged and rethrown as BrarovoException carrying only the
		/// message.
		/// </summary>
		private IDisposable RegisterBeforePrintDocumentHandler(Func<(Guid printingDeviceId, IxteMexApiV8::IxteMex.Api.Data.Print.Document document), TextDocumentExtensions> handler) {
			return ServiceProviderFactory.DevicesIntegrations.RegisterBeforePrintDocumentHandler(
				(printingDeviceId, documentMarkup) => {
					try {
						var result = handler((printingDeviceId, new IxteMexApiV8::IxteMex.Api.Data.Print.Document {
							Markup = documentMarkup
						}));
						// A null result makes both null-conditional checks true, so it also takes
						// this branch.
						if(result?.BeforeDocument == null && result?.AfterDocument == null)
							return null;
						Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin added extensions for printing on device {printingDeviceId}");
						return new Brarovo.CashServer.Services.Data.TextDocumentExtensions(result.BeforeDocument, result.AfterDocument);
					} catch(OperationCanceledException) {
						Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin canceled printing on device {printingDeviceId}");
						throw;
					} catch(Exception ex) {
						Log.Warn($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin failed printing on device {printingDeviceId}", ex);
						throw new BrarovoException(ex.Message);
					}
				});
		}

		/// <summary>
		/// Lets the plugin reorder or rebuild the items of an e-invoice. It receives the projected
		/// order, the payment data and the items already converted to API form. A throwing handler
		/// is logged and yields null, and a second registration is rejected like the rounding
		/// handler.
		/// </summary>
		private IDisposable RegisterBuildEInvoiceOrderItemsHandler(Func<(IOrder order, Guid? paymentMethodId, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(Guid?, decimal, bool)> items, IReadOnlyCollection<VatInvoiceOrderItem> sortedItems), IReadOnlyCollection<VatInvoiceOrderItem>> handler) {
			var result = ServiceProviderFactory.Integrations.TryRegisterBuildEInvoiceOrderItemsHandler(x => {
				var projector = new Projector();
				var order = projector.CreateFrom(x.order);
				// The set of guest ids lets the item conversion below test guest membership
				// through orderGuests.Contains.
				var orderGuests = x.order.Guests.Select(g => g.Id).ToHashSetImplicit(GuidComparer.Default);
				try {
					// A null list from the handler propagates as null through the null-conditional
					// Select.
					return handler((order, x.chequeId, x.paymentSplitMode.ToApiPaymentSplitMode(),
						x.chequeSummas,
						x.orderItems.Select(y => y.ConvertToApi()).ToList()))?.Select(i => i.ConvertFromApi(orderGuests.Contains)).ToList();
				} catch(Exception ex) {
					Log.Warn($"BuildEInvoiceOrderItemsHandler provided by plugin “{plugin.Name}” thrown an exception for order #{x.order.Number} ({x.order.Id}): {ex}");
					return null;
				}
			}, plugin.Name);
			// A null registration result means another handler already holds this slot.
			if(result == null)
				throw new InvalidOperationException($"BuildEInvoiceOrderItemsHandler has already been registered.");
			return result;
		}

		/// <summary>
		/// Finds the first product that has any barcode whose First value equals the given text,
		/// ignoring case. Products with a null barcode list never match, because of the ?? false.
		/// includeDeleted chooses between searching all products and only those not deleted, and
		/// the result is null when nothing matches.
		/// </summary>
		private static IProduct GetProductByBarcode(string barcode, bool includeDeleted) =>
			includeDeleted
				? Services.ServerEntities
					.GetAll<IProduct>(p => p.Barcodes?.Select(b => b.First)
											.Contains(barcode, StringComparer.OrdinalIgnoreCase) ?? false)
					.FirstOrDefault()
				: Services.ServerEntities
					.GetAllNotDeleted<IProduct>(p => p.Barcodes?.Select(b => b.First)
											.Contains(barcode, StringComparer.OrdinalIgnoreCase) ?? false)
					.FirstOrDefault();

		#region Ride

		/// <summary>
		/// Replaces the external courier of the delivery that owns the ride. The string limits are
		/// checked before the lock is taken, and the order is saved only when the courier really
		/// changed.
		/// </summary>
		private void ChangeRideExternalCourier(IUser authUser, Guid rideId, string courierName, string courierPhone, string courierComment) {
			var deliveryOrder = Services.Deliveries.TryGetDeliveryByRideId(rideId);
			if(deliveryOrder == null) {
				throw new EntityNotFoundException(rideId, typeof(Ride));
			}

			// Limits are 180 characters for the name, 40 for the phone and 1,000 for the comment.
			EditSessionWriter.PrecheckStringPropertyConstraints(courierName, nameof(courierName), false, 180);
			EditSessionWriter.PrecheckStringPropertyConstraints(courierPhone, nameof(courierPhone), false, 40);
			EditSessionWriter.PrecheckStringPropertyConstraints(courierComment, nameof(courierComment), false, 1_000);

			// CheckLock runs right after acquisition and before any edit; the token is disposed
			// when the using block ends, after the save.
			using(var lockToken = GetLockSilent(deliveryOrder)) {
				CheckLock(lockToken);
				var deliveryOrderBuilder = deliveryOrder.CreateBuilder();
				if(SetExternalCourierServiceData(deliveryOrderBuilder, courierName, courierPhone, courierComment, authUser)) {
					deliveryOrderBuilder.ToBaseOrder().Save(lockToken.LockedObjects);
				}
			}
		}

		/// <summary>
		/// Sets a new ride status and details, then applies status-dependent side effects on the
		/// same builder and saves once. Nothing happens when both status and details already match,
		/// and that check comes before validation and locking.
		/// </summary>
		private void ChangeRideStatus(IUser authUser, Guid rideId, RideStatus newStatus, string newStatusDetails) {
			var deliveryOrder = Services.Deliveries.TryGetDeliveryByRideId(rideId);
			if(deliveryOrder == null) {
				throw new EntityNotFoundException(rideId, typeof(Ride));
			}

			var currentRide = deliveryOrder.Delivery.CurrentRide;
			var newServerStatus = newStatus.ToCashServerRideStatus();
			if(currentRide.Status == newServerStatus
			&& currentRide.StatusDetails == newStatusDetails) {
				return;
			}

			EditSessionWriter.PrecheckStringPropertyConstraints(newStatusDetails, nameof(newStatusDetails), false, 1_000);

			using(var lockToken = GetLockSilent(deliveryOrder)) {
				CheckLock(lockToken);

				var deliveryOrderBuilder = deliveryOrder.CreateBuilder();
				Services.Deliveries.SetRideStatusAndMarkDeliveryIfProblem(
					deliveryOrderBuilder,
					newServerStatus,
					newStatusDetails);

				// A cancelled or not-reached ride loses its external courier; when it had none,
				// the helper reports no change.
				if(newStatus == RideStatus.Cancelled || newStatus == RideStatus.PreparedDestinationNotReached) {
					SetExternalCourierServiceData(deliveryOrderBuilder, newCourier: null, authUser: authUser);
				}

				// Marking the delivery delivered comes before firing the event below, so the event
				// sees a builder that already carries that change.
				if(newStatus == RideStatus.Delivered) {
					Services.Deliveries.TrySetDeliveryDelivered(deliveryOrderBuilder);
				}

				// The event fires before the save below, with the customer read from the builder's
				// delivery.
				if(newStatus == RideStatus.Delivered) {
					Services.FrontEvents.FireDeliveryRideFinished(
						deliveryOrderBuilder, authUser, deliveryOrderBuilder.Delivery.GetCustomer());
				}

				// One save stores the status, courier and delivered changes together under the
				// held lock.
				deliveryOrderBuilder.ToBaseOrder().Save(lockToken.LockedObjects);

				Log.Debug($"Status of a ride with id = '{rideId}' of a delivery order #'{deliveryOrder.Number} {deliveryOrder.Id}' changed by plugin '{plugin.Name}'"
					+ $" from '{currentRide.Status}' to '{newStatus}'. New status details are: '{newStatusDetails}'");
			}
		}

		/// <summary>
		/// Returns true when the courier was changed. Example: ("", " ", null) are all blank, so
		/// the courier is set to null, which removes it.
		/// </summary>
		private bool SetExternalCourierServiceData(IDeliveryOrderBuilder orderBuilder, string courierName, string courierPhone, string courierComment, IUser authUser) {
			ExternalCourier newCourier;
			if(courierName.IsNullOrWhiteSpace() && courierPhone.IsNullOrWhiteSpace() && courierComment.IsNullOrWhiteSpace()) {
				newCourier = null;
			} else {
				newCourier = new ExternalCourier(courierName, courierPhone, courierComment);
			}
			return SetExternalCourierServiceData(orderBuilder, newCourier, authUser);
		}

		private bool SetExternalCourierServiceData(IDeliveryOrderBuilder orderBuilder, ExternalCourier newCourier, IUser authUser) {
			var currentRide = orderBuilder.Delivery.CurrentRide;
			// Courier data belongs to the current ride, so a delivery without one is rejected
			// here.
			if(currentRide == null) {
				throw new InvalidOperationException($"Delivery ride can't be null when ECS courier is assigned to the delivery.");
			}
			var currentCourier = orderBuilder.Delivery.ExternalCourierServiceData?.Courier;
			// Example: clearing the courier of a ride that has none compares null with null, logs
			// and returns false, so nothing is saved.
			if(newCourier == currentCourier) { // reference comparison
				Log.Debug($"Plugin '{plugin.Name}' passed new ECS courier data of a ride with id = '{currentRide.Id}' of a delivery order "
					+ $"#'{orderBuilder.Number} {orderBuilder.Id}', which matched current ECS courier. Changes were not applied.");
				return false;
			}

			// The new service data copies only the id and name of the existing service; the
			// remaining constructor arguments are null, null and true.
			var service = orderBuilder.Delivery.ExternalCourierServiceData.Service;
			var newServiceData = new ExternalCourierServiceData(
				new Brarovo.CashServer.Services.Data.Deliveries.ExternalCourierService(service.Id, service.Name, null, null, true),
				newCourier);
			Services.Deliveries.SetExternalCourierServiceData(orderBuilder, newServiceData, authUser);

			Log.Debug($"ECS courier data of a ride with id = '{currentRide.Id}' of a delivery order #'{orderBuilder.Number} {orderBuilder.Id}' "
				+ $"changed by plugin '{plugin.Name}'. Name: from '{currentCourier?.Name}' to '{newCourier?.Name}', phone: from '{currentCourier?.Phone}' to '{newCourier?.Phone}', "
				+ $"comment: from '{currentCourier?.Comment}' to '{newCourier?.Comment}'.");
			// True tells the caller that a save is needed.
			return true;
		}

		#endregion
	}
}
