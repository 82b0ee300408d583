/*
 * Checks and prepares an order for service (kitchen) printing, and fiscalizes an order before it
 * is paid. PrintWithoutChecks prints the items not yet printed, starts cooking the included items
 * that have not started, serves the unserved ones and updates delivery times.
 * DoActionsBeforeServicePrint runs three checks in order: menu inclusion, the
 * before-service-cheque subscribers (which may alter the order), then the stop list. The menu
 * check is combo-aware when an order builder is given, and then validates RMS combo parts against
 * their combo specification instead of the plain price list. PrintFiscalChequeBeforePaymentOrder
 * validates the order and cash register, computes prices, discounts, taxes and the cheque sum,
 * then, inside a cafe session, bills and fiscalizes the order, turning known failures into payment
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Configuration;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Configuration;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FastCoursesCooking;
using Brarovo.CashServer.Services.Data.HumanReadableUpdatePriceLists;
using Brarovo.CashServer.Services.Data.IDocuments;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.ProductAttachments;
using Brarovo.CashServer.Services.Data.ServiceChequeSchemes.Models;
using Brarovo.CashServer.Services.Data.Settings;
using Brarovo.CashServer.Services.Data.SupplierPayments;
using Brarovo.CashServer.Services.Data.Tables;
using Brarovo.CashServer.Services.Data.Taxes;
using Brarovo.CashServer.Services.DataMappers;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityHelpers;
using Brarovo.CashServer.Services.EntityHelpers.Dao;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.GiftCards;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.HumanReadableUpdatePriceLists;
using Brarovo.CashServer.Services.Loyalty;
using Brarovo.CashServer.Services.Notifications;
using Brarovo.CashServer.Services.PosSales;
using Brarovo.CashServer.Services.RoundDiscounts;
using Brarovo.CashServer.Services.Synchronization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Печатает непечатанные позиции без проверок, запускает их приготовление и подачу
        /// </summary>
        public bool PrintWithoutChecks(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token,
            IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner)
        {
            // Despite the name, these are the items still to be printed; the list is materialized
            // because its count decides both whether to print and how serving times are chosen
            // below.
            var printedItems = GetNotPrintedItems(orderBuilder).ToList();
            if (printedItems.Count > 0)
            {
                // Computed from the same items that are printed, so Print sees negative amounts
                // only for this batch.
                var negativeProducts = GetNegativeProductsAmount(printedItems);
                try
                {
                    // Any non-Success result aborts before cooking or serving, even when the error
                    // is not shown; the message is shown only when ShowError is set and the
                    // checker is not silent.
                    var printResult = Print(orderBuilder, printedItems, negativeProducts, permissionChecker, backgroundRunner, token);
                    if (printResult.ShowError && !permissionChecker.IsSilent)
                        Services.UserInteraction.SendErrorMessage(printResult.ErrorMessage);
                    if (printResult.ResultType != ServicePrintResultType.Success)
                        return false;
                }
                catch (CookingPlaceTypeNotConfiguredException ex)
                {
                    // On a missing cooking place type, silent callers only log and others see the
                    // message; either way the method returns false without starting cooking or
                    // serving anything.
                    if (permissionChecker.IsSilent)
                        Log.Warn("CookingPlaceType not configured on service print.", ex);
                    else
                        Services.UserInteraction.SendErrorMessage(ex.Message);
                    return false;
                }
            }

            // When items were just printed, each item is served at its own PrintTime; when nothing
            // needed printing, every unserved item is served at the current time.
            var printTimeGetter = printedItems.Count > 0
                                      ? (Func<ICookingOrderItemBuilder, DateTime?>)
                                        (cookingItem => cookingItem.PrintTime)
                                      : _ => DateTime.Now;

            // Only included cooking items with no CookingStartTime are started, so items already
            // cooking keep their original start time.
            var includedCookingItems = GetIncludedItems(orderBuilder).OfType<ICookingOrderItemBuilder>()
                .Where(orderItem => orderItem.CookingStartTime == null).ToList();
            if (includedCookingItems.Count > 0)
            {
                StartProductsCooking(orderBuilder, includedCookingItems, false, token);
            }
            // Serving runs even when nothing was printed, so a repeated call can still serve items
            // left unserved earlier.
            ServeUnservedItems(orderBuilder, printTimeGetter);

            // Both delivery time updates run on every path that reaches the end, after cooking and
            // serving have been updated.
            SetDeliveryCookingFinishTime(orderBuilder);
            SetDeliveryPackedTime(orderBuilder);
            return true;
        }

        /// <summary>
        /// Проверяет включение блюд в меню, уведомляет подписчиков перед сервисной печатью и проверяет стоп-лист.
        /// </summary>
        public bool DoActionsBeforeServicePrint(IBaseOrderBuilder orderBuilder, List<IRootOrderItemBuilder> itemsToPrint,
            IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, ILockedObjectsToken token)
        {
            // A delivery order is detected by builder type; for delivery, menu violations fail
            // outright instead of offering a permission override.
            if (!CheckOrderEntriesIncludedInMenuByPriceList(itemsToPrint, orderBuilder.RestaurantSection,
                    orderBuilder.GetPriceCategory(), orderBuilder.PricingTime, orderBuilder is IDeliveryOrderBuilder,
                    permissionChecker, orderBuilder)) return false;
            // Subscribers get the same list instance and may change the order; a failure stops the
            // print before the stop-list check.
            var notificationResult = NotifyBeforeServiceChequeSubscribers(orderBuilder, itemsToPrint,
                backgroundRunner, token);
            if (notificationResult.ResultType != ServicePrintResultType.Success)
            {
                if (notificationResult.ShowError && !permissionChecker.IsSilent)
                {
                    Services.UserInteraction.SendErrorMessage(notificationResult.ErrorMessage);
                }
                return false;
            }

            // In that case the stop-list check is skipped and printing is allowed to proceed.
            if (itemsToPrint.Count == 0) // notificationResult мог поменять заказ
                return true;

            // Negative product amounts are computed after notification, so they reflect any items
            // the subscribers changed.
            var negativeProducts = GetNegativeProductsAmount(itemsToPrint);
            if (!CheckStopList(negativeProducts, permissionChecker, false)) return false;
            
            return true;
        }

        /// <summary>Проверяет, что номенклатура, указанная в заказе, включена в текущее меню по ссылке прайс-листа.</summary>
        public bool CheckOrderEntriesIncludedInMenuByPriceList(IEnumerable<IRootOrderItem> orderItemsSource,
            IRestaurantSection restaurantSection, IClientPriceCategory clientPriceCategory, DateTime? orderPricingTime,
            bool isDeliveryOrder, IPermissionChecker permissionChecker, IBaseOrderBuilder orderBuilder = null)
        {
            // Both arguments are required; clientPriceCategory, orderPricingTime and orderBuilder
            // may be null.
            if (orderItemsSource == null) throw new ArgumentNullException("orderItemsSource");
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
            // Materialized because the source is enumerated several times below.
            var items = orderItemsSource.ToList();
            // An empty collection passes without any price-list lookup.
            if (items.Count == 0) return true;
            // элементы предпечатаны
            if (items.First().PrintTime != null) return true;
            // With a builder, RMS combo parts are validated against their combo specification;
            // without one, every item goes through the plain price-list check.
            var excludedFromMenuNames = orderBuilder != null
                ? GetExcludedFromMenuItems(items, orderBuilder)
                : Services.PriceList.GetExcludedFromMenuOrderItemNames(items, restaurantSection,
                    clientPriceCategory, orderPricingTime);
            if (excludedFromMenuNames.Count == 0) return true;

            var joinedNames = string.Join(", ", excludedFromMenuNames);
            // Delivery orders never get a permission prompt: the message is logged when silent or
            // shown otherwise, recorded as the telemetry failure reason, and false is returned.
            if (isDeliveryOrder)
            {
                var message = string.Format(OrderScreenLocalResources.ProductsIsNotIncludedInMenuErrorFormat, joinedNames);
                if (permissionChecker.IsSilent)
                    Log.Warn(message);
                else Services.UserInteraction.SendErrorMessage(message);
                Brarovo.Telemetry.BrarovoActivity.SetFailureReason(message);
                return false;
            }
            // For other orders the user is asked for CAN_IGNORE_PRICE_SCHEDULE; a null answer
            // means refusal, which silent callers log with the user name and product names before
            // returning false.
            var messageForQuestion = string.Format(
                OrderScreenLocalResources.ProductsIsNotIncludedInMenuWarningFormat, joinedNames,
                Permission.CAN_IGNORE_PRICE_SCHEDULE.LocalName);
            if (permissionChecker.CheckPermission(Permission.CAN_IGNORE_PRICE_SCHEDULE, messageForQuestion) == null)
            {
                if (permissionChecker.IsSilent)
                    Log.Warn("User " + (permissionChecker.User?.Name) + " must have " +
                             Permission.CAN_IGNORE_PRICE_SCHEDULE.Code + " permission to sale not included in menu products: " + joinedNames + ".");
                Brarovo.Telemetry.BrarovoActivity.SetFailureReason("Code - Check permission returned false");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns display names of items that cannot be sold now: ordinary items from the price
        /// list, plus RMS combo parts judged by their combo group rules. Names are appended without
        /// removing duplicates.
        /// </summary>
        private IReadOnlyCollection<string> GetExcludedFromMenuItems(IReadOnlyCollection<IRootOrderItem> items, IBaseOrderBuilder orderBuilder)
        {
            var result = new List<string>();
            // Ids of root items bound to any RMS combo group; these are kept out of the plain
            // price-list check.
            HashSet<Guid> comboItemIds = new HashSet<Guid>(orderBuilder.Combos.Where(c => c.IsRmsCombo).SelectMany(c => c.OrderRootItemsByGroups.Values));
            // Without RMS combos the original collection is used as is, avoiding a copy.
            var checkedItems = comboItemIds.Count != 0
                ? items.Where(i => !comboItemIds.Contains(i.Id)).ToList()
                : items;
            if (checkedItems.Count > 0)
            {
                result.AddRange(Services.PriceList.GetExcludedFromMenuOrderItemNames(checkedItems,
                    orderBuilder.RestaurantSection, orderBuilder.GetPriceCategory(), orderBuilder.PricingTime));
            }

            if (comboItemIds.Count > 0)
            {
                foreach (IOrderComboBuilder combo in orderBuilder.Combos)
                {
                    if (combo.IsRmsCombo)
                    {
                        ComboSpecification sourceSpec;
                        try
                        {
                            // If the specification cannot be loaded, the whole combo is skipped;
                            // its parts are then reported by neither check. For example, with one
                            // ordinary item and one part of such a combo, only the ordinary item
                            // is validated.
                            sourceSpec = Services.BraratroCard51.GetComboSpecification(combo.SourceActionId);
                        }
                        catch (BraratroCard51Exception)
                        {
                            continue;
                        }
                        
                        // ToDictionary throws if the specification has two groups with the same
                        // Id.
                        var comboGroups = sourceSpec.Groups.ToDictionary(g => g.Id);

                        // Each entry maps a combo group key to the id of the root item placed in
                        // that group.
                        foreach (var kvp in combo.OrderRootItemsByGroups)
                        {
                            if (comboItemIds.Contains(kvp.Value))
                            {
                                if (comboGroups.TryGetValue(kvp.Key.GroupId, out var comboGroup))
                                {
                                    // Parts of the combo that are not in the checked items (for
                                    // example, already printed ones) resolve to null and are
                                    // skipped.
                                    var rootItem = items.FirstOrDefault(i => i.Id == kvp.Value);
                                    var dish = (rootItem as IDishOrderEntry)?.Dish;
                                    if (dish != null)
                                    {
                                        // A dish that is not listed among the group's products is
                                        // not reported.
                                        var comboProduct = comboGroup.Products.FirstOrDefault(p => p.Product.Id == dish.Id);
                                        if (comboProduct != null)
                                        {
                                            // Availability is judged with the combo size, the
                                            // order's price category and pricing time, and the
                                            // item's product size when it is a cooking item; the
                                            // reported name comes from the specification's
                                            // product.
                                            if (!ComboPriceListFilter.IsProductAvailable(comboProduct, kvp.Key.GroupId,
                                                combo.Size, orderBuilder.GetPriceCategory(),
                                                orderBuilder.PricingTime, Services.PriceList,
                                                (rootItem as ICookingOrderItem)?.ProductSize))
                                            {
                                                result.Add(comboProduct.Product.Name);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>Фиксирует предустановленные цены печатаемых позиций по текущему прайс-листу.
        /// Для комбо, части которых печатаются, цены пересчитываются по всем позициям заказа.</summary>
        private void UpdatePredefinePriceForPrintentItems(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<IRootOrderItemBuilder> items)
        {
            // Prices are computed for the printed items only, and every dish entry, including
            // included children, gets its price fixed as PredefinedPrice.
            var orderPrices = Services.PriceList.CalculateOrderPrices(items, orderBuilder);
            foreach (IRootOrderItemBuilder item in items)
            {
                foreach (IDishOrderEntryBuilder dishOrderEntry in item.WithIncludedChildren())
                {
                    dishOrderEntry.PredefinedPrice = orderPrices[dishOrderEntry].Price;
                }
            }

            // Printed root item ids are used to find RMS combos with at least one part in this
            // batch.
            HashSet<Guid> printedItemIds = new HashSet<Guid>(items.Select(i => i.Id));
            var rmsCombosList = orderBuilder.Combos.Where(c => 
                c.IsRmsCombo &&
                c.OrderRootItemsByGroups.Values.Count > 0 && c.OrderRootItemsByGroups.Values.Any(v => printedItemIds.Contains(v))).ToList();
            if (rmsCombosList.Count == 0)
                return;
            //обновляем цены для всего комбо, если какие-либо его части вновь печатались
            var allItemsPrices = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(orderBuilder.Items, orderBuilder);
            foreach (IOrderComboBuilder rmsCombo in rmsCombosList)
            {
                UpdateRmsComboPriceFromItems(rmsCombo, orderBuilder, allItemsPrices);
                //дети тоже обновляем
                foreach (Guid groupItemId in rmsCombo.OrderRootItemsByGroups.Values)
                {
                    // Single throws if a combo group references an id that does not match exactly
                    // one order item.
                    foreach(IDishOrderEntryBuilder entry in orderBuilder.Items.Single(i => i.Id == groupItemId)
                        .WithIncludedChildren())
                    {
                        entry.PredefinedPrice = allItemsPrices[entry].Price;
                    }
                }
            }
        }
        
        /// <summary>
        /// Fiscalizes the whole order before payment. It throws ArgumentNullException for missing
        /// arguments, ArgumentException if the order is already fiscalized, and a payment exception
        /// for every failed check or mapped failure.
        /// </summary>
        public void PrintFiscalChequeBeforePaymentOrder(IBaseOrderEntity order, IUser user, bool defaultCashRegisterIfAmbiguity,
                                                        ChequeAdditionalInfo chequeAdditionalInfo, ILockedObjectsToken token,
                                                        CallerDeterminator determinator, bool suggestRepeatOnError)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if (user == null)
                throw new ArgumentNullException("user");

            if (token == null)
                throw new ArgumentNullException("token");

            if (order.IsFiscalizedBeforePayment())
                throw new ArgumentException("Order " + order.ToLogString() + " has already been fiscalized");

            Log.Info("Print fiscal cheque before payment for order " + order.ToLogString() + " started.");
            var cantPrintFiscalChequeBeforePaymentOrder =
                  "Print fiscal cheque before payment for order " + order.ToLogString() + " failed.";

            // Delivery orders whose prepay and close would fall on different terminals are
            // rejected before any builder or price work.
            if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
                throw CreatePaymentException(RemotePaymentState.DeliveryOrderPrepayAndCloseOnDifferentTerminalNotSupported,
                    "Print fiscal cheque before payment for delivery order " + order.ToLogString() +
                    " isn't possible on current terminal.", null);

            var orderBuilder = order.CreateBuilder();
            // Round discounts of an order already in BILL status are refixed before prices and
            // discounts are computed from the builder.
            if (orderBuilder.Status == OrderStatus.BILL)
                orderBuilder.Discounts.RefixRoundDiscounts(orderBuilder);
            // A passed info object replaces the builder's; otherwise the builder's one is used, so
            // later checks and the cheque always receive the same info.
            if (chequeAdditionalInfo != null)
                orderBuilder.ChequeAdditionalInfo = chequeAdditionalInfo;
            else
                chequeAdditionalInfo = orderBuilder.ChequeAdditionalInfo;

            // A null result (for example, when no register can be chosen) becomes
            // CashRegisterNotFound.
            var cashRegister = TryGetCashRegister(orderBuilder, defaultCashRegisterIfAmbiguity,
                cantPrintFiscalChequeBeforePaymentOrder);

            if (cashRegister == null)
                throw CreatePaymentException(RemotePaymentState.CashRegisterNotFound, cantPrintFiscalChequeBeforePaymentOrder, null);

            // Each step feeds the next: item prices, then order discounts, then action discounts
            // built from them, then taxes, and finally the cheque sum computed from all three.
            var itemPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            var orderDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, itemPrices).ToList();
            var actionDiscounts = Services.Discounts.RebuildRoundsOrGetFixedDiscounts(orderBuilder, orderDiscounts, itemPrices).ToArray();
            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, itemPrices, actionDiscounts);
            var chequeSum = Services.Orders.GetResultSum(orderBuilder, itemPrices, actionDiscounts, orderTaxes);

            // The sum to pay is zero and the before-payment flag is set, so the check validates
            // fiscalization without taking any money.
            var paymentState = CheckPaymentPossibility(orderBuilder, user, null, resultSum: chequeSum, cashRegister: cashRegister,
                sumToPay: new Decimal(), chequeAdditionalInfo: chequeAdditionalInfo, needToPayOutOnWaiter: false, printFiscalChequeBeforePayment: true);

            if (paymentState != RemotePaymentState.Ok)
                throw CreatePaymentException(paymentState, cantPrintFiscalChequeBeforePaymentOrder, null);

            // Fails when the order does not have positive russian fiscal payments, as the
            // exception message says.
            if (!CheckAvailablePrintFiscalChequeBeforePaymentOrder(order, cashRegister, itemPrices, actionDiscounts, orderTaxes))
                throw CreatePaymentException(RemotePaymentState.PrintFiscalChequeBeforePaymentOrderFailed,
                    "Print fiscal cheque before payment for order " + order.ToLogString() + " is not available. The order must have positive russian fiscal payments.", null);

            // The session is held until the using block ends; a null handle becomes
            // CafeSessionNotFound, and every cafe session must be open.
            using (var cafeSessionDisposable = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cafeSessionDisposable == null)
                    throw CreatePaymentException(RemotePaymentState.CafeSessionNotFound, cantPrintFiscalChequeBeforePaymentOrder, null);

                if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                    throw CreatePaymentException(RemotePaymentState.SomeOfCafeSessionsIsClosed, cantPrintFiscalChequeBeforePaymentOrder, null);

                // The session is checked against the computed cheque sum before anything is billed
                // or printed.
                var cafeSession = GetAndCheckCafeSession(cashRegister, chequeSum, cantPrintFiscalChequeBeforePaymentOrder);

                try
                {
                    // A silent checker is used so no step below prompts the user; failures are
                    // only logged or returned.
                    var permissionChecker = new SilentPermissionChecker(user);
                    PrintAndBillOrderIfRequired(orderBuilder, user, itemPrices, orderTaxes,
                        token, cashRegister, permissionChecker, cantPrintFiscalChequeBeforePaymentOrder);

                    // When no dedicated cheque cashier is found, the requesting user is recorded
                    // as cashier.
                    var chekCashier = Services.LocalDevices.TryGetChequeCashier(cafeSession, cashRegister, user) ?? user;
                    var isFiscalized = FastPrintFiscalChequeBeforePaymentForWholeOrder(
                        orderBuilder, chekCashier, permissionChecker, ServiceBackgroundRunner.Silent, token,
                        cafeSession.CashRegister, determinator, suggestRepeatOnError, chequeAdditionalInfo: chequeAdditionalInfo);
                    // A false result, even without an exception, is reported as
                    // PrintFiscalChequeBeforePaymentOrderFailed.
                    if (!isFiscalized)
                        throw CreatePaymentException(RemotePaymentState.PrintFiscalChequeBeforePaymentOrderFailed, cantPrintFiscalChequeBeforePaymentOrder, null);
                }
                catch (BillOperationException ex)
                {
                    // Each caught type maps to its own RemotePaymentState and keeps the original
                    // as the inner exception; other exception types propagate unchanged.
                    throw CreatePaymentException(RemotePaymentState.OrderBillOperationFailed, cantPrintFiscalChequeBeforePaymentOrder, ex);
                }
                catch (BeforeDoChequeOperationException ex)
                {
                    throw CreatePaymentException(RemotePaymentState.BeforeDoChequeOperationFailed, cantPrintFiscalChequeBeforePaymentOrder, ex);
                }
                catch (ChequeTaskProcessorException ex)
                {
                    throw CreatePaymentException(RemotePaymentState.ChequeTaskProcessorFailed, cantPrintFiscalChequeBeforePaymentOrder, ex);
                }
                catch (CashRegisterOperationException ex)
                {
                    throw CreatePaymentException(RemotePaymentState.CashRegisterOperationFailed, cantPrintFiscalChequeBeforePaymentOrder, ex);
                }
                catch (BrarovoException ex)
                {
                    // This last clause covers any remaining BrarovoException not matched by the
                    // more specific clauses above.
                    throw CreatePaymentException(RemotePaymentState.PrintFiscalChequeBeforePaymentOrderFailed, cantPrintFiscalChequeBeforePaymentOrder, ex);
                }

                // Completion is logged only when billing and fiscalization finished without an
                // exception.
                Log.Info("Print fiscal cheque before payment for order " + order.ToLogString() + " completed.");
            }
        }
    }
}
