/*
 * Implements delivery-order lifecycle operations and printing helpers for the V9 API service. The
 * operations are cancelling a new delivery, billing it and marking it ready to send, sending it,
 * undoing a send, printing delivery bills and kitchen items, plus checks for VAT invoices and
 * delivery confirmation. Each mutating method locks the order with GetLockSilent and lets
 * CheckLock reject a failed lock. It then validates order type, delivery status and user
 * permissions, edits a builder created from the order, and saves it with the holder's locked
 * objects. PrintDeliveryBillInternal is shared by SendDelivery, PrintDeliveryBill and
 * PrintOrderItems, and its true result is the caller's signal to save.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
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
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns true when the order already has invoice info, either for the whole order or per
		/// guest in the two split modes. Pending invoice parameters count only when the service
		/// reports that invoices must be printed. A missing order makes every null-conditional
		/// check fail, so the method ends with false.
		/// </summary>
		private static bool IsOrderHasVatInvoice(Guid orderId)
		{
			var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
			if (order?.VatInvoiceInfo != null)
			{
				return true;
			}
			if (order?.PaymentSplitMode == PaymentSplitMode.BY_ONE_PERSON ||
				order?.PaymentSplitMode == PaymentSplitMode.BY_LAST_PERSON)
			{
				// Reaching here means the split mode matched, which a null order cannot do, so
				// order and Guests are dereferenced without null checks.
				var guests = order.Guests;
				if (guests.Any(g => order.DetailedVatInvoiceInfo?.ContainsKey(g.Id) ?? false))
				{
					return true;
				}
			}
			// Stored invoice info above is reported regardless of this setting, while parameters
			// below only matter when printing is required.
			if (!Services.VatInvoice.IsNeedPrintVatInvoice)
			{
				return false;
			}
			if (order?.PaymentSplitMode == PaymentSplitMode.BY_ONE_PERSON ||
				order?.PaymentSplitMode == PaymentSplitMode.BY_LAST_PERSON)
			{
				var guests = order.Guests;
				if (guests.Any(g => order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false))
				{
					return true;
				}
			}
			return order?.VatInvoiceParameters != null;
		}

		/// <summary>
		/// A missing settings singleton is treated the same as confirmation being disabled.
		/// </summary>
		private static bool IsDeliveryConfirmationActive()
		{
			var deliverySettings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
			return deliverySettings != null && deliverySettings.IsConfirmationEnabled;
		}

		/// <summary>
		/// Every locked operation calls this first, so nothing is validated or saved while another
		/// session holds the order.
		/// </summary>
		private static void CheckLock(ILockHolder lockHolder)
		{
			if (!lockHolder.IsSuccessLock)
			{
				throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
			}
		}

		/// <summary>
		/// Only NEW or UNCONFIRMED deliveries qualify. Status is checked before permission, so a
		/// delivery in a later status fails with CannotCancelNotNewDeliveryException even for users
		/// lacking the cancel permission.
		/// </summary>
		private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user)
		{
			if (order.Delivery.Status.NotIn(DeliveryStatus.NEW, DeliveryStatus.UNCONFIRMED))
			{
				throw new CannotCancelNotNewDeliveryException(order.Id);
			}

			EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
		}

		private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause, string cancelComment)
		{
			// A deleted cancel cause is rejected before any lock is taken.
			if (cancelCause.Deleted)
			{
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
			}
			// The status, permission and delete checks all run under the lock, so the order cannot
			// change between validation and DeleteOrderImpl.
			using (ILockHolder holder = GetLockSilent(order))
			{
				CheckLock(holder);
				CheckDeliveryCanBeCanceled(order, user);
				CheckOrderCanBeDeleted(order, user, true);
				var cancellationParams = new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
				DeleteOrderImpl(user, order.CreateBuilder(), holder.LockedObjects, cancellationParams);
			}
		}

		/// <summary>
		/// Moves a NEW courier delivery to WAITING by billing it. With throwOnChanges set, any
		/// auto-addition change is saved and reported as EntityModifiedException instead of
		/// billing, so the caller can review the order and call again.
		/// </summary>
		private void PrepareDeliveryForSending(IUser user, IDeliveryOrderEntity order, bool throwOnChanges)
		{
			// Only the mode where payment happens at delivery close supports this step.
			if (Services.Config.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
			{
				throw new NotSupportedException("Method PrepareDeliveryForSending supported only for DeliveryPaymentTimeOption == BeforeClosing.");
			}

			Log.Debug($"Preparing delivery order #{order.Number} ({order.Id}) for sending...");

			using (ILockHolder holder = GetLockSilent(order))
			{
				CheckLock(holder);

				if (order.IsSelfService())
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be prepared for sending.");
				}

				if (order.Delivery.Status != DeliveryStatus.NEW)
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only new deliveries can be prepared for sending.");
				}

				// Deleted items are ignored, so an order with only deleted items counts as empty.
				// Every remaining item must already be printed.
				var items = order.Items.WhereNotDeleted().ToList();

				if (items.IsEmpty())
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) is empty. Either cancel the delivery using {nameof(CancelNewDelivery)} method or add products to prepare them for sending.");
				}

				if (items.Any(item => !item.Printed()))
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) contains non-printed items. Print them using {nameof(PrintOrderItems)} method before preparing delivery for sending.");
				}

				EditSessionWriter.CheckPermission(user, "prepare delivery for sending", Permission.CAN_APPROVE_DELIVERY);

				var orderBuilder = order.CreateBuilder();

				// Restriction failures are allowed through only for users with the bypass
				// permission. The returned service product id and cost drive the auto-addition
				// below.
				var (deliveryServiceProductId, deliveryCost) = CheckDeliveryRestrictions(orderBuilder, user, "send the delivery");
				var isChanged = HandleAutoAddition(orderBuilder, user, deliveryServiceProductId, deliveryCost);

				// Changes are saved before throwing, so the next call starts from the already
				// adjusted order rather than redoing the additions.
				if (isChanged && throwOnChanges)
				{
					orderBuilder.ToBaseOrder().Save(holder.LockedObjects);
					throw new EntityModifiedException(orderBuilder.Id, $"Order #{orderBuilder.Number} ({orderBuilder}) has been changed according to the product auto-addition settings. Call this method again if you are ok with that changes.");
				}

				// A billing failure is rethrown as EntityUsingException. The status is still NEW
				// at that point, so nothing in this method has marked the delivery as waiting.
				try
				{
					Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, holder.LockedObjects, billToGlobalNumber: true);
				}
				catch (BillOperationException ex)
				{
					throw new EntityUsingException(order.Id, $"Can't bill order. {ex.Message}");
				}

				// Status becomes WAITING and is saved only after billing succeeded.
				orderBuilder.Delivery.Status = DeliveryStatus.WAITING;
				orderBuilder.ToBaseOrder().Save(holder.LockedObjects);

				Log.Debug($"Order #{order.Number} ({order.Id}) is now waiting for sending");
			}
		}

		/// <summary>
		/// Moves a WAITING courier delivery to SENT. It needs an assigned courier and fires the
		/// delay-prediction event before any changes are made.
		/// </summary>
		private void SendDelivery(IUser user, IDeliveryOrderEntity order)
		{
			Log.Debug($"Sending delivery order #{order.Number} ({order.Id})...");

			using (ILockHolder holder = GetLockSilent(order))
			{
				CheckLock(holder);

				if (order.IsSelfService())
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be sent.");
				}

				if (order.Delivery.Status != DeliveryStatus.WAITING)
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only waiting deliveries can be sent.");
				}

				EditSessionWriter.CheckDeliveryCourierAssigned(order);

				Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);

				var orderBuilder = order.CreateBuilder();

				// The bill is printed here unless it is already current or bills are printed at
				// payment time. The print result is not checked, and the builder is saved below
				// either way.
				if (!order.Delivery.IsPrintedBillActual
					&& Services.Config.DeliverySettings.DeliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
				{
					PrintDeliveryBillInternal(user, orderBuilder);
				}

				// The send time is recorded in local server time.
				orderBuilder.Delivery.LastSendTime = DateTime.Now;
				orderBuilder.Delivery.Status = DeliveryStatus.SENT;
				orderBuilder.ToBaseOrder().Save(holder.LockedObjects);
			}
		}

		/// <summary>
		/// Hands a WAITING, SENT or DELIVERED courier delivery to the delivery service to undo the
		/// send. Unlike the other operations, permission is checked before the lock is taken.
		/// </summary>
		private void CancelSend(IUser user, IDeliveryOrderEntity order)
		{
			if (Services.Config.DeliverySettings.DeliveryPaymentTimeOption != DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE)
			{
				throw new NotSupportedException("Method CancelSend supported only for DeliveryPaymentTimeOption == BeforeClosing.");
			}

			Log.Debug($"Canceling send delivery #{order.Number} ({order.Id})...");

			EditSessionWriter.CheckPermission(user, "cancel send", Permission.CAN_APPROVE_DELIVERY);

			using (ILockHolder holder = GetLockSilent(order))
			{
				CheckLock(holder);

				if (order.IsSelfService())
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be cancel.");
				}

				if (order.Delivery.Status.NotIn(DeliveryStatus.WAITING, DeliveryStatus.SENT, DeliveryStatus.DELIVERED))
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Can cancel only in statuses: {DeliveryStatus.WAITING}, {DeliveryStatus.SENT} or {DeliveryStatus.DELIVERED}.");
				}

				Services.Deliveries.CancelSend(order.CreateBuilder(), user, holder.LockedObjects);
			}
		}

		/// <summary>
		/// Manual bill printing is allowed only when the configured print time option is MANUALLY.
		/// Other options print automatically from SendDelivery or PrintOrderItems.
		/// </summary>
		private void PrintDeliveryBill(IUser user, IDeliveryOrderEntity order)
		{
			var deliveryBillPrintTimeOption = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;
			if (deliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.MANUALLY)
			{
				throw new InvalidOperationException($"Cannot print delivery bill manually, because delivery bill print time option is set to {deliveryBillPrintTimeOption.ToApi()}. Use {nameof(Services.DeliverySettings.DeliveryBillPrintTimeOption)} to check how should delivery bill be printed — manually or automatically.");
			}

			using (ILockHolder holder = GetLockSilent(order))
			{
				CheckLock(holder);

				var orderBuilder = order.CreateBuilder();

				// The order is saved only when the delivery service reports that it printed the
				// bill.
				if (PrintDeliveryBillInternal(user, orderBuilder))
				{
					orderBuilder.ToBaseOrder().Save(holder.LockedObjects);
				}
			}
		}

		/// <summary>
		/// Refuses DELIVERED, CLOSED and CANCELED deliveries and orders with any unprinted included
		/// item. Reprinting an already current bill needs CAN_PRINT_BILL_AGAIN. The boolean from
		/// the delivery service tells callers whether to save.
		/// </summary>
		private bool PrintDeliveryBillInternal(IUser user, IDeliveryOrderBuilder order)
		{
			if (order.Delivery.Status.In(DeliveryStatus.DELIVERED, DeliveryStatus.CLOSED, DeliveryStatus.CANCELED))
			{
				throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) which delivery status is {order.Delivery.Status}.");
			}

			if (Services.Orders.GetIncludedItems(order).Any(i => !i.Printed()))
			{
				throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) with non-printed items. Print items using {nameof(PrintOrderItems)} before printing delivery bill.");
			}

			if (order.Delivery.IsPrintedBillActual)
			{
				EditSessionWriter.CheckPermission(user, "repeat delivery bill printing", Permission.CAN_PRINT_BILL_AGAIN);
			}

			return Services.Deliveries.PrintDeliveryBill(order);
		}

		/// <summary>
		/// actionString appears in the permission error when the restrictions disallow the
		/// delivery. The product id and cost are returned even in that case once the bypass
		/// permission is confirmed.
		/// </summary>
		internal static (Guid? deliveryServiceProductId, decimal? deliveryCost) CheckDeliveryRestrictions(IDeliveryOrderBuilder orderBuilder, IUser user, string actionString)
		{
			var restrictionResult = Services.Deliveries.CheckDeliveryRestrictions(orderBuilder, ServiceBackgroundRunner.Silent);

			if (!restrictionResult.Allow)
			{
				EditSessionWriter.CheckPermission(user, actionString, Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
			}

			return (restrictionResult.DeliveryServiceProductId, restrictionResult.DeliveryCost);
		}

		/// <summary>
		/// Applies product auto-addition and delivery cost to the builder and reports whether
		/// anything changed. The web cost handler runs only when a web delivery restrictions
		/// provider exists.
		/// </summary>
		internal static bool HandleAutoAddition(IDeliveryOrderBuilder orderBuilder, IUser user, Guid? deliveryServiceProductId, decimal? deliveryCost)
		{
			// The filter never returns false. A product without a cooking place type, or one its
			// section cannot resolve, aborts the whole addition with ConstraintViolationException.
			Func<IProduct, IRestaurantSection, bool> ensureHasCookingPlace = (product, section) =>
			{
				if (product.CookingPlaceType == null)
				{
					throw new ConstraintViolationException(
						ConstraintViolationExceptionReason.CanceledByCustomLogic,
						$"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because the product doesn't have cooking place type.");
				}
				if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null)
				{
					throw new ConstraintViolationException(
						ConstraintViolationExceptionReason.CanceledByCustomLogic,
						$"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
				}
				return true;
			};

			var isChanged = Services.Deliveries.HandleAutoAdditionAndDeliveryCost(orderBuilder, deliveryServiceProductId, user, additionFilter: ensureHasCookingPlace);
			if (Services.ApiExtensions.HasWebDeliveryRestrictionsProvider)
			{
				// The non-short-circuit |= keeps a change from the first handler reported even if
				// this one changes nothing.
				isChanged |= Services.Deliveries.HandleDeliveryCostForWeb(orderBuilder, deliveryServiceProductId, deliveryCost, user, additionFilter: ensureHasCookingPlace);
			}
			return isChanged;
		}

		/// <summary>
		/// The three message helpers differ only in severity. Whether a message is remembered is
		/// derived from expireTime by MessagesHelper.ShouldRemember.
		/// </summary>
		private static void AddErrorMessageImpl(string message, string sender, TimeSpan? expireTime)
		{
			Services.Messages.AddErrorMessage(message, sender, expireTime, MessagesHelper.ShouldRemember(expireTime));
		}

		private static void AddWarningMessageImpl(string message, string sender, TimeSpan? expireTime)
		{
			Services.Messages.AddWarningMessage(message, sender, expireTime, MessagesHelper.ShouldRemember(expireTime));
		}

		private static void AddNotificationMessageImpl(string message, string sender, TimeSpan? expireTime)
		{
			Services.Messages.AddNotificationMessage(message, sender, expireTime, MessagesHelper.ShouldRemember(expireTime));
		}

		/// <summary>
		/// Prints the given cooking items for a NEW order the user may access. For deliveries whose
		/// bill prints when cooking starts, it then prints the bill too.
		/// </summary>
		private void PrintOrderItems(IUser user, IBaseOrderEntity order, IReadOnlyCollection<IOrderCookingItem> orderItems)
		{
			using (ILockHolder holder = GetLockSilent(order))
			{
				CheckLock(holder);

				var builder = order.CreateBuilder();

				var items = EditSessionWriter.ConvertOrderCookingItems(orderItems, builder).ToList();
				// Items that do not convert against this builder drop out, so a non-empty input
				// can still end up empty here.
				if (items.IsEmpty())
				{
					throw new ArgumentException("Products list is empty.", nameof(orderItems));
				}

				if (items.Any(i => i.Deleted))
				{
					throw new ConstraintViolationException($"Cannot print deleted items.");
				}

				EditSessionWriter.CheckOrderStatusIsNew(builder.Status);
				EditSessionWriter.CheckOrderAccessPermissions(builder, user);
				EditSessionWriter.CheckOrderTypeFilledIfRequired(builder, OrderTypeFillRequirements.FILLED_FOR_CURRENT_ORDER);

				var authorizationChecker = new PluginPermissionChecker(user);

				var result = Services.Orders.CheckAndPrint(builder, items, authorizationChecker, holder.LockedObjects, supervisorChanged: false);
				if (result.ResultType != ServicePrintResultType.SUCCESS)
				{
					throw new EntityUsingException(builder.Id, $"Order item products print operation failed: {result.ErrorMessage}.");
				}

				// This bill printing runs after the items were already printed.
				// PrintDeliveryBillInternal can still throw on delivery status or other unprinted
				// items, and the builder is saved only if the bill printed.
				if (builder is IDeliveryOrderBuilder deliveryOrderBuilder
					&& !deliveryOrderBuilder.Delivery.IsPrintedBillActual
					&& Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED)
				{
					if (PrintDeliveryBillInternal(user, deliveryOrderBuilder))
					{
						deliveryOrderBuilder.ToBaseOrder().Save(holder.LockedObjects);
					}
				}
			}
		}

		/// <summary>
		/// The printer is passed to PrinterService as an id and friendly name pair. Null arguments
		/// are rejected before the call.
		/// </summary>
		private bool PrintOnPrintingDevice(IPrintingDeviceInfo printer, Document document)
		{
			if (printer == null)
			{
				throw new ArgumentNullException(nameof(printer));
			}

			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			return PrinterService.PrintOnPrintingDevice(new KeyValuePair<Guid, string>(printer.Id, printer.FriendlyName), document);
		}
	}
}
