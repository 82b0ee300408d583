/*
 * An immutable modifier line of a preliminary order: a product, a whole-number quantity and a flag
 * that marks it as a child modifier. The public constructor checks all inputs once and the fields
 * are readonly, so an instance built through it keeps those checks for its whole life.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Data;
using Brarovo.Framework.Common.Localization;

namespace Brarovo.CashServer.Services.Data.PreliminaryOrders
{
    public sealed class PreliminaryOrderModifierItem
    {
        #region Class constructors

        /// <summary>
        /// Leaves dish null, amount zero and the flag false, and skips every check of the public
        /// constructor.
        /// </summary>
        private PreliminaryOrderModifierItem()
        {
        }

        public PreliminaryOrderModifierItem(IProduct dish, int amount, bool isChildModifier)
        {
            if (dish == null)
                throw new ArgumentNullException(nameof(dish));
            // The range is 1 to 99 inclusive, so 0 and 100 are both rejected.
            if (amount < 1 || amount > 99)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be value between 1 and 99 inclusive.");

            // Child modifiers must be of type MODIFIER. Other modifiers may also be DISH or GOODS,
            // so a DISH passes only when isChildModifier is false.
            if (isChildModifier)
            {
                if (dish.Type != ProductType.MODIFIER)
                    throw new ArgumentException($"Unsupported dish type '{dish.Type}' of preliminary order child modifier item. Only '{ProductType.MODIFIER}' product type allowed.", nameof(dish));
            }
            else
            {
                if (dish.Type.NotIn(ProductType.DISH, ProductType.MODIFIER, ProductType.GOODS))
                    throw new ArgumentException(
                        $"Unsupported dish type '{dish.Type}' of preliminary order simple modifier item. Only '{ProductType.DISH}', '{ProductType.MODIFIER}' and '{ProductType.GOODS}' product types allowed.",
                        nameof(dish));
            }

            this.dish = dish;
            this.amount = amount;
            this.isChildModifier = isChildModifier;
        }

        #endregion //Class constructors


        #region Public properties

        public IProduct Dish => dish;
        public int Amount => amount;
        public bool IsChildModifier => isChildModifier;

        #endregion //Public properties

        #region Instance fields

        private readonly IProduct dish;
        private readonly int amount;
        private readonly bool isChildModifier;

        #endregion //Instance fields
    }
}
