/*
 * A coupon number and series together with the outcome of binding that coupon.
 */
using System;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
    public sealed class Coupon
    {
        public Coupon(string number, string series, CouponBindingResult bindingResult)
        {
            // A null or empty number throws ArgumentNullException; series may be null.
            if (string.IsNullOrEmpty(number))
                throw new ArgumentNullException("number");

            Number = number;
            Series = series;
            // Derived once: true only for CouponBindingResult.Applied, false for every other
            // result.
            Applied = bindingResult == CouponBindingResult.Applied;
            BindingResult = bindingResult;
        }

        public bool Applied { get; }
        public string Number { get; }
        public string Series { get; }
        public CouponBindingResult BindingResult { get; }
    }
}
