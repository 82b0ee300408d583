/*
 * Validates and carries out a storno (return) of items from a closed past order, or of loose items
 * when no order is given, and sets the processing status of kitchen orders.
 * StornoPastOrderItemsImpl checks the order, cash register, open cafe session, payment, removal
 * and order types, taxation system and item sums. ConvertPastOrderItems and ConvertPastOrderItem
 * turn the flat item list into ReturnProductData trees of main dishes with their modifiers. The
 * method then takes the cafe session lock, checks permissions and available cash, and hands
 * everything to Services.CashRegister.StornoProducts. The kitchen overloads check permission, look
 * up the order when given an id, and funnel into one core method that wraps any failure.
 */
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
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using ApiProductType = IxteMex.Api.Data.Assortment.ProductType;
using ApiTaxationSystem = IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrderIdAndNum = Brarovo.CashServer.Services.Data.Orders.OrderIdAndNum;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using PastOrder = IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMex.Api.Data.Orders.PastOrderItem;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;

namespace IxteMex.Api.V10
{
    using IxteMex.Api.V10.Extensions;
    using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region V10

        /// <summary>
        /// Runs every check before taking the cafe session lock, so a failed check changes nothing.
        /// pastOrder may be null, for a return without an order; then the order checks, the
        /// already-returned check and the order comment are skipped, and null ids go to
        /// StornoProducts. Any failure surfaces as a ConstraintViolationException,
        /// EntityUsingException, CafeSessionException or PaymentActionFailedException.
        /// </summary>
        private void StornoPastOrderItemsImpl(IUser user, PastOrder pastOrder, IReadOnlyCollection<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, ApiTaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
        {
            if (pastOrder != null)
            {
                // An order counts as returned if it is flagged Storned or if any order in its
                // group names this order as its source order.
                if (pastOrder.Storned || pastOrder.GroupPastOrders.Any(o => (o.SourceOrderInfo?.OrderId) == pastOrder.OrderId))
                {
                    throw new ConstraintViolationException(String.Format("Storno past order is unavailable, the selected order '{0}' was returned earlier.", pastOrder.OrderId));
                }
            }

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
            {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }
            
            // Besides the open-session check here, the session is re-read under the lock below,
            // since it can change in between.
            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException(String.Format("Cafe session is closed on cash register \"{0}\" ({1}).", cashRegister.FriendlyName, cashRegister.Id));
            }

            if (paymentType.Deleted)
            {
                throw new EntityUsingException(paymentType.Id, String.Format("Payment type \"{0}\" is deleted.", paymentType.Name));
            }

            if (!Services.Payment.IsAvailableForReturnProducts(paymentType))
            {
                throw new EntityUsingException(paymentType.Id, String.Format("Payment type \"{0}\" is not supported to storno past order items.", paymentType.Name));
            }

            if (removalType.Deleted)
            {
                throw new EntityUsingException(removalType.Id, String.Format("Removal type \"{0}\" is deleted.", removalType.Name));
            }

            if (!removalType.IsValidForReturnProducts(default(bool?)))
            {
                throw new EntityUsingException(removalType.Id, String.Format("Removal type \"{0}\" is not supported to storno past order items.", removalType.Name));
            }

            var withWriteoff = removalType.IsValidForReturnProducts(true);
            // Looked up whether or not write-off is needed: the first non-deleted configurable
            // payment type whose document type is Writeoff. It is passed as documentPaymentType
            // either way and is required only with write-off.
            var writeoffPaymentType = Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
                .OfType<IConfigurablePaymentType>().FirstOrDefault(p => p.DocumentType == DocumentType.Writeoff);
            if (withWriteoff && writeoffPaymentType == null)
            {
                throw new ConstraintViolationException("There is no document payment type to storno past order items with write off.");
            }

            if (restaurantSection.Store == null)
            {
                throw new EntityUsingException(restaurantSection.Id, String.Format("Restaurant section \"{0}\" must have store.", restaurantSection.Name));
            }

            if (orderType != null && orderType.Deleted)
            {
                throw new EntityUsingException(orderType.Id, String.Format("Order type \"{0}\" is deleted.", orderType.Name));
            }

            // When the conversion yields null, no taxation check is made and null reaches the
            // price list and StornoProducts.
            var taxationSystem = apiTaxationSystem.ConvertToBrarovo();
            if (taxationSystem != null)
            {
                // The same list that GetTaxationSystemsToStornoPastOrderItems offers to callers,
                // so an offered system always passes this check.
                var availableTaxationSystems = ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder();
                if (!availableTaxationSystems.Contains(taxationSystem))
                {
                    throw new ConstraintViolationException(String.Format("Taxation system \"{0}\" is not supported to storno past order items.",
                        apiTaxationSystem.Value));
                }
            }
     
            // ConvertPastOrderItems is a lazy iterator, so its validation, including the
            // empty-list and first-main-dish checks, runs only here at ToList. The list holds only
            // main dishes; modifiers are inside their parent's Children.
            var returnData = ConvertPastOrderItems(items, pastOrder, restaurantSection, cashRegister, paymentType, withWriteoff, orderType, taxationSystem).ToList();
            // Adds the Sum of each top-level entry. Purchase items carry sums of zero or less, so
            // the total may be negative, hence both bounds below.
            var returnDataSum = returnData.Sum(i => i.Sum);
            if (returnDataSum > 9999999999.999999999m)
            {
                throw new ConstraintViolationException(String.Format("Past order items sum {0} cannot be greater than {1}.", 
                    returnDataSum, 9999999999.999999999m));
            }
            if (returnDataSum < -9999999999.999999999m)
            {
                throw new ConstraintViolationException(String.Format("Past order items sum {0} cannot be less than {1}.",
                    returnDataSum, -9999999999.999999999m));
            }

            # region Verification check on return all past order items

            if (pastOrder != null)
            {
                foreach (var item in items)
                {
                    // A null or empty result means no earlier return was recorded for this item
                    // id; any recorded return rejects the whole request, not just that item.
                    var returns = ServiceFactory.Instance.PastOrders.TryGetStornedItemSaleEventsById(item.Id)?.ToArray();
                    if (returns != null && returns.Any())
                    {
                        Log.Warn(string.Format("Item already returned - id: '{0}', ItemSaleEventId == id, productName: '{1}', countReturnEvents: '{2}'",
                            item.Id, item.Product.Name, returns.Length));

                        throw new ConstraintViolationException("Cannot storno past order because some of the order items were returned earlier.");
                    }
                }
            }

            # endregion

            // The lock is held until the end of the using block, so StornoProducts runs while
            // other cash operations on this register are blocked.
            using (var cafeSessionLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                var cafeSession = Services.CafeSessions[cashRegister];
                // A null lock means another cash operation holds the session; a null session means
                // none exists for the register.
                if (cafeSessionLock == null || cafeSession == null)
                {
                    throw new CafeSessionException("Cannot storno past order items because some cash operations are blocking the cash register \"{0}\".",
                        cashRegister.FriendlyName);
                }

                // Write-off returns need the stronger write-off permission, checked only after the
                // lock is held.
                var removalPermission = withWriteoff ? Permission.CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF : Permission.CAN_STORN_CLOSED_ORDERS;
                EditSessionWriter.CheckPermission(user, "storno past order items", removalPermission);

                var useCashDrawersMapping = Services.CashDrawers.UseCashDrawersMapping;
                ICashDrawer cashDrawer = null;
                // A drawer is resolved only when the payment type opens the drawer and drawer
                // mapping is on; otherwise cashDrawer stays null.
                if (paymentType.OpenCashDrawerOnPay && useCashDrawersMapping)
                {
                    var drawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
                    if (drawerHolder == null)
                    {
                        throw new ConstraintViolationException("Cannot storno past order items because there is no user with cash drawer.");
                    }

                    cashDrawer = drawerHolder.CashDrawer;
                }

                var cashPaymentType = paymentType as ICashPaymentType;
                // Only cash payments that hand money back, meaning a positive total, need enough
                // cash. With mapping on, the check is against the drawer's transaction sum (null
                // drawer id when none was resolved); otherwise against the session's calculated
                // book cash. Example: a total of 500 with book cash 300 is rejected.
                if (cashPaymentType != null && returnDataSum > 0)
                {
                    var bookCash = useCashDrawersMapping
                        ? cafeSession.GetCashTransactionSum(cashDrawer?.Id)
                        : cafeSession.GetCalculatedBookCash();
                    if (returnDataSum > bookCash)
                    {
                        throw new ConstraintViolationException(String.Format("Cannot storno past order items because there is no cash money {0}.", 
                                useCashDrawersMapping ? "in the cash drawer" : "in the cash register"));
                    }
                }
                
                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

                string deleteComment = null;
                OrderIdAndNum orderIdAndNum = null;
                OrderIdAndNum groupOrderIdAndNum = null;
                if (pastOrder != null)
                {
                    // The comment fills the localized template with the order number, its close
                    // time as day.month.two-digit-year hours:minutes, and the cafe session number.
                    deleteComment = string.Format(IxteMex.Localization.Resources.PastOrdersLocalResources.ReturnOrderComment,
                        pastOrder.Number, pastOrder.CloseTime.ToString("dd.MM.yy HH:mm"),
                        pastOrder.CafeSessionNumber);
                    orderIdAndNum = new OrderIdAndNum(pastOrder.OrderId, pastOrder.Number);
                    groupOrderIdAndNum = new OrderIdAndNum(pastOrder.GroupOrderInfo.OrderId, pastOrder.GroupOrderInfo.OrderNum);
                }

                // Sends the converted data with the write-off flag, document payment type,
                // taxation system and converted organization details; no fiscal tags are passed
                // and repeat on error is suggested.
                var result = Services.CashRegister.StornoProducts(orderIdAndNum, groupOrderIdAndNum, cafeSession, paymentType,
                    restaurantSection, returnData, user, Services.DataFactory.CreateAuthData(user), removalType,
                    orderType, chequeAdditionalInfo.ConvertFromApi(), fiscalTags: null, determinator: PluginCallerDeterminator.Instance, suggestRepeatOnError: true, changeProgressBarMessage: null, withWriteoff: withWriteoff, 
                    documentPaymentType: writeoffPaymentType, taxationSystem: taxationSystem, organizationDetails: apiOrganizationDetailsInfo.ConvertFromApi(),
                    comment: deleteComment, originName: pastOrder?.OriginName);
                // A failed result carries its message into the thrown exception and nothing
                // further is done here.
                if (!result.Success)
                {
                    throw new PaymentActionFailedException(String.Concat("Storno past order items failed. ", result.Message));
                }
            }
        }

