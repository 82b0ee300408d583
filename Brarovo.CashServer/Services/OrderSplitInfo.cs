/*
 * Holds how an order is split for payment: the required cash register, an optional taxation system
 * and a purchase flag, compared by value. Equality checks all three, but the hash uses only the
 * register and the taxation system, so instances that differ only in IsForPurchase share a hash
 * code.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    public sealed class OrderSplitInfo : IEquatable<OrderSplitInfo>
    {
        public OrderSplitInfo(ICashRegister cashRegister, TaxationSystem taxationSystem = null, bool isForPurchase = false)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            CashRegister = cashRegister;
            TaxationSystem = taxationSystem;
            IsForPurchase = isForPurchase;
        }

        public ICashRegister CashRegister { get; }
        public TaxationSystem TaxationSystem { get; }
        public bool IsForPurchase { get; set; }

        #region IEquatable<OrderSplitInfo>

        public bool Equals(OrderSplitInfo other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }

            // The static object.Equals accepts a null TaxationSystem on either side.
            return Equals(CashRegister, other.CashRegister) &&
                   Equals(TaxationSystem, other.TaxationSystem) &&
                   IsForPurchase == other.IsForPurchase;
        }

        public override bool Equals(object obj)
        {
            return obj is OrderSplitInfo other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (register hash * 397) XOR taxation
            // hash, with 0 used when there is no taxation system.
            return CashRegister.GetHashCode() * 397 ^ (TaxationSystem != null ? TaxationSystem.GetHashCode() : 0);
        }

        #endregion
    }
}
