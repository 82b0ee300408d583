/*
 * Builds per-entry tax results for an order, keyed by each dish order entry. The results come
 * either from taxes already fixed on the entries or from a calculation over prices, tax categories
 * and applied discounts. GetFixedOrderEntryTaxes walks the root items of an order and hands each
 * one to a type-specific overload. GetMixedOrderEntryTaxes splits the roots into fully fixed ones
 * and ones with any unfixed entry, and sends the latter through CalculateOrderEntryTaxes. The
 * per-item overloads are iterators, so their work and argument checks run only when a caller
 * enumerates them, here inside AddRange or a foreach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Rules;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Infrastructure.Collections;
using Brarovo.CashServer.Services.Rules;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Предоставляет доступ к прайс-листу и расчету цен.
	/// </summary>
	internal sealed partial class PriceListService : ServiceBase, IPriceListService, IInitable, IDisposable
	{
		/// <summary>
		/// Collects results for every root item of the order into one dictionary, delegating each
		/// root to the overload that matches its type.
		/// </summary>
		private IReadOnlyDictionary<IDishOrderEntry, IOrderEntryTaxes> GetFixedOrderEntryTaxes(IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (prices == null)
				throw new ArgumentNullException(nameof(prices));

			if (discounts == null)
				throw new ArgumentNullException(nameof(discounts));

			// Only orders past the NEW status are accepted here; GetMixedOrderEntryTaxes has no
			// such check.
			if (order.Status == OrderStatus.NEW)
				throw new ArgumentException("Cannot get fixed prices from the new order.");

			var currentGroup = Services.Config.Group.Current;
			// The delegate captures currentGroup and order, so overloads pass only a cooking place
			// type; the group is read once per call, so every entry in the call uses the same
			// group.
			Func<ICookingPlaceType, TaxationSystem> getTaxationSystem = cookingPlaceType => GetTaxationSystem(currentGroup, order, cookingPlaceType);

			var entryTaxes = new Dictionary<IDishOrderEntry, IOrderEntryTaxes>();
			foreach (var item in order.Items)
			{
				// Case order decides which overload handles an item implementing more than one of
				// these interfaces; an item matching none is skipped and contributes no entries.
				switch (item)
				{
					case ITimePayServiceOrderItem rootTimePayServiceOrderItem:
						entryTaxes.AddRange(GetFixedOrderEntryTaxes(rootTimePayServiceOrderItem,
							order, prices, discounts, getTaxationSystem));
						continue;

					case IProductOrderItem rootProductOrderItem:
						entryTaxes.AddRange(GetFixedOrderEntryTaxes(rootProductOrderItem,
							order, prices, discounts, getTaxationSystem));
						continue;

					case ICompoundOrderItem rootCompoundOrderItem:
						entryTaxes.AddRange(GetFixedOrderEntryTaxes(rootCompoundOrderItem,
							order, prices, discounts, getTaxationSystem));
						continue;
				}
			}

			return entryTaxes;
		}

		/// <summary>
		/// Reads fixed taxes where a whole root item has them and calculates taxes for every other
		/// root, merging both into one dictionary.
		/// </summary>
		private IReadOnlyDictionary<IDishOrderEntry, IOrderEntryTaxes> GetMixedOrderEntryTaxes(IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (prices == null)
				throw new ArgumentNullException(nameof(prices));

			if (discounts == null)
				throw new ArgumentNullException(nameof(discounts));

			var currentGroup = Services.Config.Group.Current;
			Func<ICookingPlaceType, TaxationSystem> getTaxationSystem = cookingPlaceType => GetTaxationSystem(currentGroup, order, cookingPlaceType);

			var entryTaxes = new Dictionary<IDishOrderEntry, IOrderEntryTaxes>();

			// The set serves as a guard below: the fixed pass runs only when at least one entry
			// anywhere in the order carries both a fixed all-taxes sum and a fixed VAT.
			var entriesWithFixedTaxes = new HashSet<IDishOrderEntry>(GetAllDishOrderEntries(order).Where(entry => entry.FixedAllTaxesSum.HasValue && entry.FixedVat != null));
			// A root goes to calculation if any entry from WithAllChildren lacks either fixed
			// value, so one unfixed child sends the whole root, fixed siblings included. For
			// example, a compound item with a fixed primary component but a modifier without
			// FixedVat is calculated in full.
			var itemsWithoutFixedTaxes = order.Items.Where(item => item.WithAllChildren().Any(entry => !entry.FixedAllTaxesSum.HasValue || entry.FixedVat == null)).ToList();

			if (entriesWithFixedTaxes.Count > 0)
			{
				// Roots whose entries are all fixed are read with the same type dispatch as
				// GetFixedOrderEntryTaxes.
				foreach (var item in order.Items.Where(item => !itemsWithoutFixedTaxes.Contains(item)))
				{
					switch (item)
					{
						case ITimePayServiceOrderItem rootTimePayServiceOrderItem:
							entryTaxes.AddRange(GetFixedOrderEntryTaxes(rootTimePayServiceOrderItem,
								order, prices, discounts, getTaxationSystem));
							continue;

						case IProductOrderItem rootProductOrderItem:
							entryTaxes.AddRange(GetFixedOrderEntryTaxes(rootProductOrderItem,
								order, prices, discounts, getTaxationSystem));
							continue;

						case ICompoundOrderItem rootCompoundOrderItem:
							entryTaxes.AddRange(GetFixedOrderEntryTaxes(rootCompoundOrderItem,
								order, prices, discounts, getTaxationSystem));
							continue;
					}
				}
			}

			if (itemsWithoutFixedTaxes.Count > 0)
			{
				// Calculated results are written through the indexer, so an entry already present
				// from the fixed pass is overwritten rather than raising a duplicate-key error.
				var fixedTaxes = CalculateOrderEntryTaxes(itemsWithoutFixedTaxes, order, prices, discounts);
				// The logged count is the number of entries produced, not the number of root
				// items.
				Log.Warn($"Mixed mode: calculating taxes for {fixedTaxes.Count} unfixed entries in BILL order #{order.Number} ({order.Id})");
				foreach (var entryTax in fixedTaxes)
					entryTaxes[entryTax.Key] = entryTax.Value;
			}

			return entryTaxes;
		}

		/// <summary>
		/// Yields the primary component's entries first, then the secondary component's if present,
		/// then the item's common modifiers.
		/// </summary>
		private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryTaxes>> CalculateOrderEntryTaxes(ICompoundOrderItem item, IBaseOrder order, DateTime? pricingTime, Func<ICookingPlaceType, TaxationSystem> getTaxationSystem, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (getTaxationSystem == null)
				throw new ArgumentNullException(nameof(getTaxationSystem));

			if (prices == null)
				throw new ArgumentNullException(nameof(prices));

			if (discounts == null)
				throw new ArgumentNullException(nameof(discounts));

			// The primary component passes true and the secondary false; the component overload
			// inverts this flag for the per-entry calculation, so secondary-component entries get
			// true there.
			foreach (var entryTax in CalculateOrderEntryTaxes(item.PrimaryComponent, true, item.ProductSize, item.CookingPlaceType,
				order, pricingTime, getTaxationSystem, prices, discounts))
				yield return entryTax;

			if (item.SecondaryComponent != null)
			{
				foreach (var entryTax in CalculateOrderEntryTaxes(item.SecondaryComponent, false, item.ProductSize, item.CookingPlaceType,
					order, pricingTime, getTaxationSystem, prices, discounts))
					yield return entryTax;
			}

			// GroupBy keeps keys in first-appearance order and items in source order, so modifiers
			// come out clustered by ParentGroupModifer. Common modifiers always pass false and use
			// the compound item's size, but each takes its own cooking place type.
			var modifierGroups = item.CommonModifiers.GroupBy(m => m.ParentGroupModifer).ToList();
			foreach (var group in modifierGroups)
			{
				foreach (var m in group)
				{
					var taxationSystem = getTaxationSystem(m.GetCookingPlaceType());
					yield return CalculateOrderEntryTaxes(
						m,
						order,
						prices[m],
						false,
						GetTaxCategory(m, item.ProductSize, pricingTime, order.OrderType, taxationSystem),
						taxationSystem,
						discounts);
				}
			}
		}

		/// <summary>
		/// Yields the component's own entry, then its modifiers, all using the compound item's size
		/// for the tax category.
		/// </summary>
		private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryTaxes>> CalculateOrderEntryTaxes(ICompoundItemComponent component, bool isPrimaryComponent, IProductSize size, ICookingPlaceType parentCookingPlaceType, IBaseOrder order, DateTime? pricingTime, Func<ICookingPlaceType, TaxationSystem> getTaxationSystem, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
		{
			if (component == null)
				throw new ArgumentNullException(nameof(component));

			if (parentCookingPlaceType == null)
				throw new ArgumentNullException(nameof(parentCookingPlaceType));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (getTaxationSystem == null)
				throw new ArgumentNullException(nameof(getTaxationSystem));

			if (prices == null)
				throw new ArgumentNullException(nameof(prices));

			if (discounts == null)
				throw new ArgumentNullException(nameof(discounts));

			// The component itself is taxed under its parent's cooking place type, while each
			// modifier below looks up a taxation system from its own.
			var taxationSystem = getTaxationSystem(parentCookingPlaceType);
			yield return CalculateOrderEntryTaxes(component, order, prices[component], !isPrimaryComponent,
				GetTaxCategory(component, size, pricingTime, order.OrderType, taxationSystem), taxationSystem, discounts);

			var modifierGroups = component.Modifiers.GroupBy(x => x.ParentGroupModifer);
			foreach (var group in modifierGroups)
			{
				foreach (var m in group)
				{
					// The variable is reassigned per modifier, so each modifier's category and
					// taxation system follow its own cooking place type.
					taxationSystem = getTaxationSystem(m.GetCookingPlaceType());
					yield return CalculateOrderEntryTaxes(
						m,
						order,
						prices[m],
						!isPrimaryComponent,
						GetTaxCategory(m, size, pricingTime, order.OrderType, taxationSystem),
						taxationSystem,
						discounts);
				}
			}
		}

		/// <summary>
		/// Yields the service item itself first, then each of its rate schedule entries, reading
		/// fixed taxes where both values are present and calculating otherwise.
		/// </summary>
		private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryTaxes>> GetFixedOrderEntryTaxes(ITimePayServiceOrderItem item, IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts, Func<ICookingPlaceType, TaxationSystem> getTaxationSystem)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (prices == null)
				throw new ArgumentNullException(nameof(prices));

			if (discounts == null)
				throw new ArgumentNullException(nameof(discounts));

			if (getTaxationSystem == null)
				throw new ArgumentNullException(nameof(getTaxationSystem));

			// Pricing time falls back to the item's print time when the order has none; here it
			// feeds only the tax category.
			var pricingTime = order.PricingTime ?? item.PrintTime;
			var taxationSystem = getTaxationSystem(item.CookingPlaceType);
			// Computed once from the item and reused for every rate schedule entry that needs
			// calculation, so rates share the item's category and taxation system.
			var groupTaxCategory = GetTaxCategory(item, null, pricingTime, order.OrderType, taxationSystem);

			// Fixed values are used only when both the all-taxes sum and the VAT are present; if
			// either is missing, the entry is calculated and a warning is logged.
			if (item.FixedAllTaxesSum.HasValue && item.FixedVat != null)
				yield return GetFixedOrderEntryTaxes(item, item.Amount, false, taxationSystem, order, discounts);
			else
			{
				Log.Warn($"TimePay service item {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed taxes, calculating dynamically");
				yield return CalculateOrderEntryTaxes(item, order, prices[item], false, groupTaxCategory, taxationSystem, discounts);
			}

			// Each rate schedule entry falls back to calculation on its own, so one service item
			// can yield a mix of fixed and calculated results.
			foreach (var scheduleEntry in item.RateScheduleEntries)
			{
				if (scheduleEntry.FixedAllTaxesSum.HasValue && scheduleEntry.FixedVat != null)
					yield return GetFixedOrderEntryTaxes(scheduleEntry, scheduleEntry.Amount, false, taxationSystem, order, discounts);
				else
				{
					Log.Warn($"Rate {scheduleEntry.Id} of TimePay service {item.Id} in BILL order #{order.Number} ({order.Id}) has no fixed taxes, calculating dynamically");
					yield return CalculateOrderEntryTaxes(scheduleEntry, order, prices[scheduleEntry], false, groupTaxCategory, taxationSystem, discounts);
				}
			}
		}
	}
}