        /// <summary>
        /// Groups a flat ordered list into trees: each main dish starts a new top-level entry and
        /// every following non-main item becomes its child. Example: [Dish A, Mod a1, Dish B, Mod
        /// b1] yields A with child a1, then B with child b1. A child is added after its parent was
        /// yielded, so callers must finish enumerating before reading Children.
        /// </summary>
        private IEnumerable<ReturnProductData> ConvertPastOrderItems(IReadOnlyCollection<PastOrderItem> items, PastOrder pastOrder, IRestaurantSection section, ICashRegister cashRegister, IPaymentType paymentType, bool withWriteoff, IOrderType orderType, TaxationSystem taxationSystem)
        {
            var item = items.FirstOrDefault();
            if (item == null)
            {
                throw new ArgumentOutOfRangeException(nameof(items), "Collection of past order items cannot be empty.");
            }

            // A leading modifier would have no parent to attach to, so the list must open with a
            // main dish.
            if (!item.IsMainDish)
            {
                throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
            }

            var parent = ConvertPastOrderItem(item, pastOrder, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
            yield return parent;
            foreach (var modifier in items.Skip(1))
            {
                // Main dishes are converted with a null parent and modifiers with the current
                // parent, matching the parent rules checked in ConvertPastOrderItem.
                var returnData = ConvertPastOrderItem(modifier, pastOrder, modifier.IsMainDish ? null : parent, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
                if (modifier.IsMainDish)
                {
                    parent = returnData;
                    yield return parent;
                }
                else
                {
                    parent.Children.Add(returnData);
                }
            }
        }

        /// <summary>
        /// Checks one item and builds its ReturnProductData. A main dish must have no parent and a
        /// modifier must have one. Only dish, modifier, goods and service types pass, and marked
        /// products are refused. Amount and sum are checked for range and precision, and price is
        /// derived from them.
        /// </summary>
        private ReturnProductData ConvertPastOrderItem(PastOrderItem item, PastOrder pastOrder, 
            ReturnProductData parent, IRestaurantSection section, ICashRegister cashRegister, 
            IPaymentType paymentType, bool withWriteoff, IOrderType orderType, TaxationSystem taxationSystem)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (item.IsMainDish && parent != null)
            {
                throw new ArgumentException(String.Format("Product \"{0}\" ({1}) is main dish so it cannot has parent.", item.Product.Name, item.Product.Id));
            }

            if (!item.IsMainDish && parent == null)
            {
                throw new ArgumentException(String.Format("Product \"{0}\" ({1}) is modifier so it must has parent.", item.Product.Name, item.Product.Id));
            }

            var product = GetProductSource(item.Product);
            if (product.Type.NotIn(new[] { ProductType.DISH, ProductType.MODIFIER, ProductType.GOODS, ProductType.SERVICE }))
            {
                throw new ConstraintViolationException(
                    @"Unsupported product type ""{0}"" of past order item ""{1}"" ({2}). Only ""{3}"", ""{4}"", ""{5}"", ""{6}"", and ""{7}"" product types allowed.",
                    item.Product.Type, product.Name, product.Id, ApiProductType.Dish, ApiProductType.Modifier, ApiProductType.Goods, ApiProductType.Service, ApiProductType.Rate);
            }

            // Service items with a positive sum need an order closed within 10 days. Days counts
            // whole days only: an order closed 10 days and 23 hours ago gives 10 and still passes,
            // while 11 days is rejected.
            if (product.Type == ProductType.SERVICE && item.SumWithDiscounts > 0)
            {
                if (pastOrder == null)
                {
                    throw new ConstraintViolationException("Cannot storno product \"{0}\" of type {1} without order.", product.Name, ApiProductType.Service);
                }

                if ((DateTime.Now - pastOrder.CloseTime).Days > 10)
                {
                    throw new ConstraintViolationException("Cannot storno product \"{0}\" of type {1}: the order {2} was closed more than 10 days ago.", 
                        product.Name, ApiProductType.Service, pastOrder.OrderId);
                }
            }

            if (product.CanSetMark())
            {
                throw new ConstraintViolationException("Product \"{0}\" ({1}) with mark therefore storno past order item is not supported.", product.Name, product.Id);
            }

            // Purchase products cannot be returned with cheque printing on a non-virtual register,
            // nor with write-off.
            if (product.IsForPurchase)
            {
                if (!cashRegister.IsVirtual() && paymentType.PrintCheque)
                {
                    throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore " +
                        "storno past order item on non-virtual cash register \"{2}\" is not supported.", product.Name, product.Id, cashRegister.FriendlyName);
                }

                if (withWriteoff)
                {
                    throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore " +
                        "storno past order item with write off is not supported.", product.Name, product.Id);
                }
            }

