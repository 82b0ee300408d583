/*
 * Describes one modifier product inside a choice binding, with its amount limits: minimum,
 * maximum, free-of-charge and default amounts, plus whether it is hidden at the default amount.
 * The constructor sets every value once and read-only properties expose them. Equality and hashing
 * compare every field, so two bindings with the same product and numbers are interchangeable as
 * dictionary or set keys.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary> Ребенок </summary>
    [CashServerDataClass]
    public sealed class ChildChoiceBinding : IChildChoiceBinding
    {
        [DefaultType(typeof(Product))]
        private readonly IProduct modifier;
        private readonly int minAmount;
        private readonly int maxAmount;
        private readonly int freeOfChargeAmount;
        private readonly int defaultAmount;
        private readonly bool hideIfDefaultAmount;

        /// <summary>
        /// Leaves every field at its default: the modifier is null, so Product on such an instance
        /// throws InvalidOperationException, and all amounts read as zero.
        /// </summary>
        public ChildChoiceBinding() { }

        public ChildChoiceBinding(IProduct modifier, int minimumAmount, int maximumAmount, int freeOfChargeAmount, int defaultAmount, bool hideIfDefaultAmount)
        {
            // Only the product is checked; the amounts are stored exactly as given, with no range
            // checks between them.
            if (modifier == null)
                throw new ArgumentNullException(nameof(modifier));

            this.modifier = modifier;
            this.minAmount = minimumAmount;
            this.maxAmount = maximumAmount;
            this.freeOfChargeAmount = freeOfChargeAmount;
            this.defaultAmount = defaultAmount;
            this.hideIfDefaultAmount = hideIfDefaultAmount;
        }

        public IProduct Product
        {
            get
            {
                if (modifier == null)
                    throw new InvalidOperationException("Product is null");
                return modifier;
            }
        }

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

        public int DefaultAmount
        {
            get { return defaultAmount; }
        }

        public bool HideIfDefaultAmount
        {
            get { return hideIfDefaultAmount; }
        }

        #region Equality members
        private bool Equals(ChildChoiceBinding other)
        {
            // The modifier is compared with object.Equals, so product equality follows IProduct's
            // own Equals; then every amount and the hide flag must match.
            return Equals(modifier, other.modifier) && minAmount == other.minAmount && maxAmount == other.maxAmount && freeOfChargeAmount == other.FreeOfChargeAmount && defaultAmount == other.defaultAmount && hideIfDefaultAmount.Equals(other.hideIfDefaultAmount);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is ChildChoiceBinding && Equals((ChildChoiceBinding) obj);
        }

        /// <summary>
        /// Folds the fields in the same order as Equals by multiplying by 397 and XOR-ing, wrapping
        /// on overflow inside unchecked; for example a modifier hash of 1 and a minimum of 2 give
        /// 1*397 ^ 2 = 399 after the second step.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = modifier != null ? modifier.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ minAmount;
                hashCode = (hashCode * 397) ^ maxAmount;
                hashCode = (hashCode * 397) ^ freeOfChargeAmount;
                hashCode = (hashCode * 397) ^ defaultAmount;
                hashCode = (hashCode * 397) ^ hideIfDefaultAmount.GetHashCode();
                return hashCode;
            }
        }
        #endregion
    }
}
