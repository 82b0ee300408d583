/*
 * Assembles the data behind a VAT invoice printout from an order and invoice parameters. The
 * constructor checks that both are given and that the order has close info. It then builds four
 * parts in turn: general header data, customer and seller details with totals, numbered item lines
 * and consolidated lines. Items and consolidated lines come from the parameters' calculation
 * methods, and CreateCustomerInfo repeats the consolidated calculation to get its totals. The
 * parts are kept in read-only fields behind get-only properties, so nothing changes after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Phone;
using IxteMex.Localization.Resources;
using IxteMex.Views.Cheques.Reports.DataModels;

namespace IxteMex.Views.Cheques.Reports.ReportModels
{
    public sealed class VatInvoiceDataModel
    {
        /// <summary>
        /// Set once in the constructor and returned unchanged by the matching properties.
        /// </summary>
        private readonly GeneralInfo generalInfo;
        private readonly CustomerInfo customerInfo;
        private readonly ICollection<OrderItemInfo> items;
        private readonly ICollection<ConsolidatedOrderItemInfo> consolidatedItems;

        public VatInvoiceDataModel(VatInvoiceParameters vatInvoiceParameters, IBaseOrder order)
        {
            if (vatInvoiceParameters == null)
            {
                throw new ArgumentNullException(nameof(vatInvoiceParameters));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // The close time feeds the header date below, so an order without CloseInfo is
            // rejected here.
            if (order.CloseInfo == null)
            {
                throw new ArgumentException("order.CloseInfo cannot be null");
            }

            // The last fiscal cheque number is used; with none recorded, LastOrDefault gives the
            // element type's default.
            var fiscalCheqeNum = order.FiscalChequeNumbers.LastOrDefault();

            // Payment type names are joined with a comma and space, so payments named Cash and
            // Card give "Cash, Card". The print date is today's short date in the current culture.
            generalInfo = new GeneralInfo(
                    order.GetPaymentItems().Select(p => p.BaseType.Name).Join(", "),
                    ServiceFactory.Instance.Config.CorporatedProps.Leader,
                    vatInvoiceParameters.Number,
                    fiscalCheqeNum,
                    vatInvoiceParameters.FiscalRegisterNumber,
                    vatInvoiceParameters.IsOriginal ? ChequeLocalResources.OriginalVatInvoice : ChequeLocalResources.DuplicateVatInvoice,
                    DateTime.Now.ToShortDateString(),
                    order.CloseInfo.CloseTime.ToShortDateString(),
                    ServiceFactory.Instance.Config.CorporatedProps.Address);

            customerInfo = CreateCustomerInfo(vatInvoiceParameters, order);

            // Select's index starts at 0, so lines are numbered from 1. VAT per line is SumWithVat
            // minus SumWithoutVat, for example 120 - 100 = 20, and a missing tax category gives a
            // rate of 0.
            items = vatInvoiceParameters.CalculateOrderItems(order).Select((entry, index) => new OrderItemInfo(
                    index + 1,
                    entry.Name,
                    entry.Amount,
                    entry.PriceWithVat,
                    entry.SumWithoutVat,
                    entry.TaxCategory?.VatPercent ?? 0,
                    entry.SumWithVat - entry.SumWithoutVat,
                    entry.MeasuringUnitName)).ToList();

            // The rate is divided by 100 to give a fraction, so 20 becomes 0.2. The VAT amount is
            // again the with-VAT sum minus the plain sum.
            consolidatedItems = vatInvoiceParameters
                .CalculateConsolidatedItems(order, null, null, null, null)
                .Select(entry => new ConsolidatedOrderItemInfo(
                    entry.Num,
                    entry.Description,
                    entry.Sum,
                    entry.VatPercent / 100,
                    entry.SumWithVat - entry.Sum, 
                    entry.SumWithVat)).ToList();
        }

        public GeneralInfo GeneralInfo => generalInfo;

        public CustomerInfo CustomerInfo => customerInfo;

        public IEnumerable<OrderItemInfo> Items => items;

        public IEnumerable<ConsolidatedOrderItemInfo> ConsolidatedItems => consolidatedItems;

        /// <summary>
        /// Loads the customer by id from the common entities and builds buyer and seller details
        /// plus totals. The customer must exist, since it is dereferenced directly.
        /// </summary>
        private static CustomerInfo CreateCustomerInfo(VatInvoiceParameters vatInvoiceParameters, IBaseOrder order)
        {
            var customer = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(vatInvoiceParameters.CustomerId);
            // Totals are summed over the consolidated lines, recomputed here with the same
            // arguments as in the constructor.
            var items = vatInvoiceParameters.CalculateConsolidatedItems(order, null, null, null, null);

            var totalSum = items.Sum(i => i.Sum);
            var totalSumWithVat = items.Sum(i => i.SumWithVat);
            var totalVatSum = totalSumWithVat - totalSum;

            var mainAddress = customer.GetMainAddress();
            var street = mainAddress?.GetStreet();
            // Address and city are empty when the customer has no main address or that address has
            // no street. Otherwise the address is the formatted street name, a space and the
            // house.
            var address = street != null ? string.Format(ChequeLocalResources.ShortAddressStreetFormat, street.Name) + " " + mainAddress.House : string.Empty;
            var city = street != null ? street.City.Name : string.Empty;

            // The seller phone is converted to international format and wrapped in the pattern
            // only when the configured phone is not blank.
            var phone = !ServiceFactory.Instance.Config.CorporatedProps.Phone.IsNullOrWhiteSpace() ? string.Format(
                    ChequeLocalResources.PhonePattern,
                    PhoneUtils.ConvertToInternationalFormat(ServiceFactory.Instance.Config.CorporatedProps.Phone))
                    : string.Empty;

            var floorRoundedSumWithVat = totalSumWithVat.Round(RoundMode.DOWN);
            // Kopeks is the fractional part scaled by ten to the power of the currency's fraction
            // length, then truncated by the int cast; a negative length is clamped to 0. For
            // example, 1234.56 rounded down to 1234 with a length of 2 gives 0.56 × 100 = 56.
            var kopeks = (int) ((totalSumWithVat - floorRoundedSumWithVat)*(decimal)Math.Pow(10, Math.Max(0, CurrencyHelper.CurrentCurrencyFractionalPartLength)));

            var counteragent = customer.Counteragent;
            ILegalAddress branchOfficeDetailedAddress = ServiceFactory.Instance.Config.CorporatedProps.DetailedAddress;
            // With a detailed branch address, each of street, house and building is formatted only
            // when non-blank and set to null otherwise. The nulls are filtered out before joining
            // with the delimiter, so a missing building leaves no empty slot or doubled delimiter.
            if (branchOfficeDetailedAddress != null)
            {
                string branchOfficeHouse = !branchOfficeDetailedAddress.House.IsNullOrWhiteSpace()
                    ? string.Format(ChequeLocalResources.ShortAddressHouseFormat, branchOfficeDetailedAddress.House)
                    : null;

                string branchOfficeBuilding = !branchOfficeDetailedAddress.Building.IsNullOrWhiteSpace()
                    ? string.Format(ChequeLocalResources.ShortAddressBuildingFormat, branchOfficeDetailedAddress.Building)
                    : null;

                string branchOfficeStreet = !branchOfficeDetailedAddress.Street.IsNullOrWhiteSpace()
                    ? string.Format(ChequeLocalResources.ShortAddressStreetFormat, branchOfficeDetailedAddress.Street)
                    : null;

                string branchOfficeFullAddress = new List<string>
                {
                    branchOfficeStreet,
                    branchOfficeHouse,
                    branchOfficeBuilding
                }.Where(a => a != null).Join(ChequeLocalResources.AddressPartsDelimiter);

                return new CustomerInfo(
                    customer.NameSurname(),
                    address,
                    city,
                    counteragent?.Address,
                    string.Format(ChequeLocalResources.InnPattern, counteragent?.Code),
                    string.Format(ChequeLocalResources.AccountingReasonCodePatern, counteragent?.AccountingReasonCode),
                    ServiceFactory.Instance.Config.CorporatedProps.LegalName,
                    branchOfficeFullAddress,
                    branchOfficeHouse,
                    branchOfficeBuilding,
                    branchOfficeStreet,
                    branchOfficeDetailedAddress.City,
                    branchOfficeDetailedAddress.Country,
                    ServiceFactory.Instance.Config.CorporatedProps.LegalAddress,
                    string.Format(ChequeLocalResources.InnPattern, ServiceFactory.Instance.Config.CorporatedProps.TaxId),
                    branchOfficeDetailedAddress.ZipCode,
                    string.Format(ChequeLocalResources.AccountingReasonCodePatern, ServiceFactory.Instance.Config.CorporatedProps.AccountingReasonCode),
                    phone,
                    vatInvoiceParameters.ChequeNumber,
                    order.Number.ToString(CultureInfo.InvariantCulture),
                    order.OpenTime,
                    totalSum,
                    totalVatSum,
                    totalSumWithVat,
                    CurrencyHelper.MoneyToString(totalSumWithVat),
                    CurrencyHelper.CreateCurrencyStr(totalSumWithVat),
                    CurrencyHelper.MoneyToShortCurrencyString(floorRoundedSumWithVat),
                    ChequeLocalResources.Ampersand, kopeks);
            }
            else
            {
                // Without a detailed branch address, the branch address, house, building, street,
                // city, country and zip code are passed as null; all other arguments match the
                // first branch.
                return new CustomerInfo(
                    customer.NameSurname(),
                    address,
                    city,
                    counteragent?.Address,
                    string.Format(ChequeLocalResources.InnPattern, counteragent?.Code),
                    string.Format(ChequeLocalResources.AccountingReasonCodePatern, counteragent?.AccountingReasonCode),
                    ServiceFactory.Instance.Config.CorporatedProps.LegalName,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    ServiceFactory.Instance.Config.CorporatedProps.LegalAddress,
                    string.Format(ChequeLocalResources.InnPattern, ServiceFactory.Instance.Config.CorporatedProps.TaxId),
                    null,
                    string.Format(ChequeLocalResources.AccountingReasonCodePatern, ServiceFactory.Instance.Config.CorporatedProps.AccountingReasonCode),
                    phone,
                    vatInvoiceParameters.ChequeNumber,
                    order.Number.ToString(CultureInfo.InvariantCulture),
                    order.OpenTime,
                    totalSum,
                    totalVatSum,
                    totalSumWithVat,
                    CurrencyHelper.MoneyToString(totalSumWithVat),
                    CurrencyHelper.CreateCurrencyStr(totalSumWithVat),
                    CurrencyHelper.MoneyToShortCurrencyString(floorRoundedSumWithVat),
                    ChequeLocalResources.Ampersand, kopeks);
            }
        }
    }
}
