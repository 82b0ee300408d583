/*
 * Provides quick-menu projection and the delivery order workflow for the API operation service.
 * For a section and weekday, the quick-menu code reads the fast-menu labels and projects each page
 * into a fixed grid of product or product-group items. Each delivery operation follows one order:
 * take a silent lock on the order, reject it through CheckLock if the lock failed, validate order
 * type, delivery status and user permissions, then change an order builder and save it with the
 * locked objects. The courier flow runs New to Waiting (PrepareDeliveryForSending, which bills the
 * order) and then to OnWay (SendDelivery); CancelSend works from Waiting, OnWay or Delivered.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Credentials;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Nomenclature;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using Brarovo.Data.Audit.Actions;
using Brarovo.Data.Kitchen;
using Brarovo.Data.Security;
using Brarovo.Framework;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security;
using IxteMex.Api.Attributes;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Deliveries;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Data.Events;
using Brarovo.Data.Provider;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using Brarovo.CashServer.Services.Data.Services;
using Brarovo.CashServer.Services.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Menu;
using Brarovo.CashServer.Services.Data.Hardware;
using IxteMex.Api.V8;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using Brarovo.CashServer.Services.Data.Stores;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMex.Api.V6;
using Brarovo.Data.Audit;
using IxteMex.Api.V9;
using IxteMex.Api.V10;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10Preview1.Data.Orders;
using System.Reactive.Disposables;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Menu;
using Microsoft.Extensions.Logging.Abstractions;
using AdvancedRpcLib;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Exceptions;
using IxteMex.Localization;
using Brarovo.CrossPlatformUtils.System;
using Microsoft.Extensions.Logging;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	/// <summary>
	/// Этот класс должен получать вызовы почти от всех классов Api, скрывающих сервисные классы и интерфейсы.
	/// Методы, требующие атрибута авторизации, сами таковыми не являются.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Quick menu methods
		
		// Should be executed on Services.MainThreadExecutor
		private IReadOnlyList<IQuickMenuPage> GetQuickMenu([NotNull] IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));

			// A section with no fast-menu labels yields an empty page list rather than null.
			var labelPair = Services.Orders.GetFastMenuQuickLabels(restaurantSection);
			if (labelPair == null)
				return Array.Empty<IQuickMenuPage>();

			// One projector is shared by every page built in this call.
			var projector = new Data.Projector();
			var labels = labelPair.Labels[dayOfWeek];
			// The page name at position i is paired with the i-th label collection for the given
			// weekday, so Labels[dayOfWeek] must hold at least as many collections as there are
			// page names.
			var result = labelPair.PageNames
								  .Select(
									  (pageName, index) => CreateQuickMenuPage(pageName, labels[index], projector))
								  .ToList();
			return result;
		}

		// Should be executed on Services.MainThreadExecutor
		private static IQuickMenuPage CreateQuickMenuPage([NotNull] string pageName, [NotNull] IReadOnlyCollection<ILabel> labels, [NotNull] Data.Projector projector)
		{
			if (pageName == null)
				throw new ArgumentNullException(nameof(pageName));
			if (labels == null)
				throw new ArgumentNullException(nameof(labels));
			if (projector == null)
				throw new ArgumentNullException(nameof(projector));

			// The grid is fixed at 8 rows by 3 columns, so a label's RowIndex must be 0–7 and its
			// ColumnIndex 0–2, or the array write throws IndexOutOfRangeException. Cells without a
			// usable label stay null, and a later label for the same cell overwrites an earlier
			// one.
			var items = new IQuickMenuItem[8, 3];

			foreach (var label in labels)
			{
				// Labels pointing to a missing or deleted tree entity are skipped, which leaves
				// their cell empty.
				var productEntity = Services.ServerEntities.TryGet<IProductTreeEntity>(label.ProductId);
				if ( productEntity == null || productEntity.Deleted )
					continue;

				// Any tree entity that is not a product is cast to a product group, so any other
				// entity kind would throw InvalidCastException.
				if (productEntity is IProduct product)
				{
					items[label.RowIndex, label.ColumnIndex] = new Data.Assortment.QuickMenuProductItem
					{
						Product = projector.CreateFrom(product)
					};
				}
				else
				{
					items[label.RowIndex, label.ColumnIndex] = new Data.Assortment.QuickMenuProductGroupItem
					{
						ProductGroup = projector.CreateFrom((IProductGroup)productEntity)
					};
				}
			}

			return new Data.Assortment.QuickMenuPage { Name = pageName, Items = items };
		}

		#endregion

		// Should be executed on Services.MainThreadExecutor
		private static byte[] GetProductMenuImage([NotNull] IProductTreeEntity product)
		{
			// Returns null when the product has no image id or no stored image source exists for
			// it; otherwise the source is returned through ToArray.
			var imageId = product.ImageId;
			if (imageId == null)
				return null;

			var result = Services.SavedImages.TryGetImageSource(imageId.Value);
			if (result == null)
				return null;

			return result.ToArray();
		}

		// Should be executed on Services.MainThreadExecutor
		private static bool IsActiveForDeliveriesImpl([NotNull] IBaseDiscountType discountType)
		{
			if (discountType == null)
				throw new ArgumentNullException(nameof(discountType));
			// The delivery section is the section of the default table, as GetDeliverySectionImpl
			// shows.
			var deliverySection = GetDeliverySectionImpl();
			// All three conditions must hold, and the last accepts either delivery type. For
			// example, an active discount allowed in the delivery section and for pickup only
			// still counts as active for deliveries.
			return discountType.IsActive() 
				&& discountType.CanApplyFor(deliverySection) 
				&& (discountType.CanApplyFor(OrderServiceTypes.DeliveryByCourier) 
					|| discountType.CanApplyFor(OrderServiceTypes.DeliveryPickup));
		}

		// Should be executed on Services.MainThreadExecutor
		private static Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload()
		{
			return Services.DeliveryDelayPrediction.CalculateDeliveryTerminalWorkload();
		}

		// Should be executed on Services.MainThreadExecutor
		private static IRestaurantSection GetDeliverySectionImpl()
		{
			return Services.Orders.GetDefaultTable().GetSection();
		}

		// Should be executed on Services.MainThreadExecutor
		private static IList<IDeliveryOrderEntity> GetRelatedDeliveryOrders([NotNull] IDeliveryOrderEntity delivery)
		{
			return Services.Deliveries.GetSplitDeliveryOrders(delivery).ToList();
		}

		// Should be executed on Services.MainThreadExecutor
		private static bool IsDeliveryActive()
		{
			return Services.License.IsDeliveryEnabled;
		}

		private static bool IsOrderHasVatInvoice(Guid orderId)
		{
			// A missing order makes every null-conditional check below false, so the method
			// returns false.
			var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
			// An invoice already issued for the whole order counts before any settings are read.
			if (order?.VatInvoiceInfo != null)
			{
				return true;
			}
			// For guest or dish splits, an invoice already issued for any one guest is enough.
			if (order?.PaymentSplitMode is PaymentSplitMode.ByGuests or PaymentSplitMode.SplitByDish )
			{
				if (order.Guests.Any(g => order.DetailedVatInvoiceInfo?.ContainsKey(g.Id) ?? false))
					return true;
			}
			// Planned invoice parameters count only when invoice printing is required. For
			// example, a guest split with detailed parameters for one guest but no issued invoice
			// returns false while printing is off.
			if (!Services.VatInvoice.IsNeedPrintVatInvoice)
			{
				return false;
			}
			if (order?.PaymentSplitMode is PaymentSplitMode.ByGuests or PaymentSplitMode.SplitByDish 
			    && order.Guests.Any(g=>order.DetailedVatInvoiceParameters?.ContainsKey(g.Id) ?? false) )
			{
				return true;
			}
			return order?.VatInvoiceParameters != null;
		}

		// Should be executed on Services.MainThreadExecutor
		private static bool IsDeliveryConfirmationActive()
		{
			// Returns false when the settings singleton does not exist.
			var settings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
			return settings != null && settings.IsConfirmationEnabled;
		}

		#region Private delivery methods

		private static void CheckLock(ILockHolder lockHolder)
		{
			// Every delivery operation below calls this right after GetLockSilent, so a failed
			// lock becomes EntityAlreadyInUseException before any state is read or changed.
			if (!lockHolder.IsSuccessLock)
			{
				throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
			}
		}

		private static void CheckDeliveryCanBeCanceled(IDeliveryOrderEntity order, IUser user)
		{
			// Only New and IncorrectAddress deliveries can be cancelled. The status is checked
			// before the permission, so a wrong status gives CannotCancelNotNewDeliveryException
			// even for a user without the cancel permission.
			if (order.Delivery.Status.NotIn(DeliveryStatus.New, DeliveryStatus.IncorrectAddress))
			{
				throw new CannotCancelNotNewDeliveryException(order.Id);
			}
			EditSessionWriter.CheckPermission(user, "cancel delivery", Permission.DELIVERY_CANCEL_DELIVERY_ORDER);
		}

		private void CancelNewDelivery(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause, string cancelComment)
		{			
			// A deleted cancel cause is rejected before the lock is taken.
			if (cancelCause.Deleted)
			{
				throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
			}

			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				CheckDeliveryCanBeCanceled(order, user);

				// After the delivery-specific checks, the order must also pass the general
				// deletion rules.
				CheckOrderCanBeDeleted(order, user, true);
				
				// The cancellation is stamped with local time and removed through DeleteOrderImpl
				// with the locked objects, so the delete runs under the lock taken here.
				var cancellationParams = new DeliveryCancellationParams(cancelCause, cancelComment, DateTime.Now);
				DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects, cancellationParams);
			}
		}

		private void PrepareDeliveryForSending(IUser user, IDeliveryOrderEntity order, bool throwOnChanges)
		{
			// This flow requires payment at delivery close; any other payment time option throws
			// NotSupportedException.
			if (!Equals(Services.Config.DeliveryPaymentTimeOption, DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE))
			{
				throw new NotSupportedException($"Method {nameof(PrepareDeliveryForSending)} supported only for DeliveryPaymentTimeOption == BeforeClosing.");
			}
			
			Log.Debug($"Preparing delivery order #{order.Number} ({order.Id}) for sending...");
			
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
								
				if (order.IsSelfService())
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be prepared for sending.");
				}
				
				if (order.Delivery.Status != DeliveryStatus.New)
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only new deliveries can be prepared for sending.");
				}
				
				// Deleted items are ignored. An order with no other items cannot be prepared, and
				// every remaining item must already be printed.
				var items = order.Items.WhereNotDeleted().ToList();
				if (items.IsEmpty())
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) is empty. Either cancel the delivery using {nameof(CancelNewDelivery)} method or add products to prepare them for sending.");
				}
				
				if (items.Any(i => !i.Printed()))
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) contains non-printed items. Print them using {nameof(PrintOrderItems)} method before preparing delivery for sending.");
				}
				
				const string actionString = "prepare delivery for sending";
				EditSessionWriter.CheckPermission(user, actionString, Permission.CAN_APPROVE_DELIVERY);
				
				var orderBuilder = order.CreateBuilder();				
				// A failed restriction check throws only if the user lacks the bypass permission.
				// The returned service product id and cost drive the auto-addition step.
				var (deliveryServiceProductId, deliveryCost) = CheckDeliveryRestrictions(orderBuilder, user, "send the delivery");
				var wasOrderChanged = HandleAutoAddition(orderBuilder, user, deliveryServiceProductId, deliveryCost);
				// When auto-addition changed the order and the caller asked to be told, the
				// changes are saved before EntityModifiedException is thrown, so a repeated call
				// starts from the saved order.
				if (wasOrderChanged && throwOnChanges)
				{
					orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
					throw new EntityModifiedException(orderBuilder.Id, $"Order #{orderBuilder.Number} ({orderBuilder}) has been changed according to the product auto-addition settings. Call this method again if you are ok with that changes.");
				}
				
				// Billing failures are rethrown as EntityUsingException carrying the order id. In
				// that case this method does not save the builder, including the status change
				// below.
				try
				{
					Services.Orders.Bill(orderBuilder, user, ServiceBackgroundRunner.Silent, lockHolder.LockedObjects);
				}
				catch (BillOperationException e)
				{
					throw new EntityUsingException(order.Id, $"Can't bill order. {e.Message}");
				}
				
				// The status moves to Waiting only after billing succeeds.
				orderBuilder.Delivery.Status = DeliveryStatus.Waiting;
				orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
				
				Log.Debug($"Order #{order.Number} ({order.Id}) is now waiting for sending");
			}			
		}

		private void SendDelivery(IUser user, IDeliveryOrderEntity order)
		{
			Log.Debug($"Sending delivery order #{order.Number} ({order.Id})...");
			
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
								
				if (order.IsSelfService())
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be sent.");
				}
				
				// Only deliveries already prepared (Waiting) can be sent, and a courier must be
				// assigned.
				if (order.Delivery.Status != DeliveryStatus.Waiting)
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Only waiting deliveries can be sent.");
				}
				
				EditSessionWriter.CheckDeliveryCourierAssigned(order);
				
				// Extension handlers can veto sending. Their messages are joined one per line into
				// an OperationCanceledException.
				var errors = Services.ApiExtensions.Notifications.OnBeforeDeliverySend(order, null);
				if (errors.Count > 0)
				{
					throw new OperationCanceledException(string.Join(Environment.NewLine, errors));
				}
				
				Services.Deliveries.FireDelayPredictionEventIfNeed(order, user);
				
				var orderBuilder = order.CreateBuilder();
				// The delivery bill is printed here only when the printed bill is out of date and
				// bills are not set to print at order payment. PrintDeliveryBillInternal can
				// throw, which aborts the send before anything is saved.
				if (!order.Delivery.IsPrintedBillActual && Services.Config.DeliverySettings.DeliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
				{
					PrintDeliveryBillInternal(user, orderBuilder);
				}
				
				// The send time is local time, and the save happens whatever the print returned.
				orderBuilder.Delivery.LastSendTime = DateTime.Now;
				orderBuilder.Delivery.Status = DeliveryStatus.OnWay;
				orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
			}			
		}

		private void CancelSend(IUser user, IDeliveryOrderEntity order)
		{
			// This reads the payment time option from the delivery settings; it must be the
			// close-of-delivery option.
			if (!Equals(Services.Config.DeliverySettings.DeliveryPaymentTimeOption, DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE))
			{
				throw new NotSupportedException($"Method {nameof(CancelSend)} supported only for DeliveryPaymentTimeOption == BeforeClosing.");
			}
			
			Log.Debug($"Canceling send delivery #{order.Number} ({order.Id})...");
			
			// Unlike PrepareDeliveryForSending, the permission is checked before the lock is
			// taken.
			EditSessionWriter.CheckPermission(user, "cancel send", Permission.CAN_APPROVE_DELIVERY);
			
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
								
				if (order.IsSelfService())
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) type is pick up ({order.OrderType.Name}). Only courier orders can be cancel.");
				}
				
				// Sending can be undone from Waiting, OnWay or Delivered. The actual reversal is
				// done by the delivery service with the locked objects.
				if (order.Delivery.Status.NotIn(DeliveryStatus.Waiting, DeliveryStatus.OnWay, DeliveryStatus.Delivered))
				{
					throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) delivery status is {order.Delivery.Status}. Can cancel only in statuses: {DeliveryStatus.Waiting}, {DeliveryStatus.OnWay} or {DeliveryStatus.Delivered}.");
				}
				
				Services.Deliveries.CancelSend(order.CreateBuilder(), user, lockHolder.LockedObjects);
			}
		}

		private void PrintDeliveryBill(IUser user, IDeliveryOrderEntity order)
		{
			var billPrintTimeOption = Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;
			// Manual printing is allowed only when the print time option is MANUALLY; otherwise
			// the bill is printed automatically by other flows.
			if (!Equals(billPrintTimeOption, DeliveryBillPrintTimeOption.MANUALLY))
			{
				throw new InvalidOperationException($"Cannot print delivery bill manually, because delivery bill print time option is set to {billPrintTimeOption.ToApi()}. Use {nameof(IDeliverySettings.DeliveryBillPrintTimeOption)} to check how should delivery bill be printed — manually or automatically.");
			}
			
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				
				var orderBuilder = order.CreateBuilder();
				// The builder is saved only when the internal print reports true.
				if (PrintDeliveryBillInternal(user, orderBuilder))
				{
					orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
				}				
			}
		}

		private bool PrintDeliveryBillInternal(IUser user, IDeliveryOrderBuilder order)
		{
			// Bills cannot be printed once the delivery is Delivered, Closed or Cancelled.
			if (order.Delivery.Status.In(DeliveryStatus.Delivered, DeliveryStatus.Closed, DeliveryStatus.Cancelled))
			{
				throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) which delivery status is {order.Delivery.Status}.");
			}
			
			// Every included item must be printed before the bill can be printed.
			if (Services.Orders.GetIncludedItems(order).Any(i => !i.Printed()))
			{
				throw new InvalidOperationException($"Cannot print delivery bill for order #{order.Number} ({order.Id}) with non-printed items. Print items using {nameof(PrintOrderItems)} before printing delivery bill.");
			}
			
			// Reprinting a bill that is still current requires the extra permission; a first print
			// or an out-of-date bill needs none here.
			if (order.Delivery.IsPrintedBillActual)
			{
				EditSessionWriter.CheckPermission(user, "repeat delivery bill printing", Permission.CAN_PRINT_BILL_AGAIN);
			}

			// The returned flag decides whether PrintDeliveryBill saves the builder. SendDelivery
			// ignores it and saves anyway.
			return Services.Deliveries.PrintDeliveryBill(order);
		}

		/// <summary>
		/// Проверка ограничений по доставке
		/// </summary>
		/// <returns>
		/// deliveryServiceProductId - код товара для создания сервисной позиции "Доставка"
		/// deliveryCost - стоимость доставки
		/// </returns>
		internal static (Guid? deliveryServiceProductId, decimal? deliveryCost) CheckDeliveryRestrictions(
			IDeliveryOrderBuilder orderBuilder,
			IUser user,
			string actionString)
		{
			// A restriction failure does not throw by itself. It only requires the bypass
			// permission, and actionString names the action in the permission error.
			var checkResult = Services.Deliveries.CheckDeliveryRestrictions(orderBuilder, ServiceBackgroundRunner.Silent);
			if (!checkResult.Allow)
			{
				EditSessionWriter.CheckPermission(
					user,
					actionString,
					Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);
			}

			// Both values are returned whether or not the check allowed the delivery, so a
			// bypassing user still gets the service product and cost.
			return (checkResult.DeliveryServiceProductId, checkResult.DeliveryCost);
		}
		#endregion
	}
}
