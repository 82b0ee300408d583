/*
 * Immutable description of a modifier that may be present with zero amount: the product, its rank
 * in the compound order, a default amount and two display flags. Equality and hashing use only the
 * product and the order rank. Instances that differ only in the default amount or the flags
 * therefore compare equal and share a hash code, which matters when they are deduplicated in sets
 * or used as dictionary keys.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    public sealed class ZeroAmountModifierData : IZeroAmountModifierData
    {
        [DefaultType(typeof(Product))]
        private readonly IProduct product;
        private readonly CompoundOrderRank orderRank;
        private readonly int defaultAmount;
        private readonly bool amountIndependentOfParentAmount;
        private readonly bool hideIfDefaultAmount;

        /// <summary>
        /// Leaves the product and the rank null; Equals and GetHashCode would throw on such an
        /// instance.
        /// </summary>
        private ZeroAmountModifierData()
        {
        }

        /// <summary>
        /// The product and the order rank are required. The default amount is not checked, so zero
        /// or negative values are kept as given.
        /// </summary>
        public ZeroAmountModifierData(IProduct product,
                                      CompoundOrderRank orderRank,
                                      int defaultAmount,
                                      bool amountIndependentOfParentAmount,
                                      bool hideIfDefaultAmount)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));
            if (orderRank == null) throw new ArgumentNullException(nameof(orderRank));

            this.product = product;
            this.orderRank = orderRank;
            this.defaultAmount = defaultAmount;
            this.amountIndependentOfParentAmount = amountIndependentOfParentAmount;
            this.hideIfDefaultAmount = hideIfDefaultAmount;
        }

        public IProduct Product
        {
            get { return product; }
        }

        public CompoundOrderRank OrderRank
        {
            get { return orderRank; }
        }

        public int DefaultAmount
        {
            get { return defaultAmount; }
        }

        public bool AmountIndependentOfParentAmount
        {
            get { return amountIndependentOfParentAmount; }
        }

        public bool HideIfDefaultAmount
        {
            get { return hideIfDefaultAmount; }
        }

        #region Equality members

        /// <summary>
        /// Delegates to the Equals of the product and of CompoundOrderRank, so equality is whatever
        /// those types define.
        /// </summary>
        private bool Equals(ZeroAmountModifierData other)
        {
            return product.Equals(other.product) && orderRank.Equals(other.orderRank);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The class is sealed, so the type check matches only ZeroAmountModifierData itself.
            return obj is ZeroAmountModifierData && Equals((ZeroAmountModifierData)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The product hash is multiplied by 397 and XORed with the rank hash. Unchecked
                // lets the multiplication wrap on overflow instead of throwing.
                return (product.GetHashCode() * 397) ^ orderRank.GetHashCode();
            }
        }

        #endregion Equality members
    }
}
