/*
 * Builds the data for a VAT invoice from an order, its prices and its applied discounts. The
 * constructor checks its arguments, stores the header values and then calls UpdateItems, which
 * rebuilds both item collections. Dish rows come first, ordered by guest rank, and service-fee
 * rows follow them. All rows are then grouped by tax category into numbered consolidated rows.
 * UpdateItems is public, so it can be called again later to rebuild OrderItems and
 * ConsolidatedItems together from new input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Информация по счёт-фактуре (позиции заказа, проценты НДС)
    /// </summary>
    public sealed class VatInvoiceInfo
    {
        /// <summary>
        /// ID покупателя
        /// </summary>
        public System.Guid CustomerId { get; }

        /// <summary>
        /// Номер чека
        /// </summary>
        public string ChequeNumber { get; }

        /// <summary>
        /// Номер счёт-фактуры
        /// </summary>
        public string Number { get; }

        /// <summary>
        /// Номер регистра фискализации
        /// </summary>
        public string FiscalRegisterNumber { get; }

        /// <summary>
        /// Признак оригинала документа
        /// </summary>
        public bool IsOriginal { get; }

        /// <summary>
        /// Признак электронной счёт-фактуры
        /// </summary>
        public bool IsEInvoice { get; }

        /// <summary>
        /// Коллекция позиций заказа
        /// </summary>
        public IReadOnlyCollection<VatInvoiceOrderItem> OrderItems { get; private set; }

        /// <summary>
        /// Коллекция сгруппированных позиций
        /// </summary>
        public IReadOnlyCollection<ConsolidatedVatInvoiceItem> ConsolidatedItems { get; private set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VatInvoiceInfo"/>
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="orderPrices">Информация о ценах позиций заказа</param>
        /// <param name="discounts">Применённые скидки</param>
        /// <param name="customerId">ID покупателя</param>
        /// <param name="chequeNumber">Номер чека</param>
        /// <param name="vatInvoiceNumber">Номер документа</param>
        /// <param name="isOriginal">Признак оригинала документа</param>
        /// <param name="fiscalRegisterNumber">Номер регистра фискализации</param>
        /// <param name="isEInvoice">Признак электронной счет-фактуры</param>
        public VatInvoiceInfo(
            IBaseOrder order,
            IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            Guid customerId,
            string chequeNumber,
            string vatInvoiceNumber,
            bool isOriginal,
            string fiscalRegisterNumber,
            bool isEInvoice)
        {
            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if(orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }
            if(discounts == null)
            {
                throw new ArgumentNullException(nameof(discounts));
            }
            // Only the invoice number is validated among the strings; chequeNumber and
            // fiscalRegisterNumber may be null or empty.
            if (vatInvoiceNumber.IsNullOrWhiteSpace())
            {
                throw new ArgumentNullException(nameof(vatInvoiceNumber));
            }
            
            CustomerId = customerId;
            ChequeNumber = chequeNumber;
            Number = vatInvoiceNumber;
            IsOriginal = isOriginal;
            FiscalRegisterNumber = fiscalRegisterNumber;
            IsEInvoice = isEInvoice;
            // Header values are assigned before this call, so the item collections are the last
            // thing built.
            UpdateItems(order, orderPrices, discounts);
        }

        /// <summary>
        /// Builds one consolidated row from the entries of one tax group by summing their net and
        /// gross sums. For example, entries with SumWithoutVat 100 and 50 give Sum 150. A null
        /// category gets the localized "without tax category" description and a VatPercent of 0.
        /// Each call creates a new Guid, so a rebuild gives every row a new ID.
        /// </summary>
        private static ConsolidatedVatInvoiceItem GetVatInvoiceConsolidatedItemInfo(
            ITaxCategory taxCategory,
            IList<VatInvoiceOrderItem> orderItems,
            int number)
        {
            if(orderItems == null)
            {
                throw new ArgumentNullException(nameof(orderItems));
            }

            var sum = orderItems.Sum(entry => entry.SumWithoutVat);
            var sumWithVat = orderItems.Sum(entry => entry.SumWithVat);

            return new ConsolidatedVatInvoiceItem(Guid.NewGuid(), taxCategory?.ConvertTo())
            {
                Description = taxCategory != null ? taxCategory.Name : CommonLocalResources.WithoutTaxCategory,
                Num = number,
                Sum = sum,
                SumWithVat = sumWithVat,
                VatPercent = taxCategory?.VatPercent ?? 0
            };
        }

        public void UpdateItems(IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
        {
            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if(orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }
            if(discounts == null)
            {
                throw new ArgumentNullException(nameof(discounts));
            }
            // Service-fee increases are left out of the discounts applied to dishes because they
            // are added below as their own invoice rows.
            var appliedDiscountsWithoutServiceFee = discounts.Where(d => !d.IsServiceFeeIncrease()).ToArray();
            // Discounts derived from payments treated as discounts are combined with the
            // non-service-fee discounts. This combined list is what each dish entry's net and
            // result sums are computed from.
            var appliedDiscountsWithoutServiceFeeWithPaymentsAsDiscount = DiscountHelper
                                                                          .GetDiscountsForPaymentsAsDiscount(order, appliedDiscountsWithoutServiceFee, orderPrices, true)
                                                                          .StartWith(appliedDiscountsWithoutServiceFee)
                                                                          .ToList();

            // The join with order.Guests is an inner join, so items whose GuestId matches no guest
            // are dropped. Guest groups are sorted by OrderRank, and each item is expanded through
            // WithIncludedChildren, with one row per expanded entry. The query is deferred and
            // only runs when it is materialized below.
            var results = from @group in ServiceFactory.Instance.Orders.GetIncludedItems(order).GroupBy(orderItem => orderItem.GuestId)
                                              .Join(order.Guests,
                                                    itemsByGuestId => itemsByGuestId.Key, guest => guest.Id, (itemsByGuestId, guest) => new {itemsByGuestId, guest})
                                              .OrderBy(a => a.guest.OrderRank)
                          from orderItem in @group.itemsByGuestId
                          from orderEntry in orderItem.WithIncludedChildren()
                          select new VatInvoiceOrderItem(orderEntry.GetEntryName(),
                                                         orderPrices[orderEntry].PayableAmount,
                                                         orderEntry.Dish.MeasuringUnit?.Name ?? string.Empty,
                                                         orderPrices[orderEntry].Price,
                                                         GetDishSumWithAppliedDiscountWithoutVat(orderEntry, order, orderPrices, appliedDiscountsWithoutServiceFeeWithPaymentsAsDiscount),
                                                         ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, appliedDiscountsWithoutServiceFeeWithPaymentsAsDiscount, order, orderPrices),
                                                         ServiceFactory.Instance.Products.GetTaxCategory(orderEntry.Dish, order.OrderType, orderPrices[orderEntry].TaxationSystem));

            // Each service-fee increase becomes one row with amount 1 and no tax category, and its
            // price and both sums are the negated discount sum. For example, a GetDiscountSum of
            // -30 gives 30 in all three. Because the category is null, these rows fall into the
            // null-category consolidated group.
            var serviceFeeData = discounts.Where(d => d.IsServiceFeeIncrease())
                                          .ToList()
                                          .Select(serviceFee => new { serviceFee, sum = -serviceFee.GetDiscountSum() })
                                          .Select(a => new VatInvoiceOrderItem(a.serviceFee.Discount.Type.Name, 1, string.Empty, a.sum, a.sum, a.sum, null));

            // Materializes the deferred query once, with dish rows placed before service-fee rows.
            OrderItems = results.Concat(serviceFeeData).ToList();

            // The counter is incremented inside the Select lambda, so consolidated rows are
            // numbered 1, 2, 3… in the order their tax categories first appear in OrderItems.
            var vatInvoiceItemNumber = 0;

            // Tax categories are matched with EntityEqualityComparer rather than by reference. The
            // immediate ToList runs the lambda once per group, which fixes the numbering.
            ConsolidatedItems = OrderItems.GroupBy(items => items.TaxCategory, EntityEqualityComparer<ITaxCategory>.Default)
                .Select(taxAndEntries => GetVatInvoiceConsolidatedItemInfo(taxAndEntries.Key, taxAndEntries.ToList(), ++vatInvoiceItemNumber)).ToList();
        }
        
        /// <summary>
        /// Returns an entry's cost after its share of the discounts, without VAT. When VAT is not
        /// included in the price, the discounted cost is returned unchanged.
        /// </summary>
        private static decimal GetDishSumWithAppliedDiscountWithoutVat(IDishOrderEntry orderEntry, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems)
        {
            var entryCostWithDiscount = orderPrices[orderEntry].Cost - appliedDiscountItems.GetDiscountSumFor(orderEntry);
            if(!orderEntry.IsVatIncluded(order))
            {
                return entryCostWithDiscount;
            }

            // Don't use orderPrices.GetVatAmount because it gets total value from the head order.
            var vatPercent = ServiceFactory.Instance.Orders.GetOrderEntryVatPercent(orderEntry, order.OrderType, orderPrices[orderEntry].TaxationSystem);
            // The VAT part is taken out of a VAT-inclusive amount as sum × p / (100 + p) and
            // rounded by currency rules. For example, 120 at 20% gives 120 × 20 / 120 = 20, so the
            // method returns 100.
            return entryCostWithDiscount - CurrencyHelper.CurrencySpecificFractionalMoneyRound(entryCostWithDiscount * vatPercent / (100 + vatPercent));
        }
    }
}
