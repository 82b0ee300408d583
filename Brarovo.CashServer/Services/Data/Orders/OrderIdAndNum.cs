/*
 * Pairs an order's id with its number, with value equality on both fields; == and != are
 * overloaded to use that equality instead of reference identity.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Orders
{
    public sealed class OrderIdAndNum : IEquatable<OrderIdAndNum>
    {
        public OrderIdAndNum()
        {
        }
        
        public OrderIdAndNum(Guid orderId, int orderNum)
        {
            OrderId = orderId;
            OrderNum = orderNum;
        }
        public Guid OrderId { get; init; }
        public int OrderNum { get; init; }

        public bool Equals(OrderIdAndNum other)
        {
            // ReferenceEquals is used because == is overloaded here and would call back into
            // Equals.
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return OrderId.Equals(other.OrderId) && OrderNum == other.OrderNum;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is OrderIdAndNum && Equals((OrderIdAndNum) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiplication wrap instead of throwing in a checked build.
                return (OrderId.GetHashCode() * 397) ^ OrderNum;
            }
        }

        public static bool operator ==(OrderIdAndNum left, OrderIdAndNum right)
        {
            // The static object.Equals treats two nulls as equal and one null as unequal;
            // otherwise it calls the Equals override.
            return Equals(left, right);
        }

        public static bool operator !=(OrderIdAndNum left, OrderIdAndNum right)
        {
            return !Equals(left, right);
        }
    }
}
