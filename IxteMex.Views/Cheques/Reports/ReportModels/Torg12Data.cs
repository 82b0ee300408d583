/*
 * Builds the data for a Torg12 delivery document from a delivery order: one row per included dish
 * entry, plus a set of header properties. The constructor gets prices first, then applies
 * discounts using those prices, then gets taxes using both. All three go to the row builder, so
 * this order of calls must be kept. Header fields come from the corporate properties, from the
 * customer named by the VAT invoice parameters and from the order's delivery data. Legal details
 * are joined into comma-separated strings by GetDetailedJurInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Currency;
using IxteMex.Views.Cheques.Helper;
using IxteMex.Views.Cheques.Reports.DataModels;
using IxteMex.Views.Properties;
using JetBrains.Annotations;
using Brarovo.Framework.Common;

namespace IxteMex.Views.Cheques.Reports.ReportModels
{
	/// <summary>
	/// Holds rows and header values that are computed once, at construction.
	/// </summary>
	public sealed class Torg12Data
	{
		/// <summary>
		/// Rows are numbered from 1 in the order of the included dish entries.
		/// </summary>
		public IList<Torg12TemplateItem> Torg12TemplateItems { get; private set; }
		public Torg12TemplateProperties Torg12TemplateProperties { get; private set; }

		public Torg12Data([NotNull] IDeliveryOrder order, [NotNull] VatInvoiceParameters vatInvoiceParameters,
						  [NotNull] IFrontCorporatedProperties corporatedProps)
		{
			// All three arguments are checked before any service call, so a null throws
			// ArgumentNullException and nothing is computed.
			if (order is null) throw new ArgumentNullException(nameof(order));
			if (vatInvoiceParameters is null) throw new ArgumentNullException(nameof(vatInvoiceParameters));
			if (corporatedProps is null) throw new ArgumentNullException(nameof(corporatedProps));

			// Prices come first because the discount and tax steps below take them as input.
			var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
			// ToArray runs the discount step once, so the same list is reused by the tax step and
			// by every row instead of being enumerated again.
			var appliedDiscounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToArray();
			var orderTaxes = ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscounts);
			Torg12TemplateItems = CreateTorg12TemplateItems(order, appliedDiscounts, orderPrices, orderTaxes);
			Torg12TemplateProperties = CreateTorg12TemplateProperties(order, vatInvoiceParameters, corporatedProps);
		}

		/// <summary>
		/// Only IDishOrderEntry items among the order's included items become rows. Other item
		/// kinds are dropped.
		/// </summary>
		private static IList<Torg12TemplateItem> CreateTorg12TemplateItems([NotNull] IDeliveryOrder order,
		                                                                   [NotNull] IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
			                                                               [NotNull] IOrderPrices orderPrices, [NotNull] IOrderTaxes orderTaxes)
		{
			if (order is null) throw new ArgumentNullException(nameof(order));
			if (appliedDiscounts is null) throw new ArgumentNullException(nameof(appliedDiscounts));
			if (orderPrices is null) throw new ArgumentNullException(nameof(orderPrices));

			// The index comes from Select after OfType, so it counts dish entries only and row
			// numbers have no gaps.
			return ServiceFactory.Instance.Orders.GetIncludedItems(order)
			                     .OfType<IDishOrderEntry>()
			                     .Select((orderItem, index) => 
				                     {
					                     var name = orderItem.GetEntryName();
					                     var code = orderItem.Dish.Num;
					                     var unitName = orderItem.Dish.MeasuringUnit.Name;
					                     // The measuring unit code fills the okei field of the
					                     // row.
					                     var okei = orderItem.Dish.MeasuringUnit.Code;
					                     var unitNameOne = orderItem.Dish.MeasuringUnit.Name;
					                     var amountInUnit = orderItem.Dish.MeasuringUnitContainer.Amount;
					                     var amount = orderItem.Amount;
					                     // Container volume and container count are 0 in every
					                     // row.
					                     const int containerVolume = 0;
					                     const int containersCount = 0;
					                     // Unit price and VAT rate are read for this entry from
					                     // the order-wide price and tax results computed in the
					                     // constructor.
					                     var priceByOne = orderPrices[orderItem].Price;
					                     var vatRate = orderTaxes[orderItem].VatPercent;
					                     // When the entry has VAT included, this is the VAT inside
					                     // the entry's sum; otherwise it is the entry's excluded
					                     // tax sum.
					                     var vatAmount = orderItem.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat)
							                                     ? ServiceFactory.Instance.Orders.GetIncludedVatSumForOrderEntry(orderItem, order, orderPrices, appliedDiscounts,
							                                                                                                     orderTaxes)
							                                     : ServiceFactory.Instance.Orders.GetExcludedTaxSumForOrderEntry(orderItem, order, orderPrices, orderTaxes, false);
					                     // Если налоги включены, то это конечная сумма
					                     // Если налоги не включены, то это сумма контроля
					                     var endSum = ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderItem, order, orderPrices, appliedDiscounts, orderTaxes);
					                     // Если налоги включены, то это сумма контроля
					                     // Если налоги не включены, то это конечная сумма
					                     var sum = endSum - vatAmount;
					                     // With endSum 118 and vatAmount 18, the row gets sum 100,
					                     // and index 0 becomes row number 1.
					                     return new Torg12TemplateItem(index + 1, name, code, unitName, okei, unitNameOne, amountInUnit, amount, containerVolume,
					                                                   containersCount, priceByOne, sum, vatRate, vatAmount, endSum);
				                     })
			                     .ToList();
		}

		private static Torg12TemplateProperties CreateTorg12TemplateProperties([NotNull] IDeliveryOrder order,
		                                                                        [NotNull] VatInvoiceParameters vatInvoiceParameters,
			                                                                    [NotNull] IFrontCorporatedProperties corporatedProps)
		{
			if (order is null) throw new ArgumentNullException(nameof(order));
			if (vatInvoiceParameters is null) throw new ArgumentNullException(nameof(vatInvoiceParameters));
			if (corporatedProps is null) throw new ArgumentNullException(nameof(corporatedProps));

			// Formatted with the current culture's short date pattern.
			var deliveryDate = order.Delivery.DeliverTime.ToShortDateString();
			var orderItems = ServiceFactory.Instance.Orders.GetIncludedItems(order).ToList();
			// The order's result sum is turned into a currency string by CurrencyHelper.
			var totalAmount = CurrencyHelper.CreateCurrencyStr(ServiceFactory.Instance.Orders.GetResultSum(order));
			// Transportation type is always empty.
			var transportationType = string.Empty;
			// Built from the corporate properties with no phone. The bank part appears only if
			// settlement account, bank and BIK are all set.
			var transportationDetails = GetDetailedJurInfo(corporatedProps.LegalName,
														  corporatedProps.TaxId,
														  corporatedProps.AccountingReasonCode,
														  corporatedProps.LegalAddress,
														  string.Empty,
														  corporatedProps.Bank,
														  corporatedProps.SettlementAccount,
														  corporatedProps.Bik,
														  corporatedProps.CorrespondentAccount);
			var senderOkpo = corporatedProps.BusinessClassificationCode;
			var senderOkdp = corporatedProps.EconomicActivityClassificationCode;
			// Company name is the list of distinct store names of the included items' cooking
			// places.
			var companyName = GetAllUniqueStores(orderItems);
			// Counteragent may be null. Then every customer detail below is null, and the customer
			// strings get no parts.
			var customer = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(vatInvoiceParameters.CustomerId).Counteragent;
			// Customer details carry no phone or bank data, so only name, code, reason code and
			// address can appear.
			var shipperIdentifier = GetDetailedJurInfo(customer?.Name, customer?.Code, customer?.AccountingReasonCode, customer?.Address, string.Empty,
														  string.Empty, string.Empty, string.Empty, string.Empty);
			var senderIdentifier = GetDetailedJurInfo(corporatedProps.LegalName,
														  corporatedProps.TaxId,
														  corporatedProps.AccountingReasonCode,
														  corporatedProps.LegalAddress,
														  string.Empty,
														  corporatedProps.Bank,
														  corporatedProps.SettlementAccount,
														  corporatedProps.Bik,
														  corporatedProps.CorrespondentAccount);
			var senderKpp = corporatedProps.BusinessClassificationCode;
			var recipientIdentifier = GetDetailedJurInfo(customer?.Name, customer?.Code, customer?.AccountingReasonCode, customer?.Address, string.Empty,
														  string.Empty, string.Empty, string.Empty, string.Empty);
			// Invariant culture keeps the document number free of culture-specific formatting.
			var documentNumber = order.Number.ToString(CultureInfo.InvariantCulture);
			var accountant = corporatedProps.Accountant;
			var comment = order.Delivery.Comment;
			// Several fields are passed as string.Empty. The currency short name comes from
			// CurrencyHelper's provider.
			return new Torg12TemplateProperties(deliveryDate, totalAmount, transportationType, transportationDetails, senderOkpo, senderOkdp,
			                                    companyName, shipperIdentifier, string.Empty, senderIdentifier, senderKpp, recipientIdentifier, string.Empty,
			                                    documentNumber, accountant, comment, CurrencyHelper.CurrencyProvider.Currency.ShortName);
		}

		/// <summary>
		/// Adds item only when it is neither null nor empty. With a format, the item fills the
		/// format's first placeholder.
		/// </summary>
		private static void AddIfNotNullOrEmpty(ICollection<string> collection, string item, string format = null)
		{
			if (!item.IsNullOrEmpty())
				collection.Add(format is null ? item : string.Format(format, item));
		}

		/// <summary>
		/// Parts are kept in a fixed order: company, tax id, address, phone, bank data,
		/// correspondent account. Empty parts are left out. Example: company A, tax id 123 with no
		/// reason code, and address B give A, then 123 in the tax id format, then B, joined with a
		/// comma and a space.
		/// </summary>
		private static string GetDetailedJurInfo(string company, string taxpayerIdNumber, string accountingReasonCode, string address, string phone, string bank,
												  string settlementAccount, string bik, string correspondentAccount)
		{
			var jurInfo = new List<string>();
			AddIfNotNullOrEmpty(jurInfo, company);
			// Tax id and reason code share one formatted part only when both are present.
			// Otherwise the tax id is formatted alone and a lone reason code is dropped.
			if (!taxpayerIdNumber.IsNullOrEmpty() && !accountingReasonCode.IsNullOrEmpty())
			{
				jurInfo.Add(string.Format(Resources.TaxpayerIdNumberWithAccountingReasonCodeFormat, taxpayerIdNumber, accountingReasonCode));
			}
			else
			{
				AddIfNotNullOrEmpty(jurInfo, taxpayerIdNumber, Resources.TaxpayerIdNumberFormat);
			}
			AddIfNotNullOrEmpty(jurInfo, address);
			AddIfNotNullOrEmpty(jurInfo, phone);
			// Bank data needs settlement account, bank and BIK together; if any one is missing,
			// the whole part is left out.
			if (!(settlementAccount.IsNullOrEmpty() || bank.IsNullOrEmpty() || bik.IsNullOrEmpty()))
			{
				jurInfo.Add(string.Format(Resources.BankAccountDataFormat, settlementAccount, bank, bik));
			}
			// The correspondent account is added on its own, even when the bank part was skipped.
			AddIfNotNullOrEmpty(jurInfo, correspondentAccount, Resources.CorrespondentAccountFormat);
			return jurInfo.Join(", ");
		}

		private static string GetAllUniqueStores(IEnumerable<IRootOrderItem> orderItems)
		{
			// Blank store names are skipped and duplicates removed, so stores Bar, empty, Bar,
			// Kitchen give Bar, Kitchen.
			return orderItems.Select(item => item.CookingPlace.Store.Name)
							  .Where(storeName => !storeName.IsNullOrEmpty())
							  .Distinct()
							  .Join(", ");
		}
	}
}
