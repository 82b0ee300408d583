/*
 * Turns calls from the front end into user events, mostly by forwarding each call unchanged to a
 * helper type for its area: general front events, orders, reserves and banquets, telephony calls,
 * cash, deliveries, product stocks or external senders. Methods named Fire pass their data
 * straight to a helper. Methods named Create return an IUserEventBuilder from a helper to the
 * caller. Only a few methods do work of their own. The Either overloads choose which linear event
 * entries to report from an amount difference, and FillCommonAttributes adds delivery attributes
 * after order attributes. The class has no fields, and its calls need no set order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IpcServiceFramework.Abstractions.Server;

using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [PipeDataContractSerializerToken(KnownDataContractSerializerSignals.FrontEventsService)]
    internal sealed class FrontEventsService : ServiceBase, IFrontEventsService
    {
        /// <summary>
        /// The service provider is only handed to ServiceBase. No member of this class reads it,
        /// since each member calls a helper type or an extension method.
        /// </summary>
        public FrontEventsService(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }
        #region Внешние методы

        /// <summary>
        /// Arguments are not checked here or in the other forwarding methods; a null user reaches
        /// FrontEventsHelper as it is.
        /// </summary>
        public void FireShutdownTerminalRun(IUser user)
        {
            FrontEventsHelper.FireShutdownTerminalRun(user);
        }

        /// <summary>
        /// Takes no arguments, so everything in this event comes from FrontEventsHelper itself.
        /// </summary>
        public void FireStartAfterIncorrectShutdown()
        {
            FrontEventsHelper.FireStartAfterIncorrectShutdown();
        }

        public void FireEntitiesStorageCreated()
        {
            FrontEventsHelper.FireEntitiesStorageCreated();
        }

        /// <summary>
        /// The isLessThanLimit flag reaches OrderEventHelper unchanged, so one entry point serves
        /// both outcomes of the limit comparison.
        /// </summary>
        public void FireOrderLimitExceed(IBaseOrder order, IUser authUser, bool isLessThanLimit)
        {
            OrderEventHelper.FireOrderLimitExceed(order, authUser, isLessThanLimit);
        }

        /// <summary>
        /// Unlike FireDeletedNewItems, this path carries a reason, a deletion method, a penalty sum
        /// and a comment. All of them go to OrderEventHelper as given, together with the already
        /// flattened entries.
        /// </summary>
        public void FireDeletedPrintedItems(IBaseOrder order, List<BaseOrderEntryForEvent> items, string reason, IOrderDeletionMethod method, decimal penalty, IUser authUser, string comment)
        {
            OrderEventHelper.FireDeletedPrintedItems(order, items, reason, method, penalty, authUser, comment);
        }

        /// <summary>
        /// Builds the flattened entries that the collection-taking overloads below accept, using
        /// the dish entry's GetLinearEventEntries extension with explicit order prices. The
        /// sequence is returned as produced, without ToList.
        /// </summary>
        public IEnumerable<BaseOrderEntryForEvent> GetEventEntry(IDishOrderEntry entry, IOrderPrices prices)
        {
            return entry.GetLinearEventEntries(prices);
        }

        /// <summary>
        /// Does the same flattening for a root order item. The two overloads share a name, so the
        /// static type of the argument chooses between them.
        /// </summary>
        public IEnumerable<BaseOrderEntryForEvent> GetEventEntry(IRootOrderItem item, IOrderPrices prices)
        {
            return item.GetLinearEventEntries(prices);
        }

        /// <summary>
        /// Passes null in the position where the Either overload passes costDiff, so events raised
        /// this way carry no cost difference. The caller must supply entries that are already
        /// flattened.
        /// </summary>
        public void FireDeletedNewItems(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> entries, IUser authUser)
        {
            OrderEventHelper.FireDeletedNewItems(order, entries, null, authUser);
        }

        /// <summary>
        /// Accepts either form of an item, a root order item or a dish entry, so the caller need
        /// not convert it. costDiff and authUser go to the helper unchanged.
        /// </summary>
        public void FireDeletedNewItems(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal amountDiff, decimal costDiff, IUser authUser)
        {
            // If the item's whole amount (GetAmount for a root item, Amount for a dish entry)
            // equals amountDiff, the parameterless GetLinearEventEntries is used; otherwise the
            // overload taking amountDiff is used. Example: for an amount of 3, an amountDiff of 3
            // takes the first branch and 1 takes the second. The test is exact decimal equality,
            // so 3.0 matches 3. Only the root-item arm is materialized with ToList.
            OrderEventHelper.FireDeletedNewItems(order, item.Case(i => i.GetAmount(), e => e.Amount) == amountDiff
                ? item.Case(i => i.GetLinearEventEntries().ToList(), e => e.GetLinearEventEntries())
                : item.Case(i => i.GetLinearEventEntries(amountDiff).ToList(), e => e.GetLinearEventEntries(amountDiff)), costDiff, authUser);
        }

        /// <summary>
        /// The addition counterpart of the entry-list FireDeletedNewItems: null again goes where
        /// the Either overload passes costDiff.
        /// </summary>
        public void FireNewItemAddedToOrder(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> entries)
        {
            OrderEventHelper.FireNewItemAddedToOrder(order, entries, null);
        }

        public void FireNewItemAddedToOrder(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal amountDiff, decimal costDiff)
        {
            // Uses the same whole-or-part choice as FireDeletedNewItems. For an item of amount 2,
            // an amountDiff of 2 uses the parameterless overload, while 0.5 uses
            // GetLinearEventEntries(0.5).
            OrderEventHelper.FireNewItemAddedToOrder(order, item.Case(i => i.GetAmount(), e => e.Amount) == amountDiff
                ? item.Case(i => i.GetLinearEventEntries().ToList(), e => e.GetLinearEventEntries())
                : item.Case(i => i.GetLinearEventEntries(amountDiff).ToList(), e => e.GetLinearEventEntries(amountDiff)), costDiff);
        }

        /// <summary>
        /// Always reports the whole item, with no amount check. Only the old size's Name reaches
        /// the helper, so a null oldSize throws NullReferenceException when Name is read.
        /// </summary>
        public void FireChangedItemSize(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal costDiff, IProductSize oldSize)
        {
            OrderEventHelper.FireChangedItemSize(order,
                item.Case(i => i.GetLinearEventEntries().ToList(), e => e.GetLinearEventEntries()), costDiff, oldSize.Name);
        }

        /// <summary>
        /// Reports the whole item's entries. oldCourse is optional, defaults to null and is
        /// forwarded as it is.
        /// </summary>
        public void FireChangedItemCourse(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, int newCourse, int? oldCourse = null)
        {
            OrderEventHelper.FireChangedItemCourse(order,
                item.Case(i => i.GetLinearEventEntries().ToList(), e => e.GetLinearEventEntries()), newCourse, oldCourse);
        }

        /// <summary>
        /// Only the previous guest count is a parameter; the order itself is the only other source
        /// the helper receives.
        /// </summary>
        public void FireChangedOrderGuestCount(IBaseOrder order, int oldGuestCount, IUser authUser)
        {
            OrderEventHelper.FireChangedOrderGuestCount(order, oldGuestCount, authUser);
        }

        /// <summary>
        /// The reserve counterpart of FireChangedOrderGuestCount, with the same pattern of previous
        /// count plus authorizing user.
        /// </summary>
        public void FireChangedReserveGuestCount(IReserve reserve, int oldGuestCount, IUser authUser)
        {
            ReserveEventsHelper.FireChangedReserveGuestCount(reserve, oldGuestCount, authUser);
        }

        /// <summary>
        /// Each reserve lifecycle method from here through FireReserveClosed passes a single
        /// IReserve to ReserveEventsHelper and nothing else.
        /// </summary>
        public void FireReserveCreated(IReserve reserve)
        {
            ReserveEventsHelper.FireReserveCreated(reserve);
        }

        public void FireReserveModified(IReserve reserve)
        {
            ReserveEventsHelper.FireReserveModified(reserve);
        }

        public void FireReserveRestored(IReserve reserve)
        {
            ReserveEventsHelper.FireReserveRestored(reserve);
        }

        public void FireReserveClosed(IReserve reserve)
        {
            ReserveEventsHelper.FireReserveClosed(reserve);
        }

        /// <summary>
        /// Banquets arrive as IReserve values and go through the same helper as reserves.
        /// </summary>
        public void FireBanquetStarted(IReserve banquet)
        {
            ReserveEventsHelper.FireBanquetStarted(banquet);
        }

        public void FireBanquetStartCancelled(IReserve banquet)
        {
            ReserveEventsHelper.FireBanquetStartCancelled(banquet);
        }

        /// <summary>
        /// The telephony methods through FirePbxCallHungUp share one signature, a call id and two
        /// account strings. They differ only in which PbxEventsHelper method they call.
        /// </summary>
        public void FirePbxCallIncoming(string callId, string accountRms, string accountClient)
        {
            PbxEventsHelper.FirePbxCallIncoming(callId, accountRms, accountClient);
        }

        public void FirePbxCallOutcoming(string callId, string accountRms, string accountClient)
        {
            PbxEventsHelper.FirePbxCallOutcoming(callId, accountRms, accountClient);
        }

        public void FirePbxCallAccepted(string callId, string accountRms, string accountClient)
        {
            PbxEventsHelper.FirePbxCallAccepted(callId, accountRms, accountClient);
        }

        public void FirePbxCallRejected(string callId, string accountRms, string accountClient)
        {
            PbxEventsHelper.FirePbxCallRejected(callId, accountRms, accountClient);
        }

        public void FirePbxCallHungUp(string callId, string accountRms, string accountClient)
        {
            PbxEventsHelper.FirePbxCallHungUp(callId, accountRms, accountClient);
        }

        /// <summary>
        /// The session is given both as a number and as a Guid, and both are forwarded with the
        /// register and the drawer name.
        /// </summary>
        public void FireDrawerOpened(ICashRegister cashRegister, int sessionNumber, Guid sessionId, string drawerName)
        {
            FrontEventsHelper.FireDrawerOpened(cashRegister, sessionNumber, sessionId, drawerName);
        }

        /// <summary>
        /// diff is forwarded without any check of its sign or of zero.
        /// </summary>
        public void FireDemandBalanceCheckFailed(ICafeSession cafeSession, IUser user, decimal diff)
        {
            CashEventsHelper.FireDemandBalanceCheckFailed(cafeSession, user, diff);
        }

        /// <summary>
        /// Passes the order and the cafe session together; no payment data travels with this event.
        /// </summary>
        public void FireOrderClosedAtWaiterExpense(IBaseOrder order, ICafeSession cafeSession)
        {
            OrderEventHelper.FireOrderClosedAtWaiterExpense(order, cafeSession);
        }

        public void FireOrderMoveToNewTable(IBaseOrder order, ITable table)
        {
            OrderEventHelper.FireOrderMoveToNewTable(order, table);
        }

        public void FireOrderMoveToNewWaiter(IBaseOrder order, IUser newWaiter)
        {
            OrderEventHelper.FireOrderMoveToNewWaiter(order, newWaiter);
        }

        /// <summary>
        /// Passes only the source order, the new waiter and the flattened entries.
        /// FireDishMovedBetweenOrders, next, carries both orders.
        /// </summary>
        public void FireDishMovedToNewWaiter(IBaseOrder oldOrder, IUser newWaiter, IList<BaseOrderEntryForEvent> items)
        {
            OrderEventHelper.FireDishMovedToNewWaiter(oldOrder, newWaiter, items);
        }

        public void FireDishMovedBetweenOrders(IBaseOrder oldOrder, IBaseOrder newOrder, IList<BaseOrderEntryForEvent> items)
        {
            OrderEventHelper.FireDishMovedBetweenOrders(oldOrder, newOrder, items);
        }

        /// <summary>
        /// The split dishes arrive as an ICollection of flattened entries and are forwarded as
        /// given.
        /// </summary>
        public void FireSplitOrderItem(IBaseOrder order, ICollection<BaseOrderEntryForEvent> splittedDishes)
        {
            OrderEventHelper.FireSplitOrderItem(order, splittedDishes);
        }

        /// <summary>
        /// The argument order here is sum, card number, order, unlike most methods, which put the
        /// order first. The helper receives them in that same order.
        /// </summary>
        public void FireOrderBonusByCardNumber(decimal bonusSum, string cardNumber, IBaseOrder baseOrder)
        {
            OrderEventHelper.FireOrderBonusByCardNumber(bonusSum, cardNumber, baseOrder);
        }

        /// <summary>
        /// isReprint tells a first print from a reprint. user is optional and defaults to null.
        /// </summary>
        public void FireServiceChequeForDishesPrinted(IBaseOrder order, ICollection<BaseOrderEntryForEvent> dishes, bool isReprint, IUser user = null)
        {
            OrderEventHelper.FireServiceChequeForDishesPrinted(order, dishes, isReprint, user);
        }

        /// <summary>
        /// This overload works on a front order and its cooking item and takes no user. The next
        /// two work on a kitchen order and accept an optional user.
        /// </summary>
        public void FireStatusChangedToNext(IBaseOrder order, ICookingOrderItem item, string cookingStatusName)
        {
            OrderEventHelper.FireStatusChangedToNext(order, item, cookingStatusName);
        }

        public void FireStatusChangedToNext(IKitchenOrder kitchenOrder, IKitchenOrderItem item, string cookingStatusName, IUser user = null)
        {
            OrderEventHelper.FireStatusChangedToNext(kitchenOrder, item, cookingStatusName, user);
        }

        public void FireStatusChangedToPrevious(IKitchenOrder kitchenOrder, IKitchenOrderItem item, string cookingStatusName, IUser user = null)
        {
            OrderEventHelper.FireStatusChangedToPrevious(kitchenOrder, item, cookingStatusName, user);
        }

        /// <summary>
        /// Reports a status change of the kitchen order as a whole, so no item is passed.
        /// </summary>
        public void FireKitchenOrderStatusChanged(IKitchenOrder kitchenOrder, string cookingStatusName, IUser user = null)
        {
            OrderEventHelper.FireKitchenOrderStatusChanged(kitchenOrder, cookingStatusName, user);
        }

        /// <summary>
        /// Served and served-cancelled events take the root item directly, with no flattening into
        /// event entries.
        /// </summary>
        public void FireDishServed(IBaseOrder order, IRootOrderItem item)
        {
            OrderEventHelper.FireDishServed(order, item);
        }

        public void FireDishServedCancelled(IBaseOrder order, IRootOrderItem item)
        {
            OrderEventHelper.FireDishServedCancelled(order, item);
        }

        /// <summary>
        /// The four time-pay service events share the order-and-item signature. They differ only in
        /// auto versus manual and in start versus stop.
        /// </summary>
        public void FireServiceAutoStarted(IBaseOrder order, ITimePayServiceOrderItem item)
        {
            OrderEventHelper.FireServiceAutoStarted(order, item);
        }

        public void FireServiceAutoStopped(IBaseOrder order, ITimePayServiceOrderItem item)
        {
            OrderEventHelper.FireServiceAutoStopped(order, item);
        }

        public void FireServiceManualStarted(IBaseOrder order, ITimePayServiceOrderItem item)
        {
            OrderEventHelper.FireServiceManualStarted(order, item);
        }

        public void FireServiceManualStopped(IBaseOrder order, ITimePayServiceOrderItem item)
        {
            OrderEventHelper.FireServiceManualStopped(order, item);
        }

        /// <summary>
        /// fullSumWithoutPriceCategoryApplication is forwarded unchanged; nothing is computed from
        /// it here.
        /// </summary>
        public void FirePriceCategoryApplied(IBaseOrder order, decimal fullSumWithoutPriceCategoryApplication, string priceCategoryName, string cardInfo)
        {
            OrderEventHelper.FirePriceCategoryApplied(order, fullSumWithoutPriceCategoryApplication, priceCategoryName, cardInfo);
        }

        public void FirePriceCategoryCleared(IBaseOrder order, string priceCategoryName)
        {
            OrderEventHelper.FirePriceCategoryCleared(order, priceCategoryName);
        }

        /// <summary>
        /// Passes the open price together with the order prices, so the helper receives both the
        /// new price and the pricing context.
        /// </summary>
        public void FireOpenPriceApplied(IBaseOrder order, IProductOrderItem item, decimal openPrice, IOrderPrices orderPrices)
        {
            OrderEventHelper.FireOpenPriceApplied(order, item, openPrice, orderPrices);
        }

        /// <summary>
        /// Carries the price before the change, both price list document names and the order
        /// prices. All of them go to the helper in parameter order.
        /// </summary>
        public void FireInactivePriceListDocumentApplied(
            IBaseOrder order,
            IUser authUser,
            IDishOrderEntry item,
            decimal priceBefore,
            string newPriceListDocumentName,
            string oldPriceListDocumentName,
            IOrderPrices orderPrices)
        {
            OrderEventHelper.FireInactivePriceListDocumentApplied(order, authUser, item, priceBefore, newPriceListDocumentName, oldPriceListDocumentName, orderPrices);
        }

        /// <summary>
        /// The helper methods called here and by the parameterless events just below have no Fire
        /// prefix, but each call is still a one-to-one forward.
        /// </summary>
        public void FireXReportPrinted()
        {
            FrontEventsHelper.XReportPrinted();
        }

        public void FireEnabledEditOrderWithFiscalizationError()
        {
            FrontEventsHelper.EnabledEditOrderWithFiscalizationError();
        }

        public void FireDisabledEditOrderWithFiscalizationError()
        {
            FrontEventsHelper.DisabledEditOrderWithFiscalizationError();
        }

        public void FireServerExpenseReportBuilt()
        {
            FrontEventsHelper.ServerExpenseReportBuilt();
        }

        public void FireServerExpenseReportPrinted()
        {
            FrontEventsHelper.ServerExpenseReportPrinted();
        }

        public void FireStopListPrinted()
        {
            FrontEventsHelper.StopListPrinted();
        }

        /// <summary>
        /// The shift-close and shift-open variants take only the user who caused the stop list to
        /// be cleared.
        /// </summary>
        public void FireStopListClearedOnCashRegisterShiftClose(IUser user)
        {
            FrontEventsHelper.StopListClearedOnCashRegisterShiftClose(user);
        }

        public void FireStopListClearedOnCashRegisterShiftOpen(IUser user)
        {
            FrontEventsHelper.StopListClearedOnCashRegisterShiftOpen(user);
        }

        /// <summary>
        /// Passes the correction sum with the register and both forms of the session identity, as
        /// FireDrawerOpened does.
        /// </summary>
        public void FireCashAutoCorrectionMade(
            decimal sum,
            ICashRegister cashRegister,
            int sessionNumber,
            Guid sessionId)
        {
            FrontEventsHelper.FireCashAutoCorrectionMade(sum, cashRegister, sessionNumber, sessionId);
        }

        /// <summary>
        /// Card binding and unbinding take ICommonOrder rather than IBaseOrder. Unbinding passes no
        /// card number.
        /// </summary>
        public void FireOrderBoundToClientCard(ICommonOrder order, string clientCardNumber)
        {
            OrderEventHelper.FireOrderBoundToClientCard(order, clientCardNumber);
        }

        public void FireOrderUnboundFromClientCard(ICommonOrder order)
        {
            OrderEventHelper.FireOrderUnboundFromClientCard(order);
        }

        /// <summary>
        /// Takes two users, authUser and recipientUser, and forwards both with the card number and
        /// the reason.
        /// </summary>
        public void FireSubstitutionCardRegistered(IUser authUser, IUser recipientUser, string cardNumber, string reason)
        {
            FrontEventsHelper.FireSubstitutionCardRegistered(authUser, recipientUser, cardNumber, reason);
        }

        #endregion

        #region Черный список

        /// <summary>
        /// Each blacklist method takes only the customer. No reason text or previous state is
        /// passed.
        /// </summary>
        public void FireAddedToBlackList(ICustomer customer)
        {
            FrontEventsHelper.FireAddedToBlackList(customer);
        }

        public void FireRemovedFromBlackList(ICustomer customer)
        {
            FrontEventsHelper.FireRemovedFromBlackList(customer);
        }

        public void FireBlackListReasonChanged(ICustomer customer)
        {
            FrontEventsHelper.FireBlackListReasonChanged(customer);
        }

        #endregion


        /// <summary>
        /// Passes the payment item that was removed and the authorizing user along with its order.
        /// </summary>
        public void FireDeletedExternalPayment(
            IBaseOrder order,
            IPaymentItem paymentItem,
            IUser authUser)
        {
            OrderEventHelper.FireDeletedExternalPayment(order, paymentItem, authUser);
        }

        /// <summary>
        /// A manual change carries the user and the terminal. The schedule-driven change that
        /// follows carries only the peak flag.
        /// </summary>
        public void FireManualCookingTimeChanged(IUser user, ITerminal terminal, bool isTimePeak)
        {
            FrontEventsHelper.FireManualCookingTimeChanged(user, terminal, isTimePeak);
        }

        public void FireCookingTimeByScheduleChanged(bool isTimePeak)
        {
            FrontEventsHelper.FireCookingTimeByScheduleChanged(isTimePeak);
        }

        public void FireCookingTimeModeBySchedule(IUser user, ITerminal terminal)
        {
            FrontEventsHelper.FireCookingTimeModeBySchedule(user, terminal);
        }

        /// <summary>
        /// One of two overloads for the same event. This one takes a live order with its register
        /// and session details; the PastOrderDto overload needs only the user.
        /// </summary>
        public void FireOrderCashMemoPrinted(IBaseOrder order, IUser user, ICashRegister cashRegister, int cafeSessionNumber, Guid sessionId)
        {
            OrderEventHelper.FireOrderCashMemoPrinted(order, user, cashRegister, cafeSessionNumber, sessionId);
        }

        public void FireOrderCashMemoPrinted(PastOrderDto order, IUser user)
        {
            OrderEventHelper.FireOrderCashMemoPrinted(order, user);
        }

        /// <summary>
        /// withWriteoff and comment are forwarded with the session and the authorizing user; the
        /// return is not processed here.
        /// </summary>
        public void FireOrderReturned(IBaseOrder order, ICafeSession cafeSession, IUser authUser, string comment, bool withWriteoff)
        {
            OrderEventHelper.FireOrderReturned(order, cafeSession, authUser, comment, withWriteoff);
        }


        /// <summary>
        /// Most delivery events share the order, authorizing user and customer signature and differ
        /// only in the DeliveryEventsHelper method they call.
        /// </summary>
        public void FireDeliveryProblemChanged(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryProblemChanged(order, authUser, customer);
        }

        public void FireDeliveryCreatedToBlackListCustomer(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryCreatedToBlackListCustomer(order, authUser, customer);
        }

        public void FireDeliveryCreated(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryCreated(order, authUser, customer);
        }

        /// <summary>
        /// Unlike the delivery methods around it, this one returns the builder. The optional user
        /// defaults to null and is separate from authUser.
        /// </summary>
        public IUserEventBuilder CreateDeliveryEdited(IDeliveryOrder order, IUser authUser, ICustomer customer, IUser user = null)
        {
            return DeliveryEventsHelper.CreateDeliveryEdited(order, authUser, customer, user);
        }

        public void FireDeliverySplit(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliverySplit(order, authUser, customer);
        }

        public void FireDeliveryCancelled(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryCancelled(order, authUser, customer);
        }

        public void FireDeliveryOrderTypeChanged(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryOrderTypeChanged(order, authUser, customer);
        }

        /// <summary>
        /// Emergency cancellation takes an IDelivery with an explicit number and persons count
        /// instead of an IDeliveryOrder.
        /// </summary>
        public void FireDeliveryEmergencyCancelled(IDelivery delivery, int number, int personsCount, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryEmergencyCancelled(delivery, number, personsCount, customer);
        }

        /// <summary>
        /// The delivery duration arrives as a prepared string and is the event's only argument.
        /// </summary>
        public void FireTerminalDeliveryDurationChanged(string deliveryDurationInfo)
        {
            FrontEventsHelper.FireTerminalDeliveryDurationChanged(deliveryDurationInfo);
        }

        public void FireDeliveryRideCreated(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryRideCreated(order, authUser, customer);
        }

        public void FireDeliveryRideEcsCourierAssigned(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryRideEcsCourierAssigned(order, authUser, customer);
        }

        public void FireDeliveryRideCanceled(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryRideCanceled(order, authUser, customer);
        }

        public void FireDeliveryRideFinished(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryRideFinished(order, authUser, customer);
        }

        /// <summary>
        /// Products and their amounts come as Pair values in one sequence. The sequence is handed
        /// on without being enumerated here.
        /// </summary>
        public void FireAllProductsWriteoff(DateTime writeoffTime, Guid terminalId, Guid userId, IEnumerable<Pair<IProduct, decimal>> productsWithAmount)
        {
            ProductStocksEventsHelper.FireAllProductsWriteoff(writeoffTime, terminalId, userId, productsWithAmount);
        }

        /// <summary>
        /// The cook and write-off events identify the terminal and the user by Guid rather than by
        /// object.
        /// </summary>
        public void FireProductCook(DateTime cookTime, Guid terminalId, Guid userId, IProduct product, decimal amount)
        {
            ProductStocksEventsHelper.FireProductCook(cookTime, terminalId, userId, product, amount);
        }

        public void FireProductWriteoff(DateTime writeoffTime, Guid terminalId, Guid userId, IProduct product, decimal amount)
        {
            ProductStocksEventsHelper.FireProductWriteoff(writeoffTime, terminalId, userId, product, amount);
        }

        /// <summary>
        /// Edit events carry two users, the one who cooked or wrote off and the one who edited,
        /// plus the old and new amounts and the time of the original operation.
        /// </summary>
        public void FireProductCookEdit(DateTime editTime, Guid terminalId, Guid cookUserId, Guid editUserId, DateTime cookTime, IProduct product, decimal oldAmount, decimal newAmount)
        {
            ProductStocksEventsHelper.FireProductCookEdit(editTime, terminalId, cookUserId, editUserId, cookTime, product, oldAmount, newAmount);
        }

        public void FireProductWriteoffEdit(DateTime editTime, Guid terminalId, Guid writeoffUserId, Guid editUserId, DateTime writeoffTime, IProduct product, decimal oldAmount, decimal newAmount)
        {
            ProductStocksEventsHelper.FireProductWriteoffEdit(editTime, terminalId, writeoffUserId, editUserId, writeoffTime, product, oldAmount, newAmount);
        }

        /// <summary>
        /// Takes the sale, cooking and expiry times with the amount; no user or terminal is passed.
        /// </summary>
        public void FireExpiredProductSell(DateTime sellTime, IProduct product, decimal amount, DateTime cookTime, DateTime expiredTime)
        {
            ProductStocksEventsHelper.FireExpiredProductSell(sellTime, product, amount, cookTime, expiredTime);
        }

        /// <summary>
        /// actualCookingCompleteTime is forwarded as given, together with the usual delivery
        /// triple.
        /// </summary>
        public void FireDeliveryDelayPrediction(IDeliveryOrder order, IUser authUser, DateTime actualCookingCompleteTime, ICustomer customer)
        {
            DeliveryEventsHelper.FireDeliveryDelayPrediction(order, authUser, actualCookingCompleteTime, customer);
        }

        /// <summary>
        /// addedPayments and dishes arrive already as strings; orderNumber may be null.
        /// </summary>
        public void FireCorrectionChequePrint(IUser user, ITerminal terminal, ICafeSession cafeSession, string comment, int? orderNumber, decimal paymentsSum, string addedPayments, string dishes)
        {
            FrontEventsHelper.FireCorrectionChequePrint(user, terminal, cafeSession, comment, orderNumber, paymentsSum, addedPayments, dishes);
        }

        /// <summary>
        /// Both the old and the new main terminal are forwarded, with the group id and the user.
        /// </summary>
        public void FireGroupMainTerminalChanged(Guid groupId, ITerminal oldMainTerminal, ITerminal newMainTerminal, IUser user)
        {
            FrontEventsHelper.FireGroupMainTerminalChanged(groupId, oldMainTerminal, newMainTerminal, user);
        }

        /// <summary>
        /// The API-triggered events take only identifiers: the kitchen order id and number here,
        /// and the agent id in the next method.
        /// </summary>
        public void FireKitchenOrderCreatedViaApi(Guid kitchenOrderId, int kitchenOrderNum)
        {
            FrontEventsHelper.FireKitchenOrderCreatedViaApi(kitchenOrderId, kitchenOrderNum);
        }

        public void FireOrderCounterHasBeenResetViaApi(Guid agentId)
        {
            FrontEventsHelper.FireOrderCounterHasBeenResetViaApi(agentId);
        }

        #region Согласие и интервалы обработки персональных данных

        /// <summary>Создать событие об изменении поля признака согласия на обработку персональных данных клиента</summary>
        public IUserEventBuilder CreateConsentChanged(ICustomer customer)
        {
            return FrontEventsHelper.CreateConsentChanged(customer);
        }

        /// <summary>Создать событие об изменении полей интервала согласия на обработку персональных данных клиента</summary>
        public IUserEventBuilder CreateConsentDatesChanged(ICustomer customer, DateTime? oldFromValue, DateTime? oldToValue)
        {
            // Only the previous bounds are parameters, and both are nullable. The current values
            // are left to come from the customer object.
            return FrontEventsHelper.CreateConsentDatesChanged(customer, oldFromValue, oldToValue);
        }

        /// <summary>Создать событие об изменении полей интервалов обработки персональных данных клиента</summary>
        public IUserEventBuilder CreateProcessingDatesChanged(ICustomer customer, DateTime? oldFromValue, DateTime? oldToValue)
        {
            return FrontEventsHelper.CreateProcessingDatesChanged(customer, oldFromValue, oldToValue);
        }

        #endregion

        #region Признаки отправки клиентских сообщений по умолчанию

        /// <summary>Создать событие об изменении поля признака отправки для клиента уведомлений по умолчанию о статусе заказа</summary>
        public IUserEventBuilder CreateOrderStatusNotificationChanged(ICustomer customer)
        {
            return FrontEventsHelper.CreateOrderStatusNotificationChanged(customer);
        }

        /// <summary>Создать событие об изменении поля признака отправки для клиента уведомлений по умолчанию, связанных с программой лояльности</summary>
        public IUserEventBuilder CreateLoyaltySystemNotificationChanged(ICustomer customer)
        {
            // Forwards to the helper's CreateLoyaltyNotificationChanged, whose name differs from
            // this method's name.
            return FrontEventsHelper.CreateLoyaltyNotificationChanged(customer);
        }

        /// <summary>Создать событие об изменении поля признака отправки для клиента уведомлений о промоакциях</summary>
        public IUserEventBuilder CreatePromotionalNotificationChanged(ICustomer customer)
        {
            return FrontEventsHelper.CreatePromotionalNotificationChanged(customer);
        }


        #endregion


        #region Методы для внешних событий: мобильное приложение, CRM, маркетплейс

        /// <summary>
        /// date is optional; null is passed on to ExternalEventsHelper unchanged, with the sender,
        /// severity and event type.
        /// </summary>
        public IUserEventBuilder CreateExternalEvent(string sender, UserEventSeverity severity, string eventType, DateTime? date = null)
        {
            return ExternalEventsHelper.CreateExternalEvent(sender, severity, eventType, date);
        }

        #endregion Конец методов для внешних событий


        #region Методы для событий сети ресторанов

        /// <summary>
        /// Adds the order attributes first. If the order is also an IDeliveryOrder, delivery
        /// attributes follow, using the customer from its Delivery. Returns the same builder it
        /// received, so calls can be chained.
        /// </summary>
        public IUserEventBuilder FillCommonAttributes(IUserEventBuilder userEventBuilder, IBaseOrder order)
        {
            OrderEventHelper.FillCommonAttributes(userEventBuilder, order);

            // The pattern test both checks the type and casts, so any other order type skips the
            // delivery step.
            if (order is IDeliveryOrder deliveryOrder)
            {
                // The customer is looked up from the order's Delivery at this point rather than
                // passed in by the caller.
                DeliveryEventsHelper.FillCommonAttributes(
                    userEventBuilder,
                    deliveryOrder,
                    deliveryOrder.Delivery.GetCustomer());
            }

            return userEventBuilder;
        }

        /// <summary>
        /// The builder counterpart of the entry-list FireNewItemAddedToOrder, with null again in
        /// the cost-difference position.
        /// </summary>
        public IUserEventBuilder CreateNewItemAddedToOrder(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> entries)
        {
            return OrderEventHelper.CreateNewItemAddedToOrder(
                    order,
                    entries,
                    null);
        }

        public IUserEventBuilder CreateNewItemAddedToOrder(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal amountDiff, decimal costDiff)
        {
            // Applies the same amount comparison as FireNewItemAddedToOrder. For example, amount 4
            // with amountDiff 4 reports through the parameterless overload, while amountDiff 1
            // uses GetLinearEventEntries(1).
            return OrderEventHelper.CreateNewItemAddedToOrder(
                    order,
                    item.Case(i => i.GetAmount(), e => e.Amount) == amountDiff
                        ? item.Case(i => i.GetLinearEventEntries().ToList(), e => e.GetLinearEventEntries())
                        : item.Case(i => i.GetLinearEventEntries(amountDiff).ToList(), e => e.GetLinearEventEntries(amountDiff)),
                    costDiff);
        }

        /// <summary>
        /// Returns a builder instead of firing; the cost-difference position is null, as in the
        /// matching Fire overload.
        /// </summary>
        public IUserEventBuilder CreateDeletedNewItems(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> entries, IUser authUser)
        {
            return OrderEventHelper.CreateDeletedNewItems(
                    order,
                    entries,
                    null,
                    authUser);
        }

        public IUserEventBuilder CreateDeletedNewItems(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal amountDiff, decimal costDiff, IUser authUser)
        {
            // Uses the same whole-or-part choice as in CreateNewItemAddedToOrder, followed by
            // costDiff and authUser.
            return OrderEventHelper.CreateDeletedNewItems(
                    order,
                    item.Case(i => i.GetAmount(), e => e.Amount) == amountDiff
                        ? item.Case(i => i.GetLinearEventEntries().ToList(), e => e.GetLinearEventEntries())
                        : item.Case(i => i.GetLinearEventEntries(amountDiff).ToList(), e => e.GetLinearEventEntries(amountDiff)),
                    costDiff,
                    authUser);
        }

        /// <summary>
        /// Unlike FireChangedItemCourse, this one takes authUser, placed before the optional
        /// oldCourse, and returns the builder.
        /// </summary>
        public IUserEventBuilder CreateChangedItemCourse(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, int newCourse, IUser authUser, int? oldCourse = null)
        {
            return OrderEventHelper.CreateChangedItemCourse(
                    order,
                    item.Case(i => i.GetLinearEventEntries().ToList(), e => e.GetLinearEventEntries()),
                    newCourse,
                    authUser,
                    oldCourse);
        }

        /// <summary>
        /// Passes a textual permissions description and a success flag, so both granted and refused
        /// checks go through this one method.
        /// </summary>
        public void FirePermissionChecked(IUser user, string permissionsDescription, bool isSuccessful)
        {
            FrontEventsHelper.FirePermissionChecked(user, permissionsDescription, isSuccessful);
        }

        #endregion
    }
}
