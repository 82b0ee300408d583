/*
 * Computes the per-entry sums that a discount item would give an order, both to list the manual or
 * card discount types still offered for an order and to apply one chosen item to a whole order.
 * Both public paths load the order's price infos and included root items, then take the earliest
 * print time. GetAvailableAppliedDiscountItems goes through the private ApplyDiscount, except when
 * the selection holds no root items, where it calls the entry-only GetDiscountSums directly. The
 * public ApplyDiscount goes through the private ApplyDiscount too, which fills in missing times
 * and calls GetDiscountSums. Each path ends by passing the (entry id, sum) pairs to the item's
 * Apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.DiscountSystem
{
	internal sealed partial class DiscountService : ServiceBase, IDiscountService
	{
		/// <inheritdoc />
		public IEnumerable<IAppliedDiscountItem> GetAvailableAppliedDiscountItems(
			IBaseOrder order,
			IEnumerable<IAppliedDiscountItem> appliedDiscounts,
			IReadOnlyCollection<Guid> selectedItemsGuids = null)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// Сервисные сборы выбираем один раз и используем многократно
			var serviceFeeCache = new Lazy<IReadOnlyList<IServiceFee>>(
				() => _entitiesManager.ServerEntities.GetAllNotDeleted<IServiceFee>(s => s.Strategy == ServiceFeeStrategyMode.ServiceCharge));

			// Prices supply the cost of every entry that the sums below are computed from.
			var orderPrices = _priceListService.CalculateOrGetFixedPriceInfos(order);

			var orderItems = _orderService.GetIncludedItems(order).ToList();
			// Min over nullable times skips nulls, so this is null when no item has a print time
			// or the order has no included items.
			var printTime = orderItems.Min(orderItem => orderItem.PrintTime);

			// For each applied service-fee item, the other discount types tied to its
			// service-charge fee are withheld from the offer. For example, a fee linked to types A
			// and B with A applied withholds B.
			IEnumerable<IBaseDiscountType> activeDiscounts = appliedDiscounts
				.Where(d => d.IsServiceFee())
				.SelectMany(t =>
				{
					var serviceFee = ServiceFactory.Instance.Discounts.TryGetServiceChargeServiceFee(t.Discount.Type,
						serviceFeeCache.Value);
					return serviceFee?.DiscountTypeToService.Keys.Except(t.Discount.Type.AsSequence()) ??
					       Enumerable.Empty<IBaseDiscountType>();
				});

			// Deferred query: the filters run each time the caller enumerates the result, and the
			// Lazy above keeps the service-fee lookup to one fetch.
			var activeDiscountTypes =
				_entitiesManager.ServerEntities
					.GetAllNotDeleted<IBaseDiscountType>()
					// Чтобы в списке скидок не отображались неактивные
					.Where(discountType => discountType.IsActive())
					// Чтобы в списке скидок не отображались скидки не для той секции
					.Where(discountType => discountType.CanApplyFor(order.RestaurantSection))
					// Чтобы в списке скидок не отображались скидки для других типов заказов
					.Where(discountType => discountType.CanApplyFor(order.GetOrderServiceType()))
					// Чтобы в списке скидок не отображались авто-скидки
					.Where(discountType => discountType.IsManual || (discountType.IsCard && discountType.CanApplyByCardNumber))
					.Except(activeDiscounts)
					;

			// Selected ids not found among the included items or their children are dropped.
			if (selectedItemsGuids != null && selectedItemsGuids.Any())
			{
				var availableEntryGuids = orderItems.WithIncludedChildren()
					.Select(e => e.Id);
				selectedItemsGuids = selectedItemsGuids.Where(g => availableEntryGuids.Contains(g)).ToList();
			}

			var now = DateTime.Now;
			// A selection that filtering left empty counts as the whole order. For example, two
			// unknown ids leave an empty list, so this is true.
			var isAppliedToEntireOrder = selectedItemsGuids == null || !selectedItemsGuids.Any();
			if (!isAppliedToEntireOrder)
			{
				// Only the selected root items take part.
				orderItems = orderItems.Where(x => selectedItemsGuids.Contains(x.Id)).ToList();
				// No root item matched, so every selected id belongs to a nested entry. These
				// entries are priced on their own through the entry overload.
				if (!orderItems.Any())
				{
					var modifiers = _orderService.GetIncludedItems(order).WithIncludedChildren().Where(x => selectedItemsGuids.Contains(x.Id)).ToList();
					return activeDiscountTypes.Select(discountType =>
					{
						// Each type gets a fresh Auto item, and the current time stands in for
						// both times when no item was printed.
						var discountItem = discountType.CreateDiscountItem(DiscountSource.Auto, null);
						return discountItem.Apply(GetDiscountSums(modifiers, discountItem, printTime ?? now,
							now, orderPrices));
					});
				}
			}

			// A null print time here falls back to the current time inside the private
			// ApplyDiscount.
			return activeDiscountTypes
				.Select(discountType => ApplyDiscount(orderItems, discountType.CreateDiscountItem(DiscountSource.Auto, null),
					printTime, now, orderPrices, isAppliedToEntireOrder));
		}

		/// <inheritdoc />
		public IAppliedDiscountItem ApplyDiscount(IBaseOrder order, IDiscountItem discountItem)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			if (discountItem == null)
			{
				throw new ArgumentNullException(nameof(discountItem));
			}

			var orderPrices = _priceListService.CalculateOrGetFixedPriceInfos(order);

			var orderItems = _orderService.GetIncludedItems(order).ToList();
			var printTime = orderItems.Min(orderItem => orderItem.PrintTime);

			// The order's precheque time is used when set, otherwise the current time is.
			return ApplyDiscount(
				orderItems,
				discountItem,
				printTime,
				order.PrechequeTime,
				orderPrices);
		}

		private static IAppliedDiscountItem ApplyDiscount(
			IEnumerable<IRootOrderItem> orderItems,
			IDiscountItem discountItem,
			DateTime? sourcePrintTime,
			DateTime? sourcePrechequeTime,
			IOrderPrices orderPrices,
			bool isAppliedToEntireOrder = true)
		{
			if (discountItem == null)
			{
				throw new ArgumentNullException(nameof(discountItem));
			}

			if (orderItems == null)
			{
				throw new ArgumentNullException(nameof(orderItems));
			}

			// Print time falls back to the precheque time, which falls back to the current time.
			var prechequeTime = sourcePrechequeTime ?? DateTime.Now;
			var printTime = sourcePrintTime ?? prechequeTime;

			var discountSums = GetDiscountSums(orderItems, discountItem, printTime, prechequeTime, orderPrices, isAppliedToEntireOrder);

			return discountItem.Apply(discountSums);
		}

		private static IEnumerable<Pair<Guid, decimal>> GetDiscountSums(
			IEnumerable<IRootOrderItem> orderItems,
			IDiscountItem discountItem,
			DateTime printTime,
			DateTime prechequeTime,
			IOrderPrices orderPrices,
			bool isAppliedToEntireOrder = true)
		{
			if (discountItem is ISimpleDiscountItem simpleDiscountItem && simpleDiscountItem.Type.DiscountBySum())
			{
				// When only some items are selected, a card discount with a fixed sum gives each
				// selected item the full fixed sum. Each item is capped at its own cost, e.g. 500 off
				// a dish costing 300 gives 300.
				if (!isAppliedToEntireOrder && simpleDiscountItem.Type is ICardDiscountType card && card.DiscountKind is IDiscountByFixedSum fixedSum)
				{
					return orderItems
						.Select(orderItem =>
						{
							var sum = orderItem is IDishOrderEntry entry
								? Math.Min(fixedSum.Sum, orderPrices[entry].Cost)
								: Math.Min(fixedSum.Sum, orderItem.WithIncludedChildren().Sum(x => orderPrices[x].Cost));
							return Tuples.Pair(orderItem.Id, sum);
						});
				}

				// Other sum-based discounts are spread over the items by CalculateBySum using
				// entry costs, with no other applied discounts taken into account.
				return simpleDiscountItem.CalculateBySum(
					orderItems,
					Array.Empty<IAppliedDiscountItem>(),
					x => GetOrderEntryCost(x, orderPrices, Array.Empty<IAppliedDiscountItem>()),
					printTime,
					prechequeTime);
			}

			// Each root item and its included children are priced separately, with the root item
			// as context and the cost passed as both amounts. Zero sums are dropped, so only
			// affected entries are returned.
			return orderItems
				.SelectMany(orderItem => orderItem.WithIncludedChildren(), (orderItem, orderEntry) => (orderItem, orderEntry))
				.Select(a => (a, cost: orderPrices[a.orderEntry].Cost))
				.Select(a => (a, discountSum: discountItem.Calculate(a.Item1.orderEntry, a.Item1.orderItem, printTime, prechequeTime, a.cost, a.cost)))
				.Where(a => a.discountSum != decimal.Zero)
				.Select(a => Tuples.Pair(a.Item1.Item1.orderEntry.Id, a.discountSum));
		}

		private IEnumerable<Pair<Guid, decimal>> GetDiscountSums(
			IReadOnlyCollection<IDishOrderEntry> modifiers,
			IDiscountItem discountItem,
			DateTime printTime,
			DateTime prechequeTime,
			IOrderPrices orderPrices)
		{
			// A fixed-sum card discount gives each entry up to the full sum, capped at its cost.
			// For example, 500 off entries costing 120 and 40 gives 120 and 40. Other sum
			// discounts fall through to per-entry calculation.
			if (discountItem is ISimpleDiscountItem simpleDiscountItem && simpleDiscountItem.Type.DiscountBySum())
			{
				if (simpleDiscountItem.Type is ICardDiscountType card && card.DiscountKind is IDiscountByFixedSum fixedSum)
				{
					return modifiers
						.Select(orderEntry =>
						{
							var sum = Math.Min(fixedSum.Sum, orderPrices[orderEntry].Cost);
							return Tuples.Pair(orderEntry.Id, sum);
						});
				}
			}

			// The root item is found from the first entry only and serves as context for every
			// entry. From GetAvailableAppliedDiscountItems the list is never empty, since ids were
			// filtered to existing entries and at least one remained.
			IRootOrderItem relatedRootOrderItem = null;
			switch (modifiers.First())
			{
				// The entry hangs directly under a root item.
				case IChildOrderEntryBuilder { Parent: IRootOrderItem rootOrderItem }:
					relatedRootOrderItem = rootOrderItem;
					break;
				// The entry hangs under a compound component, so the component's parent is used
				// when it is a root item.
				case IChildOrderEntryBuilder { Parent: ICompoundItemComponentBuilder parentComponent }:
					relatedRootOrderItem = parentComponent.Parent as IRootOrderItem;
					break;
				// A child with any other parent leaves no root item.
				case IChildOrderEntryBuilder _:
					break;
				case ICompoundItemComponentBuilder componentBuilder:
					relatedRootOrderItem = componentBuilder.Parent as IRootOrderItem;
					break;
			}

			// Without a root item, every entry is returned with a zero sum instead of being
			// dropped.
			if (relatedRootOrderItem == null)
			{
				Log.Warn($"Failed to get root order item for modifier {modifiers.First().ToLogString()}");
				return modifiers.Select(m => Tuples.Pair(m.Id, decimal.Zero));
			}

			return modifiers
				.Select(orderEntry => (orderEntry, cost: orderPrices[orderEntry].Cost))
				.Select(a => (a, discountSum: discountItem.Calculate(a.orderEntry, relatedRootOrderItem, printTime, prechequeTime, a.cost, a.cost)))
				.Where(a => a.discountSum != decimal.Zero)
				.Select(a => Tuples.Pair(a.Item1.orderEntry.Id, a.discountSum));
		}

		/// <summary>
		/// A type with no configured driver throws, and the message names it as a discount or an
		/// increase according to the applied item.
		/// </summary>
		private static IDiscountDriver GetDiscountDriver(IAppliedDiscountItem discountItem)
		{
			var discountDriver = discountItem.Discount.Type.Driver;
			if (discountDriver != null)
			{
				return discountDriver;
			}

			var discountType = discountItem.IsDiscount()
				? CashServerLocalResources.DiscountWord
				: CashServerLocalResources.IncreaseWord;
			throw new BrarovoException(string.Format(
				CashServerLocalResources.IncreaseDiscountNotConfiguredErrorTemplate,
				discountType,
				discountItem));
		}
	}
}
