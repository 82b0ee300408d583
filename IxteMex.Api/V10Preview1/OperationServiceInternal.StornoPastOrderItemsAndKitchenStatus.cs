/*
 * Returns items of a closed order, or items sold without an order, and sets kitchen order
 * statuses. StornoPastOrderItemsImpl first checks the order, the default cash register, the open
 * cafe session and the payment, removal, order type and taxation settings. ConvertPastOrderItems
 * then runs ConvertPastOrderItem on each item to build a tree of ReturnProductData, main dishes
 * with their modifiers as children. Next it checks the total and earlier returns, takes a cafe
 * session usage, checks permission and available cash, and hands everything to
 * Services.CashRegister.StornoProducts. The static helpers list the removal types, payment types
 * and taxation systems offered for such returns, and the kitchen helpers load a kitchen order by
 * id and change its processing status.
 */
extern alias IxteMexApiV10Preview1;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using CafeSessionException = IxteMexApiV10Preview1::IxteMex.Api.Exceptions.CafeSessionException;
using ReturnProductData = Brarovo.CashServer.Services.Data.ReturnProductData;
using TaxationSystem = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using ProductType = Brarovo.Data.ProductType;
using PastOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderItem;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using ChequeAdditionalInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IKitchenOrderCookingItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem;
using IKitchenOrderModifierItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Runs every check that needs no cafe session lock before taking one, and does the actual
        /// return inside it. A null pastOrder means items are returned without an order, and the
        /// order-specific checks are skipped. Any rule that fails throws, so nothing is sent to the
        /// cash register unless all checks pass.
        /// </summary>
        private void StornoPastOrderItemsImpl([NotNull] IUser user, [CanBeNull] PastOrder pastOrder, [NotNull] IReadOnlyCollection<PastOrderItem> items, [NotNull] IPaymentType paymentType,
            [NotNull] IRemovalType removalType, [NotNull] IRestaurantSection restaurantSection, [CanBeNull] IOrderType orderType, [CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo,
            TaxationSystem? apiTaxationSystem, [CanBeNull] IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.OrganizationDetailsInfo apiOrganizationDetailsInfo) {
            // An order counts as already returned when it is flagged storned, or when some order
            // in its group names it as its source order.
            if (pastOrder != null && (pastOrder.Storned || pastOrder.GroupPastOrders.Any(o => o.SourceOrderInfo?.OrderId == pastOrder.OrderId))) {
                throw new ConstraintViolationException(string.Format("Storno past order is unavailable, the selected order '{0}' was returned earlier.", pastOrder.OrderId));
            }

            // The register is never chosen by the caller; the configured default register is
            // always used.
            ICashRegister cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null) {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }
            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                throw new ConstraintViolationException(string.Format("Cafe session is closed on cash register \"{0}\" ({1}).", cashRegister.FriendlyName, cashRegister.Id));
            }

            if (paymentType.Deleted) {
                throw new EntityUsingException(paymentType.Id, string.Format("Payment type \"{0}\" is deleted.", paymentType.Name));
            }
            if (!Services.Payment.IsAvailableForReturnProducts(paymentType)) {
                throw new EntityUsingException(paymentType.Id, string.Format("Payment type \"{0}\" is not supported to storno past order items.", paymentType.Name));
            }

            if (removalType.Deleted) {
                throw new EntityUsingException(removalType.Id, string.Format("Removal type \"{0}\" is deleted.", removalType.Name));
            }
            if (!removalType.IsValidForReturnProducts()) {
                throw new EntityUsingException(removalType.Id, string.Format("Removal type \"{0}\" is not supported to storno past order items.", removalType.Name));
            }
            // The stricter form of the same removal type check decides whether the return also
            // writes goods off.
            var withWriteoff = removalType.IsValidForReturnProducts(true);
            // The write-off document payment type is looked up every time but is only required
            // when withWriteoff is true. Otherwise it may be null and is still passed on to
            // StornoProducts.
            var writeOffPaymentType = Services.ServerEntities.GetAllNotDeleted<IPaymentType>().OfType<IConfigurablePaymentType>().FirstOrDefault(p => p.DocumentType == Brarovo.CashServer.Services.Data.Documents.DocumentType.Writeoff);
            if (withWriteoff && writeOffPaymentType == null) {
                throw new ConstraintViolationException("There is no document payment type to storno past order items with write off.");
            }

            if (restaurantSection.Store == null) {
                throw new EntityUsingException(restaurantSection.Id, string.Format("Restaurant section \"{0}\" must have store.", restaurantSection.Name));
            }

            if (orderType != null && orderType.Deleted) {
                throw new EntityUsingException(orderType.Id, string.Format("Order type \"{0}\" is deleted.", orderType.Name));
            }

            // When the conversion yields null, the allowed-system check below is skipped.
            var taxationSystem = apiTaxationSystem.ConvertToBrarovo();
            if (taxationSystem != null && !ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder().Contains(taxationSystem)) {
                throw new ConstraintViolationException(string.Format("Taxation system \"{0}\" is not supported to storno past order items.", apiTaxationSystem.Value));
            }

            // ToList forces the lazy iterator, so all per-item checks and their exceptions happen
            // here, before the cafe session is used. The list holds only main-dish entries;
            // modifiers sit in each entry's Children, so the sum is taken over the top-level
            // entries.
            var returnProductsData = ConvertPastOrderItems(items, pastOrder, restaurantSection, cashRegister, paymentType, withWriteoff, orderType, taxationSystem).ToList();
            var sum = returnProductsData.Sum(i => i.Sum);
            // The total can be negative, because items for purchase carry sums of zero or less.
            // For example, a dish worth 100 plus a purchase item of -30 gives 70, which passes
            // both bounds.
            if (sum > 9999999999.999999999m) {
                throw new ConstraintViolationException(string.Format("Past order items sum {0} cannot be greater than {1}.", sum, 9999999999.999999999m));
            }
            if (sum < -9999999999.999999999m) {
                throw new ConstraintViolationException(string.Format("Past order items sum {0} cannot be less than {1}.", sum, -9999999999.999999999m));
            }

            // Each item id is looked up as a sale event id in the past orders. Any storned event
            // found for it means that line was returned before, so the whole request is rejected.
            // A null lookup result counts as not returned.
            if (pastOrder != null) {
                foreach (var item in items) {
                    var returnEvents = ServiceFactory.Instance.PastOrders.TryGetStornedItemSaleEventsById(item.Id)?.ToArray();
                    if (returnEvents != null && returnEvents.Any()) {
                        Log.Warn($"Item already returned - id: '{item.Id}', ItemSaleEventId == id, productName: '{item.Product.Name}', countReturnEvents: '{returnEvents.Count()}'");
                        throw new ConstraintViolationException("Cannot storno past order because some of the order items were returned earlier.");
                    }
                }
            }

            // TryUseCafeSession gives null while other cash operations block the register. The
            // using block keeps the usage for the whole return and releases it on exit, including
            // when an exception is thrown.
            using (var cafeSessionUsage = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                var cafeSession = Services.CafeSessions[cashRegister];
                if (cafeSessionUsage == null || cafeSession == null) {
                    throw new CafeSessionException("Cannot storno past order items because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                // Returning with write-off needs its own permission, separate from a plain return
                // of a closed order.
                var permission = withWriteoff ? Permission.CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF : Permission.CAN_STORN_CLOSED_ORDERS;
                EditSessionWriter.CheckPermission(user, "storno past order items", permission);

                var useCashDrawersMapping = Services.CashDrawers.UseCashDrawersMapping;
                ICashDrawer cashDrawer = null;
                // A cash drawer is only resolved when the payment type opens a drawer and drawer
                // mapping is on. Otherwise cashDrawer stays null.
                if (paymentType.OpenCashDrawerOnPay && useCashDrawersMapping) {
                    var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
                    if (cashDrawerHolder == null) {
                        throw new ConstraintViolationException("Cannot storno past order items because there is no user with cash drawer.");
                    }
                    cashDrawer = cashDrawerHolder.CashDrawer;
                }

                // Only a positive total paid in cash needs money in hand. With mapping, the cash
                // in the resolved drawer is used, and its id may be null when no drawer was
                // resolved. Without mapping, the register's calculated book cash is used. Example:
                // total 500 with 300 available is rejected.
                if (paymentType is ICashPaymentType && sum > 0) {
                    var availableSum = useCashDrawersMapping
                                           ? cafeSession.GetCashTransactionSum(cashDrawer?.Id)
                                           : cafeSession.GetCalculatedBookCash();
                    if (sum > availableSum) {
                        throw new ConstraintViolationException(string.Format("Cannot storno past order items because there is no cash money {0}.", useCashDrawersMapping ? "in the cash drawer" : "in the cash register"));
                    }
                }

                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

                string orderNumbersString = null;
                OrderIdAndNum originalPastOrder = null;
                OrderIdAndNum newestPastOrder = null;

                // With an order, the comment text is built from the localized format using the
                // order number, the close time as dd.MM.yy HH:mm and the cafe session number. The
                // original order and its group's order are also passed on. Without an order, all
                // three stay null.
                if (pastOrder != null) {
                    orderNumbersString = string.Format(PastOrdersLocalResources.ReturnOrderComment, pastOrder.Number, pastOrder.CloseTime.ToString("dd.MM.yy HH:mm"), pastOrder.CafeSessionNumber);
                    originalPastOrder = new OrderIdAndNum(pastOrder.OrderId, pastOrder.Number);
                    newestPastOrder = new OrderIdAndNum(pastOrder.GroupOrderInfo.OrderId, pastOrder.GroupOrderInfo.OrderNum);
                }

                // All validated settings go to the cash register service in one call. The payment
                // and organization details are converted from their API forms here.
                var result = Services.CashRegister.StornoProducts(originalPastOrder,
                    newestPastOrder,
                    cafeSession,
                    paymentType,
                    restaurantSection,
                    returnProductsData,
                    user,
                    Services.DataFactory.CreateAuthData(user),
                    removalType,
                    orderType,
                    chequeAdditionalInfo.ConvertFromApi(),
                    null,
                    withWriteoff,
                    writeOffPaymentType,
                    taxationSystem,
                    apiOrganizationDetailsInfo.ConvertFromApi(),
                    orderNumbersString,
                    pastOrder?.OriginName,
                    null,
                    PluginCallerDeterminator.Instance,
                    false,
                    null,
                    null);

                // A failed result is turned into an exception carrying the service message, so the
                // caller never gets a silent failure.
                if (!result.Success) {
                    throw new PaymentActionFailedException("Storno past order items failed. " + result.Message, false);
                }
            }
        }

        /// <summary>
        /// Turns a flat, ordered list into main dishes with attached modifiers. Each main dish
        /// starts a new group, and each later non-main item joins the most recent main dish.
        /// Example: [A main, m1, m2, B main, m3] yields A with children m1 and m2, then B with
        /// child m3. Because this is an iterator, the empty and first-item checks only run when it
        /// is enumerated.
        /// </summary>
        private IEnumerable<ReturnProductData> ConvertPastOrderItems([NotNull] IReadOnlyCollection<PastOrderItem> items, [CanBeNull] PastOrder pastOrder, [NotNull] IRestaurantSection section,
            [NotNull] ICashRegister cashRegister, [NotNull] IPaymentType paymentType, bool withWriteoff, [CanBeNull] IOrderType orderType, Brarovo.Data.TaxationSystem taxationSystem) {
            var first = items.FirstOrDefault();
            if (first == null) {
                throw new ArgumentOutOfRangeException(nameof(items), "Collection of past order items cannot be empty.");
            }
            // A list that began with a modifier would leave that modifier without a parent, so the
            // first item must be a main dish.
            if (!first.IsMainDish) {
                throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
            }

            var parent = ConvertPastOrderItem(first, pastOrder, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
            yield return parent;

            foreach (var item in items.Skip(1)) {
                // Modifiers get the current parent, and main dishes get null, which satisfies the
                // parent rule in ConvertPastOrderItem.
                var data = ConvertPastOrderItem(item, pastOrder, item.IsMainDish ? null : parent, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
                if (item.IsMainDish) {
                    parent = data;
                    yield return parent;
                } else {
                    // Adding to a parent that was already yielded still works, because the caller
                    // holds the same object and reads Children only after enumeration ends.
                    parent.Children.Add(data);
                }
            }
        }

        /// <summary>
        /// Validates one item against product, amount and sum rules, then builds its return data
        /// with the unit price and discount worked out from the item's sums.
        /// </summary>
        private ReturnProductData ConvertPastOrderItem([NotNull] PastOrderItem item, [CanBeNull] PastOrder pastOrder, [CanBeNull] ReturnProductData parent, [NotNull] IRestaurantSection section,
            [NotNull] ICashRegister cashRegister, [NotNull] IPaymentType paymentType, bool withWriteoff, [CanBeNull] IOrderType orderType, Brarovo.Data.TaxationSystem taxationSystem) {
            if (item == null) {
                throw new ArgumentNullException(nameof(item));
            }
            // A main dish must have no parent, and a modifier must have one; ConvertPastOrderItems
            // keeps this order.
            if (item.IsMainDish && parent != null) {
                throw new ArgumentException(string.Format("Product \"{0}\" ({1}) is main dish so it cannot has parent.", item.Product.Name, item.Product.Id));
            }
            if (!item.IsMainDish && parent == null) {
                throw new ArgumentException(string.Format("Product \"{0}\" ({1}) is modifier so it must has parent.", item.Product.Name, item.Product.Id));
            }

            var product = GetProductSource(item.Product);
            // Rate appears in the error message, but it is not among the types this
            // check accepts.
            if (product.Type.NotIn(ProductType.DISH, ProductType.MODIFIER, ProductType.GOODS, ProductType.SERVICE)) {
                throw new ConstraintViolationException("Unsupported product type \"{0}\" of past order item \"{1}\" ({2}). Only \"{3}\", \"{4}\", \"{5}\", \"{6}\", and \"{7}\" product types allowed.",
                    item.Product.Type, product.Name, product.Id, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Dish, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Modifier, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Goods, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Service, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Rate);
            }
            // A service with a positive sum can only be returned with its order, and only within
            // 10 whole days of closing. TimeSpan.Days drops the remainder, so an order closed 10
            // days and 23 hours ago still passes, while one closed 11 days ago fails. The time is
            // compared against the local clock.
            if (product.Type == ProductType.SERVICE && item.SumWithDiscounts > 0) {
                if (pastOrder == null) {
                    throw new ConstraintViolationException("Cannot storno product \"{0}\" of type {1} without order.",
                        product.Name, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Service);
                }
                if ((DateTime.Now - pastOrder.CloseTime).Days > 10) {
                    throw new ConstraintViolationException("Cannot storno product \"{0}\" of type {1}: the order {2} was closed more than 10 days ago.",
                        product.Name, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductType.Service, pastOrder.OrderId);
                }
            }

            // Products that can carry a mark cannot be returned this way.
            if (product.CanSetMark()) {
                throw new ConstraintViolationException("Product \"{0}\" ({1}) with mark therefore storno past order item is not supported.", product.Name, product.Id);
            }

            // Items for purchase are rejected on a physical register when the payment type prints
            // a cheque, and rejected with any write-off.
            if (product.IsForPurchase) {
                if (!cashRegister.IsVirtual() && paymentType.PrintCheque) {
                    throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item on non-virtual cash register \"{2}\" is not supported.", product.Name, product.Id, cashRegister.FriendlyName);
                }
                if (withWriteoff) {
                    throw new ConstraintViolationException("Product \"{0}\" ({1}) is for purchase therefore storno past order item with write off is not supported.", product.Name, product.Id);
                }
            }

            // Amount must lie between 0.001 and 999.999 and have at most three decimals. For
            // example, 1.2346 rounds to 1.235, the difference is not zero, and the item is
            // rejected.
            if (item.Amount < 0.001m) {
                throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} is too small, it cannot be less than {0.001m}.");
            }
            if (item.Amount > 999.999m) {
                throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} is to large, it cannot be greater than {999.999m}.");
            }
            if (item.Amount - Math.Round(item.Amount, 3) != 0) {
                throw new ArgumentOutOfRangeException("Amount", item.Amount, $"Past order item amount {item.Amount} has more than 3 decimal places.");
            }

            // The sum must already be rounded by the currency's money rounding; any leftover
            // difference is rejected, not rounded away.
            if (item.SumWithDiscounts - CurrencyHelper.CurrencySpecificMoneyRound(item.SumWithDiscounts) != 0) {
                throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{product.Name}\" ({product.Id}) doesn't fit for the currency settings.");
            }
            // Normal products have sums of zero or more, and items for purchase have sums of zero
            // or less, each within the same magnitude bound that is used for the total.
            if (!product.IsForPurchase) {
                if (item.SumWithDiscounts < 0) {
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{product.Name}\" ({product.Id}) must be greater than or equal to zero.");
                }
                if (item.SumWithDiscounts > 9999999999.999999999m) {
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Sum of the past order item \"{product.Name}\" ({product.Id}) cannot be greater than {9999999999.999999999m}.");
                }
            } else {
                if (item.SumWithDiscounts > 0) {
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Past order item \"{product.Name}\" ({product.Id}) is for purchase therefore sum must be less than or equal to zero.");
                }
                if (item.SumWithDiscounts < -9999999999.999999999m) {
                    throw new ArgumentOutOfRangeException("SumWithDiscounts", item.SumWithDiscounts, $"Past order item \"{product.Name}\" ({product.Id}) is for purchase therefore sum cannot be less than {-9999999999.999999999m}.");
                }
            }

            // The unit price is sum divided by amount; the amount check above keeps the divisor at
            // 0.001 or more. Example: a sum of 150 for 3 units gives a price of 50.
            var resultPrice = item.SumWithDiscounts / item.Amount;
            var productSize = item.ProductSize != null ? GetProductSizeSource(item.ProductSize) : null;

            var taxCategory = Services.PriceList.GetTaxCategory(product, productSize, orderType, taxationSystem);

            // The discount is passed as the sum before discounts minus the sum after them, and the
            // item id fills both id slots.
            var data = new ReturnProductData(product, productSize, resultPrice, item.Amount, item.PayableAmount, item.SumWithDiscounts, taxCategory, item.VatSum,
                item.VatInPrice, item.SumWithoutDiscounts - item.SumWithDiscounts, item.IsMainDish ? null : parent, section, item.Id, item.Id, null);

            // Cooking place type and cooking place are read from the built data, so a product that
            // has none is only caught after construction.
            if (data.CookingPlaceType == null) {
                throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place type.", data.Dish.Name, data.Dish.Id);
            }
            if (data.CookingPlace == null) {
                throw new ConstraintViolationException("Cannot storno product \"{0}\" ({1}) without cooking place.", data.Dish.Name, data.Dish.Id);
            }

            return data;
        }

        /// <summary>
        /// Lists every non-deleted removal type that passes the same basic return check used in
        /// StornoPastOrderItemsImpl.
        /// </summary>
        private static IEnumerable<IRemovalType> GetRemovalTypesToStornoPastOrderItems() {
            return Services.ServerEntities.GetAllNotDeleted<IRemovalType>()
                .Where(p => p.IsValidForReturnProducts());
        }

        /// <summary>
        /// Lists every non-deleted payment type that can process a return without an order.
        /// </summary>
        private static IEnumerable<IPaymentType> GetPaymentTypesToStornoPastOrderItems() {
            return Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
                .Where(p => p.CanProcessReturnWithoutOrder());
        }

        /// <summary>
        /// Takes the allowed taxation systems from the same current group config that
        /// StornoPastOrderItemsImpl checks, converted to API values.
        /// </summary>
        private static IReadOnlyList<TaxationSystem> GetTaxationSystemsToStornoPastOrderItems() {
            return
                ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder()
                    .Select(ts => ts.ConvertToApi().Value)
                    .ToList();
        }

        /// <summary>
        /// Sets a kitchen order's processing status after checking the Packed option. Every failure
        /// inside the try block, including the NotSupportedException thrown for Packed, is
        /// rewrapped as ExternalOperationFailedException with the original message, so callers only
        /// see that exception type.
        /// </summary>
        private static void SetKitchenOrderProcessingStatus([NotNull] IKitchenOrder order, KitchenOrderProcessingStatus? newStatus) {
            Log.Debug(
                $"Trying to set status {newStatus} to the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId})");
            try {
                // Packed can only be set when the cafe's kitchen settings enable the packed status
                // on cooking.
                if (newStatus == KitchenOrderProcessingStatus.Packed &&
                    Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled == false) {
                    Log.Warn(
                        $"Trying to set status {newStatus} while {Services.Config.CafeSetup.Instance.RestaurantKitchenSettings.PackedStatusOnCookingEnabled} option is disabled");
                    throw new NotSupportedException(
                        "Status Packed is not supported because PackedStatusOnCookingEnabled option is disabled");
                }

                var s = newStatus.FromApi();
                // A request to mark the order Cooked is dropped without error when the manual
                // status is already Cooked, Packed or Issued. This keeps an order that is
                // further along from being moved back to Cooked.
                if (s == OrderProcessingStatus.Ready && order.ManualStatus is OrderProcessingStatus.Ready or OrderProcessingStatus.Packed or OrderProcessingStatus.Served) {
                    return;
                }

                // A null newStatus is still converted and passed on; only the Packed and
                // already-cooked cases are handled here.
                Services.Kitchen.SetOrderProcessingStatus(order.Id, s, null);
            } catch (Exception e) {
                throw new ExternalOperationFailedException("Could not set kitchen order processing status: " + e.Message);
            }
        }

        /// <summary>
        /// Loads the kitchen order from the front entities by id, then applies the same rules as
        /// the overload that takes the order.
        /// </summary>
        private static void SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus) {
            SetKitchenOrderProcessingStatus(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), newStatus);
        }

        /// <summary>
        /// Loads the kitchen order by id and passes it on with the same cooking items, separate
        /// modifiers and target status, returning that call's result.
        /// </summary>
        private static bool ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId, IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
            IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus) {
            return ChangeKitchenOrderItemsProcessingStatus(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), cookingItems, separateModifiers, newStatus);
        }
    }
}
