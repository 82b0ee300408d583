/*
 * Holds a series and a number given at construction and exposes them read-only through the
 * coupon-info interface; nothing in this class changes them afterwards.
 */
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Discount;

namespace IxteMex.Model.DiscountItem
{
    internal sealed class Card51CouponInfoModel : ICard51CouponInfoModel
    {
        private readonly string series;

        private readonly string number;

        public Card51CouponInfoModel(string series, string number)
        {
            this.series = series;
            this.number = number;
        }

        public string Series => this.series;

        public string Number => this.number;
    }
}
