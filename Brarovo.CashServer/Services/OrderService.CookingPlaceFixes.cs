/*
 * Repairs missing cooking place bindings on order items and their modifiers, and validates orders
 * whose billing was interrupted. CookingPlaceFixRequired decides whether an item needs the repair.
 * The UpgradeCookingPlace overloads either write resolved values onto an item builder or return a
 * new modifier binding. Both CookingPlaceTypeIsNull overloads log a missing value, tell the user,
 * and signal the caller to return null. ValidateOrder takes the order lock, restores a missing
 * session id from the server payment event, and sends the order to storning or closing validation.
 * It then raises warnings based on the final status and failure markers.
 * GetOrCreateOrderPaymentEventAndPaymentTransactions reuses or rebuilds the payment event and its
 * transactions, with GetChangeSum supplying the change amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Cancellation;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Picking;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Payments;
using Brarovo.CashServer.Data.Entities.Events.Transactions.ProductsChange;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Storning;
using Brarovo.CashServer.Data.Entities.Events.Transactions.CreateOrUpdate;
using Brarovo.CashServer.Data.Errors;
using Brarovo.CashServer.Data.Hierarchy;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Dataflow;
using Brarovo.CashServer.Dataflow.Data;
using Brarovo.CashServer.Dataflow.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Cancellation;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders.Items;
using Brarovo.CashServer.Services.EntityBuilders.Promotions;
using Brarovo.CashServer.Services.EntityBuilders.TimePayService;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Presentation;
using Brarovo.CashServer.Services.DataRecovery;
using Brarovo.Common.Ui.Dialogs;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Utils;
using IxteMex;
using IxteMex.Api;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Helpers;
using IxteMex.Api.UI;
using IxteMex.Localization.Resources;
using System.Data.SqlTypes;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Cheque;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Dataset;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Regions;
using Brarovo.CashServer.Data.Entities.Events.Transactions.DELETE;
using Brarovo.CashServer.Data.Entities.Events.Transactions.IPS;
using Brarovo.CashServer.Data.Entities.Events.Transactions.UPDATE;
using Brarovo.CashServer.TimePay.Services.DataContracts;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data.Entities.Invoices;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Invoices;
using Brarovo.CashServer.Services.DataTransfer;
using Brarovo.Data.Entities.Aggregation;
using Brarovo.Data.Entities.Nomenclature;
using Brarovo.Data.Revisions;
using ItemSaleEventPersistent = Brarovo.CashServer.Data.ItemSaleEvent;
using static System.FormattableString;
using EmployeesRole = Brarovo.CashServer.Data.Role;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Tables;
using Brarovo.CashServer.Services.Documentation;
using Brarovo.CashServer.Services.Documentation.OrderSale;
using Brarovo.Data.Entities.Finance;
using Brarovo.CashServer.Services.Data.Kitchens;
using Brarovo.CashServer.Services.Documentation.OrderDelete;
using Brarovo.CashServer.Services.EntityBuilders.Users;
using Brarovo.CashServer.Data.Hierarchy.Users.Structure;
using Brarovo.CashServer.Data.Entities.Products;
using Brarovo.CashServer.Services.EntityBuilders.Tables;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using Brarovo.CashServer.Data.TimePayService;
using Brarovo.CashServer.Services.EntityBuilders.Loyalty;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.Data.Observers;
using Brarovo.CashServer.Services.CommonUi;
using braratroCard5.Mobile.Contracts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Contracts.Menu;
using Brarovo.CashServer.Services.Presentation.Selector;
using Brarovo.CashServer.Services.Presentation.Selector.Observable;
using Brarovo.CashServer.MobileExtensions;
using Brarovo.CashServer.Services.Data.Synchronization;
using Brarovo.CashServer.Services.Documentation.ReturnProduct;
using Brarovo.CashServer.Services.Documentation.Storning;
using Brarovo.CashServer.Services.Data.BillObservables;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Data.DeliveryRestrictions;
using Brarovo.CashServer.Data.Entities.Events.Transactions.Contragents;
using Brarovo.CashServer.Services.Data.BillObservables.StorningOrder;
using Brarovo.CashServer.Services.EntityBuilders.DeliveryRestriction;
using Brarovo.CashServer.Services.Tables;
using Brarovo.Data.Entities;
using Brarovo.CashServer.Data.Loyalty.LoyaltyWallets;
using Brarovo.CashServer.Services.GroupTransferOrders;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using OrderPaymentEvent = Brarovo.CashServer.Data.OrderPaymentEvent;
using OrderPaymentTransaction = Brarovo.CashServer.Data.OrderPaymentTransaction;

namespace Brarovo.CashServer.Services {
    internal sealed partial class OrderService : ServiceBase, IOrderService {

        /// <summary>
        /// Checks whether need to upgrade cooking place simple and child choice bindings to move by decomposing service.
        /// </summary>
        private static bool CookingPlaceFixRequired(IRootOrderItem item) {
            // The item's own fields are checked before the product cast, so an item that is not a
            // product item is still flagged when its own type or place is missing.
            if (item.CookingPlaceType == null || item.CookingPlace == null)
                return true;

            IProductOrderItem productItem = item as IProductOrderItem;
            // Only product items carry modifier collections; with its own fields set, a
            // non-product item needs no repair.
            if (productItem == null)
                return false;

            if (productItem.FixedSimpleModifiers.Any(cb => cb.CookingPlaceType == null || cb.CookingPlace == null))
                return true;
            // Group modifiers are flattened to their child bindings, so a single incomplete child
            // anywhere in any group triggers the repair.
            if (productItem.FixedGroupModifiers.SelectMany(gb => gb.ChildBindings).Any(cb => cb.CookingPlaceType == null || cb.CookingPlace == null))
                return true;
            // Entries without a parent group hold their binding in SimpleChoiceBinding, and
            // entries with a parent group (next check) hold it in ChildChoiceBinding, so the
            // parent test chooses which property is read.
            if (productItem.ChoiceBindingEntries.Where(cb => cb.ParentGroupModifer == null).Select(cb => cb.SimpleChoiceBinding).Any(cb => cb.CookingPlaceType == null || cb.CookingPlace == null))
                return true;
            if (productItem.ChoiceBindingEntries.Where(cb => cb.ParentGroupModifer != null).Select(cb => cb.ChildChoiceBinding).Any(cb => cb.CookingPlaceType == null || cb.CookingPlace == null))
                return true;
            // Reached only when the item and every fixed and chosen modifier binding have both a
            // type and a place.
            return false;
        }

        /// <summary>
        /// Returns true only for a null type, after writing a warning log and sending the user a
        /// message joined with spaces from three localized parts: the run-failed text, the
        /// formatted order number and a dish-specific text. Callers treat true as "abort and return
        /// null".
        /// </summary>
        private bool CookingPlaceTypeIsNull(ICookingPlaceType cookingPlaceType, int orderNumber, Guid orderId, string dishName)
        {
            if (cookingPlaceType == null)
            {
                var currentError = string.Join(" ",
                    CommonUILocalResources.RunFrontFailed,
                    string.Format(CommonUILocalResources.OrderNumberFormat, orderNumber),
                    string.Format(CommonUILocalResources.CookingPlaceTypeErrorFormat, dishName)
                );
                Log.Warn($"Failed to fix cooking place type in order Id = {orderId}. Couldn't get value in dish '{dishName}'.");
                Services.UserInteraction.SendErrorMessage(currentError);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same pattern for resolved cooking place settings. The user message names the cooking
        /// place type, while the log line names the dish.
        /// </summary>
        private bool CookingPlaceTypeIsNull(ICookingPlaceTypeSettings cookingPlaces, int orderNumber, Guid orderId, string dishName, string cookingPlaceTypeName)
        {
            if (cookingPlaces == null)
            {
                var currentError = string.Join(" ",
                    CommonUILocalResources.RunFrontFailed,
                    string.Format(CommonUILocalResources.OrderNumberFormat, orderNumber),
                    string.Format(CommonUILocalResources.CookingPlaceErrorFormat, cookingPlaceTypeName)
                );
                Log.Warn($"Failed to fix cooking place in order Id = {orderId}. Couldn't get value in dish '{dishName}'.");
                Services.UserInteraction.SendErrorMessage(currentError);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the type, main place and additional places onto the builder. cookingPlaces is
        /// dereferenced, so it must be non-null.
        /// </summary>
        private static void UpgradeCookingPlace(IProductOrderItemBuilder item, ICookingPlaceType cookingPlaceType, ICookingPlaceTypeSettings cookingPlaces) {
            item.CookingPlaceType = cookingPlaceType;
            item.CookingPlace = cookingPlaces.CookingPlace;
            item.AdditionalCookingPlaces = cookingPlaces.AdditionalCookingPlaces;
        }

        /// <summary>
        /// Same assignments as the product-item overload, applied to a time-pay service item
        /// builder.
        /// </summary>
        private static void UpgradeCookingPlace(ITimePayServiceOrderItemBuilder item, ICookingPlaceType cookingPlaceType, ICookingPlaceTypeSettings cookingPlaces) {
            item.CookingPlaceType = cookingPlaceType;
            item.CookingPlace = cookingPlaces.CookingPlace;
            item.AdditionalCookingPlaces = cookingPlaces.AdditionalCookingPlaces;
        }

        /// <summary>
        /// Produces a new binding that carries the resolved place, additional places, type and
        /// cook-with-main-dish flag. Returns null when the type or the place cannot be resolved;
        /// the user has already been notified by that point.
        /// </summary>
        private IFixedSimpleChoiceBinding UpgradeCookingPlace(IFixedSimpleChoiceBinding simpleBinding,
                                                              ICookingPlaceType dishCookingPlaceType,
                                                              ICookingPlaceTypeSettings dishCookingPlaces,
                                                              IBaseOrderBuilder orderBuilder) {
            bool cookWithMainDish = simpleBinding.Product.CookWithMainDish;
            // A modifier cooked with the main dish takes the dish's type and settings. Otherwise
            // its own product type is used, and its place is looked up in the order's restaurant
            // section by that type and product.
            var cookingPlaceType = cookWithMainDish ? dishCookingPlaceType : simpleBinding.Product.CookingPlaceType;
            if (CookingPlaceTypeIsNull(
                cookingPlaceType, orderBuilder.Number, orderBuilder.Id, simpleBinding.Product.Name))
            {
                return null;
            }
            var cookingPlace = cookWithMainDish
                ? dishCookingPlaces :
                    orderBuilder.RestaurantSection.GetCookingPlaceByTypeAndProduct(cookingPlaceType, simpleBinding.Product);
            // cookingPlaceType is non-null here because the earlier check returns otherwise, so
            // its Name can be read for the message.
            if (CookingPlaceTypeIsNull(cookingPlace, orderBuilder.Number, orderBuilder.Id, simpleBinding.Product.Name, cookingPlaceType.Name)) {
                return null;
            } 
            return new FixedSimpleChoiceBinding(simpleBinding, cookingPlace.CookingPlace, cookingPlace.AdditionalCookingPlaces, cookingPlaceType,
                                                cookWithMainDish);
        }

        /// <summary>
        /// Child-binding counterpart of the simple-binding overload above, with the same resolution
        /// rules and the same null result on failure.
        /// </summary>
        private IFixedChildChoiceBinding UpgradeCookingPlace(IFixedChildChoiceBinding childBinding,
                                                             ICookingPlaceType dishCookingPlaceType,
                                                             ICookingPlaceTypeSettings dishCookingPlaces,
                                                             IBaseOrderBuilder orderBuilder) {
            bool cookWithMainDish = childBinding.Product.CookWithMainDish;
            var cookingPlaceType = cookWithMainDish ? dishCookingPlaceType : childBinding.Product.CookingPlaceType;
            if (CookingPlaceTypeIsNull(
                cookingPlaceType, orderBuilder.Number, orderBuilder.Id, childBinding.Product.Name))
            {
                return null;
            }
            var cookingPlace = cookWithMainDish
                ? dishCookingPlaces :
                    orderBuilder.RestaurantSection.GetCookingPlaceByTypeAndProduct(cookingPlaceType, childBinding.Product);
            if (CookingPlaceTypeIsNull(cookingPlace, orderBuilder.Number, orderBuilder.Id, childBinding.Product.Name, cookingPlaceType.Name)) {
                return null;
            }
            return new FixedChildChoiceBinding(childBinding, cookingPlace.CookingPlace, cookingPlace.AdditionalCookingPlaces, cookingPlaceType,
                                               cookWithMainDish);
        }

        /// <summary>
        /// The outputs are a payment event and a transaction list for the order, reused when found
        /// and rebuilt from the order's payment or prepay items when not.
        /// </summary>
        private void GetOrCreateOrderPaymentEventAndPaymentTransactions(IBaseOrderBuilder orderBuilder,
                                                                        ICafeSession orderSession,
                                                                        IOrderPrices orderPrices,
                                                                        IOrderTaxes orderTaxes,
                                                                        IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
                                                                        out IOrderPaymentEvent paymentEvent,
                                                                        out List<IOrderPaymentTransaction> paymentTransactions) {
            // The event is looked up among server events and the transactions among local
            // transactions, both by the order id.
            paymentEvent = EventsManager.SelectServerEvent<OrderPaymentEvent>(entity => entity.OrderId == orderBuilder.Id);
            paymentTransactions = LocalTransactionManager.GetTransactions<OrderPaymentTransaction>(transaction => transaction.TransactionOrderId == orderBuilder.Id).ToList<IOrderPaymentTransaction>();

            // When both already exist, they are returned unchanged and nothing is rebuilt.
            if (paymentEvent != null && paymentTransactions.Any()) {
                Log.Info($"Closing on validation for order {orderBuilder.ToLogString()} found order payment event Id = {paymentEvent.Id} and {paymentTransactions.Count} order payment transactions.");
                return;
            }

            // oldEventId is non-null only when an event was found but no transactions were. The
            // author is the close-info cashier and is null when CloseInfo is null.
            var oldEventId = paymentEvent?.Id;
            var oldEventAuthor = orderBuilder.CloseInfo?.Cashier;

            // A new event is created only when none was found; an existing event is kept and only
            // its transactions are rebuilt.
            if (paymentEvent == null) {
                EnsureWaiter(orderBuilder, oldEventAuthor);
                int orderGuestsCount, maxWaiterGuestsAmount;
                // A delivery order counts alone. Otherwise every non-closed front order with the
                // same group info is counted, and an order without group info acts as its own
                // group keyed by its id and number. For example, three open split parts sharing
                // one GroupOrderInfo give a count of 3.
                var orderAndSpliitedOrder = orderBuilder is IDeliveryOrderBuilder
                                                ? orderBuilder.AsSequence().ToArray<IBaseOrder>()
                                                : ServiceBase.Services.FrontEntities
                                                        .GetAll<IBaseOrderEntity>()
                                                        .Where(o => o.Status != OrderStatus.CLOSED &&
                                                                (o.GroupOrderInfo ?? new OrderIdAndNum(o.Id, o.Number)) == (orderBuilder.GroupOrderInfo ?? new OrderIdAndNum(orderBuilder.Id, orderBuilder.Number)))
                                                        .ToArray<IBaseOrder>();
                orderGuestsCount = orderAndSpliitedOrder.Length;
                // The largest InitialGuestsAmount among those orders is passed to the event
                // alongside their count.
                maxWaiterGuestsAmount = orderAndSpliitedOrder.Max(x => x.InitialGuestsAmount);
                paymentEvent = new OrderPaymentEvent(oldEventAuthor,
                                                     orderBuilder,
                                                     ServiceBase.Services.DataFactory.CreateAuthData(oldEventAuthor),
                                                     orderSession,
                                                     orderBuilder.AppliedPriceCategory,
                                                     orderGuestsCount,
                                                     orderPrices,
                                                     orderTaxes,
                                                     oldEventAuthor.TryGetWaiterTeam(),
                                                     maxWaiterGuestsAmount);
            }

            Log.Warn(oldEventId != null
                         ? $"Closing on validation for order {orderBuilder.ToLogString()} using old order payment event Id = {oldEventId}."
                         : $"Closing on validation for order {orderBuilder.ToLogString()} creating new order payment event Id = {paymentEvent.Id}.");

            // The close parameters collect the author, event, change, hide flag, prices, taxes,
            // discounts and current time. Each payment item then adds itself to them.
            var closeParameters = new OrderCloseParameters(oldEventAuthor, paymentEvent, GetChangeSum(orderBuilder), orderBuilder.NeedHideOnCashRegister, orderPrices, orderTaxes, paymentDiscounts, DateTime.Now);
            orderBuilder.GetPaymentItems().ForEach(paymentItem => paymentItem.AddToEvent(orderBuilder, closeParameters));

            // Prepay items fill the document payment items only when the order has no payment
            // items at all.
            if (!orderBuilder.GetPaymentItems().Any())
                foreach (var item in orderBuilder.GetPrepayItems())
                    item.Type.SetDocumentPaymentItem(closeParameters, item);

            // Both steps run after every payment or prepay item has been added to the close
            // parameters.
            closeParameters.SubstractChange(orderBuilder);
            closeParameters.BuildPaymentEvent(orderBuilder);

            // Old transactions exist here only when the event was missing. They are logged
            // together with the new ids but are not returned.
            if (paymentTransactions.Any()) {
                Log.Warn($"Closing on validation for order {orderBuilder.ToLogString()} creating {closeParameters.PaymentTransactions.Count} new order payment transactions: " +
                        string.Join(", ", closeParameters.PaymentTransactions.Select(tr => tr.Id)) + ". " +
                        $"Old payment transactions count = {paymentTransactions.Count}: " +
                        string.Join(", ", paymentTransactions.Select(tr => tr.Id)) + ".");
            }

            // The output list is replaced with the transactions built from the close parameters.
            paymentTransactions = closeParameters.PaymentTransactions;
        }

        // Return a change sum in case of cash payment as well.
        private decimal GetChangeSum(IBaseOrder order) {
            // Change is the cash paid minus what remains due after prepay and non-cash payments.
            // Example: result 1000, prepay 200, card 300 and cash 600 gives 600 - (1000 - 200 -
            // 300) = 100.
            var totalSumOfCashPayment = order.GetPaymentItems()
                .Where(pi => pi.Type.IsCash())
                .Sum(pi => pi.Sum);
            var prepaySum = order.GetPrepaySum();
            var sumOfNonCashPayment = order.GetPaymentItems()
                .Where(pi => !pi.Type.IsCash())
                .Sum(pi => pi.Sum);
            // A negative result sum is clamped to 0, so with nothing due the whole cash amount
            // counts as change. The result of the method can be negative when the cash paid is
            // less than the amount due.
            var orderResultSum = GetResultSum(order) > 0 ? GetResultSum(order) : 0;
            var change = totalSumOfCashPayment - (orderResultSum - prepaySum - sumOfNonCashPayment);
            return change;
        }

        /// <summary>
        /// Validates order.
        /// </summary>
        /// <param name="order">Order to validate.</param>
        /// <returns>True on successful validation, otherwise false.</returns>
        private bool ValidateOrder(IBaseOrderEntity order) {
            try {
                // Only orders with billing in progress are rebuilt; other orders go straight to
                // the status warnings below.
                if (order.BillInProgress) {
                        // The lock is taken silently. If it is not obtained, the rebuild is
                        // skipped and the warnings below run on the unchanged entity.
                        using (var orderLockHolder = order.GetNewLockSilent()) {
                            if (orderLockHolder.IsSuccessLock) {
                                Log.Info($"Order validation started. Order {order.ToLogString()}, OrderStatus = {order.Status}, " +
                                         $"CashRegisterIdPaymentFailed = {order.CashRegisterIdPaymentFailed}, IsShutdownOnClosing = {order.IsShutdownOnClosing}.");
                                var orderBuilder = order.CreateBuilder();
                                // An empty SessionId is restored from the order's server payment
                                // event when one exists.
                                if (orderBuilder.SessionId == Guid.Empty) {
                                    var orderPaymentEvent =
                                        EventsManager.SelectServerEvent<OrderPaymentEvent>(entity => entity.OrderId == orderBuilder.Id);
                                    if (orderPaymentEvent == null) {
                                        // #WP-143
                                        // Игнорирование возможной ошибки валидации для сетевой конфигурации с нескольких ККМ: 
                                        // для не сохраненного заказа нет смысла (и невозможно, отсутствует платежное событие) качать платежное событие и заполнять поле сессии,
                                        // данные платежного события будут получены при последующем создании платежного события для обрабатываемого заказа.
                                        if (ServiceBase.Services.Config.NeedSplitOrderBetweenCashRegisters) {
                                            Log.Error($"Order validation skipped. Order {orderBuilder.ToLogString()}, OrderStatus = {orderBuilder.Status}. Empty order SessionId and multi cash register configuration.");
                                            ShowWarning(orderBuilder.Number, false);
                                            return true;
                                        }
                                        // Without the split configuration, validation continues
                                        // with the empty SessionId.
                                        Log.Error($"Order {orderBuilder.ToLogString()} has no SessionId. Cannot set SessionId from order payment event, because it doesn't exist.");
                                    } else {
                                        orderBuilder.SessionId = orderPaymentEvent.SessionId;
                                        Log.Info($"Order {orderBuilder.ToLogString()} has no SessionId. Set SessionId from order payment event Id = {orderPaymentEvent.Id}.");
                                    }
                                }
                                // The session is fetched after the recovery step, so it reflects
                                // any SessionId just restored.
                                var orderSession = ServiceBase.Services.FrontEntities.Get<ICafeSession>(orderBuilder.SessionId);
                                
                                // Closed and deleted orders go through storning validation, and
                                // every other status goes through closing validation. Both receive
                                // the held lock.
                                if (orderBuilder.Status == OrderStatus.CLOSED || orderBuilder.Status == OrderStatus.DELETED) 
                                    ValidateStorningOrder(orderBuilder, orderSession, orderLockHolder);
                                else 
                                    ValidateClosingOrder(orderBuilder, orderSession, orderLockHolder);

                                // The entity reference is replaced with the builder's result, so
                                // the checks below see the validated state.
                                order = orderBuilder.ToBaseOrder();
                            }
                        }
                    }

                // CashRegisterIdPaymentFailed = 00000000-0000-0000-0000-000000000000 is a correct status for the paid order.
                if (order.Status == OrderStatus.CLOSED || order.Status.IsOpenStatus()) {
                    // For closed or open orders, a non-empty failed-payment cash register id means
                    // the payment failure is still recorded.
                    if (order.CashRegisterIdPaymentFailed != Guid.Empty) {
                        Log.Warn($"Wrong validated order {order.ToLogString()}, OrderStatus = {order.Status}, " +
                                 $"CashRegisterIdPaymentFailed = {order.CashRegisterIdPaymentFailed}, IsShutdownOnClosing = {order.IsShutdownOnClosing}.");
                        ShowWarning(order.Number, false);
                    }
                }

                // && binds tighter than ||, so this matches any deleted order, or a closed order
                // that was flagged as shut down on closing.
                if (order.Status == OrderStatus.DELETED || order.Status == OrderStatus.CLOSED && order.IsShutdownOnClosing) {
                    Log.Warn($"Wrong validated order {order.ToLogString()}, OrderStatus = {order.Status}, " +
                             $"CashRegisterIdPaymentFailed = {order.CashRegisterIdPaymentFailed}, IsShutdownOnClosing = {order.IsShutdownOnClosing}.");
                    ShowWarning(order.Number, true);
                }

                // Open orders that still record a failed prepay cash register get the separate
                // prepay warning.
                if (order.Status.IsOpenStatus() && order.CashRegisterIdPrepayFailed != Guid.Empty) {
                    Log.Warn($"Wrong validated order {order.ToLogString()}, OrderStatus = {order.Status}, " +
                             $"CashRegisterIdPaymentFailed = {order.CashRegisterIdPaymentFailed}, IsShutdownOnClosing = {order.IsShutdownOnClosing}.");
                    ShowFailedPrepayWarning(order.Number);
                }
                // Returns true whenever no exception occurs, even when warnings were shown or the
                // lock was not obtained.
                return true;
            }
            catch (Exception e) {
                // Any exception from the rebuild or the checks is logged, shown as a warning, and
                // reported as a failed validation.
                Log.Error($"Order validation failed. Order {order.ToLogString()}.", e);
                ShowWarning(order.Number, false);
                return false;
            }
        }
    }
}
