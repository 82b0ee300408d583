/*
 * Holds a coupon's series, number and applied flag in read-only fields; the public constructor
 * requires a number but accepts a null series, while the private one leaves all three at their
 * defaults.
 */
using System;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
    internal sealed class Card51CouponInfo : ICard51CouponInfo
    {
        public string Series { get { return series; } }

        public string Number { get { return number; } }

        public bool Applied { get { return applied; } }

        private readonly string series;
        private readonly string number;
        private readonly bool applied;

        private Card51CouponInfo()
        {
        }

        public Card51CouponInfo(string series, string number, bool applied)
        {
            if (number == null) throw new ArgumentNullException("number");

            this.series = series;
            this.number = number;
            this.applied = applied;
        }
    }
}
