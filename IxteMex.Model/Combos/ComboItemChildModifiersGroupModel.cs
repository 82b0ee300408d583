using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;

namespace IxteMex.Model.Combos
{
    /// <summary>
    /// A group modifier of a combo item with its child modifiers. Each child binding is paired by
    /// product with the entry already chosen, if any; forbidden products are left out unless
    /// already chosen. Whether the group's maximum is reached is taken once, from the amounts at
    /// build time.
    /// </summary>
    internal sealed class ComboItemChildModifiersGroupModel : IComboItemModifierGroupModel
    {
        private readonly IFixedGroupChoiceBinding groupBinding;
        private readonly ReadOnlyCollection<IComboItemModifierModel> items;

        public ComboItemChildModifiersGroupModel(IFixedGroupChoiceBinding groupBinding, IEnumerable<IProduct> forbiddenModifiers, IEnumerable<IChoiceBindingEntry> existingModifiers, decimal parentAmount)
        {
            if (groupBinding == null)
                throw new ArgumentNullException(nameof(groupBinding));
            if (forbiddenModifiers == null)
                throw new ArgumentNullException(nameof(forbiddenModifiers));
            if (existingModifiers == null)
                throw new ArgumentNullException(nameof(existingModifiers));

            this.groupBinding = groupBinding;
            ProductGroup = groupBinding.ProductGroup;

            var forbidden = forbiddenModifiers.ToArray();
            var modifiersWithAmounts = groupBinding.ChildBindings
                .LeftOuterJoin(existingModifiers, childBinding => childBinding.Product, existingModifier => existingModifier.Dish)
                .Where(x => x.Second.HasValue || x.First.Product.NotIn(forbidden))
                .Select(x => new
                {
                    Binding = x.First,
                    ExistingModifier = x.Second.GetValueOrDefault(),
                    Amount = x.Second.GetValueOrDefault().CalculateRelativeAmount(parentAmount)
                })
                .ToList();

            var isGroupMaxLimitReached = modifiersWithAmounts.Sum(x => x.Amount) >= groupBinding.MaximumAmount;

            items = modifiersWithAmounts
                .Select(x => new ComboItemModifierModel(x.Binding, x.ExistingModifier, this, x.Amount, isGroupMaxLimitReached))
                .ToList<IComboItemModifierModel>()
                .AsReadOnly();
        }

        public string Name => groupBinding.ProductGroup.Name;

        public ReadOnlyCollection<IComboItemModifierModel> Items => items;

        public int Rank => groupBinding.Rank;

        public IProductGroup ProductGroup { get; }
    }
}
