/*
 * Declares how the front publishes operation events. Each void Fire method covers one kind of
 * event: orders, reserves and banquets, kitchen statuses, phone calls, timed services, reports,
 * stop lists, customers, deliveries, and product cooking and write-offs. Create methods return an
 * IUserEventBuilder to the caller instead of void. FillCommonAttributes takes such a builder
 * together with an order and returns a builder. GetEventEntry turns order items into sequences of
 * BaseOrderEntryForEvent, the form that several Fire and Create methods take for batches of
 * entries.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
  /// <summary>
  /// Описывает интерфейс работы с событиями, которые порождаются при вызове <see cref="IFrontEventsService"/>
  /// по публикации событий регистрации операций.
  /// </summary>
  public interface IFrontEventsService {
    void FireShutdownTerminalRun(IUser auth);
    void FireStartAfterIncorrectShutdown();
    void FireEntitiesStorageCreated();
    /// <summary>
    /// isLessThanLimit comes with the order and user, so one method serves both sides of the order
    /// limit.
    /// </summary>
    void FireOrderLimitExceed(IBaseOrder order, IUser authUser, bool isLessThanLimit);
    /// <summary>
    /// Deleting printed items carries a reason, a deletion method, a penalty amount and a comment
    /// along with the entries. FireDeletedNewItems takes none of these.
    /// </summary>
    void FireDeletedPrintedItems(IBaseOrder order, List<BaseOrderEntryForEvent> items, string reason, IOrderDeletionMethod method, decimal penalty, IUser authUser, string comment);
    /// <summary>
    /// Both overloads price an item through IOrderPrices and return a sequence of event entries
    /// rather than a single entry. One takes a dish entry and the other a root item.
    /// </summary>
    IEnumerable<BaseOrderEntryForEvent> GetEventEntry(IDishOrderEntry entry, IOrderPrices prices);
    IEnumerable<BaseOrderEntryForEvent> GetEventEntry(IRootOrderItem item, IOrderPrices prices);
    /// <summary>
    /// There are two input shapes. One is a ready collection of entries. The other is a single
    /// item, given as either a root item or a dish entry, with amount and cost differences: two
    /// units at 150 each give amountDiff 2 and costDiff 300.
    /// </summary>
    void FireDeletedNewItems(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> entries, IUser authUser);
    void FireDeletedNewItems(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal amountDiff, decimal costDiff, IUser authUser);
    /// <summary>
    /// These take the same two shapes as FireDeletedNewItems but no user.
    /// </summary>
    void FireNewItemAddedToOrder(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> entries);
    void FireNewItemAddedToOrder(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal amountDiff, decimal costDiff);
    /// <summary>
    /// Only the cost difference and the previous size are parameters, next to the item itself.
    /// </summary>
    void FireChangedItemSize(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal costDiff, IProductSize oldSize);
    /// <summary>
    /// oldCourse is optional and defaults to null, so a caller without a previous course can omit
    /// it.
    /// </summary>
    void FireChangedItemCourse(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, int newCourse, int? oldCourse = null);
    /// <summary>
    /// Only the old guest count is a parameter, for both orders and reserves.
    /// </summary>
    void FireChangedOrderGuestCount(IBaseOrder order, int oldGuestCount, IUser authUser);
    void FireChangedReserveGuestCount(IReserve reserve, int oldGuestCount, IUser authUser);
    /// <summary>
    /// Each reserve lifecycle event takes only the reserve. The banquet events below take an
    /// IReserve as well.
    /// </summary>
    void FireReserveCreated(IReserve reserve);
    void FireReserveModified(IReserve reserve);
    void FireReserveRestored(IReserve reserve);
    void FireReserveClosed(IReserve reserve);
    void FireBanquetStarted(IReserve banquet);
    void FireBanquetStartCancelled(IReserve banquet);
    /// <summary>
    /// Opening a drawer is tied to a cash register and to a session given by both its number and
    /// its id.
    /// </summary>
    void FireDrawerOpened(ICashRegister cashRegister, int sessionNumber, Guid sessionId, string drawerName);
    /// <summary>
    /// diff is the balance difference reported for the failed demand check.
    /// </summary>
    void FireDemandBalanceCheckFailed(ICafeSession session, IUser user, decimal diff);
    void FireOrderClosedAtWaiterExpense(IBaseOrder order, ICafeSession cafeSession);
    void FireOrderMoveToNewTable(IBaseOrder order, ITable table);
    void FireOrderMoveToNewWaiter(IBaseOrder order, IUser newWaiter);
    /// <summary>
    /// Moving separate dishes passes the moved entries as an IList. Moving a whole order takes only
    /// the new table or waiter.
    /// </summary>
    void FireDishMovedToNewWaiter(IBaseOrder oldOrder, IUser newWaiter, IList<BaseOrderEntryForEvent> items);
    void FireDishMovedBetweenOrders(IBaseOrder oldOrder, IBaseOrder newOrder, IList<BaseOrderEntryForEvent> items);
    void FireOrderBonusByCardNumber(decimal bonusSum, string cardNumber, IBaseOrder baseOrder);
    void FireSplitOrderItem(IBaseOrder order, ICollection<BaseOrderEntryForEvent> splittedDishes);
    /// <summary>
    /// isReprint marks a repeated print. user is optional and defaults to null.
    /// </summary>
    void FireServiceChequeForDishesPrinted(IBaseOrder order, ICollection<BaseOrderEntryForEvent> dishes, bool isReprint, IUser user = null);
    void FireDishServed(IBaseOrder order, IRootOrderItem item);
    void FireDishServedCancelled(IBaseOrder order, IRootOrderItem item);
    /// <summary>
    /// Status changes exist both for order cooking items and for kitchen orders. Only the
    /// kitchen-order forms take an optional user, and only they have a move-to-previous
    /// counterpart.
    /// </summary>
    void FireStatusChangedToNext(IBaseOrder order, ICookingOrderItem item, string cookingStatusName);
    void FireStatusChangedToNext(IKitchenOrder kitchenOrder, IKitchenOrderItem item, string cookingStatusName, IUser user = null);
    void FireStatusChangedToPrevious(IKitchenOrder kitchenOrder, IKitchenOrderItem item, string cookingStatusName, IUser user = null);
    void FireKitchenOrderStatusChanged(IKitchenOrder kitchenOrder, string cookingStatusName, IUser user = null);
    /// <summary>
    /// Each call event takes the call id and two account strings, accountRms and accountClient.
    /// </summary>
    void FirePbxCallIncoming(string callId, string accountRms, string accountClient);
    void FirePbxCallOutcoming(string callId, string accountRms, string accountClient);
    void FirePbxCallAccepted(string callId, string accountRms, string accountClient);
    void FirePbxCallRejected(string callId, string accountRms, string accountClient);
    void FirePbxCallHungUp(string callId, string accountRms, string accountClient);
    /// <summary>
    /// Timed services have automatic and manual start and stop events. Each takes the order and the
    /// time-pay service item.
    /// </summary>
    void FireServiceAutoStarted(IBaseOrder order, ITimePayServiceOrderItem item);
    void FireServiceAutoStopped(IBaseOrder order, ITimePayServiceOrderItem item);
    void FireServiceManualStarted(IBaseOrder order, ITimePayServiceOrderItem item);
    void FireServiceManualStopped(IBaseOrder order, ITimePayServiceOrderItem item);
    void FireXReportPrinted();
    void FireEnabledEditOrderWithFiscalizationError();
    void FireDisabledEditOrderWithFiscalizationError();
    void FireServerExpenseReportBuilt();
    void FireServerExpenseReportPrinted();
    void FireStopListPrinted();
    /// <summary>
    /// Stop-list clearing is reported separately for shift close and shift open, each with the
    /// acting user.
    /// </summary>
    void FireStopListClearedOnCashRegisterShiftClose(IUser user);
    void FireStopListClearedOnCashRegisterShiftOpen(IUser user);
    /// <summary>
    /// An auto-correction carries the sum plus the same register and session data as
    /// FireDrawerOpened.
    /// </summary>
    void FireCashAutoCorrectionMade(decimal sum, ICashRegister cashRegister, int sessionNumber, Guid sessionId);
    /// <summary>
    /// Binding and unbinding a client card take ICommonOrder rather than IBaseOrder.
    /// </summary>
    void FireOrderBoundToClientCard(ICommonOrder order, string clientCardNumber);
    void FireOrderUnboundFromClientCard(ICommonOrder order);
    void FireSubstitutionCardRegistered(IUser authUser, IUser recipientUser, string cardNumber, string reason);
    void FireAddedToBlackList(ICustomer customer);
    void FireRemovedFromBlackList(ICustomer customer);
    void FireBlackListReasonChanged(ICustomer customer);
    /// <summary>
    /// The full sum without the price category is passed next to the category name and card info.
    /// </summary>
    void FirePriceCategoryApplied(IBaseOrder order, decimal fullSumWithoutPriceCategoryApplication, string priceCategoryName, string cardInfo);
    void FirePriceCategoryCleared(IBaseOrder order, string priceCategoryName);
    void FireOpenPriceApplied(IBaseOrder order, IProductOrderItem item, decimal openPrice, IOrderPrices orderPrices);
    /// <summary>
    /// This passes the price before the change and the names of both the new and the old price list
    /// documents.
    /// </summary>
    void FireInactivePriceListDocumentApplied(IBaseOrder order, IUser authUser, IDishOrderEntry item, decimal priceBefore, string newPriceListDocumentName, string oldPriceListDocumentName, IOrderPrices orderPrices);
    void FireDeletedExternalPayment(IBaseOrder order, IPaymentItem paymentItem, IUser authUser);
    void FireCookingTimeByScheduleChanged(bool isTimePeak);
    void FireManualCookingTimeChanged(IUser user, ITerminal terminal, bool isTimePeak);
    void FireCookingTimeModeBySchedule(IUser user, ITerminal terminal);
    /// <summary>
    /// One overload takes a current order with its register and session number and id. The other
    /// takes a past order DTO with only the user.
    /// </summary>
    void FireOrderCashMemoPrinted(IBaseOrder order, IUser user, ICashRegister cashRegister, int cafeSessionNumber, Guid sessionId);
    void FireOrderCashMemoPrinted(Data.PastOrders.PastOrderDto order, IUser user);
    /// <summary>
    /// withWriteoff is passed along with the comment and session for the returned order.
    /// </summary>
    void FireOrderReturned(IBaseOrder order, ICafeSession cafeSession, IUser authUser, string comment, bool withWriteoff);
    void FireDeliveryProblemChanged(IDeliveryOrder order, IUser authUser, ICustomer customer);
    void FireDeliveryCreatedToBlackListCustomer(IDeliveryOrder order, IUser authUser, ICustomer customer);
    void FireDeliveryCreated(IDeliveryOrder order, IUser authUser, ICustomer customer);
    /// <summary>
    /// Unlike the other delivery events, the edit returns a builder. It also takes an optional
    /// second user, defaulting to null, besides authUser.
    /// </summary>
    IUserEventBuilder CreateDeliveryEdited(IDeliveryOrder order, IUser authUser, ICustomer customer, IUser user=null);
    void FireDeliverySplit(IDeliveryOrder order, IUser authUser, ICustomer customer);
    void FireDeliveryCancelled(IDeliveryOrder order, IUser authUser, ICustomer customer);
    void FireDeliveryOrderTypeChanged(IDeliveryOrder order, IUser authUser, ICustomer customer);
    /// <summary>
    /// Emergency cancellation takes an IDelivery with a number and a person count, instead of an
    /// IDeliveryOrder and a user.
    /// </summary>
    void FireDeliveryEmergencyCancelled(IDelivery delivery, int number, int personsCount, ICustomer customer);
    void FireTerminalDeliveryDurationChanged(string deliveryDurationInfo);

    /// <summary>
    /// Ride events all take the delivery order, the authorized user and the customer.
    /// </summary>
    void FireDeliveryRideCreated(IDeliveryOrder order, IUser authUser, ICustomer customer);
    void FireDeliveryRideEcsCourierAssigned(IDeliveryOrder order, IUser authUser, ICustomer customer);
    void FireDeliveryRideCanceled(IDeliveryOrder order, IUser authUser, ICustomer customer);
    void FireDeliveryRideFinished(IDeliveryOrder order, IUser authUser, ICustomer customer);
    /// <summary>
    /// Many products are written off at once as product and amount pairs, for example a product
    /// with 3 and another with 1.5, all under one time, terminal and user.
    /// </summary>
    void FireAllProductsWriteoff(DateTime writeoffTime, Guid terminalId, Guid userId, IEnumerable<Pair<IProduct, decimal>> productsWithAmount);
    void FireProductCook(DateTime cookTime, Guid terminalId, Guid userId, IProduct product, decimal amount);
    void FireProductWriteoff(DateTime writeoffTime, Guid terminalId, Guid userId, IProduct product, decimal amount);
    /// <summary>
    /// Edit events carry two users and two times: who did the original cook or write-off and when,
    /// and who edited it and when. They also carry the old and new amount, for example 5 changed to
    /// 4.
    /// </summary>
    void FireProductCookEdit(DateTime editTime, Guid terminalId, Guid cookUserId, Guid editUserId, DateTime cookTime, IProduct product, decimal oldAmount, decimal newAmount);
    void FireProductWriteoffEdit(DateTime editTime, Guid terminalId, Guid writeoffUserId, Guid editUserId, DateTime writeoffTime, IProduct product, decimal oldAmount, decimal newAmount);
    /// <summary>
    /// An expired sale carries the sell time, cook time and expiry time for one product and amount.
    /// </summary>
    void FireExpiredProductSell(DateTime sellTime, IProduct product, decimal amount, DateTime cookTime, DateTime expiredTime);
    void FireDeliveryDelayPrediction(IDeliveryOrder order, IUser authUser, DateTime actualCookingCompleteTime, ICustomer customer);
    /// <summary>
    /// addedPayments and dishes are passed as strings. orderNumber is nullable.
    /// </summary>
    void FireCorrectionChequePrint(IUser user, ITerminal terminal, ICafeSession cafeSession, string comment, int? orderNumber, decimal paymentsSum, string addedPayments, string dishes);
    /// <summary>
    /// The group change passes both the old and the new main terminal, with the user.
    /// </summary>
    void FireGroupMainTerminalChanged(Guid groupId, ITerminal oldMainTerminal, ITerminal newMainTerminal, IUser user);
    void FireKitchenOrderCreatedViaApi(Guid kitchenOrderId, int kitchenOrderNum);
    void FireOrderCounterHasBeenResetViaApi(Guid agentId);

    IUserEventBuilder CreateConsentChanged(ICustomer customer);

    /// <summary>
    /// The old from and to dates are both nullable, here and for processing dates.
    /// </summary>
    IUserEventBuilder CreateConsentDatesChanged(ICustomer customer, DateTime? oldFromValue, DateTime? oldToValue);

    IUserEventBuilder CreateProcessingDatesChanged(ICustomer customer, DateTime? oldFromValue, DateTime? oldToValue);

    IUserEventBuilder CreateOrderStatusNotificationChanged(ICustomer customer);

    IUserEventBuilder CreateLoyaltySystemNotificationChanged(ICustomer customer);

    IUserEventBuilder CreatePromotionalNotificationChanged(ICustomer customer);
    /// <summary>
    /// date is optional and is null when not given.
    /// </summary>
    IUserEventBuilder CreateExternalEvent(string sender, UserEventSeverity severity, string eventType, DateTime? date = null);
    /// <summary>
    /// It takes and returns a builder, so it can sit between a Create call and further work on the
    /// same builder.
    /// </summary>
    IUserEventBuilder FillCommonAttributes(IUserEventBuilder userEventBuilder, IBaseOrder order);
    /// <summary>
    /// These Create methods mirror the Fire overloads with the same arguments, but return the
    /// builder.
    /// </summary>
    IUserEventBuilder CreateNewItemAddedToOrder(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> entries);
    IUserEventBuilder CreateNewItemAddedToOrder(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal amountDiff, decimal costDiff);
    IUserEventBuilder CreateDeletedNewItems(IBaseOrder order, IReadOnlyCollection<BaseOrderEntryForEvent> entries, IUser authUser);
    IUserEventBuilder CreateDeletedNewItems(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, decimal amountDiff, decimal costDiff, IUser authUser);
    /// <summary>
    /// Unlike FireChangedItemCourse, this takes an authUser. oldCourse is still optional and
    /// defaults to null.
    /// </summary>
    IUserEventBuilder CreateChangedItemCourse(IBaseOrder order, Either<IRootOrderItem, IDishOrderEntry> item, int newCourse, IUser authUser, int? oldCourse = null);
    /// <summary>
    /// isSuccessful lets one method report both passed and failed permission checks. The
    /// permissions are given as a description string.
    /// </summary>
    void FirePermissionChecked(IUser user, string permissionsDescription, bool isSuccessful);
  }
}
