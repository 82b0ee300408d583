/*
 * Builds an unnamed modifier group for a compound item component from its fixed simple choice
 * bindings. The constructor pairs each binding with any existing modifier for the same product. It
 * computes that modifier's amount relative to the parent amount and asks the owner for the schema
 * addition. It then wraps each result in a CompoundItemModifierModel that refers back to this
 * group. Only visible models are kept, in a read-only list fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Model.CompoundOrderItems
{
    internal sealed class CompoundItemSimpleModifiersGroupModel : ICompoundItemModifierGroupModel
    {
        private readonly ICompoundItemComponentEditModel owner;

        private readonly ReadOnlyCollection<ICompoundItemModifierModel> items;

        public CompoundItemSimpleModifiersGroupModel(
            IEnumerable<IFixedSimpleChoiceBinding> simpleBindings,
            IEnumerable<IProduct> forbiddenModifiers,
            IEnumerable<IChoiceBindingEntry> existingModifiers,
            ICompoundItemComponentEditModel owner,
            decimal parentAmount,
            ModifierAdditionCostCalculator modifierAdditionCostCalculator,
            ModifierLocation location, 
            IProductSize selectedParentSize)
        {
            if (simpleBindings == null)
            {
                throw new ArgumentNullException("simpleBindings");
            }

            if (existingModifiers == null)
            {
                throw new ArgumentNullException("existingModifiers");
            }

            // The owner is stored only for a non-default location, so with the default location
            // Owner returns null, although the constructor still calls the owner argument to look
            // up additions.
            if (location != default(ModifierLocation))
            {
                this.owner = owner;
            }

            // A binding without a matching existing modifier stays in the result with a null
            // ExistingModifier. A forbidden product is dropped unless it is already chosen, so
            // existing selections survive. ToList runs the amount and addition lookups once per
            // binding before any model is created.
            var modifiersWithAdditions = simpleBindings
                .LeftOuterJoin(existingModifiers, simpleBinding => simpleBinding.Product, existingModifier => existingModifier.Dish)
                .Select(
                    x => new
                         {
                             Binding = x.First,
                             ExistingModifier = x.Second.GetValueOrDefault(),
                             ConventionalAmount = x.Second.GetValueOrDefault().CalculateRelativeAmount(parentAmount),
                             Additional = owner.GetModifierSchemaAddition((IProductGroup)null, x.First.Product)
                         })
                .Where(x => x.ExistingModifier != null || x.Binding.Product.NotIn(forbiddenModifiers.ToArray()))
                .ToList();

            // Each model decides its own visibility after it is built, so hidden modifiers never
            // appear in Items.
            this.items = modifiersWithAdditions
                .Select(
                        x => new CompoundItemModifierModel(
                            x.Binding,
                            x.ExistingModifier,
                            this,
                            x.ConventionalAmount,
                            modifierAdditionCostCalculator, 
                            location, 
                            parentAmount, 
                            x.Additional, 
                            selectedParentSize))
                .Where(x => x.IsVisible)
                .ToList<ICompoundItemModifierModel>()
                .AsReadOnly();
        }

        /// <summary>
        /// The group has no name or product group because it comes from simple bindings rather than
        /// a product group.
        /// </summary>
        public string Name
        {
            get { return null; }
        }

        public ReadOnlyCollection<ICompoundItemModifierModel> Items
        {
            get { return this.items; }
        }

        public ICompoundItemComponentEditModel Owner
        {
            get { return this.owner; }
        }

        public IProductGroup ProductGroup
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Reading Rank on this group always throws NotSupportedException.
        /// </summary>
        public int Rank
        {
            get
            {
                throw new NotSupportedException();
            }
        }
    }
}
