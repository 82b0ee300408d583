/*
 * An immutable product line of a preliminary order, with a fractional quantity, an optional size
 * and its modifier items. The constructor checks the product type, the quantity and the modifier
 * list. It then copies the list once and exposes it read-only, so later changes to the caller's
 * sequence do not reach the item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Data;
using Brarovo.Framework.Common.Localization;

namespace Brarovo.CashServer.Services.Data.PreliminaryOrders
{
    public sealed class PreliminaryOrderProductItem
    {
        #region Class constructors

        private PreliminaryOrderProductItem()
        {
        }
        
        public PreliminaryOrderProductItem(IProduct dish, decimal amount, IProductSize productSize, IEnumerable<PreliminaryOrderModifierItem> modifiers)
        {
            if (dish == null)
                throw new ArgumentNullException(nameof(dish));
            // The range is checked before precision. 0.0005 fails here because it is below 0.001,
            // while 1.0005 passes the range and fails the three-decimal check below.
            if (amount < 0.001m || amount > 999.999m)
                throw new ArgumentOutOfRangeException(
                    nameof(amount),
                    amount,
                    $"Amount must be value between {0.001m} and {999.999m} inclusive.");
            // Math.Round(amount, 3) differs from amount only when digits exist beyond the third
            // decimal. For example, 1.2341 rounds to 1.234, the difference is 0.0001, and the
            // amount is rejected. 1.2000 passes because the difference is zero.
            if (amount - Math.Round(amount, 3) != 0)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount has more than 3 decimal places.");
            if (modifiers == null)
                throw new ArgumentNullException(nameof(modifiers));
            if (dish.Type.NotIn(ProductType.DISH, ProductType.MODIFIER, ProductType.GOODS))
                throw new ArgumentException(
                    $"Unsupported dish type '{dish.Type}' of preliminary order product item. Only '{ProductType.DISH}', '{ProductType.MODIFIER}' and '{ProductType.GOODS}' product types allowed.",
                    nameof(dish));


            // Materialised once, so the sequence is enumerated a single time for both duplicate
            // checks and the stored copy.
            var modifiersList = modifiers.ToList();

            // Uniqueness is checked separately for each kind, so the same product may appear once
            // as a simple modifier and once as a child modifier.
            if (modifiersList.Where(m => m.IsChildModifier == false).Select(m => m.Dish).HasDuplicates())
                throw new ArgumentException("Simple modifier dishes not unique.", nameof(modifiers));
            if (modifiersList.Where(m => m.IsChildModifier).Select(m => m.Dish).HasDuplicates())
                throw new ArgumentException("Child modifier dishes not unique.", nameof(modifiers));

            this.dish = dish;
            this.amount = amount;
            // productSize is stored without a null check, so an item may have no size.
            this.productSize = productSize;
            this.modifiers = modifiersList.AsReadOnly();
        }

        #endregion //Class constructors


        #region Public properties

        public IProduct Dish => dish;
        public decimal Amount => amount;
        public IProductSize ProductSize => productSize;

        public ReadOnlyCollection<PreliminaryOrderModifierItem> Modifiers => modifiers;

        #endregion //Public properties

        #region Instance fields

        private readonly IProduct dish;
        private readonly decimal amount;
        private readonly IProductSize productSize;

        private readonly ReadOnlyCollection<PreliminaryOrderModifierItem> modifiers;

        #endregion //Instance fields
    }
}
