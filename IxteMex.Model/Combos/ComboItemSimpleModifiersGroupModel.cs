/*
 * Builds a combo item's modifier list from its simple choice bindings, pairing each binding with
 * an existing order entry whose Dish equals the binding's product. A forbidden product is dropped
 * unless an entry for it already exists. Each remaining binding becomes a ComboItemModifierModel
 * that points back to this group. The group has no name and no product group, and Rank is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Model.Combos
{
    internal sealed class ComboItemSimpleModifiersGroupModel : Common.Ui.MvcFramework.ModelInterfaces.Combos.IComboItemModifierGroupModel
    {
        readonly ReadOnlyCollection<Common.Ui.MvcFramework.ModelInterfaces.Combos.IComboItemModifierModel> items;

        public ComboItemSimpleModifiersGroupModel(IEnumerable<IFixedSimpleChoiceBinding> simpleBindings, IEnumerable<IProduct> forbiddenModifiers, IEnumerable<IChoiceBindingEntry> existingModifiers, decimal parentAmount)
        {
            if (simpleBindings == null)
            {
                throw new ArgumentNullException(nameof(simpleBindings));
            }

            if (existingModifiers == null)
            {
                throw new ArgumentNullException(nameof(existingModifiers));
            }

            // The left outer join keeps every binding, whether matched or not. A matched entry's
            // amount is computed relative to parentAmount, while an unmatched binding gets what
            // GetValueOrDefault yields for the missing entry. This group is passed to each
            // modifier before items is assigned, and the modifier constructor only checks it for
            // null.
            this.items = simpleBindings.LeftOuterJoin(existingModifiers,
                simpleBinding => simpleBinding.Product, existingModifier => existingModifier.Dish)
                .Where(x => x.Second.HasValue || x.First.Product.NotIn(forbiddenModifiers.ToArray()))
                .Select(x => new ComboItemModifierModel(x.First, x.Second.GetValueOrDefault(), this, x.Second.GetValueOrDefault().CalculateRelativeAmount(parentAmount)))
                .ToList<Common.Ui.MvcFramework.ModelInterfaces.Combos.IComboItemModifierModel>()
                .AsReadOnly();
        }

        #region IComboGroupModel implementation

        public string Name
        {
            get { return null; }
        }

        public ReadOnlyCollection<Common.Ui.MvcFramework.ModelInterfaces.Combos.IComboItemModifierModel> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Throws instead of returning a value, so callers must not read Rank on this group.
        /// </summary>
        public int Rank
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// A null here makes the child-binding constructor of ComboItemModifierModel throw, so this
        /// group can only hold simple bindings.
        /// </summary>
        public IProductGroup ProductGroup
        {
            get { return null; }
        }

        #endregion
    }
}
