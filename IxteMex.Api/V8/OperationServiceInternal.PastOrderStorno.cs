extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Localization.Resources;
using ChequeAdditionalInfo = IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrderIdAndNum = Brarovo.CashServer.Services.Data.Orders.OrderIdAndNum;
using OrganizationDetailsInfo = IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using PastOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMexApiV8::IxteMex.Api.Data.Orders.PastOrderItem;
using Permission = Brarovo.Data.Permission;
using BrarovoServiceException = Brarovo.Data.BrarovoServiceException;
using TaxationSystem = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.TaxationSystem;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
#if REPEAT_OF_OperationServiceInternal_GetPastOrder // a repeat: OperationServiceInternal.GetPastOrder is built in OperationServiceInternal.PrintersAndPastOrders.cs
		private static PastOrder GetPastOrder(Guid orderId)
		{ 
			try
			{
				var pastOrder = Services.PastOrders.TryGetPastOrderById(orderId);
				if (pastOrder == null)
				{
					throw new EntityNotFoundException(orderId, "Cannot find past order with specified order Id: {0}.", orderId);
				}
				return pastOrder.ToApiPastOrder();
			}
			catch (BrarovoServiceException e)
			{
				// Service errors are logged and turned into a connection failure. A missing order
				// surfaces as EntityNotFoundException instead.
				Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0}.", orderId);
				throw new ServerConnectionException(e.Message);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPastOrderByCloseTimeIntervalAndNumber // a repeat: OperationServiceInternal.GetPastOrderByCloseTimeIntervalAndNumber is built in OperationServiceInternal.PrintersAndPastOrders.cs
		/// <summary>
		/// The service is given the number, the close-time bounds and the end-of-number flag as
		/// they are. The three-month default appears only in the log text.
		/// </summary>
		private static IReadOnlyCollection<PastOrder> GetPastOrderByCloseTimeIntervalAndNumber(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
		{
			try
			{
				return Services.PastOrders.GetPastOrdersByNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber)
					.Select(i => i.ToApiPastOrder())
					.ToList();
			}
			catch (BrarovoServiceException e)
			{
				// When a bound is missing, the log shows three months ago through now. The service
				// call itself receives the nulls unchanged.
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
					minCloseTime == null ? DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture) : minCloseTime.Value.ToString(CultureInfo.InvariantCulture),
					maxCloseTime == null ? DateTime.Now.ToString(CultureInfo.InvariantCulture) : maxCloseTime.Value.ToString(CultureInfo.InvariantCulture),
					orderNumber != null ? " with specified number: " + orderNumber.Value : string.Empty);
				throw new ServerConnectionException(e.Message);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPastOrdersByPaymentSum // a repeat: OperationServiceInternal.GetPastOrdersByPaymentSum is built in OperationServiceInternal.PrintersAndPastOrders.cs
		private static IReadOnlyCollection<PastOrder> GetPastOrdersByPaymentSum(decimal minSum,
			decimal maxSum,
			DateTime? minCloseTime,
			DateTime? maxCloseTime)
		{
			try
			{
				return Services.PastOrders.GetPastOrdersByPaymentSum(minSum, maxSum, minCloseTime, maxCloseTime)
					.Select(i => i.ToApiPastOrder())
					.ToList();
			}
			catch (BrarovoServiceException e)
			{
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum interval: {2} - {3}.",
					minCloseTime == null ? DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture) : minCloseTime.Value.ToString(CultureInfo.InvariantCulture),
					maxCloseTime == null ? DateTime.Now.ToString(CultureInfo.InvariantCulture) : maxCloseTime.Value.ToString(CultureInfo.InvariantCulture),
					minSum.ToString(CultureInfo.InvariantCulture),
					maxSum.ToString(CultureInfo.InvariantCulture));
				throw new ServerConnectionException(e.Message);
			}
		}
