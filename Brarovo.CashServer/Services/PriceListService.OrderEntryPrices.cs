/*
 * Works out prices for each order entry. The compound-item and component methods walk an item's
 * components and modifiers and yield one entry-to-prices pair for each. The order-level methods
 * either read stored fixed prices, for orders not in NEW status, or, in mixed mode, keep fixed
 * prices for fully fixed items and recalculate every item that has an unfixed entry. Modifiers are
 * priced group by group in a set order, so free-of-charge allowances are used up the same way each
 * time. The iterator methods do nothing until their result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Brarovo.Common.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Bill;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Core;

namespace Brarovo.CashServer.Services
{
	internal sealed partial class PriceListService : ServiceBase, IPriceListService
	{
		#region CalculateOrderEntryPrices
		/// <summary>
		/// Yields the primary component's entries, then the secondary component's, then the item's
		/// common modifiers. Each common modifier pays only for the amount left after its group's
		/// free-of-charge allowance, which is spent modifier by modifier. As an iterator, each
		/// enumeration runs the pricing again.
		/// </summary>
		private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> CalculateOrderEntryPrices(ICompoundOrderItem item, IClientPriceCategory priceCategory, DateTime? pricingTime, bool updatePredefinedPrice, Dictionary<Guid, (Guid parentId, Guid? productId)> comboItemLookup = null)
		{
			// When a secondary component exists, the primary group's allowance is divided by this.
			const int KPricingMaxComponensCount = 2;

            (Guid parentId, Guid? productId)? comboInfo = null;
            // With a null lookup the lifted comparison is false, so the search is skipped. The
            // combo info found for the item goes to both components.
            if (comboItemLookup?.Count > 0 && comboItemLookup.TryGetValue(item.Id, out var info))
            {
                comboInfo = info;
            }

            foreach (var kvp in CalculateOrderEntryPrices(item.PrimaryComponent, isPrimaryComponent: true, size: item.ProductSize, priceCategory: priceCategory, pricingTime: pricingTime, updatePredefinedPrice: updatePredefinedPrice, comboInfo: comboInfo))
            {
                yield return kvp;
            }

			if (item.SecondaryComponent != null)
			{
				foreach (var kvp in CalculateOrderEntryPrices(item.SecondaryComponent, isPrimaryComponent: false, size: item.ProductSize, priceCategory: priceCategory, pricingTime: pricingTime, updatePredefinedPrice: updatePredefinedPrice, comboInfo: comboInfo))
				{
					yield return kvp;
				}
			}

			// We need to save entries with the same group order, so write all entries to KeyValuePair and then order pairs by group and amount
			var allEntriesInfo = item.CommonModifiers
				.Select(modifier => new KeyValuePair<IChoiceBindingEntry, decimal>(modifier, GetPriceWithCategory(modifier, item.ProductSize, priceCategory, pricingTime, updatePredefinedPrice)))
				.GroupBy(kvp => kvp.Key.ParentGroupModifer).ToList();
			foreach (var group in allEntriesInfo)
			{
				// The group-level allowance comes from the binding addition for this group with no
				// specific product. SingleOrDefault throws if more than one matches, and no match
				// leaves null.
				decimal? freeOfChargeAmountForPrimaryGroup = item.PrimaryComponent.ModifierBindingAdditions.SingleOrDefault(mod => mod.ProductGroup == @group.Key && mod.Product == null)?.FreeOfChargeAmount;
				decimal? freeOfChargeAmountForSecondaryGroup = null;
				if (item.SecondaryComponent != null)
				{
					// With two components each half gets half its own allowance. For example, a
					// primary allowance of 3 and a secondary allowance of 1 become 1.5 and 0.5.
					freeOfChargeAmountForSecondaryGroup = item.SecondaryComponent.ModifierBindingAdditions.SingleOrDefault(mod => mod.ProductGroup == @group.Key && mod.Product == null)?.FreeOfChargeAmount / 2;
					freeOfChargeAmountForPrimaryGroup = freeOfChargeAmountForPrimaryGroup / KPricingMaxComponensCount;
				}

				// This order sets which modifiers use the allowance first: the highest price
				// first, then the smaller excess over the default amount, then dish id to break
				// ties.
				foreach (var kvp in @group
					.OrderByDescending(kvp => kvp.Value)
					.ThenBy(kvp => kvp.Key.CalculateRelativeAmount(item.GetAmount()) - DefaultAmountHelper.GetDefaultAmount(kvp.Key, item))
					.ThenBy(kvp => kvp.Key.Dish.Id))
				{
					// On a two-component item each half carries half the modifier amount, so 3
					// becomes 1.5.
					var amount = item.SecondaryComponent != null ? kvp.Key.Amount / 2 : kvp.Key.Amount;
					var priceGroupAmount = GetPayableAmount(kvp.Key, item, item.PrimaryComponent, freeOfChargeAmountForPrimaryGroup);
					// The part not payable is taken per unit of item amount, unless the modifier
					// amount does not depend on the parent amount. It must be a multiple of 0.5,
					// so 1.5 passes and 1.25 throws. It is then subtracted from the remaining
					// allowance, and a null allowance stays null.
					var effectiveAmount = kvp.Key.IsAmountIndependentOfParentAmount() ? amount - priceGroupAmount : (amount - priceGroupAmount) / item.GetAmount();
					if (!DecimalUtils.IsIntegral(effectiveAmount * 2))
						throw new InvalidOperationException();
					freeOfChargeAmountForPrimaryGroup -= effectiveAmount;

					decimal priceGroupAmount2 = 0;
					if (item.SecondaryComponent != null)
					{
						priceGroupAmount2 = GetPayableAmount(kvp.Key, item, item.SecondaryComponent, freeOfChargeAmountForSecondaryGroup);
						var effectiveAmount2 = kvp.Key.IsAmountIndependentOfParentAmount() ? amount - priceGroupAmount2 : (amount - priceGroupAmount2) / item.GetAmount();
						if (!DecimalUtils.IsIntegral(effectiveAmount2 * 2))
							throw new InvalidOperationException();
						freeOfChargeAmountForSecondaryGroup -= effectiveAmount2;
					}

					// The payable amounts of both halves are summed into the single entry for this
					// modifier.
					yield return CalculateOrderEntryPrices(kvp.Key, priceGroupAmount + priceGroupAmount2, kvp.Value, false);
				}
			}
		}

		/// <summary>
		/// Yields the component's own entry first, then its modifiers group by group. Every yield
		/// passes !isPrimaryComponent as its last argument, so only the secondary component's
		/// entries set that flag.
		/// </summary>
		private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> CalculateOrderEntryPrices(ICompoundItemComponent component, bool isPrimaryComponent, IProductSize size, IClientPriceCategory priceCategory, DateTime? pricingTime, bool updatePredefinedPrice, (Guid parentId, Guid? productId)? comboInfo = null)
		{
			var price = GetComponentPrice(component, size, priceCategory, pricingTime, updatePredefinedPrice, comboInfo);

			// The component's amount is halved for its own entry.
			yield return CalculateOrderEntryPrices(component, component.Amount / 2, price, !isPrimaryComponent);

			// We need to save entries with the same group order, so write all entries to KeyValuePair and then order pairs by group and amount
			var allEntriesInfo = component.Modifiers
				.Select(modifierEntry => new KeyValuePair<IChoiceBindingEntry, decimal>(modifierEntry, GetPriceWithCategory(modifierEntry, size, priceCategory, pricingTime, updatePredefinedPrice)))
				.GroupBy(kvp => kvp.Key.ParentGroupModifer);
			foreach (var group in allEntriesInfo)
			{
				// Within a group the order is price descending, then the excess over the default
				// amount descending, then dish id. Modifiers here are priced at their full amount,
				// with no allowance applied.
				foreach (var kvp in group.OrderByDescending(kvp => kvp.Value).ThenByDescending(kvp => kvp.Key.CalculateRelativeAmount(component.Amount) - DefaultAmountHelper.GetDefaultAmount(kvp.Key, component)).ThenBy(k => k.Key.Dish.Id))
				{
					yield return CalculateOrderEntryPrices(kvp.Key, kvp.Key.Amount, kvp.Value, !isPrimaryComponent);
				}
			}
		}

		/// <summary>
		/// Null and NEW-status orders are rejected. Each item is sent to the overload for its type:
		/// the first matching case wins, and items of other types add nothing.
		/// </summary>
		private IReadOnlyDictionary<IDishOrderEntry, IOrderEntryPrices> GetFixedOrderEntryPrices(IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (order.Status == OrderStatus.NEW)
				throw new ArgumentException("Cannot get fixed prices from the new order.");

			var allPrices = new Dictionary<IDishOrderEntry, IOrderEntryPrices>();
			foreach (var item in order.Items)
			{
				switch (item)
				{
					case ITimePayServiceOrderItem timePayItem:
						allPrices.AddRange(this.GetFixedOrderEntryPrices(timePayItem, order));
						break;
					case IProductOrderItem productItem:
						allPrices.AddRange(this.GetFixedOrderEntryPrices(productItem, order));
						break;
					case ICompoundOrderItem compoundItem:
						allPrices.AddRange(this.GetFixedOrderEntryPrices(compoundItem, order));
						break;
				}
			}
			return allPrices;
		}

		private IReadOnlyDictionary<IDishOrderEntry, IOrderEntryPrices> GetMixedOrderEntryPrices(IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			var allPrices = new Dictionary<IDishOrderEntry, IOrderEntryPrices>();
			// This set is used only to decide whether the fixed-price path runs.
			var entriesWithFixedPrices = new HashSet<IDishOrderEntry>(GetAllDishOrderEntries(order).Where(entry => entry.FixedPrice.HasValue));
			// An item lands here if it or any child entry lacks a fixed price, and the whole item,
			// fixed children included, is then recalculated. In an order where item A is fully
			// fixed and item B has one unfixed modifier, A keeps its stored prices and B is priced
			// again.
			var itemsWithoutFixedPrices = order.Items.Where(item => item.WithAllChildren().Any(entry => !entry.FixedPrice.HasValue)).ToList();

			if (entriesWithFixedPrices.Count > 0)
			{
				foreach (var item in order.Items.Where(i => !itemsWithoutFixedPrices.Contains(i)))
				{
					switch (item)
					{
						case ITimePayServiceOrderItem timePayItem:
							allPrices.AddRange(this.GetFixedOrderEntryPrices(timePayItem, order));
							break;
						case IProductOrderItem productItem:
							allPrices.AddRange(this.GetFixedOrderEntryPrices(productItem, order));
							break;
						case ICompoundOrderItem compoundItem:
							allPrices.AddRange(this.GetFixedOrderEntryPrices(compoundItem, order));
							break;
					}
				}
			}

			if (itemsWithoutFixedPrices.Count > 0)
			{
				// Recalculation here leaves predefined prices untouched.
				var pricesForUnfixedEntries = this.CalculateOrderEntryPrices(itemsWithoutFixedPrices, order, updatePredefinedPrice: false);

				Log.Warn($"Mixed mode: calculating prices for {pricesForUnfixedEntries.Count} unfixed entries in BILL order #{order.Number} ({order.Id})");

				// The indexer overwrites any earlier value for the same entry instead of throwing
				// on a duplicate key.
				foreach (var kvp in pricesForUnfixedEntries)
					allPrices[kvp.Key] = kvp.Value;
			}

			return allPrices;
		}

		private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> GetFixedOrderEntryPrices(ITimePayServiceOrderItem item, IBaseOrder order)
		{
			// The order's pricing time falls back to the item's print time. Both this value and
			// the category are used only when a price has to be calculated.
			var pricingTime = order.PricingTime ?? item.PrintTime;
			var priceCategory = BaseOrderExtensions.GetPriceCategory(order);

			if (item.FixedPrice.HasValue)
			{
				yield return GetFixedOrderEntryPrices(item, item.Amount, false);
			}
			else
			{
				Log.Warn($"TimePay service item {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed price, calculating dynamically");
				// Time-pay services are priced without a product size.
				var priceWithCategory = this.GetPriceWithCategory(item, productSize: null, priceCategory: priceCategory, pricingTime: pricingTime, updatePredefinedPrice: false);
				yield return CalculateOrderEntryPrices(item, item.Amount, priceWithCategory, midpointRoundingTowardsZero: false);
			}

			// Each rate entry falls back on its own, whether or not the item itself had a fixed
			// price.
			foreach (var rate in item.RateScheduleEntries)
			{
				if (rate.FixedPrice.HasValue)
				{
					yield return GetFixedOrderEntryPrices(rate, rate.Amount, false);
				}
				else
				{
					Log.Warn($"Rate {rate.Id} of TimePay service {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed price, calculating dynamically");
					var priceWithCategory = this.GetPriceWithCategory(rate, productSize: null, priceCategory: priceCategory, pricingTime: pricingTime, updatePredefinedPrice: false);
					yield return CalculateOrderEntryPrices(rate, rate.Amount, priceWithCategory, midpointRoundingTowardsZero: false);
				}
			}
		}
		#endregion
	}
}
