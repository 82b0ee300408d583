/*
 * Runs the delivery edit screen's actions: sending, saving, delivering, closing and cancelling a
 * delivery order, and recalculating its planned time. Each action is a chain of checks (delayed
 * commodities, customer blacklist, delivery restrictions, confirmation, cafe session, cash
 * drawer). A failing step returns early, often after a message box. Only the last step persists,
 * through SaveChanges or delivery.SaveChanges with LockedObjectsToken, and then navigates back to
 * the deliveries list. A restriction-check result passes through ProcessCheckConditionResult for
 * consent or a permission bypass, then through UpdateTimeAfterDeliveryRestrictionsCheck, which
 * stops the caller when it moved the time.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Localization;
using Brarovo.Common.Services.DeliveryServices;
using Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
using UIEvents = IxteMex.Common.Ui.MvcFramework.Events;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Controllers {
	internal sealed partial class DeliveryEditController : ControllerWithLocks, IDeliveryEditController {
		#region Events handlers

		/// <summary>
		/// Recomputes duration and planned time after the order service type changes. Restrictions
		/// are checked only for existing deliveries with valid input, so new ones always fall back
		/// to the terminal default duration.
		/// </summary>
		private void UpdateTimeAfterOrderTypeChanged() {
			CheckConditionResult checkRestrictionsResult = null;
			if(CanCheckDeliveryRestrictions()) {
				Log.Info("Calling delivery restrictions check.");
				checkRestrictionsResult = CheckDeliveryRestrictions(true);
			}

			// The restriction duration is used only when the check allowed the delivery and
			// returned a value. Otherwise the front settings supply a default, chosen by whether
			// the order is courier delivery rather than self-service.
			var newDeliveryDuration = checkRestrictionsResult != null && checkRestrictionsResult.Allow && checkRestrictionsResult.DeliveryDurationInMinutes.HasValue ?
				checkRestrictionsResult.DeliveryDurationInMinutes.Value
				: Controller.Services.Deliveries.GetFrontDeliverySettings().GetTerminalDeliveryDurationOrDefault(!delivery.IsSelfService);
			var newTime = GetDateTimeAfterOrderTypeChange(newDeliveryDuration);

			var oldTime = delivery.DateTime;

			// Proceeds when the time was not set by the user, or the new time is later than the
			// old one. It also proceeds for an existing delivery when the old time is more than
			// WarnInterval later and the user agrees. A user-set time later than the new one by at
			// most WarnInterval is kept without asking.
			if(!(!delivery.DeliveryDateWasSetByUser || oldTime < newTime || (oldTime - newTime > WarnInterval && !delivery.IsNew &&
				MessageBox.ShowYesNo(string.Format(BrdLocalResources.ChangeDeliveryTimeOnPlannedTime, newTime))))) {
				return;
			}

			Log.Info(
				$"Replacing delivery order {delivery.Builder.ToLogString()} properties. " +
				$"DeliveryDurationInMinutes: Old = {delivery.DeliveryDurationInMinutes}, New = {newDeliveryDuration}. " +
				$"DeliveryDateWasSetByUser: Old = {delivery.DeliveryDateWasSetByUser}, New = false. " +
				$"DateTime: Old = {delivery.DateTime}, New = {newTime}.");

			// Clearing DeliveryDateWasSetByUser lets later recalculations move this time again
			// without the user-time guard.
			delivery.ChangeDateTime(newTime);
			delivery.DeliveryDateWasSetByUser = false;
			delivery.DeliveryDurationInMinutes = newDeliveryDuration;
		}

		/// <summary>
		/// Derives the planned time from status. Waiting or Packed self-service gets now plus
		/// WarnInterval. Waiting or Packed courier delivery gets now plus the duration minus the
		/// default self-service duration, e.g. 60 − 20 gives now + 40 minutes. Printed starts from
		/// the print time, and any other status starts from now.
		/// </summary>
		private DateTime GetDateTimeAfterOrderTypeChange(long deliveryDuration) {
			var currentTime = ModelFactory.CurrentTime.CurrentTime;
			if(delivery.DeliveryOrderStatus.In(DeliveryOrderStatus.Waiting, DeliveryOrderStatus.Packed)) {
				return delivery.IsSelfService
					? currentTime.Add(WarnInterval)
					: currentTime.AddMinutes(deliveryDuration - Controller.Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration.TotalMinutes);
			}
			if(delivery.DeliveryOrderStatus == DeliveryOrderStatus.Printed) {
				// Printed status requires LastServicePrintTime to be set; Nullable.Value throws
				// InvalidOperationException otherwise.
				DateTime lastServicePrintTime = delivery.LastServicePrintTime.Value;
				// If the print time plus the default self-service duration has already passed,
				// counting starts from now. Example: printed 12:00, default 20 minutes, now 12:30,
				// so 12:20 < 12:30, start at 12:30 and add the duration.
				DateTime startDate = lastServicePrintTime + Controller.Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration < currentTime
					? currentTime
					: lastServicePrintTime;
				return startDate.AddMinutes(deliveryDuration);
			}
			return currentTime.AddMinutes(deliveryDuration);
		}

		/// <summary>
		/// Sends the delivery. Orders that are neither new nor unconfirmed take a short path. New
		/// or unconfirmed ones pass restrictions, time update and confirmation, then are either
		/// paid first or sent without payment.
		/// </summary>
		private void SendDelivery() {
			Log.Info($"Sending delivery order {delivery.Builder.ToLogString()}.");

			ApplyDeliveryDataToCustomer();

			// A true result from marking delayed commodities ends the send here.
			if(delivery.Order != null && orderOperations.MarkDelayedCommodities(delivery.Order, LockedObjectsToken)) {
				return;
			}

			if(!CheckAndShowWarningIfCustomerInBlackList()) {
				return;
			}

			// A user who cannot assign couriers in general but may approve, assign themselves and
			// deliver gets themselves assigned automatically. This happens only for courier
			// delivery with no courier yet.
			if(!delivery.IsSelfService && delivery.Courier == null && !CurrentUser.Allowed(Permission.CAN_ASSIGN_COURIERS) && CurrentUser.Allowed(Permission.CAN_APPROVE_DELIVERY) &&
				CurrentUser.Allowed(Permission.CAN_ASSIGN_COURIER_MYSELF) && CurrentUser.Allowed(Permission.CAN_DELIVERY_COURIER)) {
				delivery.Courier = Controllers.GetCourierOperationsController().AssignCourierCurrentUser();
				MessageBox.ShowOk(BrdLocalResources.CourierAttached, BrdLocalResources.ChooseCourier);
			}
			
			// Already confirmed deliveries are sent inside one batch update. Changes are saved and
			// the screen navigates only when SendDeliveryWithPaidOrder succeeds.
			if(!(delivery.IsNewOrUnconfirmed)) {
				using (delivery.BatchUpdate()) {
					if(!deliveryOperationsController.SendDeliveryWithPaidOrder(delivery, LockedObjectsToken)) {
						return;
					}
					SaveChanges();
				}
				ViewManager.NavigateToDeliveriesScreenView();
				return;
			}

			Log.Info("Calling delivery restrictions check.");
			var checkRestrictionsResult = CheckDeliveryRestrictions(true);
			// A null result ends the send without any further message here.
			if(checkRestrictionsResult == null) {
				return;
			}

			if(!ProcessCheckConditionResult(checkRestrictionsResult)) {
				return;
			}

			// A true result from the auto-addition and cost handling ends the send.
			if(HandleAutoAdditionAndDeliveryCost(checkRestrictionsResult)) {
				return;
			}
			
			// True means the planned time moved by more than WarnInterval, so sending stops and
			// the user sees the new time first.
			if(UpdateTimeAfterDeliveryRestrictionsCheck(checkRestrictionsResult.DeliveryDurationInMinutes)) {
				return;
			}

			UpdateDeliveryConfirmation(false);

			// If confirmation left the delivery unconfirmed, the user is told the allowed
			// confirmation interval and nothing is sent.
			if(delivery.Status == DeliveryStatus.Unconfirmed) {
				var settings = delivery.DeliveryConfirmationSettings;
				string message = string.Format(BrdLocalResources.DeliveryShouldBeConfirmedBeforeActionFormat, TimeConverter.TimeSpanFormat(settings.ConfirmAllowedIntervalDuration, true));
				MessageBox.ShowOk(message, BrdLocalResources.DeliveryMessagesCaption);
				return;
			}

			// After confirmation the delivery must be New with an order that can be paid; anything
			// else throws.
			if(delivery.Status != DeliveryStatus.New || delivery.Order == null || !delivery.Order.CanPay) {
				throw new InvalidOperationException("Cannot send delivery");
			}
			SaveChanges();
			//if payment before send delivery, the cafe session must be open
			if(delivery.PaymentBeforeSendDelivery && !orderOperations.CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot()) {
				return;
			}
			SaveChanges();

			// The order is refreshed from its builder's base order before payment or sending so
			// both use the edited contents.
			delivery.Order.Update(delivery.Order.Builder.ToBaseOrder());
			// Payment-first deliveries are handed to PayDelivery instead of being sent without a
			// payment order.
			if(delivery.PaymentBeforeSendDelivery) {
				PayDelivery();
				return;
			}

			if(deliveryOperationsController.SendDeliveryWithoutPaymentOrder(delivery, LockedObjectsToken)) {
				ViewManager.NavigateToDeliveriesScreenView();
			}
		}

		/// <summary>
		/// Saves and returns to the list only when DeliverDelivery reports success.
		/// </summary>
		private void Events_DeliveryDelivered(object sender, EventArgs e) {
			if(deliveryOperationsController.DeliverDelivery(delivery)) {
				delivery.SaveChanges(LockedObjectsToken);
				ViewManager.NavigateToDeliveriesScreenView();
			}
		}

		private void Events_DeliveryClose(object sender, EventArgs e) {
			// Users with approval permission must also pass CanCurrentUserCloseDelivery; users
			// without it skip that check here.
			if(CurrentUser.Allowed(Permission.CAN_APPROVE_DELIVERY) && !deliveryOperationsController.CanCurrentUserCloseDelivery()) {
				return;
			}
			// TryStartActivity may return null, hence the null-conditional calls. Status Ok is set
			// only when the flow reaches DeliveryClose, so early returns leave it unset.
			using(var testActivity = BrarovoActivity.TryStartActivity("brarovo.close_delivery", true)
					   ?.SetTag("code.function", nameof(Events_DeliveryClose))
					   .SetTag("brarovo.component", "delivery")) {
				testActivity?.SetTag("brarovo.order_id", delivery.Order?.Id);
				if(delivery.Order != null) {
					// Existing orders must be closable on this terminal; the service shows the
					// warning through the passed callback.
					if(!Controller.Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(
						   delivery.Order.Builder.ToBaseOrder(),
						   orderOperations.ShowCannotCloseDeliveryOrderOnCurrentTerminalWarning)) {
						return;
					}
				}
				testActivity?.SetStatus(ActivityStatusCode.Ok);
				DeliveryClose();
			}
		}

		/// <summary>
		/// Public quick-close entry. It checks only CanCloseDelivery, skipping the permission,
		/// telemetry and terminal checks of the event handler.
		/// </summary>
		public void DeliveryCloseFast() {
			if(!delivery.CanCloseDelivery) {
				MessageBox.ShowError(BrdLocalResources.DeliveryCantBeFastClosed);
				return;
			}

			DeliveryClose();
		}

		/// <summary>
		/// Logout stays disabled for the whole close. Self-service orders in Waiting, OnWay or
		/// Delivered are processed as closed. Other self-service statuses go through SendDelivery.
		/// Courier deliveries are either paid or closed.
		/// </summary>
		private void DeliveryClose() {
			using(MainControllerInstance.Instance.DisableLogout()) {
				if(delivery.IsSelfService) {
					if(delivery.Status.In(DeliveryStatus.Waiting, DeliveryStatus.OnWay, DeliveryStatus.Delivered)) {
						deliveryOperationsController.ProcessDeliveryAfterOrderClose(delivery, null, true, LockedObjectsToken);
						// All is true when the filtered list holds only this delivery, or nothing;
						// that value is passed to navigation.
						bool pageHasNext = ModelFactory.Deliveries.SelectedTimeIntervalFilteredDeliveries.All(
							d => d.Id == delivery.Id);
						ViewManager.NavigateToDeliveriesScreenView(pageHasNext);
					} else {
						SendDelivery(); // Будем ориентироваться на статус доставки
					}
					return;
				}

				// Orders paid on close need an open cafe session; the call opens the wizard when
				// one is missing.
				if(!delivery.PaymentBeforeSendDelivery && !orderOperations.CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot()) {
					return;
				}

				// Orders paid on close whose order is not closed yet are paid; all others go
				// straight to closing.
				if(!delivery.PaymentBeforeSendDelivery && !delivery.LockedOrderInfo.IsClosedOrder) {
					PayDelivery();
				} else {
					CloseDeliveryAndNavigateAfter();
				}
			}
		}

		/// <summary>
		/// Closes the delivery, optionally with the cash drawer mapped to the current employee,
		/// then saves and returns to the list.
		/// </summary>
		private void CloseDeliveryAndNavigateAfter() {
			ICashDrawer mappedFrontEmployeeCashDrawer = null;
			if(Controller.Services.CashDrawers.UseCashDrawersMapping) {
				// A drawer is looked up only when some payment type opens the cash drawer on pay.
				bool openCashDrawer = delivery.LockedOrderInfo.BaseOrder.GetPaymentItems().Any(payment => payment.Type.OpenCashDrawerOnPay);
				if(openCashDrawer) {
					// Single throws unless exactly one active cafe session matches the order's
					// session id.
					var cafeSession = ServiceFactory.Instance.CafeSessions.ActiveCafeSessions.Single(s => s.Id == delivery.LockedOrderInfo.BaseOrder.SessionId);
					var cashDrawerHolder = Controller.Services.CashDrawers.GetFirstCashDrawer(
						cafeSession.CashRegister, Controller.Services.CurrentUser.ActiveSession.User);
					// With no drawer linked to this user and register, the close is aborted after
					// an error.
					if(cashDrawerHolder == null) {
						MessageBox.ShowError(
							string.Format(CommonLocalResources.NotFoundLinkUserWithCashDrawer, cafeSession.CashRegister), null);
						return;
					}

					mappedFrontEmployeeCashDrawer = cashDrawerHolder.CashDrawer;
				}
			}

			if(deliveryOperationsController.CloseDelivery(delivery, mappedFrontEmployeeCashDrawer)) {
				delivery.SaveChanges(LockedObjectsToken);
				ViewManager.NavigateToDeliveriesScreenView(ModelFactory.Deliveries.SelectedTimeIntervalFilteredDeliveries.All(d => d.Id == delivery.Id));
			}
		}

		private void Events_DeliveryNotDelivered(object sender, EventArgs e) {
			deliveryOperationsController.CancelDeliverDelivery(delivery, false);
			delivery.SaveChanges(LockedObjectsToken);
			ViewManager.NavigateToDeliveriesScreenView();
		}

		private void Events_DeliveryCancelClose(object sender, EventArgs e) {
			deliveryOperationsController.CancelCloseDelivery(delivery, false);
			delivery.SaveChanges(LockedObjectsToken);
			ViewManager.NavigateToDeliveriesScreenView();
		}

		private void Events_DeliveryCancelWithoutConfirm(object sender, RoutedEventArgs e) {
			CancelDelivery(isConfirm: true);
		}

		private void Events_DeliveryCancel(object sender, RoutedEventArgs e) {
			CancelDelivery();
		}

		private void Events_DeliveryCancelSend(object sender, RoutedEventArgs e) {
			// No save is made here; the operation receives the lock token itself.
			deliveryOperationsController.CancelSendDelivery(delivery, false, LockedObjectsToken);
			ViewManager.NavigateToDeliveriesScreenView();
		}

		private void Events_DeliveryLockUI(object sender, RoutedEventArgs e) {
			// PIN sessions lock through the auth-type check; other sessions lock only if
			// BeforeExit allows it.
			if(Controller.Services.CurrentUser.ActiveSession.AuthType == AuthType.Pin) {
				UIEvents.OnLockUIWithCheckAuthType(sender, e);
			} else {
				if(BeforeExit()) {
					UIEvents.OnLockUI(sender, e);
				}
			}
		}

		private void Events_DeliverySwitchToAdditionalOperations(object sender, RoutedEventArgs e) {
			// Pending edits are cancelled before moving to additional operations.
			CancelChangesAndNavigateAfter(() => ViewManager.NavigateToAdditionalOperations());
		}

		private void Events_DeliveryApplyChanges(object sender, RoutedEventArgs routedEventArgs) {
			if(DeliveryApplyChanges()) {
				ViewManager.NavigateToDeliveriesScreenView();
			}
		}

		/// <summary>
		/// Returns true only after the changes are saved, so the caller navigates only then.
		/// </summary>
		private bool DeliveryApplyChanges() {
			Log.Info($"Saving changes made for delivery order {delivery.Builder.ToLogString()}.");

			ApplyDeliveryDataToCustomer();

			if(!CheckIsValidBeforeSaveAndGoToFixIfNeed()) {
				return false;
			}

			if(!CheckAndShowWarningIfCustomerInBlackList()) {
				return false;
			}

			// Null means no ride handling, false means the user refused to cancel the ride, true
			// means the ride is cancelled.
			var (isPositiveCloseRideConfirmation, currentEcsService) = CheckNeedHandleRide();
			if(isPositiveCloseRideConfirmation == false) {
				return false;
			}

			if(isPositiveCloseRideConfirmation == true) {
				// Clearing the courier on the delivery goes with cancelling the current ride.
				delivery.ChangeCourier(null);
			}

			// Only new or unconfirmed deliveries run the restriction chain. It includes the delay
			// prediction check, which SendDelivery does not run.
			if(delivery.IsNewOrUnconfirmed) {
				Log.Info("Calling delivery restrictions check.");
				var checkRestrictionsResult = CheckDeliveryRestrictions(true);
				if(checkRestrictionsResult == null) {
					return false;
				}

				if(!ProcessCheckConditionResult(checkRestrictionsResult)) {
					return false;
				}

				if(!CheckDeliveryDelayPredictionAndShowMessageIfNeeded(checkRestrictionsResult.DeliveryDurationInMinutes)) {
					return false;
				}
				
				if(HandleAutoAdditionAndDeliveryCost(checkRestrictionsResult)) {
					return false;
				}

				if(UpdateTimeAfterDeliveryRestrictionsCheck(checkRestrictionsResult.DeliveryDurationInMinutes)) {
					return false;
				}
			}

			if(delivery.IsDirty || delivery.OrderIsDirty) {
				// A problem delivery needs confirmation only when something changed and it was not
				// confirmed before.
				if(delivery.HasProblem && !delivery.ConfirmSaveProblemDelivery && !CheckIsProblemDeliveryConfirmed()) {
					return false;
				}
			}

			// Both flags are cleared before saving so the next edit asks again.
			delivery.ConfirmSaveProblemDelivery = false;
			delivery.CancelEcsCourierAndRideWarningShown = false;

			SaveChanges();

			// The ECS courier is assigned after the first save; the second save then carries it to
			// the service.
			if(currentEcsService != null) {
				AssignDeliveryNewEcsCourier(currentEcsService);
			}

			// Saved again to inform ECS about the new courier.
			if(currentEcsService != null) {
				SaveChanges();
			}

			return true;
		}

		/// <summary>
		/// Detects an address change by comparing only House and Building of the builder's address
		/// with the current one. A null builder address counts as unchanged.
		/// </summary>
		private (bool? IsPositiveCloseRideConfirmation, IExternalCourierService CurrentEcsService) CheckNeedHandleRide() {
			var newBuilder = delivery.Builder.Delivery.Address;
			if(newBuilder == null || (newBuilder.House == delivery.Address.House && newBuilder.Building == delivery.Address.Building)) {
				return ValueTuple.Create(null as bool?, null as IExternalCourierService);
			}

			var ride = TryGetRide();
			if(ride == null) {
				return ValueTuple.Create(null as bool?, null as IExternalCourierService);
			}

			// The cancel warning is skipped once shown; refusing it returns false with no service.
			if(!delivery.CancelEcsCourierAndRideWarningShown) {
				var message = deliveryOperationsController.GetRideCancelationMessage(ride, true);
				if(!MessageBox.ShowOkCancel(message)) {
					return ValueTuple.Create(false as bool?, null as IExternalCourierService);
				}
			}

			IExternalCourierService ecsService = null;

			// For an unpaid ride the current courier's external service is returned for
			// reassignment; this expects a courier with an external courier. A paid ride returns
			// true with no service.
			if(!ride.IsPaidStatus) {
				// delivery builder is already updated with new stuff
				ecsService = delivery.Courier.ExternalCourier.Service;
			}

			return ValueTuple.Create(true as bool?, ecsService);
		}

		/// <summary>
		/// Copies each field of the given service into a new ExternalCourierService, wraps it in a
		/// new Courier and sets it with ChangeCourier.
		/// </summary>
		private void AssignDeliveryNewEcsCourier(IExternalCourierService currentEcsService) {
			// нельзя просто a-courier.CurrentEcsService = newEcsService
			// тк при переходе между экранами билдер делверис затирается и теряется инфа о курьере ECS
			// здесь после пересоздание курьера, мы копируем его на билдер делверис
			// иначе приедет ECS delete event и в сервисе ECS опять будет удален курьер 
			var courier = new Brarovo.CashServer.Services.Data.Deliveries.Courier(new ExternalCourierServiceData(
				new ExternalCourierService(
				currentEcsService.Id,
				currentEcsService.Name,
				currentEcsService.DeliveryOfferId,
				currentEcsService.ProviderId,
				currentEcsService.IsActive,
				currentEcsService.Image,
				currentEcsService.AdditionalInfo)));
			delivery.ChangeCourier(courier);

			Log.DebugFormat("Delivery #{0} {1} is assigned a new ECS courier and to be saved (again) to inform ECS to create a new ride for this delivery.",
				delivery.Number, delivery.Id);
		}

		/// <summary>
		/// Allowed results pass directly, or after a yes/no when Attention is set. Denied results
		/// pass after a yes/no for users with the bypass permission. Other users must authorize
		/// that permission in a prompt, and a null result means refusal.
		/// </summary>
		private bool ProcessCheckConditionResult(CheckConditionResult result) {
			if(result.Allow) {
				if(result.Attention.IsNullOrEmpty()) {
					return true;
				}
				var saveDeliveryAnswer = MessageBox.ShowYesNo(
					string.Format(BrdLocalResources.SaveDeliveryConfirmation, result.Attention, Environment.NewLine), CommonUILocalResources.Warning);
				Log.DebugFormat("CheckConditionResult is Allow, but Attention field is not empty. User chose {0} go on saving the order.", saveDeliveryAnswer ? "to" : "not to");
				return saveDeliveryAnswer;
			} 
			if(CurrentUser.Allowed(Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS)) {
				if(MessageBox.ShowYesNo(
					string.Format(BrdLocalResources.SaveDeliveryConfirmation, result.Error, Environment.NewLine), CommonUILocalResources.Warning)) {
					Log.Debug("CheckConditionResult is Error but user has right CAN_BYPASS_DELIVERY_RESTRICTIONS and chose to go on saving the order.");
					return true;
				}
				Log.Debug("CheckConditionResult is Error. User has right CAN_BYPASS_DELIVERY_RESTRICTIONS, but chose not to go on saving the order.");
				return false;
			}
			var authData = MessageBox.ShowCheckPermission(Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS,
				string.Format(BrdLocalResources.SaveDeliveryConfirmationWithPermission, result.Error, Environment.NewLine,
					Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS.GetLocalName()));
			var saveDeliveryForced = authData != null;
			Log.Debug(
				"CheckConditionResult is Error, " +
				(saveDeliveryForced
					? $"but user = {authData.InfoText} has right CAN_BYPASS_DELIVERY_RESTRICTIONS and chose to go on saving the order."
					: "order will not be saved."));
			return saveDeliveryForced;
		}

		/// <param name="isConfirm">Delivery is under confirm process.</param>
		private bool UpdateTimeAfterDeliveryRestrictionsCheck(long? deliveryDuration, bool isConfirm = false) {
			Log.Info($"Trying to update delivery time for delivery order {delivery.Builder.ToLogString()}. " +
				     $"Delivery duration = {deliveryDuration} isConfirm = {isConfirm}.");
			// Without a duration nothing changes and the caller continues.
			if(!deliveryDuration.HasValue) {
				return false;
			}

			Log.Info($"Replacing DeliveryDuration: Old = {delivery.DeliveryDurationInMinutes}, New = {deliveryDuration}.");
			delivery.DeliveryDurationInMinutes = deliveryDuration;

			// The time is kept when the user set it, or the delivery is neither new nor had its
			// service type changed. It is also kept when prediction is enabled with a predicted
			// time and this is not a confirmation.
			var isDelayPredictionOn = delivery.PredictedDeliveryTime.HasValue &&
				Controller.Services.RmsConfig.DeliveryDelayPredictionEnabled.Value == DeliveryDelayPredictionServiceMode.Enable;

			//Если в RMS - Предсказание времени доставки включено - система не будет пересчитывать - время позже - чтобы не мешать предсказывать время Deliverydelayprediction
			//Если в RMS - Предсказание времени доставки выключено - если мы подтверждаем - проводим расчет на всякий случай
			//Если новый - нужно рассчитать сразу - чтобы показать посчитанное время на карточке сразу

			if(delivery.DeliveryDateWasSetByUser || (!(delivery.IsNew || isOrderServiceTypeChanged) || (isDelayPredictionOn && !isConfirm))) {
				Log.Info(
					$"Delivery time is not changed, because params are: isDelayPredictionOn = {isDelayPredictionOn}. " +
					$"IsOrderServiceTypeChanged = {isOrderServiceTypeChanged}. IsNew = {delivery.IsNew}.");
				return false;
			}

			var oldDeliveryDate = delivery.DateTime;
			// The sum is captured before the date change so ShowWarningIfSumChanged can compare it
			// afterwards.
			var oldSum = Controller.Services.Orders.GetFullSum(delivery.Order?.Builder.ToBaseOrder() ?? delivery.ClosedOrderInfo.BaseOrder);
			// After a service type change the status-based rule applies; otherwise the time is now
			// plus the duration.
			var newDeliveryDate = isOrderServiceTypeChanged ? GetDateTimeAfterOrderTypeChange(deliveryDuration.Value) : ModelFactory.CurrentTime.CurrentTime.AddMinutes(deliveryDuration.Value);
			// Outside confirmation the new time always applies. During confirmation it applies
			// only if it is more than WarnInterval later and the user agrees.
			if(!isConfirm || (newDeliveryDate - oldDeliveryDate > WarnInterval && MessageBox.ShowYesNo(string.Format(BrdLocalResources.ChangeDeliveryTimeOnPlannedTime, newDeliveryDate)))) {
				Log.Info($"Replacing delivery order DateTime: Old = {delivery.DateTime}, New = {newDeliveryDate}.");
				delivery.ChangeDateTime(newDeliveryDate);
			}

			ShowWarningIfDeliveryTimeChangedALot(oldDeliveryDate);

			ShowWarningIfSumChanged(oldSum);

			// Resetting the flag makes later checks use the plain now-plus-duration rule. The
			// result compares absolute change, so old and new 18:00 give false.
			isOrderServiceTypeChanged = false;

			//здесь (Self service -> Delivery) возможна ситуация, когда все изменилось, но новое время точь-в-точь такое же, как и старое.
			return (delivery.DateTime - oldDeliveryDate).Duration() > WarnInterval;
		}

		private void ShowWarningIfSumChanged(decimal oldSum) {
			var orderAfterRestrictionsCheck = delivery.Order?.Builder.ToBaseOrder() ?? delivery.ClosedOrderInfo.BaseOrder;
			var newSum = Controller.Services.Orders.GetFullSum(orderAfterRestrictionsCheck);
			if(newSum != oldSum) {
				MessageBox.ShowOk(string.Format(BrdLocalResources.WarningMessageFormat, BrdLocalResources.OrderSumWasChanged), BrdLocalResources.DeliveryMessagesCaption);
			}
		}

		private void ShowWarningIfDeliveryTimeChangedALot(DateTime oldTime) {
			// Duration() makes the difference absolute, so moving earlier or later both warn.
			if((oldTime - delivery.DateTime).Duration() > WarnInterval) {
				MessageBox.ShowOk(string.Format(BrdLocalResources.WarningMessageFormat, BrdLocalResources.DeliveryTimeWasChangedAccordingToSettings),
					BrdLocalResources.DeliveryMessagesCaption);
			}
		}

		/// <summary>
		/// Проверяем целесообразность вызова проверки ограничений доставки.
		/// Если заказ не новый и представление валидно, то вызываем.
		/// </summary>
		private bool CanCheckDeliveryRestrictions() {
			// New deliveries are never checked here; existing ones only with valid order and
			// delivery input.
			if(delivery.IsNew) {
				return false;
			}
			return delivery.IsValidDeliveryOrderInput && delivery.IsValidDeliveryDataInput;
		}

		#endregion
	}
}