            // Amount must lie in 0.001 to 999.999 inclusive, which also keeps the price division
            // below from dividing by zero.
            if (item.Amount < 0.001m)
            {
                throw new ArgumentOutOfRangeException(nameof(item.Amount), item.Amount, 
                    String.Format("Past order item amount {0} is too small, it cannot be less than {1}.", item.Amount, 0.001m));
            }

            if (item.Amount > 999.999m)
            {
                throw new ArgumentOutOfRangeException(nameof(item.Amount), item.Amount, 
                    String.Format("Past order item amount {0} is to large, it cannot be greater than {1}.", item.Amount, 999.999m));
            }

            // An amount with more than three decimals differs from its 3-place rounding; for
            // example 1.2345 is rejected while 1.234 passes.
            if (item.Amount - Math.Round(item.Amount, 3) != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(item.Amount), item.Amount, String.Format("Past order item amount {0} has more than 3 decimal places.", item.Amount));
            }

            // The sum must already equal its currency-specific rounding; any leftover fraction is
            // rejected.
            if (item.SumWithDiscounts - CurrencyHelper.CurrencySpecificMoneyRound(item.SumWithDiscounts) != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(item.SumWithDiscounts), item.SumWithDiscounts, 
                    String.Format("Sum of the past order item \"{0}\" ({1}) doesn't fit for the currency settings.", 
                        product.Name, product.Id));
            }

            // Ordinary products need a sum from 0 to the upper bound; purchase products need a sum
            // from the negative bound to 0, so their returns move money the other way.
            if (!product.IsForPurchase)
            {
                if (item.SumWithDiscounts < 0)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(item.SumWithDiscounts), 
                        item.SumWithDiscounts,
                        String.Format("Sum of the past order item \"{0}\" ({1}) must be greater than or equal to zero.", 
                            product.Name, product.Id));
                }

                if (item.SumWithDiscounts > 9999999999.999999999m)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(item.SumWithDiscounts),
                        item.SumWithDiscounts,
                        String.Format("Sum of the past order item \"{0}\" ({1}) cannot be greater than {2}.",
                            product.Name, product.Id, 9999999999.999999999m));
                }
            }
            else
            {
                if (item.SumWithDiscounts > 0)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(item.SumWithDiscounts),
                        item.SumWithDiscounts,
                        String.Format("Past order item \"{0}\" ({1}) is for purchase therefore sum must be less than or equal to zero.",
                            product.Name, product.Id));
                }

                if (item.SumWithDiscounts < -9999999999.999999999m)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(item.SumWithDiscounts),
                        item.SumWithDiscounts,
                        String.Format("Past order item \"{0}\" ({1}) is for purchase therefore sum cannot be less than {2}.",
                            product.Name, product.Id, -9999999999.999999999m));
                }
            }

            // Unit price comes from the discounted sum, e.g. sum 150 and amount 1.5 give price
            // 100.
            var price = item.SumWithDiscounts / item.Amount;
            var sourceProductSize = item.ProductSize == null ? null : GetProductSizeSource(item.ProductSize);
            var taxCategory = Services.PriceList.GetTaxCategory(product, sourceProductSize, orderType, taxationSystem);
            var returnData = new ReturnProductData(
                dish: product,
                size: sourceProductSize,
                price: price,
                amount: item.Amount,
                payableAmount: item.PayableAmount,
                sum: item.SumWithDiscounts,
                taxCategory: taxCategory,
                vatSum: item.VatSum,
                isVatIncluded: item.VatInPrice,
                discountSum: item.SumWithoutDiscounts - item.SumWithDiscounts,
                parent: item.IsMainDish ? null : parent,
                section: section,
                id: item.Id,
                productSourceEventId: item.Id);
            // Both cooking place type and cooking place must be set on the built data, else the
            // product is refused.
            if (returnData.CookingPlaceType == null)
            {
                throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place type.", returnData.Dish.Name, returnData.Dish.Id);
            }

            if (returnData.CookingPlace == null)
            {
                throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place.", returnData.Dish.Name, returnData.Dish.Id);
            }

            return returnData;
        }

        /// <summary>
        /// Lists the non-deleted removal types that pass the general return-products check, the
        /// same test StornoPastOrderItemsImpl applies.
        /// </summary>
        private static IEnumerable<IRemovalType> GetRemovalTypesToStornoPastOrderItems()
        {
            return Services.ServerEntities.GetAllNotDeleted<IRemovalType>().Where(p => p.IsValidForReturnProducts());
        }

        /// <summary>
        /// Lists the non-deleted payment types that can handle a return without an order.
        /// </summary>
        private static IEnumerable<IPaymentType> GetPaymentTypesToStornoPastOrderItems()
        {
            return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.CanProcessReturnWithoutOrder());
        }

        /// <summary>
        /// Converts the configured taxation systems for returns without an order into API values;
        /// this is the list checked in StornoPastOrderItemsImpl.
        /// </summary>
        private static IReadOnlyList<ApiTaxationSystem> GetTaxationSystemsToStornoPastOrderItems()
        {
            var availableTaxationSystems = ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder();
            return availableTaxationSystems.Select(ts => ts.ConvertToApi().Value).ToList();
        }

		#endregion

		#region V10.1.0.12

		#region Kitchen

		/// <summary>
		/// Checks the user's kitchen order permission before delegating to the core overload with
		/// that user.
		/// </summary>
		private static void SetKitchenOrderProcessingStatus(IUser user,
			IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
		{
			EditSessionWriter.CheckPermission(user, SetKitchenOrderProcessingStatusOperation,
				KitchenOrderPermission);
			SetKitchenOrderProcessingStatus(order, newStatus, user);
		}

		/// <summary>
		/// Skips the permission check and passes a null user to the core overload.
		/// </summary>
		private static void SetKitchenOrderProcessingStatus(IKitchenOrder order,
			KitchenOrderProcessingStatus? newStatus)
		{
			SetKitchenOrderProcessingStatus(order, newStatus, null);
		}

		/// <summary>
		/// Core of the overloads; every exception raised inside the try, including the Packed
		/// rejection, is rethrown as ExternalOperationFailedException carrying only the original
		/// message.
		/// </summary>
		private static void SetKitchenOrderProcessingStatus(IKitchenOrder order,
			KitchenOrderProcessingStatus? newStatus, IUser user)
		{
			Log.Debug($"Trying to set status {newStatus} to the kitchen order #{order.Number} " +
			          $"({order.Id}/{order.BaseOrderId})");

			try
			{
				// Packed is accepted only while the PackedStatusOnCookingEnabled kitchen setting
				// is on.
				if (newStatus == KitchenOrderProcessingStatus.Packed &&
				    !Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled)
				{
					Log.Warn($"Trying to set status {newStatus} while " +
					         $"{nameof(Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled)} " +
					         $"option is disabled");
					throw new NotSupportedException("Status Packed is not supported because PackedStatusOnCookingEnabled option is disabled");
				}

				var newProcessingStatus = newStatus.FromApi();
				// A Cooking request is ignored without error when the order's manual status is
				// already Served, Cooking, Packed or WaitingPickup, so it cannot roll a later
				// status back.
				if (newProcessingStatus == OrderProcessingStatus.Cooking && order.ManualStatus.
					In(OrderProcessingStatus.Served, OrderProcessingStatus.Cooking, OrderProcessingStatus.Packed, OrderProcessingStatus.WaitingPickup))
				{
					return;
				}

				Services.Kitchen.SetOrderProcessingStatus(order.Id, newProcessingStatus, user);
			}
			catch (Exception ex)
			{
				throw new ExternalOperationFailedException("Could not set kitchen order processing status: " + ex.Message);
			}
		}

		/// <summary>
		/// Checks permission first, then looks up the kitchen order by id and applies the status on
		/// behalf of the user.
		/// </summary>
		private static void SetKitchenOrderProcessingStatus(IUser user,
			Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
		{
			EditSessionWriter.CheckPermission(user, SetKitchenOrderProcessingStatusOperation,
				KitchenOrderPermission);
			SetKitchenOrderProcessingStatus(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), newStatus, user);
		}

		#endregion

		#endregion
	}
}
