/*
 * Links a product group to a choice with amount limits, a rank, a splittable flag and an optional
 * list of per-modifier bindings. The constructor sets the values once and properties read them,
 * with ChildBindingsWithAmountRestrictions turning a missing list into an empty one. Equality
 * compares the group, the limits, the rank and the child bindings as an unordered collection. The
 * hash uses only the child count, so reordering the children does not change it.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary> Связь с группой товаров </summary>
    [CashServerDataClass]
    public sealed class GroupChoiceBinding : IGroupChoiceBinding
    {
        #region Implementation

        [DefaultType(typeof(ProductGroup))]
        private readonly IProductGroup productGroup;
        private readonly int minAmount;
        private readonly int maxAmount;
        private readonly int freeOfChargeAmount;
        private readonly int rank;
        [DefaultCollectionItemType(typeof(ChildChoiceBinding))]
        private readonly List<IChildChoiceBinding> childBindings;
        private readonly bool isSplittable;

        /// <summary>
        /// Leaves the group null, so ProductGroup throws InvalidOperationException on such an
        /// instance, and leaves the child list null, which ChildBindingsWithAmountRestrictions
        /// reports as empty.
        /// </summary>
        public GroupChoiceBinding() { }

        public GroupChoiceBinding(
                                                       IProductGroup productGroup, int minAmount, int maxAmount, int freeOfChargeAmount,
                                                       int rank, List<IChildChoiceBinding> children, bool isSplittable)
        {
            if (productGroup == null)
                throw new System.ArgumentNullException(nameof(productGroup));

            this.productGroup = productGroup;
            this.minAmount = minAmount;
            this.maxAmount = maxAmount;
            this.freeOfChargeAmount = freeOfChargeAmount;
            this.rank = rank;
            this.isSplittable = isSplittable;
            // Keeps the caller's list itself, not a copy, so later changes to that list show
            // through this binding and can change its equality and hash; null is accepted.
            this.childBindings = children;
        }
        #endregion

        #region Implementation of IGroupChoiceBinding/IGroupChoiceCombinationOption

        public int MinimumAmount
        {
            get { return minAmount; }
        }

        public int MaximumAmount
        {
            get { return maxAmount; }
        }

        public int FreeOfChargeAmount
        {
            get { return freeOfChargeAmount; }
        }

        public int Rank
        {
            get { return rank; }
        }

        public bool IsSplittable
        {
            get { return isSplittable; }
        }

        public IProductGroup ProductGroup
        {
            get
            {
                if (productGroup == null)
                    throw new System.InvalidOperationException("ProductGroup is null");
                return productGroup;
            }
        }

        public System.Collections.Generic.IReadOnlyCollection<IChildChoiceBinding> ChildBindingsWithAmountRestrictions
        {
            // Returns the stored list when present, or the shared empty array for null, so callers
            // never need a null check.
            get { return childBindings ?? (System.Collections.Generic.IReadOnlyCollection<IChildChoiceBinding>)System.Array.Empty<IChildChoiceBinding>(); }
        }
        #endregion

        #region Equality Members
        private bool Equals(GroupChoiceBinding other)
        {
            // Group equality follows IProductGroup's Equals, and ChildBindingsEquals deals with a
            // null child list on either side.
            return Equals(productGroup, other.productGroup)
                   && ChildBindingsEquals(other)
                   && minAmount == other.minAmount
                   && maxAmount == other.maxAmount
                   && freeOfChargeAmount == other.freeOfChargeAmount
                   && rank == other.rank;
        }

        private bool ChildBindingsEquals(GroupChoiceBinding other)
        {
            if (childBindings == null)
                return other.childBindings == null;
            if (other.childBindings == null)
                return false;

            // Two null lists are equal and a single null list is not; otherwise the counts must
            // match and each item here must be found in the other list by IChildChoiceBinding
            // equality, so [a, b] equals [b, a].
            return childBindings.Count == other.childBindings.Count 
                   && childBindings.All(l => other.childBindings.Contains(l));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return obj is GroupChoiceBinding && Equals((GroupChoiceBinding) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = productGroup != null ? productGroup.GetHashCode() : 0;
                // Uses only the child count, not the items, so lists that are equal in any order
                // hash the same, in line with ChildBindingsEquals; a null list adds zero, like an
                // empty one.
                hashCode = (hashCode * 397) ^ (childBindings != null ? childBindings.Count : 0);
                hashCode = (hashCode * 397) ^ minAmount;
                hashCode = (hashCode * 397) ^ maxAmount;
                hashCode = (hashCode * 397) ^ freeOfChargeAmount;
                hashCode = (hashCode * 397) ^ rank;
                return hashCode;
            }
        }
        #endregion
    }
}
