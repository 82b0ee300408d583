/*
 * Formats an array of coupon models as one line of "series number" pairs for display, and
 * collapses long arrays into a count.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using JetBrains.Annotations;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Discount;

namespace IxteMex.Common.Ui.ValueConverters
{
    [UsedImplicitly]
    internal sealed class CouponsDetailsToStringConverter : IValueConverter
    {
        private const String DefaultSeparator = ", ";
        private const Int32 MaxCouponsToDisplay = 3;

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var coupons = value as ICard51CouponInfoModel[];
            // Anything other than an ICard51CouponInfoModel array, including null or a List, shows
            // as empty text. An empty array also gives empty text through Join.
            if (coupons == null) return String.Empty;

            var separator = parameter as String;
            if (separator == null) separator = DefaultSeparator;

            // More than three coupons show only a count, so five coupons give "x 5". Exactly three
            // are still joined, as "A 1, B 2, C 3".
            if (coupons.Length > MaxCouponsToDisplay) return "x " + coupons.Length;

            return String.Join(separator, coupons.Select(c => c.Series + " " + c.Number));
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
