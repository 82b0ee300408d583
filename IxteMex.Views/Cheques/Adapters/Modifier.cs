/*
 * Adapts a modifier order entry, together with the product adapter it belongs to, to
 * IModifierAdapter. Name, kitchen name and code come from the modifier's dish. Amount is reported
 * either as given or per unit of the product. The cooking place is fixed once in the constructor.
 * Equality and hashing depend only on the wrapped modifier entry, so the product is ignored when
 * comparing.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Cheques.Adapters;

namespace IxteMex.Views.Cheques.Adapters {
    internal sealed class Modifier : IModifierAdapter, IEquatable<Modifier>
    {
        internal Modifier(IChoiceBindingEntry modifier, IProductAdapter product) {
            if (modifier == null) throw new ArgumentNullException(nameof(modifier));
            if (product == null) throw new ArgumentNullException(nameof(product));
            this.modifier = modifier;
            this.product = product;
            // A modifier cooked with its main dish takes the product's cooking place; otherwise it
            // uses its own. Later changes on either side are not reflected here.
            cookingPlace = modifier.GetCookWithMainDish() ? product.CookingPlace : modifier.GetCookingPlace();
        }

        /// <summary>
        /// The modifier is its own single order entry.
        /// </summary>
        public IEnumerable<IDishOrderEntry> BaseOrderEntries => new [] { modifier };
   
        public IProductAdapter Product => product;

        public string Name => modifier.Dish.Name;
        public string KitchenName => modifier.Dish.GetKitchenNameOrDefault();
        public string Code => modifier.Dish.FastCode;
        /// <summary>
        /// A relative amount is divided by the product amount. For example, modifier 4 with product
        /// 2 gives 2 per product unit, and a product amount of 0 throws DivideByZeroException.
        /// </summary>
        public decimal Amount => IsAmountAbsolute ? modifier.Amount : modifier.Amount / product.Amount;
        public bool IsAmountAbsolute => modifier.IsAmountIndependentOfParentAmount();
        public IRestaurantSection CookingPlace => cookingPlace;

        public bool Equals(Modifier other) {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Two adapters for the same modifier entry are equal even when they wrap different
            // products.
            return Equals(other.modifier, modifier);
        }

        public override bool Equals(object obj) {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(Modifier))
                return false;
            return Equals((Modifier) obj);
        }

        public override int GetHashCode() {
            return modifier == null ? 0 : modifier.GetHashCode();
        }

        private readonly IChoiceBindingEntry modifier;
        private readonly IProductAdapter product;
        private readonly IRestaurantSection cookingPlace;
    }
} 
