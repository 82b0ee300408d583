/*
 * Prints service cheques for an order and manages related order data. CheckAndPrint rejects items
 * excluded from the menu, runs the before-cheque subscribers, checks the stop list and then calls
 * Print. Print sends items with no print time to FirstPrintInternal and already printed items to
 * RepeatedPrintInternal. On success it converts the builder to an order, saves it and, if handlers
 * exist, raises the printed notification through the background runner. It copies any entity those
 * handlers produce back into the builder. The file also lists the order types available to a
 * regular or delivery order and removes unpaid payments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders.Customers;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Helpers.RestrictionChecks;
using Brarovo.CashServer.Services.OrderPlacingCore;
using Brarovo.Data;
using IxteMex;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;

#pragma warning disable 1591 // Xml-documentation

namespace Brarovo.CashServer.Services
{
	/*
	 * Модификатор доступа внутренний (internal вместо public) предотвращает попытки создания данного объекта
	 * с помощью конструкции new из динамического слоя.
	 */
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		/// <summary>
		/// Regular orders allow only the Common service type. Delivery orders allow courier types,
		/// pickup types or both, depending on the configured delivery service type. Types excluded
		/// for the current group are removed. The result is sorted by service type using
		/// OrderServiceTypeComparer, then by name, ignoring case in the current culture.
		/// </summary>
		public IOrderedEnumerable<IOrderType> GetOrderedAvailableOrderTypes(bool isDeliveryOrder)
		{
			var configservice = this._serviceProvider.GetService<IConfigService>();

			OrderServiceTypes[] orderServiceTypes;
			if (!isDeliveryOrder)
				orderServiceTypes = new[] {OrderServiceTypes.Common};
			else if (configservice.DeliverySettings.ServiceType == DeliverySettingsServiceType.COURIER_ONLY)
				orderServiceTypes = new[] {OrderServiceTypes.DeliveryByCourier};
			else if (configservice.DeliverySettings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY)
				orderServiceTypes = new[] {OrderServiceTypes.DeliveryPickup};
			else
				orderServiceTypes = new[] {OrderServiceTypes.DeliveryByCourier, OrderServiceTypes.DeliveryPickup};

			return this._serviceProvider.GetService<IEntitiesManager>().ServerEntities.GetAllNotDeleted<IOrderType>().Where(
				ot => !configservice.Group.Current.ExcludedOrderTypes.Contains(ot) && ot.OrderServiceType.In(orderServiceTypes))
				.OrderBy(ot => ot.OrderServiceType, new OrderServiceTypeComparer()).ThenBy(ot => ot.Name, StringComparer.CurrentCultureIgnoreCase);
		}

		public void DeletePayments(IBaseOrderBuilder builder)
		{
			// If any payment item is no longer New, the method throws and nothing is removed.
			// Otherwise it removes only payments that are not prepayments, so prepayments stay.
			if (builder.GetPaymentItems().Any(p => p.Status != PaymentItemStatus.New))
				throw new BrarovoException("Not all payments have new status");
			builder.Payments.RemoveAll(i => !i.Prepay);
		}

		/// <summary>
		/// Both helpers resolve the entities manager on every call. TryGetEntity uses TryGet and
		/// GetEntity uses Get on the server entity store.
		/// </summary>
		private T TryGetEntity<T>(Guid id) where T : class, IServerEntity => this._serviceProvider.GetService<IEntitiesManager>().ServerEntities.TryGet<T>(id);

		private T GetEntity<T>(Guid id) where T : class, IServerEntity => this._serviceProvider.GetService<IEntitiesManager>().ServerEntities.Get<T>(id);

		public ServicePrintResult CheckAndPrint(IBaseOrderBuilder orderBuilder, List<IRootOrderItemBuilder> itemsToPrint, IPermissionChecker permissionChecker, ILockedObjectsToken token, bool isDeliveryOrder = false, IUser user = null)
		{
			var excludedFromMenuItems = GetExcludedFromMenuItems(itemsToPrint, orderBuilder);
			// Excluded items always abort delivery orders. For other orders they abort only when
			// the CAN_IGNORE_PRICE_SCHEDULE check returns null.
			if (excludedFromMenuItems.Count != 0 && (isDeliveryOrder || permissionChecker.CheckPermission(Permission.CAN_IGNORE_PRICE_SCHEDULE, false) == null))
			{
				string productNames = excludedFromMenuItems.Join(", ");
				return ServicePrintResult.Error(String.Format( OrderScreenLocalResources.ServicePrintAbortedProductsExcludedFromMenuFormat, productNames));
			}

			// Subscribers run before the empty and stop-list checks because they may replace the
			// contents of itemsToPrint in place.
			ServicePrintResult notifyResult = this.NotifyBeforeServiceChequeSubscribers(orderBuilder, itemsToPrint, ServiceBackgroundRunner.Silent, token);
			if (notifyResult.ResultType != ServicePrintResultType.Success)
				return notifyResult;

			// If no items are left after the subscribers run, the method returns their success
			// result and prints nothing.
			if (itemsToPrint.Count == 0)
				return notifyResult;
			// The same amount differences are checked against the stop list here and passed to
			// Print. FirstPrintInternal then applies exactly the amounts that were checked.
			var diff = this.GetNegativeProductsAmount(itemsToPrint);
			if (!this.CheckStopList(diff, permissionChecker, isDeliveryOrder))
			{
				// The error lists only products the stop list reports for their product, size and
				// amount. Other products in the difference are left out.
				var productsInStopListNames = diff.Where(item => Services.StopList.IsInStopList(item.First, item.Second, item.Third)).Select(item => item.First.Name);
				return ServicePrintResult.Error(string.Format(OrderScreenLocalResources.ServicePrintAbortedProductsInStopList, productsInStopListNames.Join(", ")));
			}

			return this.Print(orderBuilder, itemsToPrint, diff, permissionChecker, ServiceBackgroundRunner.Silent, token, user);
		}

		public ServicePrintResult Print(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<IRootOrderItemBuilder> items, IReadOnlyList<Triplet<IProduct, IProductSize, decimal>> productAndAmountDifferences, IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, ILockedObjectsToken token, IUser user = null, bool needToPrintItems = true)
		{
			if (orderBuilder == null) throw new ArgumentNullException(nameof(orderBuilder));
			if (items == null) throw new ArgumentNullException(nameof(items));
			if (permissionChecker == null) throw new ArgumentNullException(nameof(permissionChecker));
			if (backgroundRunner == null) throw new ArgumentNullException(nameof(backgroundRunner));
			if (token == null) throw new ArgumentNullException(nameof(token));

			if (items.Count == 0)
				throw new ArgumentException("Products collection is empty.");
			// All items must be in the same print state. For example, one item with a PrintTime
			// and one without throws, because only all printed (a repeat) or all unprinted (a
			// first print) is accepted.
			if (items.Any(p => p.PrintTime != null))
				if (items.Any(p => p.PrintTime == null))
					throw new InvalidOperationException("Products with different state cannot be printed together.");

			// The reserve is looked up only when ReserveId is not empty. If it is a banquet, the
			// banquet cheque variants are used.
			var reserve = orderBuilder.ReserveId != Guid.Empty ? Services.FrontEntities.TryGet<IReserveEntity>(orderBuilder.ReserveId) : null;
			// Only cooking items go to printers. FirstPrintInternal still receives the full items
			// collection, so non-cooking items are marked printed too.
			var itemsToPrint = items.OfType<ICookingOrderItemBuilder>().ToArray();
			var result = items.First().PrintTime != null
			             ? this.RepeatedPrintInternal(orderBuilder, itemsToPrint, reserve, permissionChecker, user, needToPrintItems)
			             : this.FirstPrintInternal(orderBuilder, items, itemsToPrint, productAndAmountDifferences, reserve, permissionChecker, user, needToPrintItems);
			if (result.ResultType == ServicePrintResultType.Success)
			{
				// For a delivery order, the delivery print time becomes the latest
				// CookingStartTime among the delivery's included cooking items.
				var d = orderBuilder as IDeliveryOrderBuilder;
				// apply delivery print time
				if (d != null)
					d.Delivery.PrintTime = ServiceFactory.Instance.Orders.GetIncludedItems(d).OfType<ICookingOrderItem>().Max(i => i.CookingStartTime);
				// Predefined prices of printed items are updated only for orders that are neither
				// delivery nor banquet orders.
				if (!orderBuilder.IsDeliveryOrBanquetOrder())
				{
					UpdatePredefinePriceForPrintentItems(orderBuilder, itemsToPrint);
				}
				var savingOrder = orderBuilder.ToBaseOrder();
				savingOrder.Save(token);

				// to not change orderBuilder while method is processing
				if (Services.ApiExtensions.Notifications.HasServiceChequePrintedHandlers)
				{
					backgroundRunner.Run(
						(changeMessage, isBackground) =>
						{
							// In background mode the progress callback is replaced with
							// NullAction, so handlers cannot report messages.
							Services.ApiExtensions.Notifications.OnServiceChequePrinted(savingOrder, token, isBackground ? ServiceBackgroundRunner.NullAction : changeMessage);
							var orderAfterEvents = Services.FrontEntities.Get<IBaseOrderEntity>(savingOrder.Id);
							// This is a reference comparison. The builder is updated only when the
							// store holds a different order instance after the handlers ran.
							if (orderAfterEvents != savingOrder)
								orderBuilder.Update(orderAfterEvents);
						},
						CommonUILocalResources.PleaseWait);
				}
			}

			return result;
		}

		private ServicePrintResult FirstPrintInternal(
			IBaseOrderBuilder orderBuilder,
			IReadOnlyCollection<IRootOrderItemBuilder> items,
			IReadOnlyCollection<ICookingOrderItemBuilder> itemsToPrint,
			IReadOnlyList<Triplet<IProduct, IProductSize, decimal>> productAndAmountDifferences,
			IReserve reserve,
			IPermissionChecker permissionChecker,
			IUser user = null,
			bool needToPrintItems = true)
		{
			// Cheques print only when there are cooking items. Items are still marked printed, and
			// stop-list amounts still change, when there are none.
			if (itemsToPrint.Count > 0)
			{
				var printerCounter = CreatePrinterCounter(orderBuilder);
				if (reserve != null && reserve.IsBanquet)
					PrintManager.PrintFirstBanquetServiceCheque(orderBuilder, itemsToPrint, printerCounter);
				else
					PrintManager.PrintFirstServiceCheque(orderBuilder, itemsToPrint, permissionChecker.User, printerCounter);
			}
			SetItemsPrintedInServiceCheque(orderBuilder, items, user);
			// Stop-list amounts change only after the items are marked printed, and only when
			// there is at least one difference.
			if (productAndAmountDifferences.Count > 0)
				Services.StopList.ChangeProductsAmount(productAndAmountDifferences);
			this.PrintDeliveryStickersAfterServicePrintIfNeeded(orderBuilder, itemsToPrint, false, permissionChecker.IsSilent);
			// The additional cheque needs three things: the group setting, at least one cooking
			// item and needToPrintItems.
			if (Services.Config.Group.Current.ServicePrintAdditionalCheque && itemsToPrint.Count > 0 && needToPrintItems)
				PrintManager.PrintAdditionalServiceCheque(orderBuilder, itemsToPrint, permissionChecker.User);
			return ServicePrintResult.Success();
		}

		private ServicePrintResult RepeatedPrintInternal(
			IBaseOrderBuilder orderBuilder,
			IReadOnlyCollection<ICookingOrderItemBuilder> itemsToPrint,
			IReserve reserve,
			IPermissionChecker permissionChecker,
			IUser user = null,
			bool needToPrintItems = true)
		{
			// With no cooking items, the method returns Empty and no permission check happens.
			if (itemsToPrint.Count == 0)
				return ServicePrintResult.Empty();
			var order = orderBuilder.ToBaseOrder();
			var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
			// The permission prompt shows the permission's local name, then a line view of the
			// items priced for the order's guests.
			var linearStringView = Permission.CAN_PRINT_AGAIN.LocalName + Environment.NewLine + itemsToPrint.GetLinearStringView(order.Guests, orderPrices);
			if (permissionChecker.CheckPermission(Permission.CAN_PRINT_AGAIN, linearStringView) == null)
			{
				// In silent mode the missing permission is also logged with the user's name and
				// the permission code.
				if (permissionChecker.IsSilent)
					Log.Warn("User " + permissionChecker.User?.Name + " must have " + Permission.CAN_PRINT_AGAIN.Code + " permission to repeated print.");

				BrarovoActivity.SetFailureReason(OrderScreenLocalResources.ServicePrintAbortedRepeatedPrintIsNotPermitted ?? "");
				return ServicePrintResult.Error(OrderScreenLocalResources.ServicePrintAbortedRepeatedPrintIsNotPermitted);
			}
			// When needToPrintItems is false, the permission is still required but nothing is
			// printed, and the method reports success.
			if (!needToPrintItems)
				return ServicePrintResult.Success();
			var printerCounter = CreatePrinterCounter(orderBuilder);
			if (reserve != null && reserve.IsBanquet)
				PrintManager.PrintRepeatBanquetServiceCheque(order, itemsToPrint, printerCounter);
			else
			{
				PrintManager.PrintRepeatServiceCheque(order, itemsToPrint.ToArray(), permissionChecker.User, printerCounter);
				// The dishes-printed event and the stickers, both flagged as a repeat, happen only
				// on the non-banquet path.
				Services.FrontEvents.FireServiceChequeForDishesPrinted(order, itemsToPrint.SelectMany(e => e.GetLinearEventEntries(orderPrices)).ToArray(), true, user);
				this.PrintDeliveryStickersAfterServicePrintIfNeeded(order, itemsToPrint, true, permissionChecker.IsSilent);
			}
			return ServicePrintResult.Success();
		}

		private void PrintDeliveryStickersAfterServicePrintIfNeeded(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> items, bool repeatPrint, bool silentMode)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (items == null) throw new ArgumentNullException(nameof(items));
			var deliveryOrder = order as IDeliveryOrder;
			// Stickers print only for delivery orders whose sticker option is
			// AT_DELIVERY_SERVICE_PRINT. Only items whose cooking place prints before cooking are
			// included.
			if (deliveryOrder != null && Services.Config.DeliverySettings.DeliveryStickerPrintTimeOption == DeliveryStickerPrintTimeOption.AT_DELIVERY_SERVICE_PRINT)
			{
				var customer = deliveryOrder.Delivery.GetCustomer();
				var itemsToPrint = items.Where(item => item.CookingPlace.IsPrintBeforeCooking()).ToList();
				this.PrintDeliveryStickers(deliveryOrder, customer, itemsToPrint, repeatPrint, silentMode);
			}
		}

		public void PrintDeliveryStickers(IDeliveryOrder order, ICustomer customer, IReadOnlyCollection<ICookingOrderItem> itemsToPrint, bool repeatPrint, bool silentMode)
		{
			// A repeat print asks the user yes or no unless silent mode is on. A "no" skips the
			// stickers, while first prints never ask.
			if (repeatPrint && !silentMode && !Services.UserInteraction.SendYesNoRequest(BrdLocalResources.DeliveryStickersPrintAgainQuestion, BrdLocalResources.DeliveryMessagesCaption))
				return;
			PrintManager.PrintDeliveryStickers(order, customer, itemsToPrint, 1);
		}

		public ServicePrintResult NotifyBeforeServiceChequeSubscribers(IBaseOrderBuilder orderBuilder, List<IRootOrderItemBuilder> itemsToPrint, IBackgroundRunner backgroundRunner, ILockedObjectsToken token)
		{
			return backgroundRunner.Run(
				(messages, isBackground) =>
				{
					// The order is saved before the subscribers run, so OnBeforeServiceCheque sees
					// the builder's current state under the same lock token.
					var savingOrder = orderBuilder.ToBaseOrder();
					savingOrder.Save(token);
					var changeMessage = isBackground ? ServiceBackgroundRunner.NullAction : new Action<string>(messages.OnNext);
					var errors = Services.ApiExtensions.Notifications.OnBeforeServiceCheque(savingOrder, itemsToPrint.OfType<ICookingOrderItemBuilder>().Select(i => i.Id).ToArray(), token, changeMessage);
					var orderAfterEvents = Services.FrontEntities.Get<IBaseOrderEntity>(savingOrder.Id);
					if (orderAfterEvents != savingOrder)
					{
						orderBuilder.Update(orderAfterEvents);
						// itemsToPrint is rebuilt from the builder's non-deleted items whose ids
						// it already held. Items the subscribers deleted drop out, and updated
						// instances replace the old ones. SingleOrDefault throws if two entries in
						// itemsToPrint share an id.
						itemsToPrint.Set(orderBuilder.Items.WhereNotDeleted().Where(item => itemsToPrint.SingleOrDefault(i => i.Id == item.Id) != null).ToList());
					}
					// Subscriber errors are joined with line breaks into one failure message,
					// which is also recorded on the current activity.
					if (errors.Count > 0)
					{
						var message = String.Join(Environment.NewLine, errors);
						BrarovoActivity.SetFailureReason(message ?? "");
						return ServicePrintResult.Error(message, true);
					}
					return ServicePrintResult.Success();
				},
				CommonUILocalResources.PleaseWait);
		}
	}
}
