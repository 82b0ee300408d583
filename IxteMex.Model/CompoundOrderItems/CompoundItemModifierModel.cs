/*
 * Describes one modifier of a compound dish component as the editor shows it: its amount, whether
 * one more can be added or removed, the cost of the next addition and whether it is shown at all.
 * One public constructor handles child modifiers inside a group and the other handles simple
 * modifiers. Both take their limits from the schema addition or else the binding, and pass the
 * shared checks and flags to the private constructor. Each then records which kind of binding it
 * holds and asks the cost calculator for the next addition cost. Instances do not change after
 * construction.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.CompoundOrderItems
{
    /// <summary>
    /// Модель редактирования модификатора составляющей компоуднового блюда.
    /// </summary>
    [DebuggerDisplay("{ToActionLogString()}")]
    internal sealed class CompoundItemModifierModel : ICompoundItemModifierModel, IActionLogDisplayable
    {
        /// <summary>
        /// A child modifier of a modifier group: the group's maximum applies, and its limits are the
        /// binding's unless the schema addition overrides them.
        /// </summary>
        public CompoundItemModifierModel(
            IFixedChildChoiceBinding binding,
            IChoiceBindingEntry existingModifier,
            ICompoundItemModifierGroupModel group,
            int amount,
            int groupMaximumAmount,
            bool isGroupMaxLimitReached,
            ModifierAdditionCostCalculator modifierAdditionCostCalculator,
            ModifierLocation location,
            decimal parentAmount,
            IModifierSchemaAddition addition,
            IProductSize selectedParentSize)
            : this(binding.Product, existingModifier, group, amount,
                addition?.MinimumAmount ?? binding.MinimumAmount, addition?.MaximumAmount ?? binding.MaximumAmount,
                groupMaximumAmount, isGroupMaxLimitReached, modifierAdditionCostCalculator, location, selectedParentSize)
        {
            // The chained constructor has already run, so IsSingular is set by the time it is
            // passed to the cost calculator below.
            Binding = Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding>.CreateLeft(binding);
            // An entry already on the order is priced from that entry. Otherwise the cost of a new
            // child is computed from the binding, the group's product group and its rank.
            NextAdditionCost = NullIfZero(existingModifier != null
                ? modifierAdditionCostCalculator.CalculateAdditionCostOfExistingModifier(existingModifier, location, parentAmount)
                : modifierAdditionCostCalculator.CalculateAdditionCostOfNewChildModifier(
                    binding, group.ProductGroup, group.Rank, location, parentAmount, IsSingular));
        }

        /// <summary>
        /// A simple modifier: it stands in no group limit, so it is never singular and never
        /// blocked by a group maximum.
        /// </summary>
        public CompoundItemModifierModel(
            IFixedSimpleChoiceBinding binding,
            IChoiceBindingEntry existingModifier,
            ICompoundItemModifierGroupModel group,
            int amount,
            ModifierAdditionCostCalculator modifierAdditionCostCalculator,
            ModifierLocation location,
            decimal parentAmount,
            IModifierSchemaAddition addition,
            IProductSize selectedParentSize)
            : this(binding.Product, existingModifier, group, amount,
                addition?.MinimumAmount ?? binding.MinimumAmount, addition?.MaximumAmount ?? binding.MaximumAmount,
                int.MaxValue, false, modifierAdditionCostCalculator, location, selectedParentSize)
        {
            // The Right side marks a simple modifier, in contrast to the Left side used for child
            // modifiers.
            Binding = Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding>.CreateRight(binding);
            NextAdditionCost = NullIfZero(existingModifier != null
                ? modifierAdditionCostCalculator.CalculateAdditionCostOfExistingModifier(existingModifier, location, parentAmount)
                : modifierAdditionCostCalculator.CalculateAdditionCostOfNewSimpleModifier(binding, location, parentAmount));
        }

        // NextAdditionCost is null for a modifier that adds nothing to the price.
        private static decimal? NullIfZero(decimal cost) => cost == 0 ? null : cost;

        private CompoundItemModifierModel(
            IProduct product,
            IChoiceBindingEntry existingModifier,
            ICompoundItemModifierGroupModel group,
            int amount,
            int minAmount,
            int maxAmount,
            int groupMaximumAmount,
            bool isGroupMaxLimitReached,
            ModifierAdditionCostCalculator modifierAdditionCostCalculator,
            ModifierLocation location,
            IProductSize selectedParentSize)
        {
            
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            if (group == null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            if (modifierAdditionCostCalculator == null)
            {
                throw new ArgumentNullException(nameof(modifierAdditionCostCalculator));
            }

            // A modifier is singular only with location All, an amount of at most 1 and a group
            // maximum of exactly 1. Example: with group maximum 1, item A at amount 1 fills the
            // group, yet item B at amount 0 is singular and stays addable if its own maximum
            // allows.
            IsSingular = location == ModifierLocation.All && amount <= 1 && groupMaximumAmount == 1;

            // The product model is looked up by id in the shared product list rather than built
            // from the given product.
            Product = ModelFactoryBase.Instance.AllProducts.GetProduct(product.Id);
            ExistingEntry = existingModifier;
            Group = group;
            Amount = amount;
            // A full group blocks adding unless the modifier is singular, and the modifier's own
            // maximum always applies. For example, amount 2 with maximum 3 in a group that is not
            // yet full gives true.
            CanAddOne = amount < maxAmount && (!isGroupMaxLimitReached || IsSingular);
            CanRemoveOne = amount > minAmount;
            // Hidden when it can never be added, or when its product disables the size chosen for
            // the parent.
            IsVisible = maxAmount > 0 && product.DisabledSizes.All(size => size != selectedParentSize);
        }

        public IProductModel Product { get; }
        /// <summary>
        /// For child modifiers this is the amount the group computed from the existing entry and
        /// the parent amount.
        /// </summary>
        public int Amount { get; }
        public bool CanAddOne { get; }
        public bool CanRemoveOne { get; }
        public decimal? NextAdditionCost { get; }
        public bool IsSingular { get; }
        public IChoiceBindingEntry ExistingEntry { get; }
        public ICompoundItemModifierGroupModel Group { get; }
        public Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> Binding { get; }
        public bool IsVisible { get; }

        /// <summary>
        /// Представить модификатор в виде строки для сообщений в журнале действий.
        /// </summary>
        public string ToActionLogString()
        {
            // ExistingEntry is null for a modifier not yet on the order, and string.Format writes
            // a null id as empty text.
            return string.Format("Modifier “{0} id={1}, amount={2}",
                Product.Name, ExistingEntry?.Id, Amount);
        }
    }
}
