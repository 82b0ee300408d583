/*
 * Holds a fixed binding of a modifier product to minimum, maximum, free-of-charge and default
 * amounts, a rank and a splittable flag. The parameterless constructor leaves every field at its
 * default, including a null modifier that makes Product throw, while the other constructor rejects
 * a null modifier. Equality and hashing compare by value over the modifier and the five integers.
 */
using System;
using Brarovo.CashServer;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [CashServerDataClass]
    public sealed class SimpleChoiceBinding : ISimpleChoiceBinding
    {
        /// <summary>
        /// DefaultType names Product as the concrete type for this interface-typed field.
        /// </summary>
        [DefaultType(typeof(Product))]
        readonly IProduct modifier;
        readonly int             minAmount;
        readonly int             maxAmount;
        readonly int             freeOfChargeAmount;
        readonly int             defaultAmount;
        readonly int             rank;
        readonly bool            isSplittable;

        public SimpleChoiceBinding()
        {

        }

        /// <summary>
        /// Only the modifier is checked; the amounts and rank are stored as given, with no ordering
        /// enforced between them.
        /// </summary>
        public SimpleChoiceBinding(IProduct modifier, int minimumAmount, int maximumAmount, int freeOfChargeAmount, int defaultAmount, int rank, bool isSplittable)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");

            this.modifier           = modifier;
            this.minAmount          = minimumAmount;
            this.maxAmount          = maximumAmount;
            this.freeOfChargeAmount = freeOfChargeAmount;
            this.defaultAmount      = defaultAmount;
            this.rank               = rank;
            this.isSplittable       = isSplittable;
        }

        public IProduct Product
        {
            get
            {
                // Covers an instance built by the parameterless constructor, where modifier is
                // still null.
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

        public int Rank
        {
            get { return rank; }
        }

        public bool IsSplittable
        {
            get { return isSplittable; }
        }

        /// <summary>
        /// Compares the modifier and the five integers but not isSplittable, matching GetHashCode,
        /// so two bindings that differ only in that flag are equal.
        /// </summary>
        private bool Equals(SimpleChoiceBinding other)
        {
            return Equals(modifier, other.modifier) && minAmount == other.minAmount && maxAmount == other.maxAmount && freeOfChargeAmount == other.freeOfChargeAmount && defaultAmount == other.defaultAmount && rank == other.rank;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Null gives false and the same reference gives true; otherwise only another
            // SimpleChoiceBinding is compared field by field.
            return obj is SimpleChoiceBinding && Equals((SimpleChoiceBinding)obj);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiplications wrap instead of throwing under checked
            // arithmetic. For example, a null modifier starts at 0, a minAmount of 1 gives
            // (0*397)^1 = 1, and then a maxAmount of 3 gives (1*397)^3 = 398.
            unchecked
            {
                var hashCode = (modifier != null ? modifier.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ minAmount;
                hashCode = (hashCode * 397) ^ maxAmount;
                hashCode = (hashCode * 397) ^ freeOfChargeAmount;
                hashCode = (hashCode * 397) ^ defaultAmount;
                hashCode = (hashCode * 397) ^ rank;
                return hashCode;
            }
        }
    }
}