#endif

		private void StornoPastOrder(
			IUser user,
			PastOrder pastOrder,
			IPaymentType paymentType,
			IRemovalType removalType,
			IRestaurantSection restaurantSection,
			IOrderType orderType,
			ChequeAdditionalInfo chequeAdditionalInfo,
			TaxationSystem? apiTaxationSystem,
			OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// The whole order is refunded as one set of items, passing the order itself so that
			// its checks and links apply.
			StornoPastOrderItemsImpl(
				user,
				pastOrder,
				pastOrder.Items.ToList(),
				paymentType,
				removalType,
				restaurantSection,
				orderType,
				chequeAdditionalInfo,
				apiTaxationSystem,
				apiOrganizationDetailsInfo);
		}

		private void StornoPastOrderItems(
			IUser user,
			IReadOnlyCollection<PastOrderItem> items,
			IPaymentType paymentType,
			IRemovalType removalType,
			IRestaurantSection restaurantSection,
			IOrderType orderType,
			ChequeAdditionalInfo chequeAdditionalInfo,
			TaxationSystem? apiTaxationSystem,
			OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// The items are refunded without a source order, so the already-returned check and the
			// original-order links are skipped.
			StornoPastOrderItemsImpl(
				user,
				null,
				items,
				paymentType,
				removalType,
				restaurantSection,
				orderType,
				chequeAdditionalInfo,
				apiTaxationSystem,
				apiOrganizationDetailsInfo);
		}

		private void StornoPastOrderItemsImpl(
			IUser user,
			PastOrder pastOrder,
			IReadOnlyCollection<PastOrderItem> items,
			IPaymentType paymentType,
			IRemovalType removalType,
			IRestaurantSection restaurantSection,
			IOrderType orderType,
			ChequeAdditionalInfo chequeAdditionalInfo,
			TaxationSystem? apiTaxationSystem,
			OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			if (pastOrder != null)
			{
				// An order counts as already returned if it is flagged as storned, or if any order
				// in its group names it as its source. Either case blocks a second refund of the
				// same order.
				if (pastOrder.Storned || pastOrder.GroupPastOrders.Any(o => o.SourceOrderInfo?.OrderId == pastOrder.OrderId))
				{
					throw new ConstraintViolationException($"Storno past order is unavailable, the selected order '{pastOrder.OrderId}' was returned earlier.");
				}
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

			if (!removalType.IsValidForReturnProducts())
			{
				throw new EntityUsingException(removalType.Id, $"Removal type \"{removalType.Name}\" is not supported to storno past order items.");
			}

			// Passing true asks whether this removal type also writes off stock. That choice
			// decides which permission is checked and whether a write-off document payment type is
			// required.
			var withWriteoff = removalType.IsValidForReturnProducts(true);
			var documentPaymentType = Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
				.OfType<IConfigurablePaymentType>()
				.FirstOrDefault(p => p.DocumentType == Brarovo.CashServer.Services.Data.Documents.DocumentType.Writeoff);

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

			var taxationSystem = apiTaxationSystem.ConvertToBrarovo();
			// A null taxation system skips this check. Only an explicitly given system must be in
			// the group's list of systems allowed for a return without an order.
			if (taxationSystem != null && !ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder().Contains(taxationSystem))
			{
				throw new ConstraintViolationException($"Taxation system \"{apiTaxationSystem.Value}\" is not supported to storno past order items.");
			}

			// ToList forces every per-item check and conversion to run here, before the cafe
			// session is taken and before the totals are computed. It also makes sure the items
			// are enumerated only once.
			var returnProductDatas = ConvertPastOrderItems(items, restaurantSection, cashRegister, paymentType, withWriteoff, orderType, taxationSystem).ToList();
			// The total can be negative, because items that are for purchase carry sums of zero or
			// less. That is why both bounds are checked.
			var sum = returnProductDatas.Sum(i => i.Sum);
			var maxAmount = 9999999999.999999999m;
			if (sum > maxAmount)
			{
				throw new ConstraintViolationException($"Past order items sum {sum} cannot be greater than {maxAmount}.");
			}

			var minAmount = -9999999999.999999999m;
			if (sum < minAmount)
			{
				throw new ConstraintViolationException($"Past order items sum {sum} cannot be less than {minAmount}.");
			}

			// The session is reserved for the whole refund. A null usage means other cash
			// operations hold the register, so the refund is refused rather than made to wait.
			using (var cafeSessionUsage = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				// The session is looked up again inside the usage, because it may have closed
				// since the earlier IsCafeSessionOpen check.
				var cafeSession = Services.CafeSessions[cashRegister];
				if (cafeSessionUsage == null || cafeSession == null)
				{
					throw new CafeSessionException("Cannot storno past order items because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}

				var permission = withWriteoff
					? Permission.CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF
					: Permission.CAN_STORN_CLOSED_ORDERS;
				EditSessionWriter.CheckPermission(user, "storno past order items", permission);

				var useCashDrawersMapping = Services.CashDrawers.UseCashDrawersMapping;
				ICashDrawer cashDrawer = null;
				// A cash drawer is resolved only when this payment type opens the drawer and
				// drawer mapping is on. Otherwise cashDrawer stays null.
				if (paymentType.OpenCashDrawerOnPay && useCashDrawersMapping)
				{
					var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
					if (cashDrawerHolder == null)
					{
						throw new ConstraintViolationException("Cannot storno past order items because there is no user with cash drawer.");
					}
					cashDrawer = cashDrawerHolder.CashDrawer;
				}

				// Only a positive cash refund needs money on hand. A zero or negative total pays
				// nothing out of the till.
				if (paymentType is ICashPaymentType && sum > 0)
				{
					// With drawer mapping the balance of the selected drawer is checked. Without
					// it, the calculated book cash of the whole register is used.
					var bookCash = (useCashDrawersMapping ? cafeSession.GetCashTransactionSum(cashDrawer?.Id) : cafeSession.GetCalculatedBookCash());
					if (sum > bookCash)
					{
						throw new ConstraintViolationException(
							$"Cannot storno past order items because there is no cash money {(useCashDrawersMapping ? "in the cash drawer" : "in the cash register")}.");
					}
				}

				EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo.ConvertFromApi());

				string receiptComment = null;
				OrderIdAndNum originalOrderIdAndNum = null;
				OrderIdAndNum originalOrderIdAndNumGroup = null;
				// Partial item refunds have no source order, so they carry no receipt comment, no
				// original order link and no origin name.
				if (pastOrder != null)
				{
					receiptComment = string.Format(PastOrdersLocalResources.ReturnOrderComment, pastOrder.Number,
						pastOrder.CloseTime.ToString("dd.MM.yy HH:mm"), pastOrder.CafeSessionNumber);
					originalOrderIdAndNum = new OrderIdAndNum(pastOrder.OrderId, pastOrder.Number);
					originalOrderIdAndNumGroup = new OrderIdAndNum(pastOrder.GroupOrderInfo.OrderId,
						pastOrder.GroupOrderInfo.OrderNum);
				}
				var result =
					Services.CashRegister.StornoProducts(
						currentOrderInfo: originalOrderIdAndNum,
						groupOrderInfo: originalOrderIdAndNumGroup,
						session: cafeSession,
						paymentType: paymentType,
						section: restaurantSection,
						products: returnProductDatas,
						cashier: user,
						authData: Services.DataFactory.CreateAuthData(user),
						removalType: removalType,
						orderType: orderType,
						chequeAdditionalInfo: chequeAdditionalInfo.ConvertFromApi(),
						fiscalTags: null,
						withWriteoff: withWriteoff,
						documentPaymentType: documentPaymentType,
						taxationSystem: taxationSystem,
						organizationDetails: apiOrganizationDetailsInfo.ConvertFromApi(),
						comment: receiptComment,
						originName: pastOrder?.OriginName,
						changeProgressBarMessage: null,
						determinator: PluginCallerDeterminator.Instance,
						suggestRepeatOnError: true);

				if (!result.Success)
				{
					throw new PaymentActionFailedException("Storno past order items failed. " + result.Message);
				}
			}
		}

		/// <summary>
		/// This is an iterator, so none of its checks run until it is enumerated. Each main dish is
		/// yielded with its following non-main items as children.
		/// </summary>
		private IEnumerable<ReturnProductData> ConvertPastOrderItems(
			IReadOnlyCollection<PastOrderItem> items,
			IRestaurantSection section,
			ICashRegister cashRegister,
			IPaymentType paymentType,
			bool withWriteoff,
			IOrderType orderType,
			Brarovo.Data.TaxationSystem taxationSystem)
		{
			var item = items.FirstOrDefault();
			if (item == null)
			{
				// An empty collection is rejected here. Without this, the first item could not
				// serve as the root parent of the rest.
				throw new ArgumentOutOfRangeException("items", "Collection of past order items cannot be empty.");
			}

			// The first item must be a main dish, because the modifiers that follow need a parent
			// to attach to.
			if (!item.IsMainDish)
			{
				throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
			}

			var parent = ConvertPastOrderItem(item, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
			yield return parent;
			foreach (var pastOrderItem in items.Skip(1))
			{
				// Modifiers are attached to the nearest main dish before them, and each main dish
				// starts a new group. For the sequence dish A, mod 1, dish B, mod 2, the result is
				// A with child 1 and B with child 2.
				var pastOrderItemData = ConvertPastOrderItem(pastOrderItem, pastOrderItem.IsMainDish ? null : parent, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
				if (pastOrderItem.IsMainDish)
				{
					parent = pastOrderItemData;
					yield return parent;
				}
				else
				{
					// A main dish is yielded before its modifiers are added to its Children. A
					// caller that reads Children during enumeration sees only part of them. The
					// ToList in the caller collects them all first.
					parent.Children.Add(pastOrderItemData);
				}
			}
		}

		private ReturnProductData ConvertPastOrderItem(
			PastOrderItem item,
			ReturnProductData parent,
			IRestaurantSection section,
			ICashRegister cashRegister,
			IPaymentType paymentType,
			bool withWriteoff,
			IOrderType orderType,
			Brarovo.Data.TaxationSystem taxationSystem)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// A main dish must arrive without a parent, and a modifier must arrive with one. This
			// matches how ConvertPastOrderItems builds the groups.
			if (item.IsMainDish && parent != null)
			{
				throw new ArgumentException($"Product \"{item.Product.Name}\" ({item.Product.Id}) is main dish so it cannot has parent.");
			}

			if (!item.IsMainDish && parent == null)
			{
				throw new ArgumentException($"Product \"{item.Product.Name}\" ({item.Product.Id}) is modifier so it must has parent.");
			}

			var productSource = GetProductSource(item.Product);
			if (productSource.Type.NotIn(Brarovo.Data.ProductType.DISH, Brarovo.Data.ProductType.MODIFIER,
				Brarovo.Data.ProductType.GOODS))
			{
				throw new ConstraintViolationException("Unsupported product type \"{0}\" of past order item \"{1}\" ({2}). Only \"{3}\", \"{4}\", \"{5}\" and \"{6}\" product types allowed.", item.Product.Type,
					productSource.Name, productSource.Id, IxteMexApiV8::IxteMex.Api.Data.Assortment.ProductType.Dish,
					IxteMexApiV8::IxteMex.Api.Data.Assortment.ProductType.Modifier, IxteMexApiV8::IxteMex.Api.Data.Assortment.ProductType.Goods,
					IxteMexApiV8::IxteMex.Api.Data.Assortment.ProductType.AceComboCluster);
			}

			if (productSource.CanSetMark())
			{
				throw new ConstraintViolationException("Product \"{0}\" ({1}) with mark therefore storno past order item is not supported.", productSource.Name, productSource.Id);
			}

			// Items that are for purchase are allowed only when no cheque is printed on a real
			// register and there is no write-off.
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

			// A decimal with scale 3 built from 1 equals 0.001, the smallest amount allowed.
			var minAmount = new decimal(1, 0, 0, false, 3);
			if (item.Amount < minAmount)
			{
				throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} is too small, it cannot be less than {minAmount}.");
			}

			// A decimal with scale 3 built from 999999 equals 999.999.
			var maxAmount = new decimal(999999, 0, 0, false, 3);
			if (item.Amount > maxAmount)
			{
				throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} is to large, it cannot be greater than {maxAmount}.");
			}

			// This rejects amounts with more than three decimals. For example, 1.2345 rounds to
			// 1.235, the difference is not zero, so it is rejected. 1.234 passes.
			if (item.Amount - Math.Round(item.Amount, 3) != 0)
			{
				throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} has more than 3 decimal places.");
			}

			// The sum must already be rounded to the currency's precision. Any leftover after
			// rounding means it does not fit.
			if (item.SumWithDiscounts - CurrencyHelper.CurrencySpecificMoneyRound(item.SumWithDiscounts) != 0)
			{
				throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{productSource.Name}\" ({productSource.Id}) doesn't fit for the currency settings.");
			}

			// Ordinary items must have a sum of zero or more. Items that are for purchase are the
			// reverse and must be zero or less.
			if (!productSource.IsForPurchase)
			{
				if (item.SumWithDiscounts < 0)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{productSource.Name}\" ({productSource.Id}) must be greater than or equal to zero.");
				}

				var maxSum = 9999999999.999999999m;
				if (item.SumWithDiscounts > maxSum)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{productSource.Name}\" ({productSource.Id}) cannot be greater than {maxSum}.");
				}
			}
			else
			{
				if (item.SumWithDiscounts > 0)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Past order item \"{productSource.Name}\" ({productSource.Id}) is for purchase therefore sum must be less than or equal to zero.");
				}

				var minSum = -9999999999.999999999m;
				if (item.SumWithDiscounts < minSum)
				{
					throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Past order item \"{productSource.Name}\" ({productSource.Id}) is for purchase therefore sum cannot be less than {minSum}.");
				}
			}

			// The unit price is derived from the discounted sum. For example, a sum of 10.50 for
			// an amount of 1.5 gives a price of 7.00. Amount is at least 0.001 here, so the
			// division cannot be by zero.
			var price = item.SumWithDiscounts / item.Amount;
			var productSize = item.ProductSize != null ? GetProductSizeSource(item.ProductSize) : null;
			var taxCategory = Services.PriceList.GetTaxCategory(productSource, productSize, orderType, taxationSystem);
			var includingNdsInDishPrice = ServiceFactory.Instance.Config.IncludeNdsInDishPrice;
			var result = new ReturnProductData(
				dish: productSource,
				size: productSize,
				price: price,
				amount: item.Amount,
				payableAmount: item.Amount,
				sum: item.SumWithDiscounts,
				taxCategory: taxCategory,
				vatSum: 0,
				isVatIncluded: includingNdsInDishPrice,
				discountSum: item.SumWithoutDiscounts - item.SumWithDiscounts,
				parent: item.IsMainDish ? null : parent,
				section: section);
			// The cooking place type and cooking place are read from the built data. An item
			// missing either one cannot be refunded.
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

#if REPEAT_OF_OperationServiceInternal_GetRemovalTypesToStornoPastOrderItems // a repeat: OperationServiceInternal.GetRemovalTypesToStornoPastOrderItems is built in OperationServiceInternal.PermissionsAndButtons.cs
		private static IEnumerable<IRemovalType> GetRemovalTypesToStornoPastOrderItems()
		{
			// Only removal types that are not deleted and are valid for returning products are
			// listed. This is the same test StornoPastOrderItemsImpl applies.
			return Services.ServerEntities.GetAllNotDeleted<IRemovalType>().Where(p => p.IsValidForReturnProducts());
		}
#endif
	}
}
