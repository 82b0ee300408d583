using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Services.Data.BraratroCard51
{
	/// <summary>
	/// Service for managing RMS combo processing.
	/// </summary>
	public static class RmsComboService
	{
		/// <summary>
		/// Gets available combos for the current cart.
		/// Always recalculates on each call based on changing cart conditions.
		/// </summary>
		/// <param name="order">Order to process.</param>
		/// <param name="comboDefinitions">RMS combos to use for calculations.</param>
		/// <returns>Read-only list of available ComboSpecifications for the current cart as the moment of call.</returns>
		public static IReadOnlyList<(ComboSpecification spec, AvailableCombo combo)> GetAvailableCombos(
			IBaseOrder order,
			IEnumerable<IComboDefinition> comboDefinitions)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (comboDefinitions == null)
				throw new ArgumentNullException(nameof(comboDefinitions));

			// Get only regular items (non-combo)
			var regularOrderItems = order.Items.Where(item => !item.IsComboItem(order)).ToList();
			
			// With no free items no combo can match, so the converter is never called.
			if (regularOrderItems.Count == 0)
				return Array.Empty<(ComboSpecification spec, AvailableCombo combo)>();

			var availableCombos = new List<(ComboSpecification, AvailableCombo)>();

			// Convert each RMS combo to provider format and match it against order
			foreach (var rmsCombo in comboDefinitions)
			{
				// Definitions are converted again on every call, and the result is never cached
				// between calls, because the cart may have changed.
				var comboSpec = RmsComboToSpecificationConverter.Convert(rmsCombo);
				var availableCombo = TryBuildAvailableCombo(comboSpec, regularOrderItems, order);
				if (availableCombo != null)
				{
					availableCombos.Add((comboSpec, availableCombo));
				}
			}

			return availableCombos;
		}

		/// <summary>
		/// Tries to build AvailableCombo for a specific ComboSpecification against available items.
		/// </summary>
		/// <param name="specification">Combo specification.</param>
		/// <param name="freeItems">Free order items available for combo.</param>
		/// <param name="order">Current order (for context).</param>
		/// <returns>AvailableCombo if specification can be satisfied, null otherwise.</returns>
		private static AvailableCombo TryBuildAvailableCombo(
			ComboSpecification specification,
			List<IRootOrderItem> freeItems,
			IBaseOrder order)
		{
			// RMS combo must have at least one main group.
			var hasMainGroup = specification.Groups.Any(g => g.IsMainGroup == true);
			// A specification with no main group is never offered, even if its optional groups
			// could all be filled.
			if (!hasMainGroup)
				return null;

			var orderItemsMapping = new Dictionary<Guid, Guid?>();
			// Each order item fills at most one group, so two groups that list the same product
			// need two matching items.
			var usedItemIds = new HashSet<Guid>();
			var missingStatesCount = 0;

			// Match each group's products against free items
			foreach (var group in specification.Groups)
			{
				// Sizes are ignored here; only the dish id decides the match.
				var productIds = new HashSet<Guid>(group.Products.Select(p => p.Product.Id));
				
				// Find first unused item that matches any product in this group
				var matchingItem = freeItems.FirstOrDefault(item => 
					!usedItemIds.Contains(item.Id) && 
					productIds.Contains(GetItemDishId(item)));

				if (matchingItem != null)
				{
					orderItemsMapping[group.Id] = matchingItem.Id;
					usedItemIds.Add(matchingItem.Id);
				}
				else
				{
					// MainGroup is required - if missing, combo doesn't apply
					if (group.IsMainGroup)
						return null;

					// Optional step can be skipped
					orderItemsMapping[group.Id] = null;
					// Counted so the total can be checked against the allowed limit of missing
					// steps.
					missingStatesCount++;
				}
			}

			// A null limit lifts to a false comparison, so with no limit any number of missing
			// optional steps is accepted. Example: a limit of 1 with 2 missing steps returns null.
			return missingStatesCount > specification.ShowHintForMissingSteps ? null : new AvailableCombo(specification.SourceActionId, orderItemsMapping);
		}

		/// <summary>
		/// Gets the dish ID from an order item.
		/// </summary>
		private static Guid GetItemDishId(IRootOrderItem item)
		{
			// A compound item is matched by the dish of its primary component. Any other item type
			// throws, which stops the whole GetAvailableCombos call.
			switch(item)
			{
				case ICompoundOrderItem compoundItem:
					return compoundItem.PrimaryComponent.Dish.Id;
				case IDishOrderEntry dish:
					return dish.Dish.Id;
				default:
					throw new NotSupportedException($"Unsupported order item type: {item.GetType().Name}");
			}
		}
	}
}
