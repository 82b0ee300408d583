/*
 * Wraps a cooking order item (a plain product or a compound of one or two components) as a cheque
 * product adapter for one cooking place. The static GenerateForCookingPlaces methods yield one
 * Product per cooking place, and each copy shares the same order item. Construction builds two
 * lists up front: the visible modifiers, filtered through the ModifiersFilter helpers, and
 * zero-amount placeholders for hidden fixed-group children from CreateZeroAmountModifiers.
 * Modifiers joins the two lists, and the other properties read through to the wrapped item at call
 * time. Equality depends only on the wrapped item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Cheques.Adapters
{
    /// <summary>
    /// Instances are made only through the static factories, because both constructors are private.
    /// </summary>
    internal sealed class Product : IProductAdapter, IEquatable<Product>
    {
        private readonly IRestaurantSection cookingPlace;
        private readonly ICookingOrderItem product;
        private readonly List<IModifierAdapter> modifiers;
        /// <summary>
        /// Placeholders for fixed-group children that have a default amount but no real entry on
        /// the item. The second constructor leaves this list empty.
        /// </summary>
        private readonly List<IModifierAdapter> modifiersWithZeroAmount;
        /// <summary>
        /// Stays null when the instance is built from an explicit modifier list, so Guest returns
        /// null for those instances.
        /// </summary>
        private readonly GuestAdapter guestAdapter;

        /// <summary>
        /// The first cooking place is the item's CookingPlace, followed by its
        /// AdditionalCookingPlaces. Select is deferred, so every enumeration of the result
        /// constructs new Product instances and rebuilds their modifier lists.
        /// </summary>
        public static IEnumerable<Product> GenerateForCookingPlaces(
            ICookingOrderItem product, IBaseOrderGuest guest)
        {
            return product.AdditionalCookingPlaces
                .EmptyIfNull()
                .StartWith(product.CookingPlace)
                .Select(cookingPlace => new Product(product, cookingPlace, guest));
        }

        /// <summary>
        /// Same cooking place expansion as the guest overload, but every copy takes the given
        /// modifiers unfiltered and gets no guest.
        /// </summary>
        public static IEnumerable<Product> GenerateForCookingPlaces(
            ICookingOrderItem product,
            IEnumerable<IChoiceBindingEntry> productModifiers)
        {
            return product.AdditionalCookingPlaces
                .EmptyIfNull()
                .StartWith(product.CookingPlace)
                .Select(cookingPlace => new Product(product, cookingPlace, productModifiers));
        }

        private Product(ICookingOrderItem product, IRestaurantSection cookingPlace, IBaseOrderGuest guest)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));
            if (cookingPlace == null) throw new ArgumentNullException(nameof(cookingPlace));
            if (guest == null) throw new ArgumentNullException(nameof(guest));

            this.product = product;
            this.cookingPlace = cookingPlace;
            guestAdapter = new GuestAdapter(guest);
            // Any item that is not an IProductOrderItem is cast to ICompoundOrderItem, so another
            // ICookingOrderItem type throws InvalidCastException here.
            if (product is IProductOrderItem productItem)
            {
                modifiers = productItem.ChoiceBindingEntries
                    .Where(modifier => ModifiersFilterForProducts(modifier, productItem))
                    .Select(m => new Modifier(m, this))
                    .ToList<IModifierAdapter>();
            }
            else
            {
                var compoundItem = (ICompoundOrderItem) product;
                // Compound modifiers are the common ones, then the primary component's, then the
                // secondary component's. Each set is filtered against its own owner.
                modifiers = compoundItem.CommonModifiers
                   .Where(m => ModifiersFilterForCompounds(m, compoundItem))
                   .Select(m => new Modifier(m, this))
                   .Concat(compoundItem.PrimaryComponent.Modifiers
                        .Where(m => ModifiersFilterForComponents(m, compoundItem.PrimaryComponent, compoundItem.CookingPlaceType))
                        .Select(m => new Modifier(m, this)))
                       .Concat(compoundItem.SecondaryComponent?.Modifiers
                        .Where(m => ModifiersFilterForComponents(m, compoundItem.SecondaryComponent, compoundItem.CookingPlaceType))
                        .Select(m => new Modifier(m, this)) ?? Array.Empty<Modifier>())
                        .ToList<IModifierAdapter>();
            }

            // ToList runs the zero-amount query once, here, so later reads of Modifiers see a
            // fixed set.
            modifiersWithZeroAmount = CreateZeroAmountModifiers().ToList();
        }

        /// <summary>
        /// Keeps a modifier unless it is deleted, or it belongs to a group, is cooked with the main
        /// dish and must be hidden. For example, a group child whose dish has the same cooking
        /// place type as the parent, and which IsModifierThatMustBeHidden flags for the parent's
        /// amount and its default amount, is dropped.
        /// </summary>
        private static bool ModifiersFilterForProducts(IChoiceBindingEntry modifier, IProductOrderItem parentProduct)
        {
            if (modifier.IsDeleted())
                return false;

            if (modifier.ParentGroupModifer == null)
                return true;

            // Treated as cooked with the main dish when the dish says so or when it shares the
            // parent's cooking place type.
            var cookWithMainDish = modifier.Dish.CookWithMainDish || modifier.Dish.CookingPlaceType == parentProduct.CookingPlaceType;
            
            var mustBeHidden = modifier.IsModifierThatMustBeHidden(
                parentAmount: parentProduct.Amount, 
                defaultAmount: modifier.GetDefaultAmount(parentProduct));

            return !cookWithMainDish || !mustBeHidden;
        }

        /// <summary>
        /// Same rule as for products, except the parent amount is taken from the primary component
        /// alone, while the default amount is resolved against the whole compound.
        /// </summary>
        private static bool ModifiersFilterForCompounds(IChoiceBindingEntry modifier, ICompoundOrderItem parentProduct)
        {
            if (modifier.IsDeleted())
                return false;

            if (modifier.ParentGroupModifer == null)
                return true;

            var cookWithMainDish = modifier.Dish.CookWithMainDish || modifier.Dish.CookingPlaceType == parentProduct.CookingPlaceType;
            
            var mustBeHidden = modifier.IsModifierThatMustBeHidden(
                parentAmount: parentProduct.PrimaryComponent.Amount,
                defaultAmount: modifier.GetDefaultAmount(parentProduct));

            return !cookWithMainDish || !mustBeHidden;
        }

        /// <summary>
        /// Same rule, applied to one component. The cooking place type comes from the compound,
        /// because a component's own type is not used here.
        /// </summary>
        private static bool ModifiersFilterForComponents(
            IChoiceBindingEntry modifier,
            ICompoundItemComponent parentProduct,
            ICookingPlaceType parentCookingPlaceType)
        {
            if (modifier.IsDeleted())
                return false;

            if (modifier.ParentGroupModifer == null)
                return true;

            var cookWithMainDish = modifier.Dish.CookWithMainDish || modifier.Dish.CookingPlaceType == parentCookingPlaceType;
            
            var mustBeHidden = modifier.IsModifierThatMustBeHidden(
                parentAmount: parentProduct.Amount,
                defaultAmount: modifier.GetDefaultAmount(parentProduct));

            return !cookWithMainDish || !mustBeHidden;
        }

        /// <summary>
        /// Creates a ZeroAmountModifier for each child binding of a fixed group modifier that has a
        /// positive default amount, is marked HideIfDefaultAmount, and is not already bound by an
        /// existing group-child entry. This keeps real entries from being duplicated by
        /// placeholders.
        /// </summary>
        private IEnumerable<IModifierAdapter> CreateZeroAmountModifiers()
        {
            if (product is IProductOrderItem productItem)
            {
                // Only entries under a parent group count, because only those carry the child
                // binding to compare against.
                var childChoiceBindingsOfExistingModifiers =
                    productItem.ChoiceBindingEntries
                        .Where(cbe => cbe.ParentGroupModifer != null)
                        .Select(cbe => cbe.ChildChoiceBinding)
                        .ToHashSetImplicit();
                    
                // The plain product path reads DefaultAmount straight off the child binding. The
                // compound paths below resolve it through GetDefaultAmount against the item or
                // component.
                return productItem.FixedGroupModifiers
                    .SelectMany(
                        fixedGroupModifier => fixedGroupModifier.ChildBindings,
                        (fixedGroupModifier, fixedChildModifier) => (fixedGroupModifier, fixedChildModifier))
                    .Where(a => a.fixedChildModifier.DefaultAmount > 0
                                && a.fixedChildModifier.HideIfDefaultAmount
                                && !childChoiceBindingsOfExistingModifiers.Contains(a.fixedChildModifier))
                    .Select(a => new ZeroAmountModifier(a.fixedChildModifier, this));
            }
            else
            {
                var compoundItem = (ICompoundOrderItem)product;
                var childChoiceBindingsOfExistingModifiersForCompounds =
                    compoundItem.CommonModifiers
                        .Where(cbe => cbe.ParentGroupModifer != null)
                        .Select(cbe => cbe.ChildChoiceBinding)
                        .ToHashSetImplicit();
                
                var result = compoundItem.FixedCommonGroupModifiers
                    .SelectMany(
                        fixedGroupModifier => fixedGroupModifier.ChildBindings,
                        (fixedGroupModifier, fixedChildModifier) => (fixedGroupModifier, fixedChildModifier))
                    .Where(a => a.fixedChildModifier.GetDefaultAmount(compoundItem, a.fixedGroupModifier.ProductGroup) > 0
                                && a.fixedChildModifier.HideIfDefaultAmount
                                && !childChoiceBindingsOfExistingModifiersForCompounds.Contains(a.fixedChildModifier))
                    .Select(a => new ZeroAmountModifier(a.fixedChildModifier, this))
                    .ToList<IModifierAdapter>();
                
                var childChoiceBindingsOfExistingModifiersForPrimaryComponent =
                    compoundItem.PrimaryComponent.Modifiers
                        .Where(cbe => cbe.ParentGroupModifer != null)
                        .Select(cbe => cbe.ChildChoiceBinding)
                        .ToHashSetImplicit();
                
                // Splittable groups are checked against the primary component's existing entries
                // and amount.
                result.AddRange(compoundItem.FixedSplittableGroupModifiers
                    .SelectMany(
                        fixedGroupModifier => fixedGroupModifier.ChildBindings,
                        (fixedGroupModifier, fixedChildModifier) => (fixedGroupModifier, fixedChildModifier))
                    .Where(a => a.fixedChildModifier.GetDefaultAmount(compoundItem.PrimaryComponent, a.fixedGroupModifier.ProductGroup) > 0
                                && a.fixedChildModifier.HideIfDefaultAmount
                                && !childChoiceBindingsOfExistingModifiersForPrimaryComponent
                                    .Contains(a.fixedChildModifier))
                    .Select(a => new ZeroAmountModifier(a.fixedChildModifier, this)));

                if (compoundItem.SecondaryComponent != null)
                {
                    var childChoiceBindingsOfExistingModifiersForSecondaryComponent =
                        compoundItem.SecondaryComponent.Modifiers
                            .Where(cbe => cbe.ParentGroupModifer != null)
                            .Select(cbe => cbe.ChildChoiceBinding)
                            .ToHashSetImplicit();
                    
                    // The same splittable groups are checked again for the secondary component. A
                    // hidden child can therefore appear twice, once for each component.
                    result.AddRange(compoundItem.FixedSplittableGroupModifiers
                        .SelectMany(
                            fixedGroupModifier => fixedGroupModifier.ChildBindings,
                            (fixedGroupModifier, fixedChildModifier) => (fixedGroupModifier, fixedChildModifier))
                        .Where(a => a.fixedChildModifier.GetDefaultAmount(compoundItem.SecondaryComponent, a.fixedGroupModifier.ProductGroup) > 0
                                    && a.fixedChildModifier.HideIfDefaultAmount
                                    && !childChoiceBindingsOfExistingModifiersForSecondaryComponent
                                        .Contains(a.fixedChildModifier))
                        .Select(a => new ZeroAmountModifier(a.fixedChildModifier, this)));
                }

                return result;
            }
        }

        /// <summary>
        /// Takes modifiers as given, with no deleted or hidden filtering and no zero-amount
        /// placeholders.
        /// </summary>
        private Product(ICookingOrderItem product, IRestaurantSection cookingPlace, IEnumerable<IChoiceBindingEntry> productModifiers)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));
            if (cookingPlace == null) throw new ArgumentNullException(nameof(cookingPlace));
            if (productModifiers == null) throw new ArgumentNullException(nameof(productModifiers));

            this.product = product;
            this.cookingPlace = cookingPlace;
            modifiers = productModifiers
                .Select(m => new Modifier(m, this))
                .ToList<IModifierAdapter>();
            modifiersWithZeroAmount = new List<IModifierAdapter>();
        }

        /// <summary>
        /// A plain product yields itself. A compound yields its primary component and, if present,
        /// its secondary one.
        /// </summary>
        public IEnumerable<IDishOrderEntry> BaseOrderEntries
        {
            get
            {
                if (product is IProductOrderItem productItem)
                    return new IDishOrderEntry[] {productItem};

                var compoundItem = (ICompoundOrderItem) product;
                return compoundItem.SecondaryComponent != null
                    ? new IDishOrderEntry[] {compoundItem.PrimaryComponent, compoundItem.SecondaryComponent}
                    : new IDishOrderEntry[] {compoundItem.PrimaryComponent};
            }
        }

        /// <summary>
        /// Real modifiers come first, then the placeholders.
        /// </summary>
        public IEnumerable<IModifierAdapter> Modifiers => modifiers.Concat(modifiersWithZeroAmount);

        public bool IsPrinted => product.PrintTime != null;
        public bool IsCookingStarted => product.CookingStartTime.HasValue;
        public int Course => product.Course;
        public Guid Id => product.Id;
        public IRestaurantSection CookingPlace => cookingPlace;

        /// <summary>
        /// For compounds, Name, KitchenName and Code come from the primary component's dish only.
        /// </summary>
        public string Name => product is IProductOrderItem
            ? ((IProductOrderItem) product).Dish.Name
            : ((ICompoundOrderItem) product).PrimaryComponent.Dish.Name;

        public string KitchenName => product is IProductOrderItem
            ? ((IProductOrderItem) product).Dish.GetKitchenNameOrDefault()
            : ((ICompoundOrderItem) product).PrimaryComponent.Dish.GetKitchenNameOrDefault();

        public string Code => product is IProductOrderItem
            ? ((IProductOrderItem) product).Dish.FastCode
            : ((ICompoundOrderItem) product).PrimaryComponent.Dish.FastCode;

        /// <summary>
        /// A compound's amount is the sum of its components. For example, a primary of 1 and a
        /// secondary of 0.5 gives 1.5, and a missing secondary counts as 0.
        /// </summary>
        public decimal Amount => product is IProductOrderItem productItem
            ? productItem.Amount
            : ((ICompoundOrderItem) product).PrimaryComponent.Amount + (((ICompoundOrderItem) product).SecondaryComponent?.Amount ?? 0m);

        public IGuestAdapter Guest => guestAdapter;

        /// <summary>
        /// Gives null when there is no comment or it is marked deleted.
        /// </summary>
        public string Comment => product.Comment != null && !product.Comment.Deleted
            ? product.Comment.Comment
            : null;

        /// <summary>
        /// Compares the wrapped order items only, so copies of one item made for different cooking
        /// places are equal.
        /// </summary>
        public bool Equals(Product other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Equals(other.product, product);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact runtime type Product.
            if (obj.GetType() != typeof(Product))
                return false;
            return Equals((Product)obj);
        }

        /// <summary>
        /// Hashes the wrapped item, which keeps the hash consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            if (product == null)
                return 0;
            return product.GetHashCode();
        }
    }
}
