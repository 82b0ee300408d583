/*
 * Holds the header data of a VAT invoice (customer, cheque and document numbers, time, original,
 * e-invoice and split-VAT flags) and turns an order into invoice rows. GetVatInvoiceOrderItems
 * does the real work: it fills any missing prices, taxes, discounts and payment discounts from
 * ServiceFactory services, builds one row per included order entry ordered by guest rank, then
 * appends one row per service-fee increase. UpdateConsolidatedItems groups those rows by tax
 * category into numbered summary rows, while CalculateDetailedItems numbers them individually.
 * Number and DocumentTime can be set after construction through the Initialize methods.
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
	public sealed class VatInvoiceParameters
	{
		public Guid CustomerId { get; private set; }
		public string ChequeNumber { get; private set; }
		public string Number { get; private set; }
		public DateTime DocumentTime { get; private set; }
		public string FiscalRegisterNumber { get; private set; }
		public bool IsOriginal { get; private set; }
		public bool IsEInvoice { get; private set; }
		public PaCompanyDetails PaCompanyDetails { get; private set; }

		public bool IsSplitVat { get; private set; }

		//если до этого не было следующих полей(возможно не было на клиенте, недообновились клиенты), то для обратной совместимости
		public bool DocumentTimeInitialized => DocumentTime != default(DateTime);

		private VatInvoiceParameters()
		{
		}

		/// <summary>
		/// Расчет списка элементов для счета-фактуры.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <returns>Список элементов для счета-фактуры.</returns>
		public IReadOnlyCollection<VatInvoiceOrderItem> CalculateOrderItems(IBaseOrder order)
		{
			IReadOnlyCollection<VatInvoiceOrderItem> orderItems;
			IReadOnlyCollection<ConsolidatedVatInvoiceItem> consolidatedItems;
			// Passing null for every pricing input makes GetVatInvoiceOrderItems compute prices,
			// taxes, discounts and payment discounts itself; the consolidated rows are computed
			// too but discarded.
			UpdateConsolidatedItems(order, null, null, null, null, out orderItems, out consolidatedItems);
			return orderItems;
		}

		/// <summary>
		/// Расчет списка элементов в разрезе налоговых категорий для счета-фактуры.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="orderPrices">Цены.</param>
		/// <param name="orderTaxes">Налоги.</param>
		/// <param name="discounts">Скидки.</param>
		/// <param name="paymentDiscounts">Скидки от способов оплаты.</param>
		/// <returns>Список элементов в разрезе налоговых категорий для счета-фактуры.</returns>
		public IReadOnlyCollection<ConsolidatedVatInvoiceItem> CalculateConsolidatedItems(IBaseOrder order,
			IOrderPrices orderPrices = null,
			IOrderTaxes orderTaxes = null,
			IReadOnlyCollection<IAppliedDiscountItem> discounts = null,
			IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts = null)
		{
			IReadOnlyCollection<ConsolidatedVatInvoiceItem> consolidatedItems;
			IReadOnlyCollection<VatInvoiceOrderItem> orderItems;
			// Any null argument is filled inside GetVatInvoiceOrderItems, and the per-entry rows
			// built along the way are discarded.
			UpdateConsolidatedItems(order, orderPrices, orderTaxes, discounts, paymentDiscounts, out orderItems, out consolidatedItems);
			return consolidatedItems;
		}

		public static IReadOnlyList<DetailedVatInvoiceItem> CalculateDetailedItems(IEnumerable<VatInvoiceOrderItem> orderItems)
		{
			// The Select index is zero-based, so the pre-increment makes Num start at 1: three
			// rows get 1, 2 and 3 in input order.
			return orderItems.Select((item, index) => CreateDetailedVatInvoiceItem(item, ++index)).ToList();
		}

		public VatInvoiceParameters(IBaseOrder order,
			Guid customerId,
			string chequeNumber,
			string number,
			DateTime documentTime,
			bool isOriginal,
			string fiscalRegisterNumber,
			bool isEInvoice)
		{
			// The order is only checked for null and is not stored; number must also be non-blank,
			// so a whitespace-only number throws.
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (number.IsNullOrWhiteSpace())
				throw new ArgumentNullException(nameof(number));

			CustomerId = customerId;
			ChequeNumber = chequeNumber;
			Number = number;
			DocumentTime = documentTime;
			IsOriginal = isOriginal;
			FiscalRegisterNumber = fiscalRegisterNumber;
			IsEInvoice = isEInvoice;
		}

		/// <summary>
		/// This constructor leaves Number and DocumentTime at their defaults, so
		/// DocumentTimeInitialized stays false until InitializeNumberAndDocumentTime or
		/// InitializeDocumentTime is called.
		/// </summary>
		public VatInvoiceParameters(IBaseOrder order,
			Guid customerId,
			string chequeNumber,
			bool isOriginal,
			string fiscalRegisterNumber,
			bool isEInvoice,
			bool isSplitVat,
			PaCompanyDetails paCompanyDetails)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			CustomerId = customerId;
			ChequeNumber = chequeNumber;
			IsOriginal = isOriginal;
			FiscalRegisterNumber = fiscalRegisterNumber;
			IsEInvoice = isEInvoice;
			IsSplitVat = isSplitVat;
			PaCompanyDetails = paCompanyDetails;
		}

		private static DetailedVatInvoiceItem CreateDetailedVatInvoiceItem(VatInvoiceOrderItem orderItem, int number)
		{
			if (orderItem == null)
				throw new ArgumentNullException(nameof(orderItem));
			// A row without a tax category gets a null converted category and a VAT percent of 0.
			var detailedVatInvoiceItem = new DetailedVatInvoiceItem(Guid.NewGuid(), orderItem.TaxCategory?.ConvertTo(), orderItem.DiscountSum, orderItem.IncreaseSum, orderItem.FullSumWithVat, orderItem.Amount)
			{
				Description = orderItem.Name,
				PositionCode = orderItem.Number,
				Num = number,
				Sum = orderItem.SumWithoutVat,
				SumWithVat = orderItem.SumWithVat,
				VatPercent = orderItem.TaxCategory?.VatPercent ?? 0
			};
			return detailedVatInvoiceItem;
		}

		private static ConsolidatedVatInvoiceItem GetVatInvoiceConsolidatedItemInfo(ITaxCategory taxCategory, IList<VatInvoiceOrderItem> orderItems, int number)
		{
			if (orderItems == null)
				throw new ArgumentNullException(nameof(orderItems));

			// Both totals are plain sums over every row of the group; an empty list gives 0 for
			// each.
			decimal sum = orderItems.Sum(entry => entry.SumWithoutVat);
			decimal sumWithVat = orderItems.Sum(entry => entry.SumWithVat);

			// A null tax category is the group of uncategorised rows: it is labelled with the
			// localized "without tax category" text and 0 percent.
			var consolidatedItem = new ConsolidatedVatInvoiceItem(Guid.NewGuid(), taxCategory?.ConvertTo())
			{
				Description = taxCategory != null ? taxCategory.Name : CommonLocalResources.WithoutTaxCategory,
				Num = number,
				Sum = sum,
				SumWithVat = sumWithVat,
				VatPercent = taxCategory != null ? taxCategory.VatPercent : 0
			};
			return consolidatedItem;
		}

		private static void UpdateConsolidatedItems(IBaseOrder order,
			IOrderPrices orderPrices,
			IOrderTaxes orderTaxes,
			IReadOnlyCollection<IAppliedDiscountItem> discounts,
			IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
			out IReadOnlyCollection<VatInvoiceOrderItem> orderItems,
			out IReadOnlyCollection<ConsolidatedVatInvoiceItem> consolidatedItems)
		{
			orderItems = GetVatInvoiceOrderItems(order, orderPrices, orderTaxes, discounts, paymentDiscounts);
			// The counter is captured by the lambda and advanced only while ToList enumerates the
			// groups, which come out in order of first appearance: rows with categories A, B, A
			// give summary rows A as 1 and B as 2.
			int vatInvoiceItemNumber = 0;
			consolidatedItems = orderItems
				.GroupBy(items => items.TaxCategory, EntityEqualityComparer<ITaxCategory>.Default)
				.Select(taxAndEntries =>
				{
					var taxCategory = taxAndEntries.Key;
					List<VatInvoiceOrderItem> entries = taxAndEntries.ToList();
					int viiNumber = ++vatInvoiceItemNumber;
					return GetVatInvoiceConsolidatedItemInfo(taxCategory, entries, viiNumber);
				}).ToList();
		}

		public static IReadOnlyCollection<VatInvoiceOrderItem> GetVatInvoiceOrderItems(IBaseOrder order,
			IOrderPrices orderPrices, 
			IOrderTaxes orderTaxes,
			IReadOnlyCollection<IAppliedDiscountItem> discounts,
			IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// The order of these fallbacks matters: taxes and discounts need the prices, and
			// payment discounts need both discounts and prices. The tax call receives
			// paymentDiscounts as passed, which is still null when the caller supplied none.
			orderPrices = orderPrices ?? ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
			orderTaxes = orderTaxes ?? ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, paymentDiscounts);
			discounts = discounts ?? ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
			paymentDiscounts = paymentDiscounts 
				?? DiscountHelper.GetPaymentDiscountsForOrder(
					order, 
					p => p.IsDiscount(),
					discounts, 
					orderPrices, 
					false);

			// Service-fee increases are kept out of the per-entry discount and increase sums
			// because each one becomes its own row below; payment discounts are then added to the
			// remaining discounts.
			var appliedDiscountsWithoutServiceFee = discounts.Where(d => !d.IsServiceFeeIncrease()).ToArray();
			var appliedDiscountsWithoutServiceFeeWithPaymentDiscounts =
				appliedDiscountsWithoutServiceFee.Concat(paymentDiscounts).ToList();
			// Included items are grouped by guest and inner-joined to order.Guests, so items whose
			// guest is not in the order are dropped. Groups are sorted by guest OrderRank and each
			// item is expanded with its included children. The quantity is the entry Amount when
			// e-invoices are enabled and the priced PayableAmount otherwise. The query runs only
			// at the final ToList.
			IEnumerable<VatInvoiceOrderItem> vatInvoiceOrderItems = ServiceFactory.Instance.Orders.GetIncludedItems(order)
				.GroupBy(orderItem => orderItem.GuestId)
				.Join(order.Guests,
					itemsByGuestId => itemsByGuestId.Key,
					guest => guest.Id,
					(itemsByGuestId, guest) => new
					{
						itemsByGuestId,
						guest
					})
				.OrderBy(a => a.guest.OrderRank)
				.SelectMany(a => a.itemsByGuestId,
					(a, orderItem) => new
					{
						a,
						orderItem
					})
				.SelectMany(a => a.orderItem.WithIncludedChildren(),
					(a, orderEntry) => new VatInvoiceOrderItem(orderEntry.GetEntryName(),
						a.a.guest.Id,
						orderEntry.Dish.Num,
						ServiceFactory.Instance.VatInvoice.IsEInvoiceEnabled
							? orderEntry.Amount
							: orderPrices[orderEntry].PayableAmount,
						orderEntry.Dish.MeasuringUnit?.Name ?? string.Empty,
						orderPrices[orderEntry].Price,
						orderTaxes[orderEntry].PriceWithVat,
						GetDishSumWithAppliedDiscountWithoutVat(
							orderEntry,
							order,
							orderPrices,
							orderTaxes,
							appliedDiscountsWithoutServiceFeeWithPaymentDiscounts),
						ServiceFactory.Instance.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, 
							appliedDiscountsWithoutServiceFeeWithPaymentDiscounts, orderTaxes),
						orderTaxes[orderEntry].CostWithVat,
						appliedDiscountsWithoutServiceFeeWithPaymentDiscounts.GetDiscountOrIncreaseSumFor(orderEntry, true),
						appliedDiscountsWithoutServiceFeeWithPaymentDiscounts.GetDiscountOrIncreaseSumFor(orderEntry, false),
						orderTaxes[orderEntry].TaxCategory));

			// Each service fee is cast to IAppliedSimpleDiscountItem to reach its product, which
			// throws if the fee is another kind. The taxation system is looked up only when the
			// product has a cooking place type, and the tax category then comes from the price
			// list. The fee sum is the negated discount sum, and the row goes to the guest with
			// the lowest OrderRank; First throws when the order has no guests. The row has amount
			// 1, no code or unit, the raw fee sum as both prices and zero discount and increase.
			var serviceFees = discounts
				.Where(d => d.IsServiceFeeIncrease())
				.ToList()
				.Select(serviceFee => new
				{
					serviceFee,
					product = ((IAppliedSimpleDiscountItem)serviceFee).Service
				}).Select(a => new
				{
					a,
					taxationSystem = a.product.CookingPlaceType != null
						? ServiceFactory.Instance.Config.Group.Current.GetTaxationSystem(a.product.CookingPlaceType, order.OrderType)
						: null
				})
				.Select(a => new
				{
					a,
					taxCategory =
						ServiceFactory.Instance.PriceList.GetTaxCategory(a.a.product, null, order.OrderType, a.taxationSystem)
				})
				.Select(a => new
				{
					a,
					vatPercent = a.taxCategory?.VatPercent ?? 0
				})
				.Select(a => new
				{
					a,
					serviceFeeSumWithoutVat = -a.a.a.a.serviceFee.GetDiscountSum()
				})
				.Select(a => new
				{
					a,
					isVatIncluded = order.IsTaxIncluded(OrderTaxTypeIncluded.Vat)
				})
				.Select(a => new
				{
					a,
					guestId = order.Guests.OrderBy(x => x.OrderRank).First().Id
				})
				.Select(a => new VatInvoiceOrderItem(a.a.a.a.a.a.a.serviceFee.Discount.Type.Name,
					a.guestId,
					string.Empty,
					1,
					string.Empty,
					a.a.a.serviceFeeSumWithoutVat,
					a.a.a.serviceFeeSumWithoutVat,
					GetSumWithoutVat(a.a.isVatIncluded, a.a.a.serviceFeeSumWithoutVat, a.a.a.a.vatPercent),
					GetSumWithVat(a.a.isVatIncluded, a.a.a.serviceFeeSumWithoutVat, a.a.a.a.vatPercent),
					GetSumWithVat(a.a.isVatIncluded, a.a.a.serviceFeeSumWithoutVat, a.a.a.a.vatPercent),
					0,
					0,
					a.a.a.a.a.taxCategory));

			// Entry rows come first, then fee rows; ToList forces both lazy queries to run here.
			return vatInvoiceOrderItems.Concat(serviceFees).ToList();
		}

		public void InitializeNumberAndDocumentTime(string documentNumber, DateTime documentTime)
		{
			// Only null is rejected here, so an empty number is accepted, unlike the non-blank
			// check in the first constructor.
			if (documentNumber == null)
				throw new ArgumentNullException(nameof(documentNumber));

			Number = documentNumber;
			InitializeDocumentTime(documentTime);
		}

		public void InitializeDocumentTime(DateTime documentTime)
		{
			DocumentTime = documentTime;
		}

		private static decimal GetDishSumWithAppliedDiscountWithoutVat(IDishOrderEntry orderEntry, IBaseOrder order,
			IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems)
		{
			// Cost minus the discounts applied to this entry; when no tax is included in the
			// entry's price the sum is already net and is returned as is.
			var sum = orderPrices[orderEntry].Cost - appliedDiscountItems.GetDiscountSumFor(orderEntry);
			if (!orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Any))
				return sum;

			// When a tax is included, VAT is stripped using the entry's own VAT percent from the
			// tax info.
			decimal vatPercent = orderTaxes[orderEntry].VatPercent;
			return MoneyUtils.GetSumWithoutVat(sum, vatPercent);
		}

		/// <summary>
		/// A fee sum that already excludes VAT is returned unchanged; otherwise VAT is extracted
		/// from it at the given percent.
		/// </summary>
		private static decimal GetSumWithoutVat(bool isVatIncluded, decimal productSum, decimal vatPercent)
		{
			if (!isVatIncluded)
				return productSum;
			return MoneyUtils.GetSumWithoutVat(productSum, vatPercent);
		}

		/// <summary>
		/// A sum that already includes VAT is returned unchanged; otherwise the VAT share is
		/// rounded by currency rules and added: for a fee of 100 at 20 percent, if GetPercentOfSum
		/// gives 20, the result is 120.
		/// </summary>
		private static decimal GetSumWithVat(bool isVatIncluded, decimal productSum, decimal vatPercent)
		{
			if (isVatIncluded)
				return productSum;

			return productSum +
					CurrencyHelper.CurrencySpecificMoneyRound(
						MoneyUtils.GetPercentOfSum(productSum, vatPercent), false);
		}
	}
}
