/*
 * Wraps one kitchen order item as a product adapter for one cooking place, exposing its name,
 * kitchen name, code, amount, guest, comment and modifiers. The item is either a plain product or
 * a compound item with a primary and an optional secondary component. The static factories create
 * one adapter per cooking place: the item's main place first, then each additional place. The
 * guest-based constructor filters the item's own modifier entries and adds zero-amount
 * placeholders for fixed group children. The other constructor takes an explicit modifier list and
 * adds no placeholders. Equality and hashing follow the wrapped item, so adapters for different
 * cooking places of one item compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Cheques.Adapters;
using Brarovo.Framework.Common;

namespace IxteMex.Views.Cheques.Adapters {
    /// <summary>
    /// Any item that is not an IProductOrderItem is cast to ICompoundOrderItem throughout, so any
    /// other item kind causes an InvalidCastException.
    /// </summary>
    internal sealed class Product : IProductAdapter, IOrderItemAdapterBase, IEquatable<Product> {
        private readonly ICookingOrderItem product;
        private readonly List<IModifierAdapter> modifiers;
        /// <summary>
        /// Placeholder modifiers are kept apart from the real ones and are only appended after them
        /// in Modifiers.
        /// </summary>
        private readonly List<IModifierAdapter> modifiersWithZeroAmount;

        private readonly IRestaurantSection cookingPlace;
        /// <summary>
        /// Set only by the guest-based constructor; it stays null after the modifier-list
        /// constructor, so Guest then returns null.
        /// </summary>
        private readonly GuestAdapter guestAdapter;

        public static IEnumerable<Product> GenerateForCookingPlaces(ICookingOrderItem product, IBaseOrderGuest guest) {
            // EmptyIfNull lets a null AdditionalCookingPlaces yield just the main place. For
            // example, main place A with additional places B and C gives three adapters A, B, C
            // over the same item. The sequence is lazy, so a null main place throws only when it
            // is enumerated.
            return product.AdditionalCookingPlaces.EmptyIfNull().StartWith(product.CookingPlace).Select(cookingPlace => new Product(product, cookingPlace, guest));
        }

        /// <summary>
        /// Gives every cooking place the same caller-supplied modifier entries. Each adapter wraps
        /// them in its own Modifier objects.
        /// </summary>
        public static IEnumerable<Product> GenerateForCookingPlaces(ICookingOrderItem product, IEnumerable<IChoiceBindingEntry> productModifiers) {
            return product.AdditionalCookingPlaces.EmptyIfNull().StartWith(product.CookingPlace)
                .Select(cookingPlace => new Product(product, cookingPlace, productModifiers));
        }

        private Product(ICookingOrderItem product, IRestaurantSection cookingPlace, IBaseOrderGuest guest) {
            if (product == null) {
                throw new ArgumentNullException("product");
            }
            if (cookingPlace == null) {
                throw new ArgumentNullException("cookingPlace");
            }
            if (guest == null) {
                throw new ArgumentNullException("guest");
            }

            this.product = product;
            this.cookingPlace = cookingPlace;

            guestAdapter = new GuestAdapter(guest);

            // A plain product takes its modifiers from its own choice binding entries. A compound
            // item gathers them from its common modifiers and each component's modifiers.
            var productItem = product as IProductOrderItem;
            if (productItem != null) {
                modifiers = productItem.ChoiceBindingEntries
                    .Where(modifier => ModifiersFilterForProducts(modifier, productItem))
                    .Select(m => new Modifier(m, this))
                    .ToList<IModifierAdapter>();
            } else {
                var compoundItem = (ICompoundOrderItem) product;
                // Order is common modifiers, then the primary component's, then the secondary's if
                // it exists. Each group is filtered against the level it belongs to.
                modifiers = compoundItem.CommonModifiers
                        .Where(m => ModifiersFilterForCompounds(m, compoundItem))
                        .Select(m => new Modifier(m, this))
                        .Concat(compoundItem.PrimaryComponent.Modifiers
                            .Where(m => ModifiersFilterForComponents(m, compoundItem.PrimaryComponent, compoundItem.CookingPlaceType))
                            .Select(m => new Modifier(m, this)))
                        .Concat(compoundItem.SecondaryComponent == null
                            ? Enumerable.Empty<Modifier>()
                            : compoundItem.SecondaryComponent.Modifiers
                                .Where(m => ModifiersFilterForComponents(m, compoundItem.SecondaryComponent, compoundItem.CookingPlaceType))
                                .Select(m => new Modifier(m, this)))
                        .ToList<IModifierAdapter>();
            }
            // Runs last because placeholder creation reads the product field and checks which
            // child bindings are already present as real modifiers.
            modifiersWithZeroAmount = CreateZeroAmountModifiers().ToList();
        }

        /// <summary>
        /// Deleted entries are dropped. Entries without a parent group are always shown. A modifier
        /// whose dish is cooked separately at another cooking place type is always shown. Any other
        /// entry is hidden when IsModifierThatMustBeHidden holds for the parent amount and the
        /// entry's default amount.
        /// </summary>
        private static bool ModifiersFilterForProducts(
            IChoiceBindingEntry modifier, IProductOrderItem parentProduct) {
            if (modifier.IsDeleted())
                return false;

            if (modifier.ParentGroupModifer == null) 
                return true;

            if (!modifier.Dish.CookWithMainDish
                && modifier.Dish.CookingPlaceType != parentProduct.CookingPlaceType) {
                return true;
            }
            
            return !modifier.IsModifierThatMustBeHidden(parentProduct.Amount,
                    modifier.GetDefaultAmount(parentProduct));
        }
        
        /// <summary>
        /// Same rules as for products, but the hidden check uses the primary component's amount
        /// with the default amount taken from the whole compound item.
        /// </summary>
        private static bool ModifiersFilterForCompounds(
            IChoiceBindingEntry modifier, ICompoundOrderItem parentProduct) {
            if (modifier.IsDeleted())
                return false;

            if (modifier.ParentGroupModifer == null) 
                return true;

            if (!modifier.Dish.CookWithMainDish
                && modifier.Dish.CookingPlaceType != parentProduct.CookingPlaceType) {
                return true;
            }
            
            return !modifier.IsModifierThatMustBeHidden(parentProduct.PrimaryComponent.Amount,
                modifier.GetDefaultAmount(parentProduct));
        }
        
        /// <summary>
        /// The cooking place type comparison uses the compound item's type passed in, while amount
        /// and default amount come from the component itself.
        /// </summary>
        private static bool ModifiersFilterForComponents(
            IChoiceBindingEntry modifier, ICompoundItemComponent parentProduct, ICookingPlaceType parentCookingPlaceType) {
            if (modifier.IsDeleted())
                return false;

            if (modifier.ParentGroupModifer == null) 
                return true;

            if (!modifier.Dish.CookWithMainDish
                && modifier.Dish.CookingPlaceType != parentCookingPlaceType) {
                return true;
            }
            
            return !modifier.IsModifierThatMustBeHidden(parentProduct.Amount,
                modifier.GetDefaultAmount(parentProduct));
        }

        /// <summary>
        /// Builds placeholders for children of fixed group modifiers that have a positive default
        /// amount and are hidden at that default, when no real modifier entry already refers to
        /// them.
        /// </summary>
        private IEnumerable<IModifierAdapter> CreateZeroAmountModifiers() 
        {
            if (product is IProductOrderItem productItem)
            {
                // Child bindings already represented by a real group modifier entry are collected
                // here so that they do not also get a placeholder.
                var childChoiceBindingsOfExistingModifiers = productItem.ChoiceBindingEntries
                    .Where(cbe => cbe.ParentGroupModifer != null)
                    .Select(cbe => cbe.ChildChoiceBinding)
                    .ToHashSet();

                // Pairs each fixed group with each of its children. For plain products the child's
                // own DefaultAmount is tested directly. The result is lazy and is materialized by
                // the caller.
                return productItem.FixedGroupModifiers
                    .SelectMany(fixedGroupModifier => fixedGroupModifier.ChildBindings, 
                        (fixedGroupModifier, fixedChildModifier) => (fixedGroupModifier, fixedChildModifier))
                    .Where(a => a.fixedChildModifier.DefaultAmount > 0
                                && a.fixedChildModifier.HideIfDefaultAmount
                                && !childChoiceBindingsOfExistingModifiers.Contains(a.fixedChildModifier))
                    .Select(a => new ZeroAmountModifier(a.fixedChildModifier, this));
            }

            var compoundItem = (ICompoundOrderItem) product;
            
            var childChoiceBindingsOfExistingModifiersForCompounds = compoundItem.CommonModifiers
                .Where(cbe => cbe.ParentGroupModifer != null)
                .Select(cbe => cbe.ChildChoiceBinding)
                .ToHashSet();
            // For compound items, common fixed groups are checked against the whole item. Their
            // default amount is resolved per product group of the fixed group.
            var modifiers = compoundItem.FixedCommonGroupModifiers
                .SelectMany(fixedGroupModifier => fixedGroupModifier.ChildBindings,
                    (fixedGroupModifier, fixedChildModifier) => (fixedGroupModifier, fixedChildModifier))
                .Where(a => a.fixedChildModifier.GetDefaultAmount(compoundItem, a.fixedGroupModifier.ProductGroup) > 0
                            && a.fixedChildModifier.HideIfDefaultAmount
                            && !childChoiceBindingsOfExistingModifiersForCompounds.Contains(a.fixedChildModifier))
                .Select(a => new ZeroAmountModifier(a.fixedChildModifier, this))
                .ToList<IModifierAdapter>();

            // Splittable fixed groups are checked per component. Each component's existing child
            // bindings are used to skip duplicates.
            var childChoiceBindingsOfExistingModifiersForPrimaryComponent = compoundItem.PrimaryComponent.Modifiers
                .Where(cbe => cbe.ParentGroupModifer != null)
                .Select(cbe => cbe.ChildChoiceBinding)
                .ToHashSet();
            modifiers.AddRange(compoundItem.FixedSplittableGroupModifiers
                .SelectMany(fixedGroupModifier => fixedGroupModifier.ChildBindings,
                    (fixedGroupModifier, fixedChildModifier) => (fixedGroupModifier, fixedChildModifier))
                .Where(a => a.fixedChildModifier.GetDefaultAmount(compoundItem.PrimaryComponent, a.fixedGroupModifier.ProductGroup) > 0
                            && a.fixedChildModifier.HideIfDefaultAmount
                            && !childChoiceBindingsOfExistingModifiersForPrimaryComponent.Contains(a.fixedChildModifier))
                .Select(a => new ZeroAmountModifier(a.fixedChildModifier, this)));

            // The same splittable groups are evaluated again for the secondary component. One
            // fixed child can therefore yield two placeholders, one per component.
            if (compoundItem.SecondaryComponent != null)
            {
                var childChoiceBindingsOfExistingModifiersForSecondaryComponent = compoundItem.SecondaryComponent.Modifiers
                    .Where(cbe => cbe.ParentGroupModifer != null)
                    .Select(cbe => cbe.ChildChoiceBinding)
                    .ToHashSet();
                modifiers.AddRange(compoundItem.FixedSplittableGroupModifiers
                    .SelectMany(fixedGroupModifier => fixedGroupModifier.ChildBindings,
                        (fixedGroupModifier, fixedChildModifier) => (fixedGroupModifier, fixedChildModifier))
                    .Where(a => a.fixedChildModifier.GetDefaultAmount(compoundItem.SecondaryComponent, a.fixedGroupModifier.ProductGroup) > 0
                                && a.fixedChildModifier.HideIfDefaultAmount
                                && !childChoiceBindingsOfExistingModifiersForSecondaryComponent.Contains(a.fixedChildModifier))
                    .Select(a => new ZeroAmountModifier(a.fixedChildModifier, this)));
            }

            return modifiers;
        }

        /// <summary>
        /// Uses the given entries unfiltered and adds no zero-amount placeholders. No guest adapter
        /// is created.
        /// </summary>
        private Product(ICookingOrderItem product, IRestaurantSection cookingPlace, IEnumerable<IChoiceBindingEntry> productModifiers) {
            if (product == null) {
                throw new ArgumentNullException("product");
            }
            if (cookingPlace == null) {
                throw new ArgumentNullException("cookingPlace");
            }

            if (productModifiers == null) {
                throw new ArgumentNullException("productModifiers");
            }

            this.product = product;
            this.cookingPlace = cookingPlace;

            modifiers = productModifiers.Select(m => new Modifier(m, this)).ToList<IModifierAdapter>();
            modifiersWithZeroAmount = new List<IModifierAdapter>();
        }
        
        /// <summary>
        /// A plain product is its own single entry. A compound item yields its primary component
        /// and, if present, its secondary one.
        /// </summary>
        public IEnumerable<IDishOrderEntry> BaseOrderEntries
        {
            get
            {
                if (product is IProductOrderItem productItem) {
                    return new[] {productItem};
                }
                var compoundItem = (ICompoundOrderItem) product;
                return compoundItem.SecondaryComponent != null
                    ? new ICompoundItemComponent[] {compoundItem.PrimaryComponent, compoundItem.SecondaryComponent}
                    : new ICompoundItemComponent[] {compoundItem.PrimaryComponent};
            } 
        }

        /// <summary>
        /// Lazy concatenation with real modifiers first. Each enumeration reads both lists.
        /// </summary>
        public IEnumerable<IModifierAdapter> Modifiers => modifiers.Concat(modifiersWithZeroAmount);

        /// <summary>
        /// A null print time means the item has not been printed yet.
        /// </summary>
        public bool IsPrinted => product.PrintTime != null;

        /// <summary>
        /// A null cooking start time means cooking has not started.
        /// </summary>
        public bool IsCookingStarted => product.CookingStartTime != null;

        public int Course => product.Course;

        public Guid Id => product.Id;

        public IRestaurantSection CookingPlace => cookingPlace;

        /// <summary>
        /// A compound item is named after its primary component's dish. Name, KitchenName and Code
        /// follow this same rule.
        /// </summary>
        public string Name {
            get {
                var normalProduct = product as IProductOrderItem;
                if (normalProduct != null) {
                    return normalProduct.Dish.Name;
                }
                return ((ICompoundOrderItem)product).PrimaryComponent.Dish.Name;
            }
        }

        public string KitchenName {
            get {
                var normalProduct = product as IProductOrderItem;
                if (normalProduct != null) {
                    return normalProduct.Dish.GetKitchenNameOrDefault();
                }
                return ((ICompoundOrderItem)product).PrimaryComponent.Dish.GetKitchenNameOrDefault();
            }
        }

        public string Code {
            get {
                var normalProduct = product as IProductOrderItem;
                if (normalProduct != null) {
                    return normalProduct.Dish.FastCode;
                }
                return ((ICompoundOrderItem)product).PrimaryComponent.Dish.FastCode;
            }
        }

        /// <summary>
        /// A compound item's amount is the sum of its components. For example, halves of 0.5 and
        /// 0.5 give 1.
        /// </summary>
        public decimal Amount {
            get {
                var normalProduct = product as IProductOrderItem;
                if (normalProduct != null) {
                    return normalProduct.Amount;
                }
                var compoundProduct = (ICompoundOrderItem)product;
                if (compoundProduct.SecondaryComponent != null) {
                    return compoundProduct.PrimaryComponent.Amount + compoundProduct.SecondaryComponent.Amount;
                }
                return compoundProduct.PrimaryComponent.Amount;
            }
        }

        public IGuestAdapter Guest => guestAdapter;

        /// <summary>
        /// Returns null both when there is no comment and when the comment is marked deleted.
        /// </summary>
        public string Comment {
            get {
                return product.Comment != null && !product.Comment.Deleted
                    ? product.Comment.Comment
                    : null;
            }
        }

        /// <summary>
        /// Compares only the wrapped items through object.Equals. Cooking place, modifiers and
        /// guest are ignored.
        /// </summary>
        public bool Equals(Product other) {
            if (other == null) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            return Equals(other.product, product);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            // Requires the exact Product type before delegating to the typed Equals.
            if (obj.GetType() != typeof(Product)) {
                return false;
            }
            return Equals((Product)obj);
        }

        /// <summary>
        /// Uses the wrapped item's hash so that it stays consistent with Equals. Both constructors
        /// reject a null product.
        /// </summary>
        public override int GetHashCode() {
            if (product == null) {
                return 0;
            }
            return product.GetHashCode();
        }
    }
}
