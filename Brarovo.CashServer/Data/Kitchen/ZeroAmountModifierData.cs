/*
 * Holds a read-only record of a modifier product with zero amount, together with its order rank,
 * default amount and two display flags. Equality and the hash code use only the product and the
 * rank. Two instances that differ only in amount or flags are therefore equal and land on the same
 * key in a dictionary or set.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    internal sealed class ZeroAmountModifierData : IZeroAmountModifierData
    {
        [DefaultType(typeof(Product))]
        private readonly IProduct product;
        private readonly CompoundOrderRank orderRank;
        private readonly int defaultAmount;
        private readonly bool amountIndependentOfParentAmount;
        private readonly bool hideIfDefaultAmount;

        #region Конструкторы

        /// <summary>
        /// Leaves the product and rank null and the number and flags at their defaults.
        /// </summary>
        private ZeroAmountModifierData() { }

        /// <summary>
        /// Product and rank must be non-null, because Equals and GetHashCode call methods on both
        /// without checking.
        /// </summary>
        internal ZeroAmountModifierData(IProduct product, CompoundOrderRank orderRank, int defaultAmount, bool amountIndependentOfParentAmount, bool hideIfDefaultAmount)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            if (orderRank == null)
                throw new ArgumentNullException("orderRank");

            this.product = product;
            this.orderRank = orderRank;
            this.defaultAmount = defaultAmount;
            this.amountIndependentOfParentAmount = amountIndependentOfParentAmount;
            this.hideIfDefaultAmount = hideIfDefaultAmount;
        }

        #endregion
        #region Реализация IZeroAmountModifierData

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

        #endregion
        #region Переопределение методов Object

        /// <summary>
        /// The default amount and both flags are deliberately left out of the comparison.
        /// </summary>
        private bool Equals(ZeroAmountModifierData other)
        {
            return
                product.Equals(other.product) &&
                orderRank.Equals(other.orderRank);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Because the class is sealed, the type check matches only this exact type.
            return obj is ZeroAmountModifierData && Equals((ZeroAmountModifierData)obj);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so the product's hash is scaled by 397 before
            // the rank's hash is mixed in. Objects that are equal through Equals produce the same
            // value.
            return product.GetHashCode() * 397 ^ orderRank.GetHashCode();
        }

        #endregion
    }
}
