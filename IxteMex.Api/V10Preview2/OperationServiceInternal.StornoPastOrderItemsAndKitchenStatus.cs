/*
 * Returns items of a closed order, or items with no order at all, through the cash register
 * service. The code also lists the removal types, payment types and taxation systems that such a
 * return may use, and sets processing status on kitchen orders. StornoPastOrderItemsImpl first
 * checks the order, cash register, cafe session, payment and removal types, section, order type
 * and taxation system. It then converts the items into a tree of ReturnProductData through
 * ConvertPastOrderItems and ConvertPastOrderItem, and checks the total and any earlier returns.
 * Only after that does it take the cafe session lock, check permission and cash, and call
 * StornoProducts. The status setters that take a user check permission and then delegate to the
 * three-argument overload, which does the actual work.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using ApiProductType = IxteMexApiV10::IxteMex.Api.Data.Assortment.ProductType;
using ApiTaxationSystem = IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using ChequeAdditionalInfo = IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using KitchenOrderProcessingStatus = IxteMexApiV10::IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus;
using PastOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrderItem;
using Permission = Brarovo.Data.Permission;
using ProductType = Brarovo.Data.ProductType;
using TaxationSystem = Brarovo.Data.TaxationSystem;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using PluginCallerDeterminator = IxteMex.Api.Common.PluginCallerDeterminator;
using DisconnectableMarshalByRefObject = IxteMex.Api.Extensions.DisconnectableMarshalByRefObject;

using JetBrains.Annotations;
namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		// Откат акта закрытия с товарами.
		private void StornoPastOrderItemsImpl(IUser user, [CanBeNull] PastOrder pastOrder, [NotNull, ItemNotNull] IReadOnlyCollection<PastOrderItem> items, [NotNull] IPaymentType paymentType,
			[NotNull] IRemovalType removalType, [NotNull] IRestaurantSection restaurantSection, [CanBeNull] IOrderType orderType,
			[CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo, [CanBeNull] ApiTaxationSystem? apiTaxationSystem, [CanBeNull] OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// An order that is already storned is refused. So is an order that some order in its
			// group names as its source, because a return was already made for it.
			if (pastOrder != null
				&& (pastOrder.Storned || pastOrder.GroupPastOrders.Any(o => o.SourceOrderInfo?.OrderId == pastOrder.OrderId)))
			{
				throw new ConstraintViolationException(string.Format("Storno past order is unavailable, the selected order '{0}' was returned earlier.", pastOrder.OrderId));
			}

			// Every later check runs against the default cash register: the session lock, the cash
			// on hand and cheque info.
			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null)
			{
				throw new ConstraintViolationException("Default cash register is not configured.");
			}
			if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
			{
				throw new ConstraintViolationException(string.Format("Cafe session is closed on cash register \"{0}\" ({1}).", cashRegister.FriendlyName, cashRegister.Id));
			}

			if (paymentType.Deleted)
			{
				throw new EntityUsingException(paymentType.Id, string.Format("Payment type \"{0}\" is deleted.", paymentType.Name));
			}
			if (!Services.Payment.IsAvailableForReturnProducts(paymentType))
			{
				throw new EntityUsingException(paymentType.Id, string.Format("Payment type \"{0}\" is not supported to storno past order items.", paymentType.Name));
			}

			if (removalType.Deleted)
			{
				throw new EntityUsingException(removalType.Id, string.Format("Removal type \"{0}\" is deleted.", removalType.Name));
			}
			// Passing null asks whether the removal type supports returns at all. The call with
			// true below decides whether this return also writes off stock.
			if (!removalType.IsValidForReturnProducts(null))
			{
				throw new EntityUsingException(removalType.Id, string.Format("Removal type \"{0}\" is not supported to storno past order items.", removalType.Name));
			}
			var withWriteoff = removalType.IsValidForReturnProducts(true);
			// This is the first non-deleted configurable payment type whose document type is
			// Writeoff. It is required only when withWriteoff is true. Otherwise it may be null
			// and is still passed on.
			var writeoffType = Services.ServerEntities.GetAllNotDeleted<IPaymentType>().OfType<IConfigurablePaymentType>()
				.FirstOrDefault(p => p.DocumentType == DocumentType.Writeoff);
			if (withWriteoff && writeoffType == null)
			{
				throw new ConstraintViolationException("There is no document payment type to storno past order items with write off.");
			}

			if (restaurantSection.Store == null)
			{
				throw new EntityUsingException(restaurantSection.Id, string.Format("Restaurant section \"{0}\" must have store.", restaurantSection.Name));
			}

			if (orderType != null && orderType.Deleted)
			{
				throw new EntityUsingException(orderType.Id, string.Format("Order type \"{0}\" is deleted.", orderType.Name));
			}

			var taxationSystem = apiTaxationSystem.ConvertToBrarovo();
			// A taxation system is checked only when one was given. A null system skips the check
			// and goes on to the price list and StornoProducts as null.
			if (taxationSystem != null && !ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder().Contains(taxationSystem))
			{
				throw new ConstraintViolationException(string.Format("Taxation system \"{0}\" is not supported to storno past order items.", apiTaxationSystem.Value));
			}

			// ConvertPastOrderItems is a lazy iterator. ToList runs every per-item check here,
			// before the lock is taken, and builds each entry only once. The list holds only
			// main-dish entries, and each modifier is attached to its dish's Children.
			var returnData = ConvertPastOrderItems(items, pastOrder, restaurantSection, cashRegister, paymentType, withWriteoff, orderType, taxationSystem).ToList();

			// The total can be negative because purchase items must carry sums of zero or less.
			// That is why it is bounded on both sides.
			var returnSum = returnData.Sum(i => i.Sum);
			if (returnSum > 9999999999.999999999M)
			{
				throw new ConstraintViolationException(string.Format("Past order items sum {0} cannot be greater than {1}.", returnSum, 9999999999.999999999M));
			}
			if (returnSum < -9999999999.999999999M)
			{
				throw new ConstraintViolationException(string.Format("Past order items sum {0} cannot be less than {1}.", returnSum, -9999999999.999999999M));
			}

			// The check for earlier returns of single items applies only to a return against an
			// order. Items returned without an order skip it.
			if (pastOrder != null)
			{
				foreach (var item in items)
				{
					// A null result and an empty result both mean the item has no storned sale
					// events yet.
					var saleEvents = ServiceFactory.Instance.PastOrders.TryGetStornedItemSaleEventsById(item.Id)?.ToArray();
					if (saleEvents != null && saleEvents.Any())
					{
						Log.Warn(string.Format("Item already returned - id: '{0}', ItemSaleEventId == id, productName: '{1}', countReturnEvents: '{2}'", item.Id, item.Product.Name, saleEvents.Length));

						throw new ConstraintViolationException("Cannot storno past order because some of the order items were returned earlier.");
					}
				}
			}

			// The session lock is held until the using block ends, so the permission, cash and
			// cheque checks and StornoProducts all run under it. A null lock means other cash
			// operations hold the register.
			using (var cafeSessionLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				var cafeSession = Services.CafeSessions[cashRegister];
				if (cafeSessionLock == null || cafeSession == null)
				{
					throw new CafeSessionException("Cannot storno past order items because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}

				// A return with write-off needs its own permission, separate from a plain storno
				// of closed orders.
				var permission = withWriteoff ? Permission.CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF : Permission.CAN_STORN_CLOSED_ORDERS;
				EditSessionWriter.CheckPermission(user, "storno past order items", permission);

				var cashDrawersMapping = Services.CashDrawers.UseCashDrawersMapping;
				ICashDrawer drawer = null;
				// A drawer is looked up only when the payment type opens a drawer and drawer
				// mapping is on. In every other case drawer stays null.
				if (paymentType.OpenCashDrawerOnPay && cashDrawersMapping)
				{
					var holder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
					if (holder == null)
					{
						throw new ConstraintViolationException("Cannot storno past order items because there is no user with cash drawer.");
					}
					drawer = holder.CashDrawer;
				}

				// Cash on hand is checked only for cash payments that pay money out. A zero or
				// negative total skips the check.
				if (paymentType is ICashPaymentType && returnSum > 0M)
				{
					// Without drawer mapping the total is compared with the session's calculated
					// book cash. With mapping it is compared with the cash transaction sum for the
					// drawer, and the id passed is null when no drawer was looked up above.
					var cash = !cashDrawersMapping ? cafeSession.GetCalculatedBookCash() : cafeSession.GetCashTransactionSum(drawer?.Id);
					if (returnSum > cash)
					{
						throw new ConstraintViolationException(string.Format("Cannot storno past order items because there is no cash money {0}.", cashDrawersMapping ? "in the cash drawer" : "in the cash register"));
					}
				}

				EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

				// With no order, the comment and both order references stay null, which marks the
				// operation as a return without an order.
				var comment = (string)null;
				OrderIdAndNum actOrder = null, actGroupOrder = null;

				if (pastOrder != null)
				{
					// The comment is built from the order number, its close time written as
					// dd.MM.yy HH:mm, and the cafe session number.
					comment = string.Format(Localization.Resources.PastOrdersLocalResources.ReturnOrderComment, pastOrder.Number, pastOrder.CloseTime.ToString("dd.MM.yy HH:mm"), pastOrder.CafeSessionNumber);
					actOrder = new OrderIdAndNum(pastOrder.OrderId, pastOrder.Number);
					actGroupOrder = new OrderIdAndNum(pastOrder.GroupOrderInfo.OrderId, pastOrder.GroupOrderInfo.OrderNum);
				}

				var result = Services.CashRegister.StornoProducts(actOrder, actGroupOrder, cafeSession, paymentType, restaurantSection, returnData, user,
					Services.DataFactory.CreateAuthData(user), removalType, orderType, chequeAdditionalInfo.ConvertFromApi(), null, withWriteoff, writeoffType, taxationSystem, apiOrganizationDetailsInfo.ConvertFromApi(),
					comment, pastOrder?.OriginName, null, PluginCallerDeterminator.Instance, true);
				// A failed result becomes an exception that carries the service's message, so
				// callers never see a false result.
				if (!result.Success)
				{
					throw new PaymentActionFailedException(string.Format("Storno past order items failed. {0}", result.Message), false);
				}
			}
		}

		// Конвертация товаров чека в данные товаров отката.
		private IEnumerable<ReturnProductData> ConvertPastOrderItems([NotNull, ItemNotNull] IReadOnlyCollection<PastOrderItem> items, [CanBeNull] PastOrder pastOrder, [NotNull] IRestaurantSection section, [NotNull] ICashRegister cashRegister,
			[NotNull] IPaymentType paymentType, bool withWriteoff, [CanBeNull] IOrderType orderType, [CanBeNull] TaxationSystem taxationSystem)
		{
			// The body is an iterator, so these exceptions appear only when the sequence is
			// enumerated, not when the method is called.
			var firstItem = items.FirstOrDefault();
			if (firstItem == null)
			{
				throw new ArgumentOutOfRangeException("items", "Collection of past order items cannot be empty.");
			}
			if (!firstItem.IsMainDish)
			{
				throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
			}

			// The first item becomes the first parent. Each later main dish replaces it, and each
			// modifier joins the most recent dish. For example, [Dish A, Mod a1, Dish B, Mod b1,
			// Mod b2] yields A with child a1, then B with children b1 and b2.
			var parent = ConvertPastOrderItem(firstItem, pastOrder, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
			// A parent is yielded before its modifiers are added to Children. A consumer that
			// reads lazily may see an incomplete list of children, while ToList in the caller sees
			// the complete one.
			yield return parent;

			foreach (var item in items.Skip(1))
			{
				var currentItem = ConvertPastOrderItem(item, pastOrder, item.IsMainDish ? null : parent, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
				if (item.IsMainDish)
				{
					parent = currentItem;
					yield return parent;
				}
				else
				{
					parent.Children.Add(currentItem);
				}
			}
		}

		// Конвертация товара чека в данные товара отката.
		private ReturnProductData ConvertPastOrderItem([NotNull] PastOrderItem item, [CanBeNull] PastOrder pastOrder, [CanBeNull] ReturnProductData parent, [NotNull] IRestaurantSection section,
			[NotNull] ICashRegister cashRegister, [NotNull] IPaymentType paymentType, bool withWriteoff, [CanBeNull] IOrderType orderType, [CanBeNull] TaxationSystem taxationSystem)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			// These two checks enforce the rule ConvertPastOrderItems relies on: a main dish has
			// no parent and a modifier always has one.
			if (item.IsMainDish && parent != null)
			{
				throw new ArgumentException(string.Format("Product \"{0}\" ({1}) is main dish so it cannot has parent.", item.Product.Name, item.Product.Id));
			}
			if (!item.IsMainDish && parent == null)
			{
				throw new ArgumentException(string.Format("Product \"{0}\" ({1}) is modifier so it must has parent.", item.Product.Name, item.Product.Id));
			}

			var productSource = GetProductSource(item.Product);
			if (productSource.Type.NotIn(ProductType.DISH, ProductType.MODIFIER, ProductType.GOODS, ProductType.SERVICE))
			{
				throw new ConstraintViolationException("Unsupported product type \"{0}\" of past order item \"{1}\" ({2}). Only \"{3}\", \"{4}\", \"{5}\", \"{6}\", and \"{7}\" product types allowed.",
					item.Product.Type, productSource.Name, productSource.Id, ApiProductType.Dish, ApiProductType.Modifier, ApiProductType.Goods, ApiProductType.Service, ApiProductType.Rate);
			}
			// A service with a positive sum can be returned only against a known order, and only
			// within the time limit below.
			if (productSource.Type == ProductType.SERVICE && item.SumWithDiscounts > 0M)
			{
				if (pastOrder == null)
				{
					throw new ConstraintViolationException("Cannot storno product \"{0}\" of type {1} without order.", productSource.Name, ApiProductType.Service);
				}

				// Событие возврата должно произойти не позднее 10 дней с момента закрытия заказа

				if ((DateTime.Now - pastOrder.CloseTime).Days > 10)
				{
					// TimeSpan.Days counts only whole days. An order closed 10 days and 20 hours
					// ago gives 10 and still passes, and the throw starts at 11 full days.
					throw new ConstraintViolationException("Cannot storno product \"{0}\" of type {1}: the order {2} was closed more than 10 days ago.", productSource.Name, ApiProductType.Service, pastOrder.OrderId);
				}
			}
			if (productSource.CanSetMark())
			{
				throw new ConstraintViolationException("Product \"{0}\" ({1}) with mark therefore storno past order item is not supported.", productSource.Name, productSource.Id);
			}

			// A purchase item is allowed only on a virtual register or with a payment type that
			// prints no cheque, and never with write-off.
			if (productSource.IsForPurchase)
			{
				if (!cashRegister.IsVirtual() && paymentType.PrintCheque)
				{
					throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item on non-virtual cash register \"{2}\" is not supported.", productSource.Name, productSource.Id, cashRegister.FriendlyName);
				}
				if (withWriteoff)
				{
					throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item with write off is not supported.", productSource.Name, productSource.Id);
				}
			}

			// The amount must lie between 0.001 and 999.999. The lower bound also keeps the price
			// division below from dividing by zero.
			if (item.Amount < 0.001M)
			{
				throw new ArgumentOutOfRangeException("Amount", item.Amount, string.Format("Past order item amount {0} is too small, it cannot be less than {1}.", item.Amount, 0.001M));
			}
			if (item.Amount > 999.999M)
			{
				throw new ArgumentOutOfRangeException("Amount", item.Amount, string.Format("Past order item amount {0} is to large, it cannot be greater than {1}.", item.Amount, 999.999M));
			}
			// The amount may have at most three decimal places. For example, 1.2341 rounds to
			// 1.234, leaves 0.0001 and is rejected, while 1.25 leaves 0 and passes.
			if (item.Amount - Math.Round(item.Amount,3) != 0M)
			{
				throw new ArgumentOutOfRangeException("Amount", item.Amount, string.Format("Past order item amount {0} has more than 3 decimal places.", item.Amount));
			}

			// The sum must already be rounded by the currency's money rounding. Any remainder
			// after rounding rejects the item.
			if (item.SumWithDiscounts - CurrencyHelper.CurrencySpecificMoneyRound(item.SumWithDiscounts) != 0M)
			{
				throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Sum of the past order item \"{0}\" ({1}) doesn't fit for the currency settings.", productSource.Name, productSource.Id));
			}
			// Ordinary items must have sums of zero or more, and purchase items sums of zero or
			// less. Each direction is capped at the same magnitude.
			if (!productSource.IsForPurchase)
			{
				if (item.SumWithDiscounts < 0M)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Sum of the past order item \"{0}\" ({1}) must be greater than or equal to zero.", productSource.Name, productSource.Id));
				}
				if (item.SumWithDiscounts > 9999999999.999999999M)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Sum of the past order item \"{0}\" ({1}) cannot be greater than {2}.", productSource.Name, productSource.Id, 9999999999.999999999M));
				}
			}
			else
			{
				if (item.SumWithDiscounts > 0M)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Past order item \"{0}\" ({1}) is for purchase therefore sum must be less than or equal to zero.", productSource.Name, productSource.Id));
				}
				if (item.SumWithDiscounts < -9999999999.999999999M)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, string.Format("Past order item \"{0}\" ({1}) is for purchase therefore sum cannot be less than {2}.", productSource.Name, productSource.Id, -9999999999.999999999M));
				}
			}

			// The unit price is derived from the discounted sum. For example, a sum of 150 for an
			// amount of 1.5 gives a price of 100.
			var price = item.SumWithDiscounts / item.Amount;

			// A size is resolved only when the item has one. The tax category is then looked up
			// from the product, its size, the order type and the taxation system.
			var productSizeSource = item.ProductSize != null ? GetProductSizeSource(item.ProductSize) : null;
			var taxCategory = Services.PriceList.GetTaxCategory(productSource, productSizeSource, orderType, taxationSystem);
			// The discount is passed as the difference of the two sums; for example, 120 without
			// discounts and 100 with them gives 20. The item id is passed twice, and main dishes
			// get a null parent.
			var result = new ReturnProductData(productSource, productSizeSource, price, item.Amount, item.PayableAmount, item.SumWithDiscounts, taxCategory, item.VatSum, item.VatInPrice, 
				item.SumWithoutDiscounts - item.SumWithDiscounts, item.IsMainDish ? null : parent, section, item.Id, item.Id);
			// ReturnProductData must resolve both a cooking place type and a cooking place. An
			// item for which either is missing cannot be returned.
			if (result.CookingPlaceType == null)
			{
				throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place type.", result.Dish.Name, result.Dish.Id);
			}
			if (result.CookingPlace == null)
			{
				throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place.", result.Dish.Name, result.Dish.Id);
			}

			return result;
		}

		// Получить способы списания для отката актов.
		[NotNull, ItemNotNull]
		private static IEnumerable<IRemovalType> GetRemovalTypesToStornoPastOrderItems()
		{
			// Removal types are selected by calling IsValidForReturnProducts with no argument. The
			// query is lazy and runs each time it is enumerated.
			return Services.ServerEntities.GetAllNotDeleted<IRemovalType>().Where(p => p.IsValidForReturnProducts());
		}

		// Получить способы оплаты для отката актов.
		[NotNull, ItemNotNull]
		private static IEnumerable<IPaymentType> GetPaymentTypesToStornoPastOrderItems()
		{
			// This list filters payment types with CanProcessReturnWithoutOrder, while
			// StornoPastOrderItemsImpl validates them with IsAvailableForReturnProducts.
			return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.CanProcessReturnWithoutOrder());
		}

		// Получить виды налогообложения для отката актов.
		[NotNull, ItemNotNull]
		private static IReadOnlyList<ApiTaxationSystem> GetTaxationSystemsToStornoPastOrderItems()
		{
			// The config's taxation systems are converted to API values and copied into a list, so
			// the caller gets a fixed snapshot.
			return ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder().Select(ts => ts.ConvertToApi().Value).ToList();
		}
		
		// Устанавливает статус обработки на КДП с проверкой прав (SetKitchenOrderProcessingStatusOperation + KitchenOrderPermission)
		private static void SetKitchenOrderProcessingStatus(IUser user, [NotNull] IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
		{
			// Permission is checked before anything else, and the user is then passed on so the
			// kitchen service receives it.
			EditSessionWriter.CheckPermission(user, SetKitchenOrderProcessingStatusOperation, KitchenOrderPermission);

			SetKitchenOrderProcessingStatus(order, newStatus, user);
		}
		
		// Устанавливает статус обработки на КДП без проверки прав
		private static void SetKitchenOrderProcessingStatus([NotNull] IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
		{
			// A null user is passed, so no permission is checked and the kitchen service gets no
			// user.
			SetKitchenOrderProcessingStatus(order, newStatus, null);
		}
		
		// Устанавливает статус обработки на КДП без проверки прав
		private static void SetKitchenOrderProcessingStatus([NotNull] IKitchenOrder order, KitchenOrderProcessingStatus? newStatus, IUser user)
		{
			// Every failure inside the try, including the NotSupportedException for Packed, is
			// rethrown as ExternalOperationFailedException. Only its message is kept, and the
			// original exception is not attached.
			Log.Debug($"Trying to set status {newStatus} to the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId})");
			try
			{
				// Packed status is allowed only when the corresponding kitchen setting is enabled
				if (newStatus == KitchenOrderProcessingStatus.Packed && !Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled)
				{
					Log.Warn($"Trying to set status {newStatus} while {nameof(Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled)} option is disabled");
					throw new NotSupportedException($"Status Packed is not supported because {nameof(Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled)} option is disabled");
				}
				
				var status = newStatus.FromApi();
				// Setting NotStarted while a manual status is already set returns quietly without
				// changing anything, so a manual status is never cleared this way.
				if (status == OrderProcessingStatus.NotStarted)
				{
					// Only these four manual statuses stop the change. Any other manual status
					// lets NotStarted reach the kitchen service.
					if (order.ManualStatus == OrderProcessingStatus.NotStarted
						|| order.ManualStatus == OrderProcessingStatus.Routing
						|| order.ManualStatus == OrderProcessingStatus.Ready
						|| order.ManualStatus == OrderProcessingStatus.Packed)
					{
						return; // do not allow to remove manual status
					}
				}
				// The user may be null here when the overload that does no permission check was
				// used.
				Services.Kitchen.SetOrderProcessingStatus(order.Id, status, user);
			}
			catch (Exception ex)
			{
				throw new ExternalOperationFailedException($"Could not set kitchen order processing status: {ex.Message}");
			}
		}
		
		// Устанавливает статус обработки на КДП с проверкой прав (SetKitchenOrderProcessingStatusOperation + KitchenOrderPermission)
		private static void SetKitchenOrderProcessingStatus(IUser user, [NotNull] Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
		{
			// Permission is checked before the kitchen order is loaded by id, and the loaded order
			// is passed on without a null check.
			EditSessionWriter.CheckPermission(user, SetKitchenOrderProcessingStatusOperation, KitchenOrderPermission);

			SetKitchenOrderProcessingStatus(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), newStatus, user);
		}
	}
}
