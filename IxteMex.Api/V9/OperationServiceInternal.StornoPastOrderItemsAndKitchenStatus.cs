/*
 * Returns (stornos) items of a closed order, or items sold without an order, through the default
 * cash register, and passes kitchen order status changes to the kitchen service.
 * StornoPastOrderItemsImpl checks the order, payment type, removal type, section, order type and
 * taxation system. ConvertPastOrderItems then turns the flat item list into main dishes with
 * nested modifiers, calling ConvertPastOrderItem to validate each item's product, amount and sum.
 * The total is bounded by MaxMoneyValue, and the cash register return runs inside a held cafe
 * session lock. The other helpers list the removal types, payment types and taxation systems
 * usable for such returns, and set kitchen order statuses by id.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	/// <summary>
	/// Operation service.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Upper bound for money sums: ten integer digits and nine fractional ones. It is applied
		/// to each item's sum in ConvertPastOrderItem and to the total of the converted items; the
		/// negated value is the lower bound for purchase items.
		/// </summary>
		private const decimal MaxMoneyValue = 9999999999.999999999m;

		#region StornoPastOrderItems impl

		/// <summary>
		/// Performs the storno. Every check that needs no lock runs first, so bad input fails
		/// before the cafe session is locked. pastOrder may be null, meaning a return without an
		/// order; then the order checks, the per-item repeat-return check and the operation comment
		/// are skipped.
		/// </summary>
		private void StornoPastOrderItemsImpl(
			IUser user,
			IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder pastOrder,
			IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem> items,
			IPaymentType paymentType,
			IRemovalType removalType,
			IRestaurantSection restaurantSection,
			IOrderType orderType,
			IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo,
			IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem? apiTaxationSystem,
			IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// An order counts as already returned if it is flagged storned, or if any order in its
			// group names it as its source order.
			if (pastOrder != null && (pastOrder.Storned || pastOrder.GroupPastOrders.Any(o => o.SourceOrderInfo?.OrderId == pastOrder.OrderId)))
			{
				throw new ConstraintViolationException($"Storno past order is unavailable, the selected order '{pastOrder.OrderId}' was returned earlier.");
			}
			var cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null)
			{
				throw new ConstraintViolationException("Default cash register is not configured.");
			}
			if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
			{
				throw new ConstraintViolationException($"Cafe session is closed on cash register \"{cashRegister.FriendlyName}\" ({cashRegister.Id}).");
			}

			if (paymentType.Deleted)
			{
				throw new EntityUsingException(paymentType.Id, $"Payment type \"{paymentType.Name}\" is deleted.");
			}
			if (!Services.Payment.IsAvailableForReturnProducts(paymentType))
			{
				throw new EntityUsingException(paymentType.Id, $"Payment type \"{paymentType.Name}\" is not supported to storno past order items.");
			}

			if (removalType.Deleted)
			{
				throw new EntityUsingException(removalType.Id, $"Removal type \"{removalType.Name}\" is deleted.");
			}
			// Passing null asks only whether the removal type allows returns at all. The call with
			// true below decides whether the return also writes products off.
			if (!removalType.IsValidForReturnProducts(null))
			{
				throw new EntityUsingException(removalType.Id, $"Removal type \"{removalType.Name}\" is not supported to storno past order items.");
			}
			var withWriteoff = removalType.IsValidForReturnProducts(true);

			var configurablePaymentTypes = Services.ServerEntities.GetAllNotDeleted<IPaymentType>().OfType<IConfigurablePaymentType>();
			// The first not-deleted configurable payment type whose document type is Writeoff. It
			// is required only when withWriteoff is set, and is passed to StornoProducts either
			// way.
			var documentPaymentType = configurablePaymentTypes.FirstOrDefault(p => p.DocumentType == Brarovo.CashServer.Services.Data.Documents.DocumentType.Writeoff);
			if (withWriteoff && documentPaymentType == null)
			{
				throw new ConstraintViolationException("There is no document payment type to storno past order items with write off.");
			}

			if (restaurantSection.Store == null)
			{
				throw new EntityUsingException(restaurantSection.Id, $"Restaurant section \"{restaurantSection.Name}\" must have store.");
			}
			if (orderType != null && orderType.Deleted)
			{
				throw new EntityUsingException(orderType.Id, $"Order type \"{orderType.Name}\" is deleted.");
			}
			// A null taxation system skips the check. A non-null one must be among the systems the
			// current group allows for returns without an order.
			var taxationSystem = apiTaxationSystem.ConvertToBrarovo();
			if (taxationSystem != null && !ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder().Contains(taxationSystem))
			{
				throw new ConstraintViolationException($"Taxation system \"{apiTaxationSystem.Value}\" is not supported to storno past order items.");
			}

			// ToList forces the lazy iterator, so all per-item validation exceptions surface here.
			// It also ensures every modifier is attached to its parent's Children before the list
			// is used.
			var returnProducts = ConvertPastOrderItems(items, pastOrder, restaurantSection, cashRegister, paymentType, withWriteoff, orderType, taxationSystem).ToList();

			// Only main dishes are in the list; modifiers sit in their parents' Children. Purchase
			// items carry non-positive sums, so the total can be negative, which is why both
			// bounds are checked.
			var writeOffSum = returnProducts.Sum(i => i.Sum);
			if (writeOffSum > MaxMoneyValue)
			{
				throw new ConstraintViolationException($"Past order items sum {writeOffSum} cannot be greater than {MaxMoneyValue}.");
			}
			if (writeOffSum < -MaxMoneyValue)
			{
				throw new ConstraintViolationException($"Past order items sum {writeOffSum} cannot be less than {-MaxMoneyValue}.");
			}
			if (pastOrder != null)
			{
				// If any single item already has storno sale events recorded under its id, the
				// whole operation is rejected rather than returning the remaining items.
				foreach (var pastOrderItem in items)
				{
					var returnEvents = ServiceFactory.Instance.PastOrders.TryGetStornedItemSaleEventsById(pastOrderItem.Id)?.ToArray();
					if (returnEvents != null && returnEvents.Any())
					{
						Log.Warn($"Item already returned - id: '{pastOrderItem.Id}', ItemSaleEventId == id, productName: '{pastOrderItem.Product.Name}', countReturnEvents: '{returnEvents.Length}'");
						throw new ConstraintViolationException("Cannot storno past order because some of the order items were returned earlier.");
					}
				}
			}

			// A null lock means other cash operations hold the session. Disposing the lock at the
			// end of the block releases it after StornoProducts finishes or throws.
			using (var lockSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				var cafeSession = Services.CafeSessions[cashRegister];
				if (lockSession == null || cafeSession == null)
				{
					throw new CafeSessionException(@"Cannot storno past order items because some cash operations are blocking the cash register ""{0}"".", cashRegister.FriendlyName);
				}
				// Returning with write-off needs its own, separate permission from a plain return
				// of closed orders.
				var permission = withWriteoff ? Permission.CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF : Permission.CAN_STORN_CLOSED_ORDERS;
				EditSessionWriter.CheckPermission(user, "storno past order items", permission);

				var openCashDrawerOnPayActionEnabled = Services.CashDrawers.UseCashDrawersMapping;
				ICashDrawer cashDrawer = null;
				// A cash drawer is looked up only when the payment type opens one on pay and
				// drawer mapping is on. Otherwise cashDrawer stays null.
				if (paymentType.OpenCashDrawerOnPay && openCashDrawerOnPayActionEnabled)
				{
					var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
					if (cashDrawerHolder == null)
					{
						throw new ConstraintViolationException("Cannot storno past order items because there is no user with cash drawer.");
					}
					cashDrawer = cashDrawerHolder.CashDrawer;
				}

				// Cash availability is checked only for cash payments that pay money out. For
				// example, a total of 500 against 300 available in the drawer (mapping on) or in
				// the register's calculated book cash (mapping off) throws. A zero or negative
				// total skips the check.
				if (paymentType is ICashPaymentType && writeOffSum > 0)
				{
					var cashAmount = openCashDrawerOnPayActionEnabled ? cafeSession.GetCashTransactionSum(cashDrawer?.Id) : cafeSession.GetCalculatedBookCash();
					if (writeOffSum > cashAmount)
					{
						throw new ConstraintViolationException(@"Cannot storno past order items because there is no cash money " + (openCashDrawerOnPayActionEnabled ? @"in the cash drawer" : @"in the cash register") + @".");
					}
				}

				EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

				string operationComment = null;
				OrderIdAndNum currentOrder = null;
				OrderIdAndNum groupOrder = null;
				if (pastOrder != null)
				{
					// The comment is built from the localized template with the order number, the
					// close time as day.month.two-digit-year and hours:minutes, and the cafe
					// session number. GroupOrderInfo is dereferenced without a null check, so any
					// past order passed in must carry it.
					operationComment = string.Format(Localization.Resources.PastOrdersLocalResources.ReturnOrderComment, pastOrder.Number, pastOrder.CloseTime.ToString("dd.MM.yy HH:mm"), pastOrder.CafeSessionNumber);
					currentOrder = new OrderIdAndNum(pastOrder.OrderId, pastOrder.Number);
					groupOrder = new OrderIdAndNum(pastOrder.GroupOrderInfo.OrderId, pastOrder.GroupOrderInfo.OrderNum);
				}
				// Without a past order, currentOrder, groupOrder, the comment and the origin name
				// all go as null. The chain of writeoff flag, document payment type and taxation
				// system validated above is passed through unchanged.
				var result = Services.CashRegister.StornoProducts(
					currentOrder,
					groupOrder,
					cafeSession,
					paymentType,
					restaurantSection,
					returnProducts,
					user,
					Services.DataFactory.CreateAuthData(user),
					removalType,
					orderType,
					chequeAdditionalInfo.ConvertFromApi(),
					null,
					withWriteoff,
					documentPaymentType,
					taxationSystem,
					apiOrganizationDetailsInfo.ConvertFromApi(),
					operationComment,
					pastOrder?.OriginName,
					changeProgressBarMessage: null, determinator: PluginCallerDeterminator.Instance, suggestRepeatOnError: true);

				// A failed result becomes an exception whose message carries the service's own
				// message, so callers never see an unsuccessful result returned.
				if (!result.Success)
				{
					throw new PaymentActionFailedException(@"Storno past order items failed. " + result.Message, false);
				}
			}
		}

		/// <summary>
		/// An iterator, so nothing here runs until enumeration. Items must be ordered as a main
		/// dish followed by its modifiers, repeated. For example, [Dish A, Mod a1, Mod a2, Dish B,
		/// Mod b1] yields A with children a1 and a2, then B with child b1. A modifier first, or an
		/// empty list, throws.
		/// </summary>
		private IEnumerable<ReturnProductData> ConvertPastOrderItems(
			IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem> items,
			IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder pastOrder,
			IRestaurantSection section,
			ICashRegister cashRegister,
			IPaymentType paymentType,
			bool withWriteoff,
			IOrderType orderType,
			TaxationSystem taxationSystem)
		{
			var mainDish = items.FirstOrDefault();
			if (mainDish == null)
			{
				throw new ArgumentOutOfRangeException(nameof(items), "Collection of past order items cannot be empty.");
			}
			if (!mainDish.IsMainDish)
			{
				throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
			}
			var parent = ConvertPastOrderItem(mainDish, pastOrder, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
			// The parent is yielded before its modifiers are added to Children, so a consumer must
			// finish enumerating, as ToList does, before reading Children.
			yield return parent;

			foreach (var item in items.Skip(1))
			{
				// Each modifier is attached to the most recent main dish. Each main dish gets a
				// null parent and becomes the new current parent.
				var returnProductData = ConvertPastOrderItem(item, pastOrder, item.IsMainDish ? null : parent, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
				if (item.IsMainDish)
				{
					parent = returnProductData;
					yield return parent;
				}
				else
				{
					parent.Children.Add(returnProductData);
				}
			}
		}

		/// <summary>
		/// Validates one item and builds its return record. The parent must be null for a main dish
		/// and non-null for a modifier, which matches the order ConvertPastOrderItems enforces.
		/// </summary>
		private ReturnProductData ConvertPastOrderItem(
			IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem item,
			IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder pastOrder,
			ReturnProductData parent,
			IRestaurantSection section,
			ICashRegister cashRegister,
			IPaymentType paymentType,
			bool withWriteoff,
			IOrderType orderType,
			TaxationSystem taxationSystem)
		{
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}
			if (item.IsMainDish && parent != null)
			{
				throw new ArgumentException($@"Product ""{item.Product.Name}"" ({item.Product.Id}) is main dish so it cannot has parent.");
			}
			if (!item.IsMainDish && parent == null)
			{
				throw new ArgumentException($@"Product ""{item.Product.Name}"" ({item.Product.Id}) is modifier so it must has parent.");
			}
			var product = GetProductSource(item.Product);
			if (product.Type != ProductType.DISH
				&& product.Type != ProductType.MODIFIER
				&& product.Type != ProductType.GOODS
				&& product.Type != ProductType.SERVICE)
			{
				throw new ConstraintViolationException(@"Unsupported product type ""{0}"" of past order item ""{1}"" ({2}). Only ""{3}"", ""{4}"", ""{5}"", ""{6}"", and ""{7}"" product types allowed.",
					item.Product.Type,
					product.Name,
					product.Id,
					IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Dish,
					IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Modifier,
					IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Rate,
					IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Service,
					IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Goods);
			}
			// Services with a positive sum can be returned only against an order. TimeSpan.Days
			// drops the fractional day, so an order closed 10 days and 23 hours ago still passes,
			// while 11 full days fails. The age uses local time from DateTime.Now.
			if (product.Type == ProductType.SERVICE && item.SumWithDiscounts > 0)
			{
				if (pastOrder == null)
				{
					throw new ConstraintViolationException(@"Cannot storno product ""{0}"" of type {1} without order.", product.Name, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Service);
				}
				if ((DateTime.Now - pastOrder.CloseTime).Days > 10)
				{
					throw new ConstraintViolationException(@"Cannot storno product ""{0}"" of type {1}: the order {2} was closed more than 10 days ago.", product.Name, IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductType.Service, pastOrder.OrderId);
				}
			}
			if (product.CanSetMark())
			{
				throw new ConstraintViolationException(@"Product ""{0}"" ({1}) with mark therefore storno past order item is not supported.", product.Name, product.Id);
			}
			// Purchase items are refused when a non-virtual register would print a cheque, and
			// whenever the return writes off.
			if (product.IsForPurchase)
			{
				if (!cashRegister.IsVirtual() && paymentType.PrintCheque)
				{
					throw new ConstraintViolationException(@"Product ""{0}"" ({1}) is for purchase therefore storno past order item on non-virtual cash register ""{2}"" is not supported.", product.Name, product.Id, cashRegister.FriendlyName);
				}

				if (withWriteoff)
				{
					throw new ConstraintViolationException(@"Product ""{0}"" ({1}) is for purchase therefore storno past order item with write off is not supported.", product.Name, product.Id);
				}
			}

			// Amount must lie between 0.001 and 999.999 inclusive, with at most three decimals.
			// For example, 1.2345 differs from its three-place rounding and throws, while 1.234
			// passes.
			if (item.Amount < (decimal)0.001)
			{
				throw new ArgumentOutOfRangeException(nameof(IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem.Amount), item.Amount, $"Past order item amount {item.Amount} is too small, it cannot be less than {(decimal)0.001}.");
			}
			if (item.Amount > (decimal)999.999)
			{
				throw new ArgumentOutOfRangeException(nameof(IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem.Amount), item.Amount, $"Past order item amount {item.Amount} is to large, it cannot be greater than {(decimal)999.999}.");
			}
			if (item.Amount - Math.Round(item.Amount, 3) != 0)
			{
				throw new ArgumentOutOfRangeException(nameof(IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem.Amount), item.Amount, $"Past order item amount {item.Amount} has more than 3 decimal places.");
			}
			// The sum must already be rounded by the currency rules: subtracting its rounded value
			// must give exactly zero.
			if (item.SumWithDiscounts - CurrencyHelper.CurrencySpecificMoneyRound(item.SumWithDiscounts) != 0)
			{
				throw new ArgumentOutOfRangeException(nameof(IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem.SumWithDiscounts), item.SumWithDiscounts, $@"Sum of the past order item ""{product.Name}"" ({product.Id}) doesn't fit for the currency settings.");
			}

			// Sign rules differ by kind. Ordinary items need a sum from 0 to MaxMoneyValue, while
			// purchase items need a sum from -MaxMoneyValue to 0.
			if (!product.IsForPurchase)
			{
				if (item.SumWithDiscounts < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem.SumWithDiscounts), item.SumWithDiscounts, $@"Sum of the past order item ""{product.Name}"" ({product.Id}) must be greater than or equal to zero.");
				}
				if (item.SumWithDiscounts > MaxMoneyValue)
				{
					throw new ArgumentOutOfRangeException(nameof(IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem.SumWithDiscounts), item.SumWithDiscounts, $@"Sum of the past order item ""{product.Name}"" ({product.Id}) cannot be greater than {MaxMoneyValue}.");
				}
			}
			else
			{
				if (item.SumWithDiscounts > 0)
				{
					throw new ArgumentOutOfRangeException(nameof(IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem.SumWithDiscounts), item.SumWithDiscounts, $@"Past order item ""{product.Name}"" ({product.Id}) is for purchase therefore sum must be less than or equal to zero.");
				}
				if (item.SumWithDiscounts < -MaxMoneyValue)
				{
					throw new ArgumentOutOfRangeException(nameof(IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem.SumWithDiscounts), item.SumWithDiscounts, $@"Past order item ""{product.Name}"" ({product.Id}) is for purchase therefore sum cannot be less than {-MaxMoneyValue}.");
				}
			}

			// The unit price is derived from the discounted sum. For example, a sum of 150 for an
			// amount of 1.5 gives a price of 100. Amount is at least 0.001 here, so there is no
			// division by zero.
			var price = item.SumWithDiscounts / item.Amount;
			var size = item.ProductSize != null ? GetProductSizeSource(item.ProductSize) : null;
			var taxCategory = Services.PriceList.GetTaxCategory(product, size, orderType, taxationSystem);

			// The argument after VatInPrice is the discount amount: the sum without discounts
			// minus the sum with them. For example, 200 - 150 gives 50. The item id is passed in
			// both id positions.
			var dish = new ReturnProductData(
				product,
				size,
				price,
				item.Amount,
				item.PayableAmount,
				item.SumWithDiscounts,
				taxCategory,
				item.VatSum,
				item.VatInPrice,
				item.SumWithoutDiscounts - item.SumWithDiscounts,
				item.IsMainDish ? null : parent,
				section,
				item.Id,
				item.Id
			);
			// The cooking place type and cooking place are read from the built record. An item
			// without either is rejected after construction.
			if (dish.CookingPlaceType == null)
			{
				throw new ConstraintViolationException(@"Cannot storno product ""{0}"" ({1}) without cooking place type.", dish.Dish.Name, dish.Dish.Id);
			}
			if (dish.CookingPlace == null)
			{
				throw new ConstraintViolationException(@"Cannot storno product ""{0}"" ({1}) without cooking place.", dish.Dish.Name, dish.Dish.Id);
			}
			return dish;
		}
		#endregion

		#region Kitchen private methods

		/// <summary>
		/// Not-deleted removal types that accept returns, queried with no write-off argument.
		/// </summary>
		private static IEnumerable<IRemovalType> GetRemovalTypesToStornoPastOrderItems()
		{
			return Services.ServerEntities.GetAllNotDeleted<IRemovalType>().Where(p => p.IsValidForReturnProducts());
		}
		
		private static IEnumerable<IPaymentType> GetPaymentTypesToStornoPastOrderItems()
		{
			// Not-deleted payment types that can process a return without an order.
			return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.CanProcessReturnWithoutOrder());
		}
		
		private static IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem> GetTaxationSystemsToStornoPastOrderItems()
		{
			// The group's allowed taxation systems, converted to API values. The conversion result
			// is unwrapped with Value.
			return
				ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder()
					.Select(ts => ts.ConvertToApi().Value)
					.ToList();
		}


		/// <summary>
		/// Sets the processing status of one kitchen order. Any failure inside the try, including
		/// the rejection of Ready below, is rethrown as ExternalOperationFailedException carrying
		/// only the original message.
		/// </summary>
		private static void SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
		{
			Log.Debug($"Trying to set status {newStatus} to the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId})");
			try
			{
				// The Ready status is accepted only when the packed-on-cooking kitchen setting is
				// enabled.
				if (newStatus == KitchenOrderProcessingStatus.Ready && !Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled)
				{
					Log.Warn($"Trying to set status {newStatus} while {nameof(Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled)} option is disabled");
					throw new NotSupportedException($"Status Packed is not supported because PackedStatusOnCookingEnabled option is disabled");
				}
				// The API status is converted before comparison. A request for Cooking on an order
				// whose manual status is already Cooking, CookingCompleted, Packed or Served
				// returns without any call to the kitchen service.
				var status = newStatus.FromApi();
				// Проверяем, не ручной ли (короче основной) статус у заказа. И если ручной, то ничего в нем не меняем, т.к. альтернативные статусы "меняются" автоматически. (Apix-451)
				if (status == OrderProcessingStatus.Cooking
					&& (order.ManualStatus == OrderProcessingStatus.Cooking
						|| order.ManualStatus == OrderProcessingStatus.CookingCompleted
						|| order.ManualStatus == OrderProcessingStatus.Packed
						|| order.ManualStatus == OrderProcessingStatus.Served))
				{
					return;
				}
				Services.Kitchen.SetOrderProcessingStatus(order.Id, status);
			}
			catch (Exception ex)
			{
				throw new ExternalOperationFailedException(@"Could not set kitchen order processing status: " + ex.Message);
			}
		}

		private static void SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
		{
			// Loads the kitchen order by id from the front entities and delegates to the overload
			// that takes the entity.
			SetKitchenOrderProcessingStatus(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), newStatus);
		}

		private static bool ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId, IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers,
			KitchenOrderItemProcessingStatus newStatus)
		{
			// Loads the kitchen order by id and delegates to the item-status overload with the
			// same item lists and status.
			return ChangeKitchenOrderItemsProcessingStatus(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), cookingItems, separateModifiers, newStatus);
		}
		#endregion
	}
}
