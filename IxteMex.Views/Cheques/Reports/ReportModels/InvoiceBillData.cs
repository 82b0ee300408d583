/*
 * Builds the data for an invoice bill: one row per dish entry of an order, plus the header fields
 * for supplier, customer, number, date and currency. The constructor checks its three arguments
 * and fills the rows and the header independently. Rows are priced from price, discount and tax
 * results that are computed once per order and shared by all rows. Header fields come from the
 * corporate properties, the order number and a customer entity looked up by the id in the VAT
 * invoice parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Currency;
using IxteMex.Views.Cheques.Reports.DataModels;
using IxteMex.Views.Properties;
using Brarovo.CashServer.Services.Extensions;
using IDishOrderEntry = Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry;

namespace IxteMex.Views.Cheques.Reports.ReportModels
{
    /// <summary>
    /// Базовый и дополнительный разделы накладной 
    /// без кухоного и операционного, с требуемыми полями
    /// по ГОСТ Р 7.0.97-2016.
    /// </summary>
    public sealed class InvoiceBillData
    {
        public IList<InvoiceBillTemplateItem> InvoiceBillTemplateItems { get; private set; }

        public InvoiceBillTemplateProperties InvoiceBillTemplateProperties { get; private set; }

        public InvoiceBillData
        (
            IBaseOrder order,
            VatInvoiceParameters vatInvoiceParameters,
            IFrontCorporatedProperties corporatedProps
        )
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (vatInvoiceParameters == null)
            {
                throw new ArgumentNullException(nameof(vatInvoiceParameters));
            }
            if (corporatedProps == null)
            {
                throw new ArgumentNullException(nameof(corporatedProps));
            }

            // Rows and header do not depend on each other, so their order does not matter. Both
            // read services through ServiceFactory.Instance.
            InvoiceBillTemplateItems = CreateInvoiceBillTemplateItems(order);
            InvoiceBillTemplateProperties = CreateInvoiceBillTemplateProperties(order, vatInvoiceParameters, corporatedProps);
        }

        private static IList<InvoiceBillTemplateItem> CreateInvoiceBillTemplateItems(IBaseOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // Discounts are applied to the computed prices, and taxes need both prices and
            // discounts. The calls must stay in this order.
            var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
            var appliedDiscountItems = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToArray();
            var orderTaxes = ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscountItems);

            // OfType keeps only IDishOrderEntry items. Any other included entries get no row. Each
            // kept entry becomes exactly one row, in the order GetIncludedItems returns them.
            return ServiceFactory.Instance.Orders.GetIncludedItems(order).OfType<IDishOrderEntry>().Select(orderItem =>
            {
                var name = orderItem.GetEntryName();
                var measuringUnitName = orderItem.Dish.MeasuringUnit.Name;
                var measuringUnitCode = orderItem.Dish.MeasuringUnit.Code;
                var amount = orderItem.Amount;
                // The price before discounts, taken from the price info computed above for this
                // entry.
                var priceWithoutDiscount = orderPrices[orderItem].Price;
                // The discount text, packing type and history number columns are always left
                // empty.
                var discountInfo = string.Empty;
                var taxVatPercent = orderTaxes[orderItem].VatPercent;
                // When VAT is part of the price, the included VAT share is taken from the entry's
                // sum. Otherwise the separately charged tax sum is used.
                var taxVatSum = orderItem.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat)
                    ? ServiceFactory.Instance.Orders.GetIncludedVatSumForOrderEntry(orderItem, order, orderPrices, appliedDiscountItems, orderTaxes)
                    : ServiceFactory.Instance.Orders.GetExcludedTaxSumForOrderEntry(orderItem, order, orderPrices, orderTaxes, false);
                var priceResult = ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderItem, order, orderPrices, appliedDiscountItems, orderTaxes);
                // The row's amount without VAT. For example, a result sum of 120 with a VAT sum of
                // 20 gives 100.
                var priceResultWithoutTaxVat = priceResult - taxVatSum;
                var packingTypeCode = string.Empty;
                var packingTypeName = string.Empty;
                var historyNumber = string.Empty;

                return new InvoiceBillTemplateItem(
                    name,
                    measuringUnitName,
                    measuringUnitCode,
                    amount,
                    priceWithoutDiscount,
                    priceResultWithoutTaxVat,
                    discountInfo,
                    taxVatPercent,
                    taxVatSum,
                    priceResult,
                    packingTypeCode,
                    packingTypeName,
                    historyNumber);
            }).ToList();
        }

        private static InvoiceBillTemplateProperties CreateInvoiceBillTemplateProperties(
            IBaseOrder order,
            VatInvoiceParameters vatInvoiceParameters,
            IFrontCorporatedProperties corporatedProps)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (vatInvoiceParameters == null)
            {
                throw new ArgumentNullException(nameof(vatInvoiceParameters));
            }
            if (corporatedProps == null)
            {
                throw new ArgumentNullException(nameof(corporatedProps));
            }

            // Invariant culture keeps the printed number free of locale-specific formatting.
            var invoiceNumber = order.Number.ToString(CultureInfo.InvariantCulture);
            // The invoice date is the local time at which this data is built, not a time taken
            // from the order.
            var invoiceDateTime = DateTime.Now;
            var deliveryNoteNumber = string.Empty;
            // No delivery note is linked, so its number is empty and its date null.
            DateTime? deliveryNoteDate = null;

            var supplierName = corporatedProps.LegalName;
            var supplierAddress = corporatedProps.LegalAddress;
            // Both the legal and the mailing address are filled from LegalAddress.
            var supplierMailingAddress = corporatedProps.LegalAddress;
            var supplierInn = corporatedProps.TaxId;
            var supplierKpp = corporatedProps.AccountingReasonCode;

            // Only the registration number is turned from null into an empty string. The other
            // supplier fields pass through unchanged.
            var supplierOkpoCode = corporatedProps.RegistrationNumber ?? string.Empty;
            var supplierOkpoDate = corporatedProps.RegistrationDate;
            var supplierDirector = corporatedProps.Leader;
            var supplierAccountant = corporatedProps.Accountant;

            // If the customer entity has no counteragent, every customer field below becomes null
            // through the null-conditional access.
            var customer = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(vatInvoiceParameters.CustomerId).Counteragent;
            var customerName = customer?.Name;
            var customerMailingAddress = customer?.Address;
            // Both customer addresses come from the single Address field, and the tax id is taken
            // from Code.
            var customerAddress = customer?.Address;
            var customerInn = customer?.Code;
            var customerKpp = customer?.AccountingReasonCode;

            // The currency's full name comes from CurrencyHelper's current provider, while the
            // code comes from the corporate properties.
            var currencyNameAndCodeFormat = string.Format(Resources.InvoiceBillCurrencyNameAndCodeFormat,
                    CurrencyHelper.GetFullName(CurrencyHelper.CurrencyProvider.Currency),
                    corporatedProps.Currency.Code);


            return new InvoiceBillTemplateProperties(
            invoiceNumber,
            invoiceDateTime,
            deliveryNoteNumber,
            deliveryNoteDate,
            supplierName,
            supplierAddress,
            supplierMailingAddress,
            supplierInn,
            supplierKpp,
            supplierOkpoCode,
            supplierOkpoDate,
            supplierDirector,
            supplierAccountant,
            customerName,
            customerMailingAddress,
            customerAddress,
            customerInn,
            customerKpp,
            currencyNameAndCodeFormat
            );
        }
    }
}
