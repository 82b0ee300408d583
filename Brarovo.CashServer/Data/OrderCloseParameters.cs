/*
 * Gathers everything needed to close an order's bill and then stamps it onto the order's payment
 * event. A constructor either takes a ready event or finds the stored server event for the order,
 * building a new one when none exists, and it sorts the payment discounts into two groups.
 * Payments arrive through AddTransaction, which keeps the transaction list and the per-type totals
 * in step. SubstractChange takes the change out of both, SetDocumentPaymentItem records the
 * document payment, and BuildPaymentEvent copies sums, discounts, write-off data, coupons and the
 * close time into the event. Once AtEmployeesExpense has run, SetDocumentPaymentItem throws.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Brarovo.CashServer.Data.DI;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using WriteoffPaymentItem = Brarovo.CashServer.PaymentSystem.WriteoffPaymentItem;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Параметры, передаваемые в метод закрытия счета
    /// </summary>
    [Serializable]
    public class OrderCloseParameters : IOrderCloseParameters
    {
        /// <summary>
        /// The manager is resolved from the DI container on every access rather than cached.
        /// </summary>
        private static IEventsManager EventsManager
        {
            get { return DiHelper.Container.Resolve<IEventsManager>(); }
        }

        /// <summary>
        /// Сумма сдачи
        /// </summary>
        public decimal ChangeSum { get; set; }

        /// <summary>
        /// Set at construction and replaceable through UpdateCloseTime. BuildPaymentEvent writes it
        /// into the event, and GetCloseInfo writes it into the close info.
        /// </summary>
        private DateTime CloseTime { get; set; }

        /// <summary>
        /// Holds every added transaction, including ones processed as discounts. SubstractChange
        /// edits their sums in place.
        /// </summary>
        public List<IOrderPaymentTransaction> PaymentTransactions { get; } = new List<IOrderPaymentTransaction>();

        public List<IAggregatorCommissionTransaction> AggregatorCommissionTransactions { get; } = new List<IAggregatorCommissionTransaction>();

        /// <summary>
        /// Per-type totals only of transactions not processed as discounts. SubstractChange lowers
        /// these totals together with the transaction sums.
        /// </summary>
        public AmountMap<TransactionType> PaymentByType { get; } = new AmountMap<TransactionType>();

        /// <summary>
        /// Сумма для оплаты сменой безналичными
        /// Тип оплаты безналичными и их сумма должны быть изначально добавлены в <see cref="PaymentByType"/>
        /// </summary>
        public Pair<IPaymentType, decimal>? NonCashChange { get; set; }

        /// <summary>
        /// Событие закрытия, созданное по инфо о счете
        /// </summary>
        public IOrderPaymentEvent PaymentEvent { get; }

        public bool NeedOpenDrawer { get; set; } = true;

        /// <summary>
        /// Only AtEmployeesExpense sets this, and nothing here clears it. While it is true,
        /// SetDocumentPaymentItem throws.
        /// </summary>
        private bool atEmployeeExpense = false;

        /// <summary>
        /// Stays null until SetDocumentPaymentItem runs. It decides IsWriteoff, the write-off
        /// branch of BuildPaymentEvent and what GetCloseInfo reports.
        /// </summary>
        private IPaymentItem documentPaymentItem;

        /// <summary>
        /// Пользователь, закрывший счет
        /// </summary>
        public IUser Cashier { get; }

        /// <summary>
        /// Внешний денежный ящик
        /// </summary>
        public ICashDrawer ExternalCashDrawer { get; }

        public bool NeedHideOnCashRegister { get; set; }

        public bool IsNeedPrintEInvoiceCheque { get; set; }

        public OrganizationDetailsInfo OrganizationDetails { get; set; }

        public PaCompanyDetails PaCompanyDetails { get; set; }

        public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

        public DeliveryCancellationParams DeliveryCancellation { get; set; }

        public TaxationSystem TaxationSystem { get; }

        /// <summary>
        /// Read from PaymentEvent, which both public constructors always set.
        /// </summary>
        public Guid OrderId => PaymentEvent.OrderId;
        public IOrderPrices OrderPrices { get; }
        public IOrderTaxes OrderTaxes { get; }

        /// <summary>
        /// Скидки, примененные к платежам заказа и фискализируемые отдельными чеками
        /// </summary>
        public IReadOnlyCollection<IAppliedDiscountItem> DiscountsForPaymentsProcessedAsDiscount { get; }

        /// <summary>
        /// Скидки, примененные к платежам заказа и отнесенные к скидкам на весь чек
        /// </summary>
        public IReadOnlyCollection<IAppliedDiscountItem> DiscountsForPaymentsFiscalizedAsDiscount { get; }

        /// <summary>
        /// Both public constructors share this one. Prices and taxes are required, while a null
        /// cashier is accepted.
        /// </summary>
        private OrderCloseParameters(IUser cashier, IOrderPrices orderPrices, IOrderTaxes orderTaxes, DateTime closeTime)
        {
            if (orderPrices == null) throw new ArgumentNullException(nameof(orderPrices));
            if (orderTaxes == null) throw new ArgumentNullException(nameof(orderTaxes));
            Cashier = cashier;
            OrderPrices = orderPrices;
            OrderTaxes = orderTaxes;
            CloseTime = closeTime;
        }

        /// <summary>
        /// Uses the given payment event as is. Every payment discount goes into the
        /// processed-as-discount group without filtering, and none count as fiscalized.
        /// </summary>
        public OrderCloseParameters(IUser cashier, IOrderPaymentEvent paymentEvent, decimal changeSum, bool needHideOnCashRegister,
            IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
            DateTime closeTime) : this(cashier, orderPrices, orderTaxes, closeTime)
        {
            if (paymentEvent == null) throw new ArgumentNullException(nameof(paymentEvent));
            PaymentEvent = paymentEvent;
            ChangeSum = changeSum;
            NeedHideOnCashRegister = needHideOnCashRegister;
            DiscountsForPaymentsProcessedAsDiscount = paymentDiscounts;
            DiscountsForPaymentsFiscalizedAsDiscount = Array.Empty<IAppliedDiscountItem>();
        }

        public OrderCloseParameters(IUser cashier, IBaseOrder order, IAuthData closeAuth, ICafeSession cafeSession, ICashDrawer externalCashDrawer,
            IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, TaxationSystem taxationSystem,
            DateTime closeTime, decimal nondiscountRoundingSum = 0m) : this(cashier, orderPrices, orderTaxes, closeTime)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));
            // When a stored server payment event exists for this order id, it is reused, so no
            // second event is built.
            var paymentEvent = EventsManager.SelectServerEvent<OrderPaymentEvent>(entity => entity.OrderId == order.Id);
            if (paymentEvent != null)
            {
                PaymentEvent = paymentEvent;
            }
            else
            {
                // For the guest count, a delivery order counts as 1 and any other order as its
                // number of grouped orders. A DeletionCloseParameters instance whose order has
                // items subtracts one, so 3 grouped orders give 2.
                var guestNum = order is IDeliveryOrder ? 1 : order.GetGroupedOrders().Count();
                if (this is DeletionCloseParameters && order.Items.Count > 0)
                {
                    guestNum--;
                }
                PaymentEvent = new OrderPaymentEvent(cashier, order, closeAuth, cafeSession, order.AppliedPriceCategory, guestNum, orderPrices,
                    orderTaxes, order.Waiter.TryGetWaiterTeam(), order.GetMaxGuestsCountInGroup());
            }


            ExternalCashDrawer = externalCashDrawer;
            TaxationSystem = taxationSystem;
            // Sorts the payment discounts by the two predicates into the two read-only
            // collections. A null paymentDiscounts makes the LINQ Where throw
            // ArgumentNullException.
            DiscountsForPaymentsProcessedAsDiscount = paymentDiscounts
                .Where(d => d.IsProcessedAsDiscount())
                .ToList();
            DiscountsForPaymentsFiscalizedAsDiscount = paymentDiscounts
                .Where(d => d.IsFiscalizedAsDiscount())
                .ToList();
            NondiscountRoundingSum = nondiscountRoundingSum;
        }

        /// <summary>
        /// Сумма, на которую были начислены скидки ко всему чеку, но при этом они не влияют на сумму, которую платит клиент
        /// </summary>
        public decimal NondiscountRoundingSum { get; }

        private void AssertNotAtEmloyeesExpense()
        {
            if (atEmployeeExpense)
            {
                throw new BrarovoException(CashServerLocalResources.OrderHasEmployeesExpensePayment);
            }
        }


        /// <summary>
        /// A transaction processed as a discount is listed but kept out of PaymentByType, so the
        /// per-type totals cover only the other transactions.
        /// </summary>
        public void AddTransaction(IOrderPaymentTransaction paymentTransaction)
        {
            if (!paymentTransaction.IsProcessedAsDiscount())
            {
                PaymentByType.Add(paymentTransaction.Type, paymentTransaction.Sum);
            }

            PaymentTransactions.Add(paymentTransaction);
        }

        /// <summary>
        /// This is true only for the concrete WriteoffPaymentItem, while BuildPaymentEvent tests
        /// the IWriteoffPaymentItem interface.
        /// </summary>
        public bool IsWriteoff => documentPaymentItem is WriteoffPaymentItem;

        public void AtEmployeesExpense(IBaseOrder order)
        {
            // Rejects the order if any item, child items included, has a dish marked for purchase,
            // and the error message carries the order number. The flag is set only after this
            // check passes.
            if (order.Items.WithIncludedChildren().Any(i => i.Dish.IsForPurchase)) 
                throw new BrarovoException(string.Format(CashServerLocalResources.ItemsForPurchaseError, order.Number));
            atEmployeeExpense = true;
        }

        public virtual IOrderPaymentEvent BuildPaymentEvent(IBaseOrder order)
        {
            // The change is recorded first. Each call then builds a fresh per-type map from the
            // current totals.
            PaymentEvent.SetChangeSum(ChangeSum);
            var map = new AmountMap<TransactionType>();
            // Keeps only the types that have at least one transaction not processed as a discount.
            // A type present in PaymentByType without such a transaction is left out of the event.
            foreach (var key in PaymentByType.GetKeys()
                .Where(key => PaymentTransactions.Any(t => t.Type.Equals(key) && !t.IsProcessedAsDiscount())))
            {
                map.Add(key, PaymentByType.GetAmount(key));
            }
            PaymentEvent.SetPaymentByType(map);
            if (order.FiscalChequeNumbers.Any())
            {
                PaymentEvent.SetFiscalChequeNumbers(order.FiscalChequeNumbers.ToArray());
            }

            // With a write-off document, the event gets the reason, employee, ratio and
            // destination store, and a null ratio becomes 0. Otherwise the discount data and order
            // sums are filled in below.
            var writeOff = documentPaymentItem as IWriteoffPaymentItem;
            if (writeOff != null)
            {
                PaymentEvent.SetWritOffFields(writeOff.Reason, writeOff.Employee, writeOff.Ratio ?? 0, writeOff.DestinationStore);
            }
            else
            {
                // The discount data is the order's fixed discounts plus the payment discounts
                // processed as discounts, minus the rounding and service-fee-increase discounts.
                // Those excluded discounts also lower OrderSum. These casts need PaymentEvent to
                // be an OrderPaymentEvent.
                var appliedDiscounts = order.Discounts.FixedAppliedDiscounts
                    .Concat(DiscountsForPaymentsProcessedAsDiscount)
                    .ToList();
                var fiscalizedDiscounts = order.Discounts.FixedAppliedDiscounts
                    .Where(discount => discount.IsRoundDiscountOrServiceFeeIncrease())
                    .ToList();
                PaymentEvent.DiscountData = appliedDiscounts
                    .Except(fiscalizedDiscounts)
                    .ToList();
                ((OrderPaymentEvent) PaymentEvent).OrderSum = ServiceFactory.Instance.Orders.GetFullSum(order) - fiscalizedDiscounts.GetDiscountSum();
                ((OrderPaymentEvent)PaymentEvent).OrderSumAfterDiscount = ServiceFactory.Instance.Orders.GetResultSum(order, null, null, null)
                                                                          - DiscountsForPaymentsProcessedAsDiscount.GetDiscountSum();

                // This applies only when VatInvoiceParameters exists and IsSplitVat is true. The
                // split VAT sum for the whole order is then subtracted as well.
                if (order.VatInvoiceParameters?.IsSplitVat == true)
                {
                    ((OrderPaymentEvent) PaymentEvent).OrderSumAfterDiscount -=
                        ServiceFactory.Instance.Orders.GetSplitVatSumForWholeOrder(order, OrderPrices, OrderTaxes);
                }
            }


            // When the order has no included items left and the group info points at this very
            // order, the guest count on the event is reset.
            if (!ServiceFactory.Instance.Orders.GetIncludedItems(order).Any() && PaymentEvent.GroupOrderInfo.OrderId == PaymentEvent.OrderId)
            {
                PaymentEvent.ResetGuestNum();
            }
            // Copies the external number, origin, comment and public external data, then the
            // applied coupons. A null coupon list counts as empty, and each applied coupon is
            // passed on as its number and series.
            PaymentEvent.Update(order.ExternalNumber, order.OriginName, order.Comment, order.GetPublicExternalData());
            ((OrderPaymentEvent) PaymentEvent).SetCouponsInfo(
                (order.BraratroCard51Info.Coupons ?? Enumerable.Empty<ICard51CouponInfo>()).Where(c => c.Applied)
                .Select(c => new AppliedCoupon(c.Number, c.Series))
                .ToList<IAppliedCoupon>());

            // The close time is stamped last, so the event gets whatever time an earlier
            // UpdateCloseTime set.
            PaymentEvent.SetCloseTime(CloseTime);

            return PaymentEvent;
        }

        public IOrderCloseInfo GetCloseInfo()
        {
            // A new snapshot is built on each call. Its payment item is null if
            // SetDocumentPaymentItem never ran.
            return new OrderCloseInfo(Cashier, ChangeSum, documentPaymentItem, TaxationSystem, CloseTime);
        }

        public void UpdateCloseTime(DateTime newCloseTime)
        {
            CloseTime = newCloseTime;
        }

        /// <summary>
        /// Takes ChangeSum out of positive transactions whose type can give change or allows card
        /// donation, in list order, lowering each transaction and its type total. Example: change
        /// of 30 over cash 20 and then card 50 leaves cash at 0 and card at 40.
        /// </summary>
        internal void SubstractChange(IBaseOrder order)
        {
            if (ChangeSum > 0)
            {
                decimal leftChange = ChangeSum;

                foreach (IOrderPaymentTransaction paymentTransaction in PaymentTransactions
                    .Where(t => t.Sum > 0 && (t.PaymentType.CanGiveChange || t.PaymentType.IsDonationByCardAvailableFor(order))))
                {
                    if (paymentTransaction.Sum > leftChange)
                    {
                        paymentTransaction.Sum -= leftChange;
                        // The total for the type is lowered by the same amount as the transaction.
                        PaymentByType.SetAmount(paymentTransaction.Type, PaymentByType.GetAmount(paymentTransaction.Type) - leftChange);
                        leftChange = 0;
                    }
                    else
                    {
                        leftChange -= paymentTransaction.Sum;
                        // Lowers the type total by the amount of this one transaction only.
                        PaymentByType.SetAmount(paymentTransaction.Type, PaymentByType.GetAmount(paymentTransaction.Type) - paymentTransaction.Sum);
                        paymentTransaction.Sum = 0;
                    }

                    // Any currency sum is recomputed from the reduced base sum at the stored rate.
                    if (paymentTransaction.CurrencyInfo != null)
                    {
                        paymentTransaction.CurrencyInfo.Sum = CurrencyHelper.GetSumInAdditionalCurrency(paymentTransaction.CurrencyInfo.Currency.ConvertTo(),
                            paymentTransaction.CurrencyInfo.Rate,
                            paymentTransaction.Sum);
                    }
                }

                // Change left over after all eligible transactions means they could not cover it,
                // so closing fails with an error.
                if (leftChange > 0)
                {
                    throw new BrarovoException(CashServerLocalResources.NotEnoughMoneyForChangeError);
                }
            }
        }

        public void SetDocumentPaymentItem(IPaymentItem paymentItem)
        {
            // The check runs before anything is stored. An employee-expense close therefore keeps
            // no document payment item, and the event's document type is not touched.
            AssertNotAtEmloyeesExpense();
            documentPaymentItem = paymentItem;
            PaymentEvent.SetDocumentPaymentType(paymentItem.Type);
        }
    }
}
