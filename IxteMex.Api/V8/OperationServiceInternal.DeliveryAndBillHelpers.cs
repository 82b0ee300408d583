extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Data.Deliveries;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using ApiOrderStatus = IxteMexApiV8::IxteMex.Api.Data.Orders.OrderStatus;
using BaseDiscountTypeExtensions = Brarovo.CashServer.Services.Extensions.BaseDiscountTypeExtensions;
using DeliveryBillPrintTimeOption = Brarovo.Data.DeliveryBillPrintTimeOption;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using IOrderCookingItem = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderCookingItem;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using Permission = Brarovo.Data.Permission;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Api.V8 {
	using IxteMexApiV8::IxteMex.Api;

	// The private helpers that V8's plug-in calls (OperationServiceInternal.Deliveries, .EditSessionsAndBills, .ExtensionPointsAndMenus, .ClientsAndEditSessionHelpers) run on, as V10 writes them
	// (its OperationServiceInternal.4, .5 and .2.3); CheckLock stands in OperationServiceInternal.ConstructionAndHost, the cancel-bill check in .PaymentAndStornoHelpers.
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Returns null both when the entity has no image and when the saved image source cannot be
		/// found.
		/// </summary>
		private static byte[] GetProductMenuImage(IProductTreeEntity product) {
			var imageId=product.ImageId;
			if(imageId==null)
				return null;

			var imageSource=Services.SavedImages.TryGetImageSource(imageId.Value);
			if(imageSource==null)
				return null;

			return imageSource.ToArray();
		}

		private static bool IsActiveForDeliveriesImpl(IBaseDiscountType discountType) {
			if(discountType==null)
				throw new ArgumentNullException(nameof(discountType));

			var deliverySection=GetDeliverySectionImpl();
			// A discount counts for deliveries only if it is active, applies to the delivery
			// section, and applies to at least one of the courier or self-service order types.
			return BaseDiscountTypeExtensions.IsActive(discountType) && discountType.CanApplyFor(deliverySection) &&
				(discountType.CanApplyFor(OrderServiceTypes.DeliveryByCourier) || discountType.CanApplyFor(OrderServiceTypes.DeliveryPickup));
		}

		private static Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload() {
			return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload(null);
		}

		/// <summary>
		/// The delivery section is taken to be the section of the default table.
		/// </summary>
		private static IRestaurantSection GetDeliverySectionImpl() {
			return Services.Orders.GetDefaultTable().GetSection();
		}

		private static IList<IDeliveryOrderEntity> GetRelatedDeliveryOrders(IDeliveryOrderEntity delivery) {
			return Services.Deliveries.GetSplitDeliveryOrders(delivery).ToList();
		}

		private static bool IsDeliveryActive() {
			return Services.License.IsDeliveryEnabled;
		}

		private static bool IsOrderHasVatInvoice(Guid orderId) {
			var order=Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
			// An existing VatInvoiceInfo, or a per-guest DetailedVatInvoiceInfo under a split by
			// products or by seats, counts even when VAT invoice printing is turned off. An
			// unknown orderId gives null, and the method then returns false.
			if (order?.VatInvoiceInfo != null ||
				((order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish || order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.ByGuests) &&
				order.Guests.Any(g => order.DetailedVatInvoiceInfo?.ContainsKey(g.Id) ?? false)))
				return true;

			// The invoice parameters checked below count only when VAT invoice printing is
			// required.
			if (!Services.VatInvoice.IsNeedPrintVatInvoice)
				return false;
			
			if ((order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.SplitByDish || order?.PaymentSplitMode == Brarovo.CashServer.Services.Data.PaymentSplitMode.ByGuests) &&
				order.Guests.Any(g => order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false))
				return true;

			return order?.VatInvoiceParameters != null;
		}

		private static bool IsDeliveryConfirmationActive() {
			var deliveryConfirmationSettings=Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
			return deliveryConfirmationSettings != null && deliveryConfirmationSettings.IsConfirmationEnabled;
		}


		private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user) {
			// CANCELLED passes this check as well as NEW, so an order that is already cancelled
			// can go through cancellation again.
			if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.Cancelled))
				throw new CannotCancelNotNewDeliveryException(order.Id);

			EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
		}

		private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause, String cancelComment) {
			if (cancelCause.Deleted)
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");

			// Every check runs under the lock, so the status and permissions are evaluated on the
			// order as it stands while it is locked.
			using (var lockHolder=GetLockSilent(order)) {
				CheckLock(lockHolder);
				CheckDeliveryCanBeCanceled(order, user);
				// The delivery-specific checks come first, so a delivery that is not new fails
				// with CannotCancelNotNewDeliveryException before the general order-deletion rules
				// are applied.
				CheckOrderCanBeDeleted(order, user);

				// The cancellation time is local server time.
				var deliveryCancellationParams=new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
				DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, deliveryCancellationParams);
			}
		}

		private void PrepareDeliveryForSending(IUser user, IDeliveryOrderEntity order, Boolean throwOnChanges) {
			if (Services.Config.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
				throw new NotSupportedException("Method PrepareDeliveryForSending supported only for DeliveryPaymentTimeOption == BeforeClosing.");

			Log.Debug($"Preparing delivery order #{order.Number} ({order.Id}) for sending...");
			using (var lockHolder=GetLockSilent(order)) {
				CheckLock(lockHolder);

				if(order.IsSelfService())
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be prepared for sending.");

				// Only NEW deliveries get this far, so a delivery that is already WAITING cannot
				// be billed a second time through this path.
				if(order.Delivery.Status!=DeliveryStatus.New)
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only new deliveries can be prepared for sending.");

				// Deleted items are ignored. An order that holds only deleted items is treated as
				// empty.
				var items=order.Items.WhereNotDeleted().ToList();
				if(items.IsEmpty())
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) is empty. Either cancel the delivery using {nameof(CancelNewDelivery)} method or add products to prepare them for sending.");

				// Every remaining item must already be printed before the order is billed.
				if(items.Any(i => !i.Printed()))
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) contains non-printed items. Print them using {nameof(PrintOrderItems)} method before preparing delivery for sending.");

				EditSessionWriter.CheckPermission(user, "prepare delivery for sending", Permission.CAN_APPROVE_DELIVERY);

				var builder=order.CreateBuilder();
				// Restriction checks run on the builder, and they provide the operator and zone
				// that auto-addition uses.
				var (operatorId, deliveryZone)=CheckDeliveryRestrictions(builder, user, "send the delivery");

				var orderChanged=HandleAutoAddition(builder, user, operatorId, deliveryZone);
				// When throwOnChanges is false, items added by auto-addition are not saved
				// separately. They go straight into billing and are saved along with the final
				// status change.
				if (orderChanged && throwOnChanges) {
					// We must save this order to make this operation repeatable
					builder.ToBaseOrder().Save(lockHolder.LockedObjects);

					throw new EntityModifiedException(builder.Id, $"Order #{builder.Number} ({builder}) has been changed according to the product auto-addition settings. Call this method again if you are ok with that changes.");
				}

				try {
					Services.Orders.Bill(builder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
				} catch (BillOperationException e) {
					throw new EntityUsingException(order.Id, "Can't bill order. " + e.Message);
				}
				// The status becomes WAITING only after Bill succeeds. If billing throws, nothing
				// is saved here, so the delivery stays NEW and can be prepared again.
				builder.Delivery.Status=DeliveryStatus.Waiting;

				builder.ToBaseOrder().Save(lockHolder.LockedObjects);
				Log.Debug($"Order #{order.Number} ({order.Id}) is now waiting for sending");
			}
		}

		private void SendDelivery(IUser user, IDeliveryOrderEntity order) {
			Log.Debug($"Sending delivery order #{order.Number} ({order.Id})...");
			using (var lockHolder=GetLockSilent(order)) {
				CheckLock(lockHolder);

				// Pick-up orders are rejected even when their status is WAITING.
				if(order.IsSelfService())
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be sent.");

				if(order.Delivery.Status!=DeliveryStatus.Waiting)
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only waiting deliveries can be sent.");

				EditSessionWriter.CheckDeliveryCourierAssigned(order);

				// Any single reason returned by extensions aborts sending. All the reasons are
				// joined one per line in the exception message.
				var reasons=Services.ApiExtensions.Notifications.OnBeforeDeliverySend(order, null);
				if (reasons.Count>0)
					throw new OperationCanceledException(String.Join(Environment.NewLine, reasons));

				Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);
				var builder=order.CreateBuilder();
				// The delivery bill is printed here only when the printed bill is out of date and
				// printing is not tied to order payment.
				if(!order.Delivery.IsPrintedBillActual && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption!=DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
					PrintDeliveryBillInternal(user, builder);

				// LastSendTime and the SENT status are saved together in one Save call under the
				// same lock.
				builder.Delivery.LastSendTime=DateTime.Now;
				builder.Delivery.Status=DeliveryStatus.OnWay;
				builder.ToBaseOrder().Save(lockHolder.LockedObjects);
			}
		}

		private void PrintDeliveryBill(IUser user, IDeliveryOrderEntity order) {
			var deliveryBillPrintTimeOption = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;
			// A manual print is allowed only when the setting is MANUALLY. Under the other options
			// the bill is printed by the system, for example when cooking starts.
			if (deliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.MANUALLY) {
				throw new InvalidOperationException($"Cannot print delivery bill manually, because delivery bill print " +
																						$"time option is set to {deliveryBillPrintTimeOption.ToApi()}. Use " +
																						$"{nameof(DeliverySettings.DeliveryBillPrintTimeOption)} to check how should " +
																						"delivery bill be printed — manually or automatically.");
			}
			// The order must be locked before the builder is created, so that the save below
			// writes through the same locked objects.
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();
				// The order is saved only when the service reports that the print changed it.
				if (PrintDeliveryBillInternal(user, orderBuilder)) {
					orderBuilder.ToBaseOrder().Save(lockInfo.LockedObjects);
				}
			}
		}

		private bool PrintDeliveryBillInternal(IUser user, IDeliveryOrderBuilder order) {
			if (order.Delivery.Status.In(
				    DeliveryStatus.Delivered,
				    DeliveryStatus.Cancelled,
				    DeliveryStatus.Closed)) {
				throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id})" +
																						$" which delivery status is {order.Delivery.Status}.");
			}

			// A delivery bill needs every included item already sent to the kitchen. One unprinted
			// item blocks the bill.
			if (Services.Orders.GetIncludedItems(order).Any(i => !i.Printed())) {
				throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) with " +
																						"non-printed items. Print items using " +
																						$"{nameof(PrintOrderItems)} before printing " +
																						"delivery bill.");
			}
			// A bill that has already been printed and is still actual can only be reprinted with
			// CAN_PRINT_BILL_AGAIN.
			if (order.Delivery.IsPrintedBillActual) {
				EditSessionWriter.CheckPermission(
					user,
					"repeat delivery bill printing",
					Permission.CAN_PRINT_BILL_AGAIN);
			}
			return Services.Deliveries.PrintDeliveryBill(order);
		}

		/// <summary>
		/// Delivery restrictions do not block the action on their own. A failing check only demands
		/// CAN_BYPASS_DELIVERY_RESTRICTIONS from the user, and the product and cost are returned
		/// either way. actionString names the action in the permission error.
		/// </summary>
		internal static (Guid? DeliveryServiceProductId, decimal? DeliveryCost) CheckDeliveryRestrictions(
			IDeliveryOrderBuilder orderBuilder,
			IUser user,
			string actionString) {
			var result = Services.Deliveries.CheckDeliveryRestrictions(
				orderBuilder,
				ServiceBackgroundRunner.Silent);
			if (!result.Allow) {
				EditSessionWriter.CheckPermission(
					user,
					actionString,
					Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
			}
			return (result.DeliveryServiceProductId, result.DeliveryCost);
		}

		internal static bool HandleAutoAddition(
			IDeliveryOrderBuilder orderBuilder,
			IUser user,
			Guid? deliveryServiceProductId,
			decimal? deliveryCost) {
			
			// A delivery service product can be auto-added only if it has a cooking place type
			// that the section can resolve for that product. Otherwise a constraint violation is
			// thrown; this never returns false.
			bool CheckCookingPlaceType(IProduct product, IRestaurantSection section) {
				if (product.CookingPlaceType == null) {
					throw new ConstraintViolationException(
						$"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) " +
						"because the product doesn't have cooking place type.");
				}
				if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null) {
					throw new ConstraintViolationException(
						$"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) " +
						$"because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
				}
				return true;
			}

			var isOrderModified = Services.Deliveries.HandleAutoAdditionAndDeliveryCost(
				orderBuilder,
				deliveryServiceProductId,
				user,
				CheckCookingPlaceType);
			// The web delivery cost is handled only when a web restrictions provider is
			// registered. The results are OR-combined, so the order counts as modified if either
			// step changed it.
			if (Services.ApiExtensions.HasWebDeliveryRestrictionsProvider) {
				isOrderModified |= Services.Deliveries.HandleDeliveryCostForWeb(
					orderBuilder,
					deliveryServiceProductId,
					deliveryCost,
					user,
					CheckCookingPlaceType);
			}
			return isOrderModified;
		}

		private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime) {
			Services.Messages.AddErrorMessage(
				message,
				sender,
				expireTime,
				MessagesHelper.ShouldRemember(expireTime));
		}

		private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime) {
			Services.Messages.AddWarningMessage(
				message,
				sender,
				expireTime,
				MessagesHelper.ShouldRemember(expireTime));
		}

		private static void AddNotificationMessageImpl(
			string message,
			string sender,
			TimeSpan? expireTime) {
			Services.Messages.AddNotificationMessage(
				message,
				sender,
				expireTime,
				MessagesHelper.ShouldRemember(expireTime));
		}
		
		private void PrintOrderItems(
			IUser user,
			IBaseOrderEntity order,
			IReadOnlyCollection<IOrderCookingItem> orderItems) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();
				var productsConverter = EditSessionWriter.ConvertOrderCookingItems(orderItems, orderBuilder);

				// The converted items are materialized once, so the checks below and the print all
				// use the same list.
				var products = productsConverter.ToList();

				if (products.IsEmpty()) {
					throw new ArgumentException("Products list is empty.", nameof(orderItems));
				}
				if (products.Any(product => product.IsDeleted())) {
					throw new ConstraintViolationException("Cannot print deleted items.");
				}

				// These checks run after the item checks, so an empty or deleted selection is
				// reported before status or permission errors.
				EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnServicePrint);
				var printerSelection = new PluginPermissionChecker(
					user,
					message => new PermissionDeniedException(
						$"Method OperationService.{nameof(PrintOrderItems)} was called " +
						message));
				var printResult = Services.Orders.CheckAndPrint(orderBuilder, products.Cast<IRootOrderItemBuilder>().ToList(), printerSelection, lockInfo.LockedObjects);
				// Any result other than SUCCESS is turned into an exception, so callers never see
				// a partial result.
				if (printResult.ResultType != ServicePrintResultType.Success) {
					throw new EntityUsingException(
						orderBuilder.Id,
						$"Order item products print operation failed: {printResult.ErrorMessage}.");
				}

				// Only a builder whose delivery bill is not yet actual triggers the automatic
				// print, and only under the AT_COOKING_STARTED option. This runs after the kitchen
				// print, so the all-items-printed check inside PrintDeliveryBillInternal can pass.
				// The order is saved only if that print reports a change.
				if (orderBuilder is IDeliveryOrderBuilder deliveryOrderBuilder &&
				    !deliveryOrderBuilder.Delivery.IsPrintedBillActual &&
				    Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED &&
				    PrintDeliveryBillInternal(user, deliveryOrderBuilder)) {
					deliveryOrderBuilder.ToBaseOrder().Save(lockInfo.LockedObjects);
				}
			}
		}

		private bool PrintOnPrintingDevice(IPrintingDeviceInfo printer, Document document) {
			if (printer == null) {
				throw new ArgumentNullException(nameof(printer));
			}
			if (document == null) {
				throw new ArgumentNullException(nameof(document));
			}
			return PrinterService.PrintOnPrintingDevice(
				new KeyValuePair<Guid, string>(printer.Id, printer.FriendlyName),
				document.Markup);
		}

		private void PrintBillCheque(
			IUser user,
			IBaseOrderEntity order,
			PrinterSelectionMode printerSelectionMode) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);
				// The status is read from the entity before billing, because billing moves the
				// builder to BILLED. The flag then tells the print manager whether this is a
				// repeat print.
				var isOrderAlreadyBilled = order.Status == OrderStatus.BILL;
				if (!isOrderAlreadyBilled) {
					// An order that is already billed is not billed again; only its bill is
					// reprinted. A billing failure is rethrown as an entity-using error carrying
					// the original message.
					try {
						Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockInfo.LockedObjects);
					} catch (BillOperationException e) {
						throw new EntityUsingException(order.Id, $"Can't bill order. {e.Message}");
					}
				}
				global::IxteMex.Api.PrintManager.Instance.PrintBill(
					orderBuilder,
					user,
					isOrderAlreadyBilled,
					allowTerminalOverride: printerSelectionMode != PrinterSelectionMode.ASK);
			}
		}

		private string BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();
				PrecheckBillOperation(user, orderBuilder);
				// Unlike PrintBillCheque, this method bills the order even when it is already
				// BILLED. A repeat therefore needs CAN_PRINT_BILL_AGAIN up front.
				if (orderBuilder.Status == OrderStatus.BILL && !user.Allowed(Permission.CAN_PRINT_BILL_AGAIN)) {
					throw new PermissionDeniedException(
						$"Printing bill cheque for order in status {ApiOrderStatus.Bill} " +
						$"requires permission {Permission.CAN_PRINT_BILL_AGAIN}",
						new[] { Permission.CAN_PRINT_BILL_AGAIN.Code },
						new[] { Permission.CAN_PRINT_BILL_AGAIN.LocalName });
				}
				try {
					Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockInfo.LockedObjects);
				} catch (BillOperationException e) {
					throw new EntityUsingException(order.Id, $"Can't bill order. {e.Message}");
				}
				return global::IxteMex.Api.PrintManager.Instance.GetBillChequeText(orderBuilder, user, tapeWidth);
			}
		}

		private void CancelBill(IUser user, IBaseOrderEntity order) {
			using (var lockInfo = GetLockSilent(order)) {
				CheckLock(lockInfo);
				var orderBuilder = order.CreateBuilder();

				// When the config skips authorization, the CAN_CANCEL_BILL permission is not
				// required.
				var unconfirmedBillCancellation = Services.Config.DoNotAuthorizeBillCancellation;
				PrecheckCancelBillOperation(user, orderBuilder, unconfirmedBillCancellation);
				// The cash register is notified before the bill is cancelled. The call is not
				// awaited here.
				Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder, user, false, true);
				Services.Orders.CancelBill(orderBuilder, user, unconfirmedBillCancellation, lockInfo.LockedObjects);
			}
		}

		private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder) {
			EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
			if (orderBuilder is IDeliveryOrderBuilder) {
				throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");
			}
			// Billing someone else's order needs CAN_PRINT_OTHERS_TABLES_BILL, unless the user is
			// on the same waiter team. CAN_PRINT_BILL is required in every case.
			if (user != orderBuilder.Waiter &&
			    !WaiterTeamHelper.IsSameWaiterTeam(user, orderBuilder.Waiter) &&
			    !user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName} permission to bill others orders.",
					new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code },
					new[] { Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName });
			}
			if (!user.Allowed(Permission.CAN_PRINT_BILL)) {
				throw new PermissionDeniedException(
					$"Access denied. User must have {Permission.CAN_PRINT_BILL.LocalName} permission to bill order.",
					new[] { Permission.CAN_PRINT_BILL.Code },
					new[] { Permission.CAN_PRINT_BILL.LocalName });
			}
			// The order access check applies only when the user is the order's own waiter.
			if (user == orderBuilder.Waiter) {
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
			}

			if (Services.Orders.GetIncludedItems(orderBuilder).IsEmpty()) {
				throw new ConstraintViolationException("Cannot print bill cheque for empty order.");
			}
			// Every product that is not deleted must have its commodity mark scanned; the first
			// one missing it is named in the error.
			if (orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault() is var productWithoutSelectedMark and not null) {
				throw new ConstraintViolationException("Cannot print bill cheque for order " +
				                                       $"({orderBuilder.ToLogString()}) with unscanned product's mark ({productWithoutSelectedMark.ToLogString()}).");
			}
			if (Services.Orders.GetNotPrintedItems(orderBuilder).Any()) {
				throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print " +
																							 "all order items with PrintOrderItemProducts method before.");
			}
			if (orderBuilder.ReserveId != Guid.Empty) {
				var reserve = Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);
				// A banquet reserve blocks billing until it is PAID. A reserve that is not a
				// banquet does not.
				if (reserve.IsBanquet && reserve.Status != ReserveStatus.Pay) {
					throw new ConstraintViolationException(
						$"Cannot print bill cheque for banquet in status {reserve.Status.ToApiReserveStatus()}.");
				}
			}
			if (orderBuilder.Waiter == null) {
				throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");
			}
			EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.Bill);
			EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder, user, null, null, null);
		}

		private void StartCourseCooking(IUser user, IBaseOrderEntity order, IxteMexApiV8::IxteMex.Api.Data.Orders.OrderItemCourse course)
		{
			// The same course range as StartProductsCooking: delayed start is for courses 2 through 20.
			int courseNumber = (int)course;
			if (courseNumber < 2 || courseNumber > 20)
			{
				throw new ConstraintViolationException("Invalid course {0}. Delayed cooking start is supported for courses [2; {1}] only.", new object[]
				{
					courseNumber,
					20
				});
			}
			using (ILockHolder lockHolder = this.GetLockSilent(new ILockable[]
			{
				order
			}))
			{
				CheckLock(lockHolder);
				EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
				IBaseOrderBuilder orderBuilder = order.CreateBuilder();
				EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);
				// The course's items already printed to the kitchen whose cooking has not started.
				List<ICookingOrderItemBuilder> source = orderBuilder.Items.OfType<ICookingOrderItemBuilder>()
					.Where((ICookingOrderItemBuilder cookingOrderItem) => cookingOrderItem.Course == courseNumber && !cookingOrderItem.IsDeleted()
						&& cookingOrderItem.PrintTime.HasValue && cookingOrderItem.CookingStartTime == null)
					.ToList();
				if (source.Count == 0)
				{
					throw new ConstraintViolationException("Order has no printed products of course {0} whose cooking hasn't started yet.", new object[]
					{
						courseNumber
					});
				}
				global::IxteMex.Api.PrintManager.Instance.PrintProductsServeCheque(order, source, Services.Orders.CreatePrinterCounter(orderBuilder));
				Services.Orders.StartProductsCooking(orderBuilder, source, true, lockHolder.LockedObjects);
			}
		}
	}
}
