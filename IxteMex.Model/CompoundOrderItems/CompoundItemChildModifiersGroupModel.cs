/*
 * Builds the editable view of one fixed modifier group for a single component of a compound dish.
 * The constructor pairs each child binding with the modifier already on the component and drops
 * forbidden products unless they are already chosen. It then works out the group maximum and
 * whether the chosen total has reached it, and turns each remaining binding into a
 * CompoundItemModifierModel that refers back to this group. Only visible modifier models are kept,
 * and nothing changes after construction, so a changed component needs a new instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;

namespace IxteMex.Model.CompoundOrderItems
{
    /// <summary>
    /// Зафиксированные модификаторы детей-составляющих.
    /// </summary>
    internal sealed class CompoundItemChildModifiersGroupModel : ICompoundItemModifierGroupModel
    {
        private readonly IFixedGroupChoiceBinding groupBinding;

        /// <summary>
        /// Редактируемая составляющая.
        /// </summary>
        private readonly ICompoundItemComponentEditModel owner;

        /// <remarks>
        /// Фабричный метод не используется по причине того, что данные модификаторы не приходят в разметку.
        /// </remarks>
        public CompoundItemChildModifiersGroupModel(
            IFixedGroupChoiceBinding groupBinding,
            IEnumerable<IProduct> forbiddenModifiers,
            IEnumerable<IChoiceBindingEntry> existingChildModifiers,
            ICompoundItemComponentEditModel owner,
            decimal parentAmount,
            ModifierAdditionCostCalculator modifierAdditionCostCalculator,
            ModifierLocation location,
            IProductSize selectedParentSize)
        {
            // owner and forbiddenModifiers are not checked here, yet both are dereferenced below,
            // so callers must pass non-null values.
            if (groupBinding == null)
            {
                throw new ArgumentNullException(nameof(groupBinding));
            }

            if (existingChildModifiers == null)
            {
                throw new ArgumentNullException(nameof(existingChildModifiers));
            }

            if (modifierAdditionCostCalculator == null)
            {
                throw new ArgumentNullException(nameof(modifierAdditionCostCalculator));
            }

            this.groupBinding = groupBinding;

            // For location All the owner is still used below to read schema additions but is not
            // stored, so Owner returns null for such groups.
            if (location != ModifierLocation.All)
            {
                this.owner = owner;
            }

            ProductGroup = groupBinding.ProductGroup;

            // Each child binding is matched to an existing modifier whose Dish equals the
            // binding's Product, and bindings with no match get no existing modifier. A forbidden
            // product is dropped only when it is not already on the component, so a modifier that
            // was already chosen stays editable.
            var modifiersWithSchemasAndAmounts = groupBinding
                .ChildBindings
                .LeftOuterJoin(existingChildModifiers, childBinding => childBinding.Product, existingModifier => existingModifier.Dish)
                .Select(
                    x => new
                         {
                             Binding = x.First,
                             ExistingModifier = x.Second.GetValueOrDefault(),
                             ConventionalAmount = x.Second.GetValueOrDefault().CalculateRelativeAmount(parentAmount),
                             Additional = owner.GetModifierSchemaAddition(groupBinding.ProductGroup, x.First.Product)
                         })
                .Where(x => x.ExistingModifier != null || x.Binding.Product.NotIn(forbiddenModifiers.ToArray()))
                .ToList();

            // Passing null as the product asks for the group-wide schema addition; when one
            // exists, its maximum overrides the binding's group maximum.
            var compoundSchemaAddition = owner.GetModifierSchemaAddition(groupBinding.ProductGroup, null);

            var groupMaximumAmount = compoundSchemaAddition?.MaximumAmount ?? groupBinding.MaximumAmount;

            // The total counts every remaining modifier, including ones the visibility filter
            // hides later. With a maximum of 3 and chosen amounts 1 and 2, the total is 3 and the
            // limit is reached, so only a singular modifier can still be added.
            var actualTotalAmount = modifiersWithSchemasAndAmounts.Sum(x => x.ConventionalAmount);
            var isGroupMaxLimitReached = actualTotalAmount >= groupMaximumAmount;

            // Models whose maximum is zero or whose product is disabled for the selected parent
            // size are dropped here.
            items = modifiersWithSchemasAndAmounts
                .Select(x => new CompoundItemModifierModel(
                    x.Binding,
                    x.ExistingModifier,
                    this,
                    x.ConventionalAmount,
                    groupMaximumAmount,
                    isGroupMaxLimitReached,
                    modifierAdditionCostCalculator,
                    location,
                    parentAmount,
                    x.Additional,
                    selectedParentSize))
                .Where(x => x.IsVisible)
                .ToList<ICompoundItemModifierModel>()
                .AsReadOnly();
        }

        public string Name => groupBinding.ProductGroup.Name;

        public ReadOnlyCollection<ICompoundItemModifierModel> Items => items;

        /// <summary>
        /// Составляющая, к которой относится модификаторы.
        /// </summary>
        public ICompoundItemComponentEditModel Owner => owner;

        public IProductGroup ProductGroup { get; }

        public int Rank => groupBinding.Rank;

        /// <summary>
        /// Видимые
        /// </summary>
        private readonly ReadOnlyCollection<ICompoundItemModifierModel> items;
    }
}
