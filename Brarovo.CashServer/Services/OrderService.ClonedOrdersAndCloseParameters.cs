/*
 * Turns a cloned order builder into a fresh order tied to its source, moves payment transactions
 * between orders, and prepares close parameters and item sale events for closing an order.
 * CompleteClonedOrder clears the close and fiscal state carried over from the source. When the
 * bill is cancelled, it calls CancelBill and the discount service. It then gives every entry new
 * sale-event ids, closes a linked reserve, re-points the source's prepay and donation transactions
 * through MoveTransactionsToNewOrder, and saves the clone if asked. The close-parameter helpers
 * wrap or filter their inputs, and AddItemSaleEventToLists picks an item-kind-specific builder
 * that reports each sale event through a caller-supplied callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.Framework.Attributes.Permissions;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Data.Ipc.Autofac.Communication;
using Brarovo.CashServer.Data.Packets.Cashier;
using Brarovo.CashServer.Data.Queries;
using Brarovo.CashServer.Data.Queries.Cashier;
using Brarovo.CashServer.Exceptions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.ProductGroups;
using Brarovo.CashServer.Services.Data.Visitors;
using Brarovo.CashServer.Services.Data.Servers;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Cashiers;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.OrderPlaces;
using Brarovo.CashServer.Services.Data.RmsServers;
using Brarovo.CashServer.Services.TelecommunicationsIntegrations;
using Brarovo.CashServer.Utilities.Extensions;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Utilities;
using Brarovo.CashServer.Utilities.Printing;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.CashDrawers;
using Brarovo.CashServer.Services.Discounts;
using Brarovo.CashServer.Services.Fiscalization;
using Brarovo.CashServer.Services.EntityBuilders.PreOrder;
using Brarovo.CashServer.UpgradeTool.Core.Services;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Deployment;
using Brarovo.CashServer.Data.Ipc.Autofac;
using IpcData = Brarovo.CashServer.Data.Ipc;
using IpcCommunication = Brarovo.CashServer.Data.Ipc.Autofac.Communication;
using IpcPacket = Brarovo.CashServer.Data.Packets;
using Guests = Brarovo.CashServer.Services.Data.Guests;
using Brarovo.CashServer.Services.Telemetry;
using Brarovo.CashServer.Data.Entities.Events.Sales.Payments;
using Brarovo.CashServer.Services.SideEffects.Payments;
using Brarovo.CashServer.Services.Loyalty;
using Brarovo.CashServer.Services.Data.Exceptions;
using Brarovo.CashServer.Services.EntityBuilders.OrderBillInfos;
using Brarovo.Data.Payments;
using Brarovo.CashServer.Data.Ipc.Autofac.Communication.Dtos;
using Brarovo.CashServer.Services.PreordersWithLoyaltyDiscounts;
using Brarovo.CashServer.Services.Data.Servers.External;
using Brarovo.CashServer.Services.Data.SalesProfiles;
using Brarovo.CashServer.Services.Data.SalesProfiles.Restrictions;
using Brarovo.CashServer.Services.Data.Amounts;
using Brarovo.CashServer.Data.Types.Payments;
using Brarovo.CashServer.Services.Data.MenuCategories;
using Brarovo.CashServer.Data.Entities.CashServerEntities.PriceListEntry;
using Brarovo.CashServer.Services.Data.Times;
using Brarovo.CashServer.Services.Data.ServerHalls;
using Brarovo.CashServer.Services.Data.Halls;
using Brarovo.CashServer.Data.Entities.LocalEntities.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Data.Reserves;
using Brarovo.CashServer.Services.Data.Fiscalization.Taxes;
using Brarovo.CashServer.Utilities.Serialization;
using Brarovo.CashServer.Services.CashDrawers;
using Brarovo.CashServer.Services.Data.CashDrawers.External;
using Brarovo.CashServer.Services.Data.Fiscalization;
using Brarovo.CashServer.Services.SideEffects.Orders;
using Brarovo.CashServer.Utilities.Organization;
using Brarovo.CashServer.Data.Queries.EventLog;
using Brarovo.CashServer.Data.Entities.Events.GlobalErrors;
using Brarovo.CashServer.Services.FastPayment;
using Brarovo.CashServer.Data.Entities.LocalEntities.LocalFiscalization;
using Brarovo.Data.Fiscalization;
using Brarovo.CashServer.Services.POS.EInvoicing;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.IDataExchange;
using Brarovo.Data.Orders.MarkingOfGoods;
using Brarovo.CashServer.Services.Data.CashierCallService;
using Brarovo.CashServer.Services.LocalCustomers;
using Brarovo.CashServer.Exceptions.Discounts;
using Brarovo.CashServer.Services.AggregatorDeliveryStatuses;
using Brarovo.CashServer.CustomerCategories;
using System.Reactive.Linq;
using Brarovo.CashServer.Data.Contracts.Local.Response.Cashless;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ItemSaleEvent = Brarovo.CashServer.Data.ItemSaleEvent;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Represents a service for operations with orders and theirs parts.
    /// </summary>
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        #region Private methods

        #region Common

        /// <summary>
        /// The builder is expected to be a clone of order; token is used for both the reserve save
        /// and the optional order save. Transactions and the reserve are saved even when
        /// needSaveOrder is false, so only the order itself is left to the caller. isReturnPayment
        /// is used only on the bill-cancel path, where it is passed to the discount service.
        /// </summary>
        static void CompleteClonedOrder(IBaseOrder order, IBaseOrderBuilder clonedOrderBuilder, ILockedObjectsToken token, bool needSaveOrder, bool needCancelBill,
            IServiceProvider serviceProvider, bool isReturnPayment = false)
        {
            // Session, close info, storno event, fiscal cheque numbers, VAT invoice data and the
            // fiscal sign are all cleared, so the clone carries none of the source's closing or
            // fiscal state.
            clonedOrderBuilder.SessionId = Guid.Empty;
            clonedOrderBuilder.CloseInfo = null;
            // With a cancelled bill the clone starts as NEW; otherwise it stays in BILL, keeping
            // the prebill it was copied with.
            clonedOrderBuilder.Status = needCancelBill ? OrderStatus.NEW : OrderStatus.BILL;
            clonedOrderBuilder.StornoEvent = null;
            clonedOrderBuilder.BillInProgress = false;
            clonedOrderBuilder.IsShutdownOnClosing = false;
            clonedOrderBuilder.NeedHideOnCashRegister = false;
            // The group falls back to the source itself. Example: cloning A gives B with group A,
            // and cloning B gives C, whose group is still A, because B's GroupOrderInfo is
            // inherited.
            clonedOrderBuilder.SourceOrderInfo = new OrderIdAndNum(order.Id, order.Number);
            clonedOrderBuilder.ReserveId = order.ReserveId;
            clonedOrderBuilder.GroupOrderInfo = order.GroupOrderInfo ?? new OrderIdAndNum(order.Id, order.Number);
            clonedOrderBuilder.RemovedOrderItems.Clear();
            // Only prepay payments survive on the clone; they match the prepay transactions
            // re-pointed to the clone further down.
            clonedOrderBuilder.Payments.RemoveAll(i => !i.Prepay);
            clonedOrderBuilder.FiscalChequeNumbers.Clear();
            clonedOrderBuilder.VatInvoiceInfo = null;
            clonedOrderBuilder.DetailedVatInvoiceInfo = null;
            clonedOrderBuilder.CashRegisterIdPaymentFailed = Guid.Empty;
            clonedOrderBuilder.FiscalDocumentSign = null;
            clonedOrderBuilder.BillCancelledAfterFiscalization = false;

            // Prices, rates, VAT and applied discounts are unfixed first, and only then does the
            // discount service reset the order and its fixed-discount flag.
            if (needCancelBill)
            {
                CancelBill(clonedOrderBuilder, serviceProvider);
                var discountService = serviceProvider.GetService<IDiscountService>();
                discountService.ResetOrder(clonedOrderBuilder, isReturnPayment);
                discountService.ResetHasFixedDiscounts(clonedOrderBuilder);
            }
            else
            {
                // Without bill cancellation the fixed applied discounts are kept as cloned and are
                // only logged, together with every entry id of the clone.
                var fixedDiscounts = clonedOrderBuilder.Discounts.FixedAppliedDiscounts;
                if (fixedDiscounts.Count > 0)
                {
                    var cloneEntryIds = clonedOrderBuilder.Items
                        .SelectMany(item => item.WithAllChildren())
                        .Select(entry => entry.Id)
                        .ToArray();
                    // Each discount is written as its type id, source, total sum and non-zero
                    // per-entry sums in "entryId:sum" form.
                    var fixedDiscountsStr = fixedDiscounts
                        .Select(d =>
                            $"[typeId={d.Discount.Type.Id}; source={d.Discount.Source}; total={d.GetDiscountSum()}; byEntry={string.Join(",", d.GetNonZeroDiscountSumsByOrderEntry().Select(kv => $"{kv.Key}:{kv.Value}"))}]")
                        .ToArray();
                    LogFactory.Instance.GetLogger(typeof(OrderService)).Info($"Storno clone without bill cancel. source={order.ToLogString()}, clone={clonedOrderBuilder.ToLogString()}, cloneEntries=[{string.Join(",", cloneEntryIds)}], fixedAppliedDiscounts=[{string.Join("; ", fixedDiscountsStr)}]");
                }
            }

            // Every entry, children included, gets a new ItemSaleEventId, so sale events recorded
            // for the clone have identifiers different from the source's.
            clonedOrderBuilder.Items.SelectMany(item => item.WithAllChildren()).ForEach(entry => entry.ItemSaleEventId = Guid.NewGuid());
            // Secondary ids are replaced only on choice-binding entries that already have one;
            // null values stay null.
            clonedOrderBuilder.Items.SelectMany(item => item.WithAllChildren()).OfType<IChoiceBindingEntryBuilder>().Where(entry => entry.ItemSaleEventIdSecondary != null).ForEach(entry => entry.ItemSaleEventIdSecondary = Guid.NewGuid());
            // An inherited reserve is rebound to the clone's id and marked Closed; if the reserve
            // is not found among the front entities, this step is skipped.
            if (clonedOrderBuilder.ReserveId != Guid.Empty)
            {
                var serverReserve = serviceProvider.GetService<IEntitiesManager>().FrontEntities.TryGet<IReserveEntity>(clonedOrderBuilder.ReserveId);
                if (serverReserve is not null)
                {
                    var serverReserveBuilder = serverReserve.CreateBuilder();
                    serverReserveBuilder.OrderId = clonedOrderBuilder.Id;
                    serverReserveBuilder.Status = ReserveStatus.Closed;
                    serverReserveBuilder.ToReserve().Save(token);
                }
            }

            // Delivery confirmation and timing are reset only together with the bill, and only for
            // delivery orders.
            if (needCancelBill && clonedOrderBuilder is IDeliveryOrderBuilder deliveryOrderBuilder)
            {
                deliveryOrderBuilder.Delivery.Status = DeliveryStatus.Unconfirmed;
                deliveryOrderBuilder.Delivery.ActualTime = null;
                deliveryOrderBuilder.Delivery.CloseTime = null;
            }

            // All prepay and donation transactions of the source, looked up by the source id, are
            // moved to the clone's id; an empty list makes the move return at once.
            MoveTransactionsToNewOrder(LocalTransactionManager.GetPrepayTransactions(order.Id).Concat<IOrderPaymentTransaction>(LocalTransactionManager.GetDonationTransactions(order.Id)).ToList(), clonedOrderBuilder.Id, serviceProvider);

            CopyBraratroCardAuthorization(order, clonedOrderBuilder);

            if (needSaveOrder)
            {
                clonedOrderBuilder.ToBaseOrder().Save(token);
            }
        }

        /// <summary>
        /// Throws on a null builder. Precheque time and repeat-bill number are cleared, prices,
        /// currency rates and VAT are unfixed through IOrderService, and applied discounts are
        /// unfixed before applicable entries are recalculated. The cast requires Discounts to be a
        /// DiscountsContainer; any other implementation throws InvalidCastException.
        /// </summary>
        static void CancelBill(IBaseOrderBuilder clonedOrderBuilder, IServiceProvider serviceProvider)
        {
            if (clonedOrderBuilder == null)
            {
                throw new ArgumentNullException("clonedOrderBuilder");
            }

            var orderService = serviceProvider.GetService<IOrderService>();

            clonedOrderBuilder.PrechequeTime = null;
            clonedOrderBuilder.RepeatBillNumber = 0;
            orderService.UnfixPrices(clonedOrderBuilder);
            orderService.UnfixCurrencyRates(clonedOrderBuilder);
            orderService.UnfixVat(clonedOrderBuilder);
            ((DiscountsContainer)clonedOrderBuilder.Discounts).UnfixAppliedDiscounts();
            clonedOrderBuilder.UpdateDiscountsApplicableEntries();
        }

        /// <summary>
        /// Selects the session's order payment transactions that belong to order and keeps those
        /// that are prepay transactions; throws on a null order.
        /// </summary>
        static IReadOnlyCollection<IOrderPrepayTransaction> GetPrepayTransactionsBySessionId(IBaseOrder order, Guid sessionId)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            return LocalTransactionManager.GetTransactionsBySessionId<Brarovo.CashServer.Data.OrderPaymentTransaction>(sessionId, entity => order.Id == entity.TransactionOrderId).OfType<IOrderPrepayTransaction>().ToList();
        }

        /// <summary>
        /// Same query as the prepay variant, but it keeps donation transactions instead.
        /// </summary>
        static IReadOnlyCollection<IOrderDonationTransaction> GetDonationTransactionsBySessionId(IBaseOrder order, Guid sessionId)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            return LocalTransactionManager.GetTransactionsBySessionId<Brarovo.CashServer.Data.OrderPaymentTransaction>(sessionId, entity => order.Id == entity.TransactionOrderId).OfType<IOrderDonationTransaction>().ToList();
        }

        /// <summary>
        /// The early return on an empty collection skips both the save and the update-queue call.
        /// Each transaction is changed in place, saved locally, and then a converted copy is queued
        /// for update; the cast requires every transaction to implement IRmsCompatible.
        /// </summary>
        static void MoveTransactionsToNewOrder(IReadOnlyCollection<IOrderPaymentTransaction> transactions, Guid newOrderId, IServiceProvider serviceProvider)
        {
            if (transactions.Count == 0)
            {
                return;
            }

            transactions.ForEach(t => t.TransactionOrderId = newOrderId);

            LocalTransactionManager.SaveTransactions(transactions);
            serviceProvider.GetService<ICashServer>().UpdateTasksQueueManager.AddEntitiesToUpdateQueue(transactions.Select(t => ((IRmsCompatible<Brarovo.Data.OrderPaymentTransaction>)t).ConvertTo()));
        }

        /// <summary>
        /// Keys are target order ids. Example: {X: [t1], Y: []} sets t1 to X and saves one
        /// transaction, while {X: [], Y: []} assigns nothing and returns at the second check,
        /// before any save.
        /// </summary>
        static void MoveTransactionsToNewOrders(IReadOnlyDictionary<Guid, IReadOnlyCollection<IOrderPaymentTransaction>> orderAndTransactions, IServiceProvider serviceProvider)
        {
            if (orderAndTransactions.Count == 0)
            {
                return;
            }
            orderAndTransactions.ForEach(kvp =>
            {
                kvp.Value.ForEach(t => t.TransactionOrderId = kvp.Key);
            });

            var transactions = orderAndTransactions.SelectMany(kvp => kvp.Value).ToList();
            if (transactions.Count == 0)
            {
                return;
            }
            LocalTransactionManager.SaveTransactions(transactions);
            serviceProvider.GetService<ICashServer>().UpdateTasksQueueManager.AddEntitiesToUpdateQueue(transactions.Select(t => ((IRmsCompatible<Brarovo.Data.OrderPaymentTransaction>)t).ConvertTo()));
        }

        #endregion

        #region BuildCloseOrderParams

        /// <summary>
        /// Core values go through the constructor and the presentation and cheque options through
        /// the initializer; nondiscountRoundingSum is 0 unless given.
        /// </summary>
        public IOrderCloseParameters BuildOrderCloseParameters(IUser currentUser, IBaseOrder order, IAuthData authData, ICafeSession cafeSession, ICashDrawer? externalCashDrawer,
            decimal changeSum, Pair<IPaymentType, decimal>? nonCashChange, bool needHideOnCashRegister, OrganizationDetailsInfo organizationDetails,
            PaCompanyDetails paCompanyDetails, ChequeAdditionalInfo chequeAdditionalInfo, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
            TaxationSystem taxationSystem, DateTime closeTime, bool isNeedPrintEInvoiceCheque, decimal nondiscountRoundingSum = 0M)
        {
            return new OrderCloseParameters(currentUser, order, authData, cafeSession, externalCashDrawer,
                orderPrices, orderTaxes, paymentDiscounts, taxationSystem, closeTime, nondiscountRoundingSum)
            {
                ChangeSum = changeSum,
                NonCashChange = nonCashChange,
                NeedHideOnCashRegister = needHideOnCashRegister,
                OrganizationDetails = organizationDetails,
                ChequeAdditionalInfo = chequeAdditionalInfo,
                PaCompanyDetails = paCompanyDetails,
                IsNeedPrintEInvoiceCheque = isNeedPrintEInvoiceCheque
            };
        }

        /// <summary>
        /// Keeps only the payment discounts for which IsProcessedAsDiscount is true; a null
        /// argument throws, and an empty one yields an empty list.
        /// </summary>
        internal static IReadOnlyCollection<IAppliedDiscountItem> GetItemSaleEventPaymentDiscounts(IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts)
        {
            if (paymentDiscounts == null)
                throw new ArgumentNullException(nameof(paymentDiscounts));
            return paymentDiscounts
                .Where(discount => discount.IsProcessedAsDiscount())
                .ToList();
        }

        /// <summary>
        /// Returns false only when no item-sale-event payment discount exists and some payment is
        /// fiscalized as a discount. Example: (false, true) gives false, and each of the other
        /// three combinations gives true.
        /// </summary>
        internal static bool ShouldUseCloseParametersOrderTaxes(bool hasItemSaleEventPaymentDiscount, bool hasFiscalizedAsDiscountPayment)
        {
            return hasItemSaleEventPaymentDiscount || !hasFiscalizedAsDiscountPayment;
        }

        /// <summary>
        /// Products and time-pay services have their own handlers; any other item is cast to a
        /// compound item, and a kind that is not compound throws InvalidCastException.
        /// </summary>
        private static void AddItemSaleEventToLists(IBaseOrder order, IOrderPaymentEvent orderPaymentEvent, bool storno,
            IRootOrderItemBuilder item,
            Action<bool, ItemSaleEvent, IDishOrderEntryBuilder> addEntryWithSaleEvent,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            switch (item)
            {
                case IProductOrderItemBuilder productItem:
                    AddProductItemSaleEventToLists(order, orderPaymentEvent, storno, productItem, addEntryWithSaleEvent, discounts, orderPrices, orderTaxes);
                    break;
                case ITimePayServiceOrderItemBuilder timepayService:
                    AddServiceItemSaleEventToLists(order, orderPaymentEvent, storno, timepayService, addEntryWithSaleEvent, discounts, orderPrices, orderTaxes);
                    break;
                default:
                    AddCompoundItemSaleEventToLists(order, orderPaymentEvent, storno, (ICompoundOrderItemBuilder)item, addEntryWithSaleEvent, discounts, orderPrices, orderTaxes);
                    break;
            }
        }

        private static void AddProductItemSaleEventToLists(IBaseOrder order, IOrderPaymentEvent orderPaymentEvent, bool storno,
            IProductOrderItemBuilder productItem, Action<bool, ItemSaleEvent, IDishOrderEntryBuilder> addEntryWithSaleEvent,
            IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
        {
            // The product item is passed as both the root item and the entry. PrechequeGuestNum is
            // the position of the item's guest in order.Guests, and ProductSizeId is null when the
            // item has no size.
            var itemSaleEvent = new ItemSaleEvent(order, orderPaymentEvent, productItem, productItem, storno, discounts, orderPrices, orderTaxes)
            {
                PrechequeGuestNum = order.Guests.IndexOf(guest => guest.Id == productItem.GuestId),
                ProductSizeId = productItem.ProductSize?.Id
            };
            // The callback receives whether the entry is deleted, its sale event and the entry
            // itself, so deleted entries are reported too and are not filtered here.
            addEntryWithSaleEvent(productItem.IsDeleted(), itemSaleEvent, productItem);
            foreach (var entry in productItem.ChoiceBindingEntries)
            {
                // Each choice-binding entry gets its own sale event that refers to the product's
                // event as its parent.
                addEntryWithSaleEvent(entry.IsDeleted(), new ItemSaleEvent(order, orderPaymentEvent, productItem, entry, storno, itemSaleEvent, discounts, orderPrices, orderTaxes), entry);
            }
        }
        #endregion
    }
    #endregion
}
