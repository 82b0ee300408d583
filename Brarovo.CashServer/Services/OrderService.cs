/*
 * Works out tax and discount figures for the dishes in an order: VAT or all-taxes sums added on
 * top of prices or already inside them, per-unit prices and total costs with taxes after
 * discounts, VAT data tied to a cash register, and sale events that point back to a source event.
 * Most methods take precomputed per-entry prices and taxes (IOrderPrices, IOrderTaxes, indexed by
 * entry) rather than computing them. The split-VAT methods fill missing inputs in a fixed order:
 * prices, then applied discounts, then taxes, because each step needs the one before.
 * GetDiscountSums splits an entry's discounts into parts taken before and after VAT, and both the
 * price methods and GetLocalTaxesData use that split.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.DatabaseServices;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.DatabaseServices;
using Brarovo.CashServer.Data.Entities.Equipment;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Exceptions;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.FrontInterop;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.CashServer.Services.Data;

using static Brarovo.CashServer.Data.Entities.CashServerEntities.LocalTaxContainer;

namespace Brarovo.CashServer.Services
{
	internal sealed partial class OrderService : ServiceBase, IOrderService
{
	/// <summary>
	/// Injected dependencies held for the instance's lifetime; the service provider is also handed
	/// to ServiceBase.
	/// </summary>
	private IMainThreadDispatcher _mainThreadDispatcher;
	private ILongRunningOperationsHelper _blockingOperationHelper;
	private IServiceProvider _serviceProvider;

	public OrderService(IMainThreadDispatcher mainThreadDispatcher, ILongRunningOperationsHelper blockingOperationHelper, IServiceProvider serviceProvider) : base(serviceProvider)
	{
		_mainThreadDispatcher = mainThreadDispatcher;
		_blockingOperationHelper = blockingOperationHelper;
		_serviceProvider = serviceProvider;
	}

	/// <summary>
	/// Re-read from the local devices on each access, so it follows changes to the default
	/// register.
	/// </summary>
	private static ICashRegister DefaultCashRegister => Services.LocalDevices.DefaultCashRegister;

	/// <summary>
	/// Resolved from the DI container on every access rather than cached in a field.
	/// </summary>
	private static IPrintManager PrintManager => DiHelper.Container.Resolve<IPrintManager>();
	private static IEventsManager EventsManager => DiHelper.Container.Resolve<IEventsManager>();


	/// <summary>
	/// Sums over every item plus its included children, using the discount-aware per-entry variant
	/// so entries with a zero local-tax rate are checked only for VAT inclusion.
	/// </summary>
	public decimal GetExcludedTaxSumForOrder(IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool withAllTaxes)
	{
		if (order == null) throw new ArgumentNullException(nameof(order));
		if (orderPrices == null) throw new ArgumentNullException(nameof(orderPrices));
		if (orderTaxes == null) throw new ArgumentNullException(nameof(orderTaxes));

		return order.Items.WithIncludedChildren().Sum(entry => GetExcludedTaxSumForOrderEntryIncludingDiscount(entry, order, orderPrices, orderTaxes, withAllTaxes));
	}

	/// <summary>
	/// Returns tax added on top of the entry's cost, or 0 when it is included, its rate is zero or
	/// nothing is payable. Otherwise a fixed stored sum wins over recalculation. If no fixed sum
	/// exists, the result is the taxed cost minus CostWithoutDiscounts: 100 without discounts and
	/// 120 with VAT gives 20.
	/// </summary>
	public decimal GetExcludedTaxSumForOrderEntry(IDishOrderEntry item, IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool withAllTaxes)
	{
		if (item == null) throw new ArgumentNullException(nameof(item));
		if (order == null) throw new ArgumentNullException(nameof(order));
		if (orderPrices == null) throw new ArgumentNullException(nameof(orderPrices));
		if (orderTaxes == null) throw new ArgumentNullException(nameof(orderTaxes));

		// With withAllTaxes any included tax type suppresses the sum; without it only VAT
		// inclusion does.
		if (item.IsTaxIncluded(order, checkTaxes: withAllTaxes ? OrderTaxTypeIncluded.Any : OrderTaxTypeIncluded.Vat))
			return 0m;

		var orderEntryVatForOrder = orderTaxes[item].VatPercent;
		// Local tax percentage counts only when all taxes are requested, so a VAT-only call on a
		// 0% VAT entry returns 0 even if local taxes exist.
		var orderEntryAllTaxesForOrder = withAllTaxes ? orderTaxes[item].LocalTaxesPercentage : 0m;
		if (orderEntryVatForOrder + orderEntryAllTaxesForOrder == 0m)
			return 0m;

		if (orderPrices[item].PayableAmount == 0m)
			return 0m;

		// Fixed sums come from a stored receipt. With withAllTaxes the all-taxes sum is preferred
		// and the VAT sum is the fallback; without it the order is reversed. So either flag can
		// return the other kind of stored sum when only that one is set.
		if (item.FixedAllTaxesSum != null || item.FixedVatSum != null)
		{
			if (withAllTaxes)
			{
				//NOTE Ограничение на округление хранящихся налогов в чеке не может быть реализовано, так как перезапись налогов в сквоше и в юнионе происходит как в десктопном, так и вебе.
				if (item.FixedAllTaxesSum != null) return item.FixedAllTaxesSum.Value;
				if (item.FixedVatSum != null) return item.FixedVatSum.Value;
			}
			else
			{
				if (item.FixedVatSum != null) return item.FixedVatSum.Value;
				if (item.FixedAllTaxesSum != null) return item.FixedAllTaxesSum.Value;
			}
		}

		// Example: CostWithoutDiscounts 100, CostWithAllTaxes 125 with withAllTaxes gives 25;
		// CostWithVat 118 without it gives 18.
		return (withAllTaxes ? orderTaxes[item].CostWithAllTaxes : orderTaxes[item].CostWithVat) - orderTaxes[item].CostWithoutDiscounts;
	}

	/// <summary>
	/// Differs from GetExcludedTaxSumForOrderEntry in two ways. The zero-rate test runs before the
	/// inclusion test. The inclusion test is narrowed to VAT when the entry has no local tax
	/// percentage.
	/// </summary>
	public decimal GetExcludedTaxSumForOrderEntryIncludingDiscount(IDishOrderEntry item, IBaseOrder order,
		IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool withAllTaxes)
	{
		if (item == null) throw new ArgumentNullException(nameof(item));
		if (order == null) throw new ArgumentNullException(nameof(order));
		if (orderPrices == null) throw new ArgumentNullException(nameof(orderPrices));
		if (orderTaxes == null) throw new ArgumentNullException(nameof(orderTaxes));

		var orderEntryVatForOrder = orderTaxes[item].VatPercent;
		var orderEntryAllTaxesForOrder = withAllTaxes ? orderTaxes[item].LocalTaxesPercentage : 0m;
		if (orderEntryVatForOrder + orderEntryAllTaxesForOrder == 0m)
			return 0m;

		var includedTaxType = withAllTaxes ? OrderTaxTypeIncluded.Any : OrderTaxTypeIncluded.Vat;
		// With no local tax rate only VAT contributes, so inclusion of other tax types must not
		// zero the result.
		if (orderEntryAllTaxesForOrder == 0m)
			includedTaxType = OrderTaxTypeIncluded.Vat;
		if (item.IsTaxIncluded(order, includedTaxType))
			return 0m;

		if (orderPrices[item].PayableAmount == 0m)
			return 0m;

		if (item.FixedAllTaxesSum != null || item.FixedVatSum != null)
		{
			if (withAllTaxes)
			{
				//NOTE Ограничение на округление хранящихся налогов в чеке не может быть реализовано, так как перезапись налогов в сквоше и в юнионе происходит как в десктопном, так и вебе.
				if (item.FixedAllTaxesSum != null) return item.FixedAllTaxesSum.Value;
				if (item.FixedVatSum != null) return item.FixedVatSum.Value;
			}
			else
			{
				if (item.FixedVatSum != null) return item.FixedVatSum.Value;
				if (item.FixedAllTaxesSum != null) return item.FixedAllTaxesSum.Value;
			}
		}

		return (withAllTaxes ? orderTaxes[item].CostWithAllTaxes : orderTaxes[item].CostWithVat) - orderTaxes[item].CostWithoutDiscounts;
	}

	/// <summary>
	/// Returns VAT contained inside the entry's price, or 0 when VAT is excluded, the rate is zero
	/// or nothing is payable. Sources are tried in order: calculated local-tax VAT total, then the
	/// stored fixed VAT sum, then a fresh computation from cost minus discounts.
	/// </summary>
	public decimal GetIncludedVatSumForOrderEntry(IDishOrderEntry item, IBaseOrder order, IOrderPrices orderPrices,
		IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes)
	{
		if (item == null) throw new ArgumentNullException(nameof(item));
		if (appliedDiscounts == null) throw new ArgumentNullException(nameof(appliedDiscounts));
		if (orderPrices == null) throw new ArgumentNullException(nameof(orderPrices));
		if (orderTaxes == null) throw new ArgumentNullException(nameof(orderTaxes));

		if (!item.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat))
			return 0m;

		if (orderTaxes[item].VatPercent == 0m)
			return 0m;

		if (orderPrices[item].PayableAmount == 0m)
			return 0m;

		if (orderTaxes[item].LocalTaxes != null)
			return orderTaxes[item].LocalTaxes.Vat.Total;

		if (item.FixedVatSum != null)
			return item.FixedVatSum.Value;

		// Round discounts and service-fee increases are left out so they do not change the VAT
		// base.
		var discountSum = appliedDiscounts.Where(appliedDiscountItem => !appliedDiscountItem.IsRoundDiscountOrServiceFeeIncrease()).GetDiscountSumFor(item);
		// A discount that covers the whole cost leaves no VAT. This stops a zero or negative base
		// from being passed to GetVatSum.
		if (discountSum != 0m && orderPrices[item].Cost <= discountSum)
			return 0m;

		// Example: cost 120, qualifying discount 20, VAT 20%: the VAT contained in 100 at 20% is
		// returned.
		return MoneyUtils.GetVatSum(orderPrices[item].Cost - discountSum, orderTaxes[item].VatPercent);
	}

	/// <summary>
	/// With no register, builds VatData from the category alone. With a register, it also records
	/// the register id and the register's tax id mapped from the category id. A null category gives
	/// 0% with both flags false, and the register is still asked for its mapping of a null category
	/// id.
	/// </summary>
	public VatData GetVatData(ITaxCategory taxCategory, ICashRegister cashRegister = null)
	{
		if (cashRegister == null)
		{
			return taxCategory != null
				? new VatData(taxCategory.Id, taxCategory.VatPercent, true, taxCategory.IsCalculated)
				: new VatData(null, 0m, false, false);
		}

		return taxCategory != null
			? new VatData(taxCategory.Id, taxCategory.VatPercent, cashRegister.Id,
				cashRegister.GetTaxId(taxCategory.Id), true, taxCategory.IsCalculated)
			: new VatData(null, 0m, cashRegister.Id, cashRegister.GetTaxId(null), false, false);
	}

	/// <summary>
	/// Finds server sale events whose SourceEventId equals the given id, i.e. events created
	/// against that original event.
	/// </summary>
	public IEnumerable<IItemSaleEvent> TryGetStornedItemSaleEventsById(Guid itemSaleEventId)
	{
		return EventsManager.SelectServerEvents((ItemSaleEvent entity) => entity.SourceEventId == itemSaleEventId);
	}

	/// <summary>
	/// Batch form of TryGetStornedItemSaleEventsById, grouped by source id. Indexing the lookup
	/// with an id that has no events yields an empty sequence.
	/// </summary>
	public ILookup<Guid, IItemSaleEvent> GetStornedItemSaleEventsBySourceIds(IReadOnlyCollection<Guid> sourceEventIds)
	{
		if (sourceEventIds == null) throw new ArgumentNullException(nameof(sourceEventIds));

		// Empty input returns an empty lookup without querying events.
		if (sourceEventIds.Count == 0)
			return Enumerable.Empty<IItemSaleEvent>().ToLookup(_ => Guid.Empty);

		// Copied once so the predicate checks membership against a fixed list.
		var idList = sourceEventIds.ToList();
		// The null check on SourceEventId must stay before .Value, both in the filter and in the
		// key selector, which relies on it.
		return EventsManager.SelectServerEvents((ItemSaleEvent entity) => entity.SourceEventId != null && idList.Contains(entity.SourceEventId.Value))
			.ToLookup(
				e => e.SourceEventId.Value,
				e => (IItemSaleEvent)e);
	}

	/// <summary>
	/// Chooses which VAT data applies to an entry. Without a register, the entry's fixed VAT wins
	/// if present. With a register, the fixed VAT is reused only when its mapping names that same
	/// register; otherwise the data is rebuilt for that register.
	/// </summary>
	private VatData GetVatData(IDishOrderEntry orderEntry, ITaxCategory taxCategory, ICashRegister cashRegister = null)
	{
		if (orderEntry == null) throw new ArgumentNullException(nameof(orderEntry));

		return cashRegister == null
			? orderEntry.FixedVat ?? GetVatData(taxCategory)
			: (orderEntry.FixedVat?.Mapping != null && orderEntry.FixedVat.Mapping.CashRegisterId == cashRegister.Id
				? orderEntry.FixedVat 
				: GetVatData(taxCategory, cashRegister));
	}

	/// <summary>
	/// Per-unit price: the whole entry's discount sums are divided by amount before being applied.
	/// Example: amount 3 with 30 discounted before VAT takes 10 off each unit. An amount of 0 skips
	/// discounts entirely instead of dividing by zero.
	/// </summary>
	public decimal GetOrderEntryPriceWithVat(IDishOrderEntry orderEntry, decimal price, decimal amount, IBaseOrder order,
		ITaxCategory taxCategory, IReadOnlyCollection<IAppliedDiscountItem> discounts)
	{
		if (orderEntry == null) throw new ArgumentNullException(nameof(orderEntry));
		if (order == null) throw new ArgumentNullException(nameof(order));
		if (discounts == null) throw new ArgumentNullException(nameof(discounts));

		var discountBeforeVat = 0m;
		var discountAfterVat = 0m;
		if (amount != 0m)
		{
			(discountBeforeVat, discountAfterVat) = GetDiscountSums(order, orderEntry, discounts);
			discountBeforeVat /= amount;
			discountAfterVat /= amount;
		}

		return GetOrderEntryPriceWithVatInternal(price, discountBeforeVat, discountAfterVat, taxCategory,
			orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat));
	}

	/// <summary>
	/// Same as GetOrderEntryPriceWithVat but for the whole entry cost, so discount sums are used
	/// undivided.
	/// </summary>
	public decimal GetOrderEntryCostWithVat(IDishOrderEntry orderEntry, decimal cost, IBaseOrder order,
		ITaxCategory taxCategory, IReadOnlyCollection<IAppliedDiscountItem> discounts)
	{
		if (orderEntry == null) throw new ArgumentNullException(nameof(orderEntry));
		if (order == null) throw new ArgumentNullException(nameof(order));
		if (discounts == null) throw new ArgumentNullException(nameof(discounts));

		var (discountBeforeVat, discountAfterVat) = GetDiscountSums(order, orderEntry, discounts);

		return GetOrderEntryPriceWithVatInternal(cost, discountBeforeVat, discountAfterVat, taxCategory,
			orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat));
	}

	/// <summary>
	/// With VAT included, both discounts are simply subtracted. Otherwise the before-VAT discount
	/// lowers the base and VAT is taken on the reduced base. The after-VAT discount is then
	/// subtracted from that VAT part, and only this difference is rounded. Example: price 100,
	/// discounts 10 before and 5 after: VAT on 90, minus 5, rounded, then added to 90. A null
	/// category means 0% VAT.
	/// </summary>
	private decimal GetOrderEntryPriceWithVatInternal(decimal price, decimal discountBeforeVat, decimal discountAfterVat, ITaxCategory taxCategory, bool vatIncluded)
	{
		if (vatIncluded)
			return price - discountBeforeVat - discountAfterVat;

		price -= discountBeforeVat;

		return price + (MoneyUtils.GetPercentOfSum(price, taxCategory?.VatPercent ?? 0m) - discountAfterVat).CurrencySpecificMoneyRound(false);
	}

	/// <summary>
	/// Any included tax sends the call to the VAT-only price. Otherwise the local-tax result is
	/// used when available and falls back to the VAT-only price when GetPriceWithAllTaxes returns
	/// null.
	/// </summary>
	public decimal GetOrderEntryPriceWithAllTaxes(IBaseOrder order, IDishOrderEntry orderEntry, ITaxCategory taxCategory,
		IOrderEntryLocalTax taxes, decimal price, decimal amount, IReadOnlyCollection<IAppliedDiscountItem> discounts, bool midpointRoundingTowardsZero)
	{
		if (order == null) throw new ArgumentNullException(nameof(order));
		if (orderEntry == null) throw new ArgumentNullException(nameof(orderEntry));
		if (discounts == null) throw new ArgumentNullException(nameof(discounts));

		if (orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Any))
			return GetOrderEntryPriceWithVat(orderEntry, price, amount, order, taxCategory, discounts);

		//NOTE В СО6 Для новых образов chequeItemEntity всегла цена без налога. Округление тоже применилось.
		var priceWithAllTaxes = GetPriceWithAllTaxes(taxes, false, midpointRoundingTowardsZero);
		// Rounded here because the local-tax value is returned directly, unlike the VAT paths,
		// which round internally.
		if (priceWithAllTaxes != null)
			return priceWithAllTaxes.Value.CurrencySpecificMoneyRound(false);

		return GetOrderEntryPriceWithVat(orderEntry, price, amount, order, taxCategory, discounts);
	}

	/// <summary>
	/// Cost counterpart of GetOrderEntryPriceWithAllTaxes; it passes true instead of false to
	/// GetPriceWithAllTaxes and uses undivided discounts.
	/// </summary>
	public decimal GetOrderEntryCostWithAllTaxes(IBaseOrder order, IDishOrderEntry orderEntry, ITaxCategory taxCategory, IOrderEntryLocalTax taxes,
		decimal cost, IReadOnlyCollection<IAppliedDiscountItem> discounts, bool midpointRoundingTowardsZero)
	{
		if (order == null) throw new ArgumentNullException(nameof(order));
		if (orderEntry == null) throw new ArgumentNullException(nameof(orderEntry));
		if (discounts == null) throw new ArgumentNullException(nameof(discounts));

		if (orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Any))
			return GetOrderEntryCostWithVat(orderEntry, cost, order, taxCategory, discounts);

		//NOTE В СО6 Для новых образов chequeItemEntity всегла цена без налога. Округление тоже применилось.
		var priceWithAllTaxes = GetPriceWithAllTaxes(taxes, true, midpointRoundingTowardsZero);
		if (priceWithAllTaxes != null)
			return priceWithAllTaxes.Value.CurrencySpecificMoneyRound(false);

		return GetOrderEntryCostWithVat(orderEntry, cost, order, taxCategory, discounts);
	}

	/// <summary>
	/// Missing prices and taxes are computed here. Discounts are always applied again, even when
	/// taxes are supplied. Included orders sum included VAT per entry, and excluded orders sum
	/// added VAT only (withAllTaxes false).
	/// </summary>
	public decimal GetSplitVatSumForWholeOrder(IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
	{
		if (orderPrices == null)
			orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);

		var appliedDiscounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

		if (orderTaxes == null)
			orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscounts);

		return order.Items.WithIncludedChildren().Sum(x => order.IsTaxIncluded(OrderTaxTypeIncluded.Any)
				? GetIncludedVatSumForOrderEntry(x, order, orderPrices, appliedDiscounts, orderTaxes)
				: GetExcludedTaxSumForOrderEntry(x, order, orderPrices, orderTaxes, false));
	}

	/// <summary>
	/// Like GetSplitVatSumForWholeOrder, but only for items whose GuestId matches, together with
	/// their included children. Supplied discounts are copied to a list before use.
	/// </summary>
	public decimal GetSplitVatSumForGuest(IBaseOrder order, Guid guestId, IOrderPrices orderPrices = null, IOrderTaxes orderTaxes = null, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts = null)
	{
		if (orderPrices == null)
			orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
		if (appliedDiscounts == null)
			appliedDiscounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
		else
			appliedDiscounts = appliedDiscounts.ToList();
		if (orderTaxes == null)
			orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscounts);

		// Guest filtering runs before children are added, so children follow their parent's guest.
		return order.Items.Where(i => i.GuestId == guestId)
			.WithIncludedChildren().Sum(x => order.IsTaxIncluded(OrderTaxTypeIncluded.Any)
				? GetIncludedVatSumForOrderEntry(x, order, orderPrices, appliedDiscounts, orderTaxes)
				: GetExcludedTaxSumForOrderEntry(x, order, orderPrices, orderTaxes, false));
	}

	/// <summary>
	/// Returns null when the corporation has no local tax settings, so callers such as the
	/// all-taxes price methods must handle null. The VAT-included flag passed on comes from the
	/// order, not the entry.
	/// </summary>
	public IOrderEntryLocalTax GetLocalTaxesData(IDishOrderEntry orderEntry, IBaseOrder order,
		ITaxCategory taxCategory, IOrderEntryPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> discounts, bool midpointRoundingTowardsZero)
	{
		if (orderEntry == null) throw new ArgumentNullException(nameof(orderEntry));
		if (order == null) throw new ArgumentNullException(nameof(order));
		if (orderPrices == null) throw new ArgumentNullException(nameof(orderPrices));
		if (discounts == null) throw new ArgumentNullException(nameof(discounts));

		var localTaxContainer = new LocalTaxContainer(ServiceFactory.Instance.Config.Corporation.LocalTaxSettings);
		if (!localTaxContainer.HasValue)
		{
			return null;
		}

		var (discountBeforeVat, discountAfterVat) = GetDiscountSums(order, orderEntry, discounts);

		return localTaxContainer.GetOrderEntryLocalTaxesData(
			orderEntry,
			Services.Config.RestarauntDepartment,
			order.OrderType,
			taxCategory,
			orderPrices,
			discountBeforeVat,
			discountAfterVat,
			order.IsTaxIncluded(OrderTaxTypeIncluded.Vat),
			midpointRoundingTowardsZero);
	}

	/// <summary>
	/// For VAT-included orders every discount counts after VAT except service-fee increases and
	/// round discounts; the before-VAT part stays 0. For excluded orders the discounts are split by
	/// ApplyBeforeExcludedVat. The before-VAT side drops only service-fee increases, so a round
	/// discount marked ApplyBeforeExcludedVat is still counted there.
	/// </summary>
	public (decimal discountBeforeVat, decimal discountAfterVat) GetDiscountSums(IBaseOrder order,
		IDishOrderEntry orderEntry, IReadOnlyCollection<IAppliedDiscountItem> discounts)
	{
		if (order == null) throw new ArgumentNullException(nameof(order));
		if (orderEntry == null) throw new ArgumentNullException(nameof(orderEntry));
		if (discounts == null) throw new ArgumentNullException(nameof(discounts));

		var discountAfterVat = 0m;
		var discountBeforeVat = 0m;
		if (order.IsTaxIncluded(OrderTaxTypeIncluded.Vat))
		{
			discountAfterVat = discounts
				.Where(appliedDiscountItem => !appliedDiscountItem.IsServiceFeeIncrease())
				.Where(appliedDiscountItem => !appliedDiscountItem.IsRoundDiscountOrServiceFeeIncrease())
				.GetDiscountSumFor(orderEntry);
		}
		else
		{
			discountBeforeVat = discounts
				.Where(appliedDiscountItem => appliedDiscountItem.Discount.ApplyBeforeExcludedVat)
				.Where(appliedDiscountItem => !appliedDiscountItem.IsServiceFeeIncrease())
				.GetDiscountSumFor(orderEntry);
			discountAfterVat = discounts
				.Where(appliedDiscountItem => !appliedDiscountItem.Discount.ApplyBeforeExcludedVat)
				.Where(appliedDiscountItem => !appliedDiscountItem.IsRoundDiscountOrServiceFeeIncrease())
				.GetDiscountSumFor(orderEntry);
		}

		return (discountBeforeVat, discountAfterVat);
	}
}
}
