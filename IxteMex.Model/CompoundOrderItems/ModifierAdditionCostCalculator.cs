/*
 * Estimates how much an order's cost would rise if a modifier were added to a compound order item,
 * or if an existing modifier's amount were raised. The constructor makes a builder from the item
 * once. Each public method temporarily changes that builder's modifiers at the given location and
 * reprices the builder against the order. It then subtracts the cost passed in at construction and
 * undoes the change, so the next call starts from the same state. Because all methods change the
 * same builder, one calculation must finish before the next starts.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Model.CompoundOrderItems {
	internal sealed class ModifierAdditionCostCalculator {
		private readonly ICompoundOrderItemBuilder builder;
		/// <summary>
		/// Baseline cost that every result is measured against.
		/// </summary>
		private readonly decimal currentCost;
		private readonly IBaseOrder order;

		public ModifierAdditionCostCalculator(ICompoundOrderItem orderItem, decimal currentCost, IBaseOrder order)
		{
			if (orderItem == null)
				throw new ArgumentNullException("orderItem");
			
			builder = ServiceFactory.Instance.DataFactory.CreateBuilder(orderItem);
			this.currentCost = currentCost;
			this.order = order;
		}

		/// <summary>
		/// Возвращает увеличение стоимости заказа в результате добавления в него модификатора.
		/// </summary>
		/// <param name="simpleBinding">Модификатор из схемы, который предполагается добавить в заказ.</param>
		/// <param name="parentAmount">Количество родительского блюда</param>
		internal decimal CalculateAdditionCostOfNewSimpleModifier(IFixedSimpleChoiceBinding simpleBinding, ModifierLocation owner, decimal parentAmount) {
			if (simpleBinding == null)
				throw new ArgumentNullException("simpleBinding");

			IChoiceBindingEntryBuilder modifierBuilder = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), simpleBinding, false);
			// A modifier whose amount is independent of its parent counts once; otherwise it
			// follows the parent, so with parentAmount 3 it gets amount 3.
			modifierBuilder.Amount = modifierBuilder.IsAmountIndependentOfParentAmount() ? 1 : parentAmount;

			IList<IChoiceBindingEntryBuilder> modifiers = GetModifiers(owner);
			// The modifier is added only long enough to price the order, then removed again so the
			// builder is unchanged.
			modifiers.Add(modifierBuilder);

			decimal diff = CalculateDiff();

			modifiers.Remove(modifierBuilder);
			return diff;
		}

		/// <summary>
		/// Возвращает увеличение стоимости заказа в результате добавления дочернего модификатора.
		/// </summary>
		/// <param name="childBinding">Схема дочернего модификатора.</param>
		/// <param name="productGroup">Группа модификаторов, которой соответствует новый модификатор.</param>
		/// <param name="groupRank">Ранг новой группы модификаторов.</param>
		/// <param name="location">Положения (компонент, к которому относится дочерний модификатор).</param>
		/// <param name="parentAmount">Количество родительского блюда.</param>
		internal decimal CalculateAdditionCostOfNewChildModifier(IFixedChildChoiceBinding childBinding, IProductGroup productGroup, int groupRank, ModifierLocation location, decimal parentAmount, bool isSingular)
		{
			if (childBinding == null)
				throw new ArgumentNullException("childBinding");

			if (productGroup == null)
				throw new ArgumentNullException("productGroup");

			IChoiceBindingEntryBuilder modifierBuilder = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), childBinding, productGroup, groupRank, false);
			modifierBuilder.Amount = modifierBuilder.IsAmountIndependentOfParentAmount() ? 1 : parentAmount;

			IList<IChoiceBindingEntryBuilder> modifiers = GetModifiers(location);
			List<IChoiceBindingEntryBuilder> existingModifiers = null;

			// For a singular group, modifiers already chosen from the same group (matched by
			// reference) are taken out before pricing, so the new one replaces them rather than
			// adding to them.
			if (isSingular) {
				existingModifiers = modifiers.Where(x => ReferenceEquals(x.ParentGroupModifer, productGroup)).ToList();
			}

			if (existingModifiers != null)
				modifiers.Remove(existingModifiers);

			modifiers.Add(modifierBuilder);

			decimal diff = CalculateDiff();

			modifiers.Remove(modifierBuilder);
			// The modifiers taken out earlier are put back after the new one is removed.
			if (existingModifiers != null)
				modifiers.AddRange(existingModifiers);

			return diff;
		}

		/// <summary>
		/// Возвращает увеличение стоимости заказа в результате увеличения количества существующего модификатора.
		/// </summary>
		/// <param name="modifier">Добавляемый модификатор.</param>
		/// <param name="location">Положения (компонент, к которому относится дочерний модификатор).</param>
		/// <param name="parentAmount">Количество родительского блюда.</param>
		internal decimal CalculateAdditionCostOfExistingModifier(IChoiceBindingEntry modifier, ModifierLocation location, decimal parentAmount)
		{
			if (modifier == null)
				throw new ArgumentNullException("modifier");

			// Single throws unless exactly one modifier at this location has the given Id.
			IChoiceBindingEntryBuilder modifierBuilder = GetModifiers(location).Single(m => m.Id == modifier.Id);
			decimal modifierChangeAmount = modifierBuilder.IsAmountIndependentOfParentAmount() ? 1 : parentAmount;
			// The amount is raised by one step and lowered by the same step after pricing; for
			// example, amount 2 with a step of 3 is priced as 5 and restored to 2.
			modifierBuilder.Amount += modifierChangeAmount;

			decimal diff = CalculateDiff();

			modifierBuilder.Amount -= modifierChangeAmount;
			return diff;
		}

		private decimal CalculateDiff()
		{
			var priceListContext = ServiceFactory.Instance.PriceList;
			// Only this one item's builder is priced, in the context of the order, ignoring
			// predefined prices; for example, a repriced sum of 12.5 against a baseline of 10
			// gives 2.5.
			var modifiedOrder = priceListContext.CalculateOrderPricesIgnoringPredefinedPrice(builder.AsSequence(), order);
			return modifiedOrder.GetCostSum() - currentCost;
		}

		private IList<IChoiceBindingEntryBuilder> GetModifiers(ModifierLocation location)
		{
			// Common modifiers belong to the whole item, while Primary and Secondary use that
			// component's list and throw if the component is missing; any other enum value throws.
			switch (location) {
				case ModifierLocation.Common:
					return builder.CommonModifiers;
				case ModifierLocation.Primary:
					if (builder.PrimaryComponent == null)
						throw new InvalidOperationException("Primary component is null.");
					return builder.PrimaryComponent.Modifiers;
				case ModifierLocation.Secondary:
					if (builder.SecondaryComponent == null)
						throw new InvalidOperationException("Secondary component is null.");
					return builder.SecondaryComponent.Modifiers;
				default:
					throw new InvalidEnumArgumentException("location", (int)location, typeof(ModifierLocation));
			}
		}
	}
}
