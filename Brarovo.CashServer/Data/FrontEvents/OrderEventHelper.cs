/*
 * Records order-related actions as user events: openings, deletions, discounts, price categories,
 * prechecks, payments, returns, moves, kitchen statuses and service timers. Most methods call
 * CreateOrderEvent, which creates a UserEventBuilder for the event type, fills the shared order
 * attributes through FillCommonAttributes and sets "auth". The caller then chains event-specific
 * attributes and ends with SaveEvent. Kitchen-order events start from CreateKitchenOrderEvent
 * instead. Events built from OrderPaymentEvent, sale events or past orders set every attribute
 * directly on a new builder. The class keeps no state: prices, sums and entities come from
 * ServiceFactory.Instance on each call, and dish lists are flattened to strings by the
 * CreateDishesList overloads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Data.FrontEvents {
    /// <summary>
    /// Содержит вспомогательные методы для генерации событий, связанных с заказами.
    /// </summary>
    internal static class OrderEventHelper {
        #region Заказы

        /// <summary>
        /// Генерация события открытия заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        internal static void FireOrderOpened(IBaseOrder order) {
            // Records only the common attributes. "auth" is null because no user is passed, and
            // "sum" falls back to the full sum the orders service computes for the order.
            CreateOrderEvent("orderOpened", order).SaveEvent();
        }

        /// <summary>
        /// Генерация события удаления заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        internal static void FireOrderDeleted(IBaseOrder order)
        {
            // Only items whose DeletionMethod is null are listed, so positions deleted earlier do
            // not reappear in "dishes". The list is rendered by the order-aware overload, which
            // also uses the order's guests and price infos.
            CreateOrderEvent("orderDeleted", order)
                .SetAttribute("dishes", CreateDishesList(order, order.Items.Where(i => i.DeletionMethod == null)))
                .SaveEvent();
        }

        /// <summary>
        /// Reuses the "orderDeleted" event type but records a caller-supplied comment instead of a
        /// dish list. Consumers of that type may therefore see either a "dishes" or a "comment"
        /// attribute, depending on which method produced the event.
        /// </summary>
        internal static void FireOrderDeletedOnSplitBetweenCashRegisters(IBaseOrder order, string comment) {
            CreateOrderEvent("orderDeleted", order)
                .SetAttribute("comment", comment)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события скидки на заказ (в т.ч. и карточной).
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        /// <param name="discountItem">Скидка.</param>
        /// <param name="affectedOrderEntries">Позиции заказа, для которых применяется скидка (если указано null - то скидка на весь заказ).</param>
        /// <param name="affectedOrderGuests">Гости, к которым применена скидка (если указано null - то скидка на весь заказ).</param>
        internal static void FireOrderDiscounted(IBaseOrder order, IUser authUser, IDiscountItem discountItem,
                                                 IEnumerable<IDishOrderEntry> affectedOrderEntries = null,
                                                 IEnumerable<IBaseOrderGuest> affectedOrderGuests = null)
        {
            // All discount attributes come from CreateDiscountEvent. Leaving both sequences null
            // records neither "dishes" nor "guests", which is how a discount on the whole order is
            // represented.
            CreateDiscountEvent("orderDiscounted", order, authUser, discountItem, affectedOrderEntries, affectedOrderGuests).SaveEvent();
        }

        /// <summary>
        /// Генерация события удаления скидки с заказа (в т.ч. и карточной).
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        /// <param name="discountItem">Скидка.</param>
        /// <param name="affectedOrderEntries">Позиции заказа, для которых удаляется скидка (если указано null - то скидка на весь заказ).</param>
        /// <param name="affectedOrderGuests">Гости, к которым применена скидка (если указано null - то скидка на весь заказ).</param>
        internal static void FireOrderDiscountDeleted(IBaseOrder order, IUser authUser, IDiscountItem discountItem,
                                                      IEnumerable<IDishOrderEntry> affectedOrderEntries = null,
                                                      IEnumerable<IBaseOrderGuest> affectedOrderGuests = null)
        {
            // Shares CreateDiscountEvent with FireOrderDiscounted, so the recorded percent is also
            // computed by applying discountItem to the order through the discounts service. Only
            // the event type differs.
            CreateDiscountEvent("orderDiscountDeleted", order, authUser, discountItem, affectedOrderEntries, affectedOrderGuests).SaveEvent();
        }

        /// <summary>
        /// Генерация события применения ценовой категории к заказу.
        /// </summary>
        internal static void FirePriceCategoryApplied(IBaseOrder order,
                                                      decimal fullSumWithoutPriceCategoryApplication,
                                                      string priceCategoryName,
                                                      string cardInfo)
        {
            // "sum" is the caller's total before the category was applied, while
            // "orderSumAfterDiscount" still comes from the orders service. "dishes" covers items
            // with their included children, costed from CalculateOrGetFixedPriceInfos and joined
            // with "; ". Example: a soup costing 150 and two teas costing 80 render as "Soup =
            // 150; Tea x 2 = 80".
            CreateOrderEvent("priceCategoryApplied", order, sum: fullSumWithoutPriceCategoryApplication)
                .SetAttribute("priceCategory", priceCategoryName)
                .SetAttribute("dishes", CreateDishesListWithCost(order.Items.WithIncludedChildren(),
                                                                 ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order)))
                .SetAttribute("cardNumber", cardInfo)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события снятия ценовой категории с заказа.
        /// </summary>
        internal static void FirePriceCategoryCleared(IBaseOrder order,
                                                      string priceCategoryName)
        {
            // Uses the same costed dish rendering as FirePriceCategoryApplied. "sum" is left to
            // FillCommonAttributes, which takes the order's full sum from the orders service. No
            // card number is recorded here.
            CreateOrderEvent("priceCategoryCleared", order)
                .SetAttribute("priceCategory", priceCategoryName)
                .SetAttribute("dishes", CreateDishesListWithCost(order.Items.WithIncludedChildren(),
                                                                 ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order)))
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события применения открытой цены к товару.
        /// </summary>
        internal static void FireOpenPriceApplied(IBaseOrder order, IProductOrderItem item, decimal openPrice, IOrderPrices orderPrices)
        {
            // Both checks run before orderPrices is indexed by item in the CreateOrderEvent
            // argument list, so a missing order or item is reported by parameter name. orderPrices
            // itself is not checked.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            // "sum" is the cost of this one item under the supplied prices, not the order total.
            // "rowCount" is 1 because exactly one item is listed, and the applied price goes into
            // "openPrice".
            CreateOrderEvent("openPriceApplied", order, sum: orderPrices[item].Cost)
                .SetAttribute("dishes", CreateDishesList(order, item.AsSequence<IRootOrderItem>()))
                .SetAttribute("openPrice", openPrice)
                .SetAttribute("rowCount", 1)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события печати пречека по заказу
        /// </summary>
        internal static void FireOrderPrechequed(bool repeated,
                                                 decimal prechequeSum,
                                                 IBaseOrder order)
        {
            // The precheque amount goes into its own "prechequeSum" attribute; "sum" stays the
            // order's full sum. No user is passed, so "auth" is null.
            CreateOrderEvent("orderPrechequed", order)
                .SetAttribute("repeated", repeated)
                .SetAttribute("prechequeSum", prechequeSum)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события отмены пречека по заказу.
        /// </summary>
        internal static void FireOrderCancelPrecheque(decimal prechequeSum, IBaseOrder order, IUser authUser)
        {
            // Unlike FireOrderPrechequed, the authorising user is passed through, so "auth" is
            // filled for a cancellation.
            CreateOrderEvent("orderCancelPrecheque", order, authUser)
                .SetAttribute("prechequeSum", prechequeSum)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события предоплаты заказа.
        /// </summary>
        /// <param name="prepaySum">Сумма, на которою сделан предзаказ</param>
        /// <param name="cashRegister">Касса, на которой был сделан предзаказ</param>
        /// <param name="cafeSessionNumber">Номер кафесессии, на которой был сделан предзаказ</param>
        /// <param name="order">Заказ.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        internal static void FireOrderPrepaid(decimal prepaySum, ICashRegister cashRegister, int cafeSessionNumber,
                                              Guid cafeSessionId, IBaseOrder order, IUser authUser)
        {
            // Both "sum" and "orderSumAfterDiscount" are set to prepaySum, overriding the totals
            // FillCommonAttributes would compute from the order. The same user is stored twice, as
            // "auth" by CreateOrderEvent and as "user" here. The session is given both by number
            // and by id.
            CreateOrderEvent("orderPrepaid", order, authUser, prepaySum, prepaySum)
                .SetAttribute("prepaySum", prepaySum)
                .SetAttribute("cashRegister", cashRegister)
                .SetAttribute("session", cafeSessionNumber)
                .SetAttribute("sessionId", cafeSessionId)
                .SetAttribute("user", authUser)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события возврата предоплаты.
        /// </summary>
        /// <param name="prepaySum">Сумма, на которою сделан предзаказ</param>
        /// <param name="cashRegister">Касса, на которой был сделан предзаказ</param>
        /// <param name="cafeSessionNumber">Номер кафесессии, на которой был сделан предзаказ</param>
        /// <param name="order">>Заказ.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        internal static void FireOrderPrepayReturned(decimal prepaySum, ICashRegister cashRegister, int cafeSessionNumber,
                                                     Guid cafeSessionId, IBaseOrder order, IUser authUser)
        {
            // Records the same attribute set as FireOrderPrepaid with the same prepaySum overrides
            // of the order totals; only the event type differs.
            CreateOrderEvent("orderPrepayReturned", order, authUser, prepaySum, prepaySum)
                .SetAttribute("prepaySum", prepaySum)
                .SetAttribute("user", authUser)
                .SetAttribute("cashRegister", cashRegister)
                .SetAttribute("session", cafeSessionNumber)
                .SetAttribute("sessionId", cafeSessionId)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события пожертования заказа.
        /// </summary>
        /// <param name="donationSum">Сумма, которая была пожертвована</param>
        /// <param name="cashRegister">Касса, на которой было сделано пожертование</param>
        /// <param name="cafeSessionNumber">Номер кафесессии, на которой было сделано пожертование</param>
        /// <param name="order">Заказ.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        /// <param name="comment">Комментарий.</param>
        internal static void FireOrderDonated(decimal donationSum, ICashRegister cashRegister, int cafeSessionNumber,
                                              Guid cafeSessionId, IBaseOrder order, IUser authUser, string comment)
        {
            // Follows the prepayment pattern: the donated amount replaces both order totals. There
            // is no separate sum attribute like "prepaySum"; the caller's comment is added
            // instead.
            CreateOrderEvent("orderDonated", order, authUser, donationSum, donationSum)
                .SetAttribute("cashRegister", cashRegister)
                .SetAttribute("session", cafeSessionNumber)
                .SetAttribute("sessionId", cafeSessionId)
                .SetAttribute("user", authUser)
                .SetAttribute("comment", comment)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события возврата пожертованной суммы заказа.
        /// </summary>
        /// <param name="donationSum">Сумма, которая была пожертвована</param>
        /// <param name="cashRegister">Касса, на которой был возращен предзаказ</param>
        /// <param name="cafeSessionNumber">Номер кафесессии, на которой был возращен предзаказ</param>
        /// <param name="order">Заказ.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        /// <param name="comment">Комментарий.</param>
        internal static void FireOrderDonationReturned(decimal donationSum, ICashRegister cashRegister,
                                                       int cafeSessionNumber, Guid cafeSessionId, IBaseOrder order,
                                                       IUser authUser, string comment)
        {
            // Mirrors FireOrderDonated with the returned amount as both totals and the same
            // session, user and comment attributes.
            CreateOrderEvent("orderDonationReturned", order, authUser, donationSum, donationSum)
                .SetAttribute("user", authUser)
                .SetAttribute("cashRegister", cashRegister)
                .SetAttribute("session", cafeSessionNumber)
                .SetAttribute("sessionId", cafeSessionId)
                .SetAttribute("comment", comment)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события полного возврата заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="cafeSession">Открытая кафе-сессия.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        /// <param name="comment">Комментарий.</param>
        /// <param name="withWriteoff">Списание</param>
        internal static void FireOrderReturned(IBaseOrder order, ICafeSession cafeSession, IUser authUser,
                                               string comment, bool withWriteoff)
        {
            // cafeSession is dereferenced for the register, number and id without a check, so
            // callers must pass an open session. Deleted items are excluded from "dishes" in the
            // same way as for an order deletion.
            CreateOrderEvent("orderReturned", order, authUser)
                .SetAttribute("cashRegister", cafeSession.CashRegister)
                .SetAttribute("session", cafeSession.Number)
                .SetAttribute("sessionId", cafeSession.Id)
                .SetAttribute("comment", comment)
                .SetAttribute("withWriteoff", withWriteoff)
                .SetAttribute("dishes", CreateDishesList(order, order.Items.Where(i => i.DeletionMethod == null)))
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события полного возврата заказа.
        /// </summary>
        /// <param name="ope">Событие оплаты заказа</param>
        /// <param name="ises">События позиций оплаченного заказа</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="cafeSession">Открытая кафе-сессия</param>
        internal static void FireOrderReturned(OrderPaymentEvent ope, ICollection<ItemSaleEvent> ises, string comment,
                                               ICafeSession cafeSession)
        {
            // Built from a payment event rather than a live order, so FillCommonAttributes is not
            // used and "isBanquet", "receiptsSum" and "prechequeTime" are absent. "sum" and
            // "orderSumAfterDiscount" both take ope.OrderSum, "waiter" repeats ope.Cashier, and
            // the session comes from the current cafeSession rather than from ope. A null comment
            // falls back to the payment's write-off reason. Each sale line becomes an entry named
            // after the dish, plus the size name when ProductSizeId is set, with its amount
            // negated. Two returned soups of size M therefore render as "-2 x Soup M".
            new UserEventBuilder("orderReturned")
                .SetAttribute("orderId", ope.OrderId)
                .SetAttribute("orderNum", ope.OrderNum)
                .SetAttribute("auth", ope.Auth.User)
                .SetAttribute("sum", ope.OrderSum)
                .SetAttribute("cashier", ope.Cashier)
                .SetAttribute("cashRegister", ope.CashRegister)
                .SetAttribute("session", cafeSession.Number)
                .SetAttribute("sessionId", cafeSession.Id)
                .SetAttribute("comment", comment ?? ope.WriteoffReason)
                .SetAttribute("openTime", ope.OpenTime)
                .SetAttribute("waiter", ope.Cashier)
                .SetAttribute("tableNum", ope.TableNum.ToString(CultureInfo.InvariantCulture))
                .SetAttribute("restaurantGroup", ope.RestaurantSection.Group)
                .SetAttribute("withWriteoff", ope.IsWriteOff)
                .SetAttribute("numGuests", ope.NumGuests)
                .SetAttribute("orderSumAfterDiscount", ope.OrderSum)
                .SetAttribute("dishes", CreateDishesList(ises.Select(ise => new BaseOrderEntryForEvent(
                    ise.ProductSizeId.HasValue
                        ? $"{ise.Dish.Name} {ServiceFactory.Instance.ServerEntities.Get<IProductSize>(ise.ProductSizeId.Value).Name}"
                        : ise.Dish.Name, -ise.DishAmount, ise.DishSum))))
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события перевода заказа на другого сотрудника.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="newWaiter">Новый официант.</param>
        internal static void FireOrderMoveToNewWaiter(IBaseOrder order, IUser newWaiter)
        {
            // "waiter" in the common attributes is still read from order.Waiter, so the event
            // carries both the waiter as the order holds it and the new one under "newWaiter".
            CreateOrderEvent("orderMoved", order)
                .SetAttribute("newWaiter", newWaiter)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события перевода заказа на другой стол.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="table">Новый стол.</param>
        internal static void FireOrderMoveToNewTable(IBaseOrder order, ITable table)
        {
            // Passing tableNumber makes FillCommonAttributes record the destination table's number
            // instead of the number of the order's first table.
            CreateOrderEvent("orderMoved", order, tableNumber: table.Num).SaveEvent();
        }

        /// <summary>
        /// Генерация события закрытия заказа под расход.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="cafeSession">Открытая кафе-сессия.</param>
        internal static void FireOrderClosedAtWaiterExpense(IBaseOrder order, ICafeSession cafeSession)
        {
            // The register and session are taken from the supplied cafeSession, which must not be
            // null. No user is passed, so "auth" is null.
            CreateOrderEvent("orderClosedAtWaiterExpense", order)
                .SetAttribute("cashRegister", cafeSession.CashRegister)
                .SetAttribute("session", cafeSession.Number)
                .SetAttribute("sessionId", cafeSession.Id)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события открытия заказа под лимит.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        /// <param name="isLessThanLimit">Выбранный пользователем вариант попадания в лимит</param>
        internal static void FireOrderLimitExceed(IBaseOrder order, IUser authUser, bool isLessThanLimit)
        {
            // The flag selects the event type: true gives "lessThanLimit" and false gives
            // "exceedLimit". "dishes" lists all of order.Items, without the DeletionMethod filter
            // used by the order-wide lists elsewhere.
            CreateOrderEvent(isLessThanLimit ? "lessThanLimit" : "exceedLimit", order, authUser)
                .SetAttribute("dishes", CreateDishesList(order, order.Items)).SaveEvent();
        }

        /// <summary>
        /// Генерация события удаления уже напечатанных блюд.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="items">Напечатанные и удаленные блюда.</param>
        /// <param name="reason">Причина удаления.</param>
        /// <param name="deletionMethod">Способ удаления.</param>
        /// <param name="penalty">Штраф.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        /// <param name="comment">Комментарий.</param>
        internal static void FireDeletedPrintedItems(IBaseOrder order, List<BaseOrderEntryForEvent> items, string reason,
                                                     IOrderDeletionMethod deletionMethod, decimal penalty, IUser authUser,
                                                     string comment)
        {
            // "sum" is the total Cost of the deleted entries. For example, entries costing 100 and
            // 50 give a sum of 150 and a rowCount of 2. deletionMethod is dereferenced for Name
            // and ShouldWriteoff, so it must be non-null, and its ShouldWriteoff value becomes
            // "withWriteoff".
            var builder = CreateOrderEvent("deletedPrintedItems", order, authUser, sum: items.Sum(e => e.Cost))
                .SetAttribute("reason", reason)
                .SetAttribute("method", deletionMethod.Name)
                .SetAttribute("penalty", penalty)
                .SetAttribute("dishes", CreateDishesList(items))
                .SetAttribute("rowCount", items.Count)
                .SetAttribute("comment", comment)
                .SetAttribute("withWriteoff", deletionMethod.ShouldWriteoff);

            // Only a UserDeletionMethod contributes an "employee" attribute, taken from its User.
            // Other deletion method kinds leave the attribute out.
            var method = deletionMethod as UserDeletionMethod;
            if (method != null) {
                builder.SetAttribute("employee", method.User);
            }

            // Saving happens after the optional attribute, so the "employee" value is part of the
            // stored event.
            builder.SaveEvent();
        }

        /// <summary>
        /// Генерация события удаления внешнего платежа из заказа
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="paymentItem">Внешний платеж в заказе</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        internal static void FireDeletedExternalPayment(IBaseOrder order, IPaymentItem paymentItem, IUser authUser)
        {
            // Every argument is checked before anything is built. A payment that is not external
            // raises InvalidOperationException, and no event is saved in that case.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            if (authUser == null)
                throw new ArgumentNullException(nameof(authUser));
            if (!paymentItem.IsExternal)
                throw new InvalidOperationException("Payment Item is not external.");

            // The removed payment's own Sum replaces the order total in "sum".
            CreateOrderEvent("deletedExternalPayment", order, authUser, sum: paymentItem.Sum)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события удаления не напечатанных блюд.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="items">Удаленные не напечатанные блюда.</param>
        /// <param name="costDiff">Суммарная разница в цене по всем приложенным скидкам</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        internal static void FireDeletedNewItems(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> items, decimal? costDiff,
                                                 IUser authUser)
        {
            // Saves at once. CreateDeletedNewItems builds the identical event but leaves saving to
            // its caller.
            GetDeletedNewItems(order, items, costDiff, authUser).SaveEvent();
        }

        /// <summary>
        /// Генерация события удаления не напечатанных блюд.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="items">Удаленные не напечатанные блюда.</param>
        /// <param name="authUser">Авторизованный сотрудник.</param>
        internal static IUserEventBuilder CreateDeletedNewItems(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> items,
                                                                decimal? costDiff,
                                                                IUser authUser)
        {
            // Returns the builder unsaved, so the caller can add attributes and then call
            // SaveEvent. Nothing is recorded if SaveEvent is never called on the result.
            return GetDeletedNewItems(order, items, costDiff, authUser);
        }

        /// <summary>
        /// Shared body of FireDeletedNewItems and CreateDeletedNewItems. A non-null costDiff takes
        /// precedence over the summed costs. For example, entries of 100 and 50 with costDiff -20
        /// give "sum" -20, while a null costDiff gives 150.
        /// </summary>
        private static IUserEventBuilder GetDeletedNewItems(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> items,
                                                            decimal? costDiff,
                                                            IUser authUser) {
            // Checked here so that both public entry points reject a null order or item collection
            // before any sum is computed.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            return CreateOrderEvent("deletedNewItems", order, authUser, sum: costDiff ?? items.Sum(e => e.Cost))
                .SetAttribute("dishes", CreateDishesList(items))
                .SetAttribute("rowCount", items.Count);
        }

        /// <summary>
        /// Returns an unsaved builder and, unlike FireChangedItemCourse, records the authorising
        /// user as "auth". The caller must call SaveEvent on it.
        /// </summary>
        internal static IUserEventBuilder CreateChangedItemCourse(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> items, int newCourse, IUser authUser, int? oldCourse)
        {
            return GetChangedItemCourse(order, items, newCourse, authUser, oldCourse);
        }

        /// <summary>
        /// The comment depends on oldCourse. With oldCourse 2 and newCourse 3, ItemCourseChanged is
        /// formatted with 2 and 3. With no previous course, ItemCourseAssigned is formatted with 3
        /// alone.
        /// </summary>
        private static IUserEventBuilder GetChangedItemCourse(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> items, int newCourse, IUser authUser, int? oldCourse) {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            return CreateOrderEvent("changedItemCourse", order, authUser)
                .SetAttribute("dishes", CreateDishesList(items))
                .SetAttribute("rowCount", items.Count)
                .SetAttribute("comment",
                              oldCourse.HasValue
                                  ? string.Format(CommonLocalResources.ItemCourseChanged, oldCourse.Value, newCourse)
                                  : string.Format(CommonLocalResources.ItemCourseAssigned, newCourse));
        }

        /// <summary>
        /// The current guest count reaches the event through "numGuests", read from
        /// InitialGuestsAmount in FillCommonAttributes. The previous count appears only inside the
        /// localized comment.
        /// </summary>
        internal static void FireChangedOrderGuestCount(IBaseOrder order, int oldGuestCount, IUser authUser)
        {
            CreateOrderEvent("changedOrderGuestCount", order, authUser)
                .SetAttribute("comment", string.Format(CommonLocalResources.OldGuestCount, oldGuestCount))
                .SaveEvent();
        }

        /// <summary>
        /// Saves at once; CreateNewItemAddedToOrder returns the same event unsaved.
        /// </summary>
        internal static void FireNewItemAddedToOrder(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> items, decimal? costDiff)
        {
            GetNewItemAddedToOrder(order, items, costDiff).SaveEvent();
        }

        /// <summary>
        /// Returns the builder unsaved for the caller to extend and save.
        /// </summary>
        internal static IUserEventBuilder CreateNewItemAddedToOrder(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> items, decimal? costDiff)
        {
            return GetNewItemAddedToOrder(order, items, costDiff);
        }

        /// <summary>
        /// Applies the same sum rule as GetDeletedNewItems: costDiff when given, otherwise the
        /// total Cost of the entries. No user is passed, so "auth" is null.
        /// </summary>
        private static IUserEventBuilder GetNewItemAddedToOrder(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> items, decimal? costDiff) {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            return CreateOrderEvent("addItemToOrder", order, sum: costDiff ?? items.Sum(i => i.Cost))
                .SetAttribute("dishes", CreateDishesList(items))
                .SetAttribute("rowCount", items.Count);
        }

        /// <summary>
        /// Uses the same costDiff-or-total rule for "sum". The previous size name is recorded only
        /// through the localized OldItemSize comment.
        /// </summary>
        internal static void FireChangedItemSize(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> items, decimal? costDiff,
                                                 string oldSizeName)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            CreateOrderEvent("changedItemSize", order, sum: costDiff ?? items.Sum(i => i.Cost))
                .SetAttribute("dishes", CreateDishesList(items))
                .SetAttribute("rowCount", items.Count)
                .SetAttribute("comment", string.Format(CommonLocalResources.OldItemSize, oldSizeName))
                .SaveEvent();
        }

        /// <summary>
        /// Matches GetChangedItemCourse but saves immediately and leaves "auth" null. For an int?,
        /// the comparison with null is equivalent to HasValue.
        /// </summary>
        internal static void FireChangedItemCourse(IBaseOrder order,
                                                   IReadOnlyCollection<BaseOrderEntryForEvent> items,
                                                   int newCourse,
                                                   int? oldCourse)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            CreateOrderEvent("changedItemCourse", order)
                .SetAttribute("dishes", CreateDishesList(items))
                .SetAttribute("rowCount", items.Count)
                .SetAttribute("comment",
                              oldCourse != null
                                  ? string.Format(CommonLocalResources.ItemCourseChanged, oldCourse.Value, newCourse)
                                  : string.Format(CommonLocalResources.ItemCourseAssigned, newCourse))
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события печати сервисной чековой ленты для блюд
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="dishes">Блюда для которых печатаем сервисную чековую ленту</param>
        /// <param name="reprint">Признак повторной печати</param>
        internal static void FireServiceChequeForDishesPrinted(IBaseOrder order,
                                                               ICollection<BaseOrderEntryForEvent> dishes,
                                                               bool reprint,
                                                               IUser user = null)
        {
            // The reprint flag selects the event type: true gives "serviceChequeRePrinted" and
            // false gives "serviceChequeForDishesPrinted". The dish list and rowCount come from
            // the supplied entries rather than from the order.
            var builder = CreateOrderEvent(reprint
                                               ? "serviceChequeRePrinted"
                                               : "serviceChequeForDishesPrinted", order)
                .SetAttribute("dishes", CreateDishesList(dishes))
                .SetAttribute("rowCount", dishes.Count);

            // The user is attached only when one is given, so callers that omit it produce events
            // without a "user" attribute.
            if (user != null) {
                builder.SetAttribute("user", user);
            }

            builder.SaveEvent();
        }

        /// <summary>
        /// Генерация события перемещения блюда в заказе на следующий статус приготовления.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="item">Позиция меню.</param>
        /// <param name="cookingStatusName">Имя целевого статуса.</param>
        internal static void FireStatusChangedToNext(IBaseOrder order, ICookingOrderItem item, string cookingStatusName)
        {
            // The single item is wrapped as a one-element sequence and rendered by the order-aware
            // overload, which needs the order's guests and price infos. "rowCount" is therefore
            // fixed at 1.
            CreateOrderEvent("cookingStatusChangedToNext", order)
                .SetAttribute("dishes", CreateDishesList(order, item.AsSequence<IRootOrderItem>()))
                .SetAttribute("cookingStatus", cookingStatusName)
                .SetAttribute("rowCount", 1)
                .SaveEvent();
        }

        /// <summary>
        /// Records no dish list. The kitchen order's Id and Number are stored under
        /// "kitchenOrderId" and "kitchenOrderNum". "orderNum" from CreateKitchenOrderEvent is read
        /// from the same Number, while "orderId" is the base order id.
        /// </summary>
        internal static void FireKitchenOrderStatusChanged(IKitchenOrder order, string cookingStatusName, IUser user = null)
        {
            // CreateKitchenOrderEvent sets no "sum" or "auth", so kitchen events carry only the
            // attributes added here and the optional user.
            var builder = CreateKitchenOrderEvent("kitchenOrderStatusChanged", order)
                .SetAttribute("cookingStatus", cookingStatusName)
                .SetAttribute("kitchenOrderId", order.Id)
                .SetAttribute("kitchenOrderNum", order.Number)
                .SetAttribute("rowCount", 1);

            if (user != null) {
                builder.SetAttribute("user", user);
            }

            builder.SaveEvent();
        }

        /// <summary>
        /// Генерация события перемещения кухонного заказа в другой статус приготовления.
        /// </summary>
        /// <param name="order">Кухонный заказ.</param>
        /// <param name="item">Позиция меню.</param>
        /// <param name="cookingStatusName">Имя целевого статуса.</param>
        /// <param name="user">Пользователь, выполнивший действие.</param>
        internal static void FireStatusChangedToNext(IKitchenOrder order, IKitchenOrderItem item, string cookingStatusName, IUser user = null)
        {
            // This kitchen-order overload renders the dish from the kitchen item's own
            // GetLinearStringView, so no price or guest data is involved.
            var builder = CreateKitchenOrderEvent("cookingStatusChangedToNext", order)
                .SetAttribute("dishes", CreateDishesList(item))
                .SetAttribute("cookingStatus", cookingStatusName)
                .SetAttribute("rowCount", 1);

            if (user != null) {
                builder.SetAttribute("user", user);
            }

            builder.SaveEvent();
        }

        /// <summary>
        /// Генерация события возвращения кухонного заказа в предыдущий статус приготовления.
        /// </summary>
        /// <param name="order">Кухонный заказ.</param>
        /// <param name="item">Позиция меню.</param>
        /// <param name="cookingStatusName">Имя целевого статуса.</param>
        /// <param name="user">Пользователь, выполнивший действие.</param>
        internal static void FireStatusChangedToPrevious(IKitchenOrder order,
                                                         IKitchenOrderItem item, string cookingStatusName, IUser user = null)
        {
            // Same shape as the kitchen FireStatusChangedToNext; only the event type differs, and
            // cookingStatusName names the status the item returns to.
            var builder = CreateKitchenOrderEvent("cookingStatusChangedToPrevious", order)
                .SetAttribute("dishes", CreateDishesList(item))
                .SetAttribute("cookingStatus", cookingStatusName)
                .SetAttribute("rowCount", 1);

            if (user != null) {
                builder.SetAttribute("user", user);
            }

            builder.SaveEvent();
        }

        /// <summary>
        /// Both arguments are checked before the item is wrapped into a sequence and rendered
        /// against the order.
        /// </summary>
        internal static void FireDishServed(IBaseOrder order, IRootOrderItem item)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            // The item goes through the order-aware overload, so its rendered line can use the
            // order's guests and price infos.
            CreateOrderEvent("dishServed", order)
                .SetAttribute("dishes", CreateDishesList(order, item.AsSequence()))
                .SetAttribute("rowCount", 1)
                .SaveEvent();
        }

        /// <summary>
        /// Counterpart of FireDishServed that records the cancellation of the served mark.
        /// </summary>
        internal static void FireDishServedCancelled(IBaseOrder order, IRootOrderItem item)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            // Uses the same single-item rendering and rowCount as FireDishServed.
            CreateOrderEvent("dishServedCancelled", order)
                .SetAttribute("dishes", CreateDishesList(order, item.AsSequence()))
                .SetAttribute("rowCount", 1)
                .SaveEvent();
        }

        /// <summary>
        /// Time-paid service items are rendered through the plain IDishOrderEntry overload, so
        /// neither guests nor prices appear. Unlike the other single-item events, no "rowCount" is
        /// set and order is not checked here.
        /// </summary>
        internal static void FireServiceAutoStarted(IBaseOrder order, ITimePayServiceOrderItem item)
        {
            CreateOrderEvent("serviceAutoStarted", order)
                .SetAttribute("dishes", CreateDishesList(item.AsSequence<IDishOrderEntry>()))
                .SaveEvent();
        }

        /// <summary>
        /// Same attributes as FireServiceAutoStarted under the stop event type.
        /// </summary>
        internal static void FireServiceAutoStopped(IBaseOrder order, ITimePayServiceOrderItem item)
        {
            CreateOrderEvent("serviceAutoStopped", order)
                .SetAttribute("dishes", CreateDishesList(item.AsSequence<IDishOrderEntry>()))
                .SaveEvent();
        }

        /// <summary>
        /// Same attributes as FireServiceAutoStarted, with the manual start event type.
        /// </summary>
        internal static void FireServiceManualStarted(IBaseOrder order, ITimePayServiceOrderItem item)
        {
            CreateOrderEvent("serviceManualStarted", order)
                .SetAttribute("dishes", CreateDishesList(item.AsSequence<IDishOrderEntry>()))
                .SaveEvent();
        }

        /// <summary>
        /// Same attributes as FireServiceAutoStarted, with the manual stop event type.
        /// </summary>
        internal static void FireServiceManualStopped(IBaseOrder order, ITimePayServiceOrderItem item)
        {
            CreateOrderEvent("serviceManualStopped", order)
                .SetAttribute("dishes", CreateDishesList(item.AsSequence<IDishOrderEntry>()))
                .SaveEvent();
        }

        /// <summary>
        /// An amount of exactly 1 shows the entry name alone. Any other amount is prefixed using
        /// G29, which drops trailing zeros, so 1.500 of tea renders as "1.5 x Tea". The format uses
        /// the current culture, which decides the decimal separator. Entries are joined with ", ".
        /// </summary>
        private static string CreateDishesList(IEnumerable<IDishOrderEntry> items)
        {
            return items
                .Select(item => item.Amount == 1
                                    ? item.GetEntryName()
                                    : $"{item.Amount:G29} x {item.GetEntryName()}")
                .Join(", ");
        }

        /// <summary>
        /// Guests are listed by Name only, joined with ", ".
        /// </summary>
        private static string CreateGuestsList(IEnumerable<IBaseOrderGuest> items)
        {
            return items.Select(item => item.Name).Join(", ");
        }

        /// <summary>
        /// Delegates to GetLinearStringView with the order's guests and the price infos that the
        /// price list service calculates or returns for this order on each call.
        /// </summary>
        private static string CreateDishesList(IBaseOrder order, IEnumerable<IRootOrderItem> items)
        {
            return items.GetLinearStringView(order.Guests, ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order));
        }

        /// <summary>
        /// Kitchen items carry their own string view, so no order context is passed.
        /// </summary>
        private static string CreateDishesList(IKitchenOrderItem item)
        {
            return item.GetLinearStringView();
        }

        /// <summary>
        /// Applies the amount rule of the IDishOrderEntry overload to prepared entries. For
        /// example, an amount of 2 with "Soup" gives "2 x Soup", and 0.25 gives "0.25 x Soup". A
        /// negated amount of -1 is not equal to 1, so it gets the prefix: "-1 x Soup".
        /// </summary>
        private static string CreateDishesList(IEnumerable<BaseOrderEntryForEvent> items)
        {
            return items
                .Select(item => item.Amount == 1 ? item.DishName : $"{item.Amount:G29} x {item.DishName}")
                .Join(", ");
        }

        /// <summary>
        /// Renders past-order items, which carry the product and an optional size as separate
        /// objects.
        /// </summary>
        private static string CreateDishesList(IEnumerable<PastOrderItemDto> items)
        {
            return items
                .Select(
                    item =>
                        {
                            // The size name is appended after a space only when a size is present;
                            // for example, "Pizza" with size "30 cm" becomes "Pizza 30 cm".
                            var name = item.ProductSize != null
                                           ? $"{item.Product.Name} {item.ProductSize.Name}"
                                           : item.Product.Name;
                            // The same G29 amount rule applies as in the other list overloads.
                            return item.Amount == 1 ? name : $"{item.Amount:G29} x {name}";
                        })
                .Join(", ");
        }

        /// <summary>
        /// Unlike the other lists, entries are joined with "; ", the amount follows the name, and
        /// amount and cost are concatenated with default formatting instead of G29. An amount of 1
        /// renders as "Tea = 40", and an amount of 2 as "Tea x 2 = 80". Every item must be present
        /// in orderPrices for the indexer lookup.
        /// </summary>
        private static string CreateDishesListWithCost(IEnumerable<IDishOrderEntry> items, IOrderPrices orderPrices)
        {
            return items
                .Select(item => item.Amount == 1
                    ? item.GetEntryName() + " = " + orderPrices[item].Cost
                    : item.GetEntryName() + " x " + item.Amount + " = " + orderPrices[item].Cost)
                .Join("; ");
        }

        /// <summary>
        /// Produces one segment per payment, such as "Cash: 100" or "Card(…prepay text…): 50",
        /// separated by "; ". An order with no payments yields an empty string.
        /// </summary>
        private static string GetPaymentsInfo(IBaseOrder order)
        {
            var info = new StringBuilder();
            // The flag prevents a separator before the first segment; it is cleared at the end of
            // each iteration.
            bool first = true;

            foreach (var payment in order.Payments) {
                if (!first) {
                    info.Append("; ");
                }
                info.Append(payment.Type.Name);

                // Prepayments get the localized prepay marker in parentheses directly after the
                // type name.
                if (payment.Prepay) {
                    info.Append("(" + OrderScreenLocalResources.Prepay + ")");
                }

                // A payment with currency details is shown in its own currency and amount.
                // Otherwise the plain Sum is formatted in the corporate currency from the
                // configuration.
                if (payment.CurrencyInfo != null)
                    info.Append(": " + CurrencyHelper.MoneyToString(payment.CurrencyInfo.Sum,
                                                                    payment.CurrencyInfo.Currency.ConvertTo()));
                else
                    info.Append(": " + CurrencyHelper.MoneyToString(payment.Sum,
                                                                    ServiceFactory.Instance.Config.CorporatedProps.Currency));
                // Cleared after the segment is written, so every later payment is preceded by ";
                // ".
                first = false;
            }

            return info.ToString();
        }

        /// <summary>
        /// The null-conditional means a payment event without Auth records a null "auth". The
        /// write-off reason is stored as the comment, and "sum" falls back to the order's full sum.
        /// </summary>
        internal static void FireOrderPaidNoCash([NotNull] IBaseOrder order,
                                                 [NotNull] OrderPaymentEvent orderPayment)
        {
            CreateOrderEvent("orderPaidNoCash", order, orderPayment.Auth?.User)
                .SetAttribute("cashier", orderPayment.Cashier)
                .SetAttribute("cashRegister", orderPayment.CashRegister)
                .SetAttribute("session", orderPayment.SessionNum)
                .SetAttribute("sessionId", orderPayment.SessionId)
                .SetAttribute("comment", orderPayment.WriteoffReason)
                .SetAttribute("dishes", CreateDishesList(order, order.Items.Where(i => i.DeletionMethod == null)))
                .SaveEvent();
        }

        /// <summary>
        /// "sum" and "auth" come from the credit transaction, while the register and session are
        /// taken from the payment event. Both objects must be non-null, as the annotations state.
        /// </summary>
        internal static void FireOrderPaidCredit([NotNull] IBaseOrder order,
                                                 [NotNull] CreditOrderTransaction transaction,
                                                 [NotNull] OrderPaymentEvent orderPayment)
        {
            CreateOrderEvent("orderPaidCredit", order, transaction.Auth?.User, sum: transaction.Sum)
                .SetAttribute("cashier", transaction.Cashier)
                .SetAttribute("counterAgent", transaction.Counteragent)
                .SetAttribute("cashRegister", orderPayment.CashRegister)
                .SetAttribute("session", orderPayment.SessionNum)
                .SetAttribute("sessionId", orderPayment.SessionId)
                .SaveEvent();
        }

        /// <summary>
        /// "sum" is the receipts sum from the payment event, while FillCommonAttributes still
        /// writes 0 under "receiptsSum". The recorded order total after discount is the payment
        /// event's value, not the orders service result. "addedPayments" lists the order's payments
        /// through GetPaymentsInfo.
        /// </summary>
        internal static void FireOrderPaid([NotNull] IBaseOrder order,
                                           [NotNull] OrderPaymentEvent orderPayment)
        {
            CreateOrderEvent("orderPaid", order, orderPayment.Auth?.User,
                             sum: orderPayment.ReceiptsSum,
                             orderSumAfterDiscount: orderPayment.OrderSumAfterDiscount)
                .SetAttribute("cashier", orderPayment.Cashier)
                .SetAttribute("cashRegister", orderPayment.CashRegister)
                .SetAttribute("session", orderPayment.SessionNum)
                .SetAttribute("sessionId", orderPayment.SessionId)
                .SetAttribute("sumCard", orderPayment.SumCard)
                .SetAttribute("sumCash", orderPayment.SumCash)
                .SetAttribute("sumCredit", orderPayment.SumCredit)
                .SetAttribute("sumPrepay", orderPayment.SumPrepay)
                .SetAttribute("changeSum", orderPayment.ChangeSum)
                // Так как в OrderPaymentEvent нам данные действительного состава блюд не пришли, берем его из заказа
                .SetAttribute("dishes", CreateDishesList(order, order.Items.Where(i => i.DeletionMethod == null)))
                .SetAttribute("addedPayments", GetPaymentsInfo(order))
                .SaveEvent();
        }

        /// <summary>
        /// Built from the payment event and sale lines rather than a live order. Here ope.Auth is
        /// dereferenced without a null-conditional, so it must be present, unlike in the
        /// order-based FireOrderPaid. Amounts stay positive, whereas the return events negate them.
        /// The session comes from ope, and "sum" and "orderSumAfterDiscount" both take
        /// ope.OrderSum.
        /// </summary>
        internal static void FireOrderPaid(OrderPaymentEvent ope, List<ItemSaleEvent> ises)
        {
            new UserEventBuilder("orderPaid")
                .SetAttribute("orderId", ope.OrderId)
                .SetAttribute("orderNum", ope.OrderNum)
                .SetAttribute("auth", ope.Auth.User)
                .SetAttribute("sum", ope.OrderSum)
                .SetAttribute("cashier", ope.Cashier)
                .SetAttribute("cashRegister", ope.CashRegister)
                .SetAttribute("session", ope.SessionNum)
                .SetAttribute("sessionId", ope.SessionId)
                .SetAttribute("comment", ope.Comment)
                .SetAttribute("openTime", ope.OpenTime)
                .SetAttribute("waiter", ope.Cashier)
                .SetAttribute("tableNum", ope.TableNum.ToString(CultureInfo.InvariantCulture))
                .SetAttribute("restaurantGroup", ope.RestaurantSection.Group)
                .SetAttribute("withWriteoff", ope.IsWriteOff)
                .SetAttribute("numGuests", ope.NumGuests)
                .SetAttribute("orderSumAfterDiscount", ope.OrderSum)
                // Так как в OrderPaymentEvent нам данные действительного состава блюд не пришли, берем его из сообщения
                .SetAttribute("dishes", CreateDishesList(ises.Select(ise => new BaseOrderEntryForEvent(
                    ise.ProductSizeId.HasValue
                        ? $"{ise.Dish.Name} {ServiceFactory.Instance.ServerEntities.Get<IProductSize>(ise.ProductSizeId.Value).Name}"
                        : ise.Dish.Name, ise.DishAmount, ise.DishSum))))
                .SaveEvent();
        }

        /// <summary>
        /// Records exactly the attribute set of the order-based FireOrderPaid under the fiscal
        /// cheque event type, including receipts as "sum" and the payment breakdown.
        /// </summary>
        internal static void FireOrderFiscalChequePrinted([NotNull] IBaseOrder order,
                                                          [NotNull] OrderPaymentEvent orderPayment)
        {
            CreateOrderEvent("fiscalChequePrinted", order, orderPayment.Auth?.User,
                             sum: orderPayment.ReceiptsSum,
                             orderSumAfterDiscount: orderPayment.OrderSumAfterDiscount)
                .SetAttribute("cashier", orderPayment.Cashier)
                .SetAttribute("cashRegister", orderPayment.CashRegister)
                .SetAttribute("session", orderPayment.SessionNum)
                .SetAttribute("sessionId", orderPayment.SessionId)
                .SetAttribute("sumCard", orderPayment.SumCard)
                .SetAttribute("sumCash", orderPayment.SumCash)
                .SetAttribute("sumCredit", orderPayment.SumCredit)
                .SetAttribute("sumPrepay", orderPayment.SumPrepay)
                .SetAttribute("changeSum", orderPayment.ChangeSum)
                // Так как в OrderPaymentEvent нам данные действительного состава блюд не пришли, берем его из заказа
                .SetAttribute("dishes", CreateDishesList(order, order.Items.Where(i => i.DeletionMethod == null)))
                .SetAttribute("addedPayments", GetPaymentsInfo(order))
                .SaveEvent();
        }

        /// <summary>
        /// Same attribute set as the order-based FireOrderPaid, under the automatic correction
        /// cheque event type. The NotNull annotations are absent here, but both arguments are still
        /// dereferenced.
        /// </summary>
        internal static void FireCorrectionChequePrintAuto(IBaseOrder order, OrderPaymentEvent orderPayment)
        {
            CreateOrderEvent("correctionChequePrintAuto", order, orderPayment.Auth?.User,
                             sum: orderPayment.ReceiptsSum,
                             orderSumAfterDiscount: orderPayment.OrderSumAfterDiscount)
                .SetAttribute("cashier", orderPayment.Cashier)
                .SetAttribute("cashRegister", orderPayment.CashRegister)
                .SetAttribute("session", orderPayment.SessionNum)
                .SetAttribute("sessionId", orderPayment.SessionId)
                .SetAttribute("sumCard", orderPayment.SumCard)
                .SetAttribute("sumCash", orderPayment.SumCash)
                .SetAttribute("sumCredit", orderPayment.SumCredit)
                .SetAttribute("sumPrepay", orderPayment.SumPrepay)
                .SetAttribute("changeSum", orderPayment.ChangeSum)
                // Так как в OrderPaymentEvent нам данные действительного состава блюд не пришли, берем его из заказа
                .SetAttribute("dishes", CreateDishesList(order, order.Items.Where(i => i.DeletionMethod == null)))
                .SetAttribute("addedPayments", GetPaymentsInfo(order))
                .SaveEvent();
        }

        /// <summary>
        /// Internal so that code building its own UserEventBuilder can add the same order
        /// attributes. Each optional argument, when given, overrides a value that would otherwise
        /// be computed from the order.
        /// </summary>
        internal static void FillCommonAttributes(IUserEventBuilder userEventBuilder, IBaseOrder order,
                                                  decimal? sum = null, decimal? orderSumAfterDiscount = null, int? tableNumber = null)
        {
            if (userEventBuilder == null)
                throw new ArgumentNullException(nameof(userEventBuilder));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Fallbacks: "sum" uses the orders service GetFullSum, "orderSumAfterDiscount" uses
            // GetResultSum, and the table is the number of the order's first table, which must
            // then exist. The table number is written with the invariant culture, so table 12 is
            // stored as "12". "receiptsSum" is set to 0 here, and the payment events that carry
            // receipts pass them through "sum" instead.
            userEventBuilder.SetAttribute("orderId", order.Id)
                            .SetAttribute("waiter", order.Waiter)
                            .SetAttribute("orderNum", order.Number)
                            .SetAttribute("sum", sum ?? ServiceFactory.Instance.Orders.GetFullSum(order))
                            .SetAttribute("receiptsSum", 0m)
                            .SetAttribute("tableNum", (tableNumber ?? order.Tables.First.Num).
                                                        ToString(CultureInfo.InvariantCulture))
                            .SetAttribute("orderSumAfterDiscount", orderSumAfterDiscount ??
                                     ServiceFactory.Instance.Orders.GetResultSum(order))
                            .SetAttribute("isBanquet", order.IsBanquetOrder())
                            .SetAttribute("openTime", order.OpenTime)
                            .SetAttribute("restaurantGroup", order.RestaurantSection.Group)
                            .SetAttribute("numGuests", order.InitialGuestsAmount);
            // "prechequeTime" is added only once the order has a precheque time, so events for
            // orders without a precheque omit it.
            if (order.PrechequeTime != null)
                userEventBuilder.SetAttribute("prechequeTime", order.PrechequeTime.Value);
        }

        /// <summary>
        /// Fills the common attributes first and then "auth", which is set even when authUser is
        /// null. Callers chain their specific attributes onto the returned builder and decide when
        /// to save it.
        /// </summary>
        private static IUserEventBuilder CreateOrderEvent(string eventType, IBaseOrder order, IUser authUser = null,
                                                          decimal? sum = null, decimal? orderSumAfterDiscount = null,
                                                          int? tableNumber = null)
        {
            var eventBuilder = new UserEventBuilder(eventType);

            FillCommonAttributes(eventBuilder, order, sum, orderSumAfterDiscount, tableNumber);

            eventBuilder.SetAttribute("auth", authUser);

            return eventBuilder;
        }

        /// <summary>
        /// Kitchen orders link to their base order through BaseOrderId. The table number is
        /// formatted with the invariant culture, as for order events. No sum or user attributes are
        /// set.
        /// </summary>
        private static IUserEventBuilder CreateKitchenOrderEvent(string eventType, IKitchenOrder kitchenOrder)
        {
            return new UserEventBuilder(eventType)
                .SetAttribute("orderId", kitchenOrder.BaseOrderId)
                .SetAttribute("waiter", kitchenOrder.Waiter)
                .SetAttribute("orderNum", kitchenOrder.Number)
                .SetAttribute("tableNum", kitchenOrder.Table.Num.ToString(CultureInfo.InvariantCulture));
        }

        private static IUserEventBuilder CreateDiscountEvent(string eventType, IBaseOrder order, IUser authUser,
                                                             IDiscountItem discountItem, IEnumerable<IDishOrderEntry> affectedOrderEntries,
                                                             IEnumerable<IBaseOrderGuest> affectedOrderGuests)
        {
            // The discount sum is obtained by applying discountItem to the order through the
            // discounts service. Both the add and the delete events compute it this way.
            var discountSum = ServiceFactory.Instance.Discounts.ApplyDiscount(order, discountItem).GetDiscountSum();

            // The percent is derived from the order's full sum and that discount sum, with the
            // helper's result negated before it is stored. The discount type id is recorded for
            // every discount.
            var builder = CreateOrderEvent(eventType, order, authUser)
                .SetAttribute("percent", -DiscountHelper.CalculateDiscountPercent(
                    ServiceFactory.Instance.Orders.GetFullSum(order), discountSum, true))
                .SetAttribute("discountTypeId", discountItem.Type.Id);

            // Card discounts also record the card number, owner name and discount type name, plus
            // the card's price category name only when the card has one.
            var cardDiscount = discountItem as ICardDiscountItem;
            if (cardDiscount != null) {
                builder.SetAttribute("cardNumber", cardDiscount.Card.Card);
                builder.SetAttribute("ownerName", cardDiscount.Card.OwnerName);
                builder.SetAttribute("discountCardType", discountItem.Type.Name);
                if (cardDiscount.Card.PriceCategory != null)
                    builder.SetAttribute("priceCategory", cardDiscount.Card.PriceCategory.Name);
            }
            // Dishes and guests are each added only when given, so an order-wide discount carries
            // neither attribute.
            if (affectedOrderEntries != null)
                builder.SetAttribute("dishes", CreateDishesList(affectedOrderEntries));

            if (affectedOrderGuests != null)
                builder.SetAttribute("guests", CreateGuestsList(affectedOrderGuests));

            return builder;
        }

        /// <summary>
        /// Генерация события клиенту о перемещении его блюда на стол другого официанта.
        /// </summary>
        /// <param name="newWaiter"> Новый официант. </param>
        /// <param name="items"> Коллекция перемещенных блюд. </param>
        internal static void FireDishMovedToNewWaiter(IBaseOrder oldOrder, IUser newWaiter, ICollection<BaseOrderEntryForEvent> items)
        {
            // The moved entries' total becomes "sum"; for example, 120 and 80 give 200. The dish
            // list is built once before the event.
            var dishesSum = items.Sum(s => s.Cost);
            var dishes = CreateDishesList(items);
            CreateOrderEvent("dishesMoved", oldOrder, sum: dishesSum)
                .SetAttribute("newWaiter", newWaiter)
                .SetAttribute("rowCount", items.Count)
                .SetAttribute("dishes", dishes)
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события клиенту о переносе блюда из одного заказа в другой;
        /// и генерация события о переносе блюда в другой заказ из указанного другого заказа.
        /// </summary>
        /// <param name="oldOrder"> Старый заказ. </param>
        /// <param name="newOrder"> Новый заказ. </param>
        /// <param name="items"> Коллекция перемещенных блюд. </param>
        internal static void FireDishMovedBetweenOrders(IBaseOrder oldOrder, IBaseOrder newOrder, ICollection<BaseOrderEntryForEvent> items)
        {
            // The sum and dish string are computed once and shared by two events. The source order
            // gets "dishesMovedFrom" with a comment naming the destination's number, and the
            // destination gets "dishesMovedTo" naming the source's number. Moving from order 5 to
            // order 7 therefore records 7 on order 5 and 5 on order 7.
            var dishesSum = items.Sum(s => s.Cost);
            var dishes = CreateDishesList(items);
            CreateOrderEvent("dishesMovedFrom", oldOrder, sum: dishesSum)
                .SetAttribute("rowCount", items.Count)
                .SetAttribute("dishes", dishes)
                .SetAttribute("comment", string.Format(CommonLocalResources.DishesMovedToFormat, newOrder.Number))
                .SaveEvent();

            // The second event is built on newOrder, so its common attributes, such as waiter and
            // table, describe the destination order.
            CreateOrderEvent("dishesMovedTo", newOrder, sum: dishesSum)
                .SetAttribute("rowCount", items.Count)
                .SetAttribute("dishes", dishes)
                .SetAttribute("comment", string.Format(CommonLocalResources.DishesMovedFromFormat, oldOrder.Number))
                .SaveEvent();
        }

        /// <summary>
        /// Both "sum" and "orderSumAfterDiscount" are overridden with the split entries' total, so
        /// neither order total appears in this event.
        /// </summary>
        internal static void FireSplitOrderItem(IBaseOrder order, ICollection<BaseOrderEntryForEvent> splittedDishes)
        {
            var dishesSum = splittedDishes.Sum(s => s.Cost);
            CreateOrderEvent("splitOrderItem", order, sum: dishesSum, orderSumAfterDiscount: dishesSum)
                .SetAttribute("rowCount", splittedDishes.Count)
                .SetAttribute("dishes", CreateDishesList(splittedDishes))
                .SaveEvent();
        }

        /// <summary>
        /// The order's waiter is stored as "user", and no authorising user is passed, so "auth" is
        /// null.
        /// </summary>
        internal static void FireOrderBonusByCardNumber(decimal bonusSum, string cardNumber, IBaseOrder order)
        {
            CreateOrderEvent("bonusByCardNumber", order)
                .SetAttribute("sumBonus", bonusSum)
                .SetAttribute("cardNumber", cardNumber)
                .SetAttribute("user", order.Waiter)
                .SaveEvent();
        }

        /// <summary>
        /// Arguments are checked at runtime despite the NotNull annotations, so a null card number
        /// is rejected before any event is built.
        /// </summary>
        internal static void FireOrderBoundToClientCard([NotNull] ICommonOrder order, [NotNull] string clientCardNumber)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (clientCardNumber == null)
                throw new ArgumentNullException(nameof(clientCardNumber));

            CreateOrderEvent("orderBoundToClientCard", order)
                .SetAttribute("cardNumber", clientCardNumber)
                .SaveEvent();
        }

        /// <summary>
        /// Only the order is required; the event records the common attributes alone.
        /// </summary>
        internal static void FireOrderUnboundFromClientCard([NotNull] ICommonOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            CreateOrderEvent("orderUnboundFromClientCard", order)
                .SaveEvent();
        }

        /// <summary>
        /// The user is stored as "user" rather than "auth", and the session comes from the explicit
        /// number and id. Deleted items are excluded from the dish list.
        /// </summary>
        internal static void FireOrderCashMemoPrinted(IBaseOrder order, IUser user, ICashRegister cashRegister,
                                                      int cafeSessionNumber, Guid cafeSessionId)
        {
            CreateOrderEvent("orderCashMemoPrinted", order)
                .SetAttribute("user", user)
                .SetAttribute("cashRegister", cashRegister)
                .SetAttribute("session", cafeSessionNumber)
                .SetAttribute("sessionId", cafeSessionId)
                .SetAttribute("dishes", CreateDishesList(order, order.Items.Where(i => i.DeletionMethod == null)))
                .SaveEvent();
        }

        /// <summary>
        /// Totals are summed from the past order's items. For example, items with sums of 100 and
        /// 50 without discounts, and 90 and 50 with discounts, give "sum" 150 and
        /// "orderSumAfterDiscount" 140.
        /// </summary>
        internal static void FireOrderCashMemoPrinted(PastOrderDto order, IUser user)
        {
            new UserEventBuilder("orderCashMemoPrinted")
                .SetAttribute("orderId", order.OrderId)
                .SetAttribute("waiter", order.Waiter)
                .SetAttribute("orderNum", order.Number)
                .SetAttribute("sum", order.Items.Sum(item => item.SumWithoutDiscounts))
                .SetAttribute("tableNum", order.TableNumber.ToString(CultureInfo.InvariantCulture))
                .SetAttribute("orderSumAfterDiscount", order.Items.Sum(item => item.SumWithDiscounts))
                .SetAttribute("openTime", order.OpenTime)
                .SetAttribute("user", user)
                .SetAttribute("session", order.CafeSessionNumber)
                .SetAttribute("sessionId", order.CafeSessionId)
                .SetAttribute("dishes", CreateDishesList(order.Items))
                .SaveEvent();
        }

        /// <summary>
        /// Генерация события применения прайслиста документа, не активного на текущий момент.
        /// </summary>
        internal static void FireInactivePriceListDocumentApplied(IBaseOrder order,
                                                                  IUser authUser,
                                                                  IDishOrderEntry item,
                                                                  decimal priceBefore,
                                                                  string newPriceListDocumentName,
                                                                  string oldPriceListDocumentName,
                                                                  IOrderPrices orderPrices)
        {
            // All references except orderPrices are checked before the item's cost is looked up.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (authUser == null)
                throw new ArgumentNullException(nameof(authUser));
            if (newPriceListDocumentName == null)
                throw new ArgumentNullException(nameof(newPriceListDocumentName));
            if (oldPriceListDocumentName == null)
                throw new ArgumentNullException(nameof(oldPriceListDocumentName));
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            // "sum" is the item's cost under the supplied prices. The comment reads "<old document
            // name>: <formatted price before>". "rowCount" is the item's amount rather than 1, and
            // the newly applied document's name goes into "inactivePriceListDocumentName".
            CreateOrderEvent("inactivePriceListDocumentApplied", order, authUser, sum: orderPrices[item].Cost)
                .SetAttribute("comment", oldPriceListDocumentName + ": " + CurrencyHelper.MoneyToString(priceBefore))
                .SetAttribute("dishes", CreateDishesList(item.AsSequence()))
                .SetAttribute("rowCount", item.Amount)
                .SetAttribute("inactivePriceListDocumentName", newPriceListDocumentName)
                .SetAttribute("priceBefore", priceBefore)
                .SaveEvent();
        }

        /// <summary>
        /// Unlike the other payment-event builders, this one checks its arguments. ope.Auth is
        /// still dereferenced directly, so it must be present.
        /// </summary>
        internal static void FireReturnProductsChequePrint(OrderPaymentEvent ope, List<ItemSaleEvent> ises)
        {
            if (ope == null)
                throw new ArgumentNullException(nameof(ope));
            if (ises == null)
                throw new ArgumentNullException(nameof(ises));

            // "openTime" takes the payment event's Date. Sale amounts are negated as in the return
            // event, so a returned quantity of 3 renders as "-3 x …". No table, section, guest or
            // write-off attributes are set.
            new UserEventBuilder("returnProductsChequePrint")
                .SetAttribute("orderId", ope.OrderId)
                .SetAttribute("orderNum", ope.OrderNum)
                .SetAttribute("auth", ope.Auth.User)
                .SetAttribute("sum", ope.OrderSum)
                .SetAttribute("cashier", ope.Cashier)
                .SetAttribute("cashRegister", ope.CashRegister)
                .SetAttribute("session", ope.SessionNum)
                .SetAttribute("sessionId", ope.SessionId)
                .SetAttribute("comment", ope.WriteoffReason)
                .SetAttribute("openTime", ope.Date)
                .SetAttribute("waiter", ope.Cashier)
                .SetAttribute("orderSumAfterDiscount", ope.OrderSum)
                // Так как в OrderPaymentEvent нам данные действительного состава блюд не пришли, берем его из сообщения
                .SetAttribute("dishes", CreateDishesList(ises.Select(ise => new BaseOrderEntryForEvent(
                    ise.ProductSizeId.HasValue
                        ? $"{ise.Dish.Name} {ServiceFactory.Instance.ServerEntities.Get<IProductSize>(ise.ProductSizeId.Value).Name}"
                        : ise.Dish.Name, -ise.DishAmount, ise.DishSum))))
                .SaveEvent();
        }

        /// <summary>
        /// The commission amount replaces the order total in "sum". The payment's authorising user
        /// is stored as both "auth" and "user", and both are null when the payment event has no
        /// Auth.
        /// </summary>
        internal static void FireOrderAggregatorCommissionPaid([NotNull] IBaseOrder order, decimal commissionSum, [NotNull] OrderPaymentEvent orderPayment)
        {
            CreateOrderEvent("orderAggregatorCommissionPaid", order, orderPayment.Auth?.User, sum: commissionSum)
                .SetAttribute("cashRegister", orderPayment.CashRegister)
                .SetAttribute("session", orderPayment.SessionNum)
                .SetAttribute("sessionId", orderPayment.SessionId)
                .SetAttribute("user", orderPayment.Auth?.User)
                .SaveEvent();
        }

        #endregion
    }
}
