/*
 * Records a flyer discount on an order as a Discount that also carries a flyer count; the long
 * constructor passes the shared discount data to the base and stores the count, while the short
 * one leaves the count at 0.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Информация о скидке по флайеру, зафиксированной на блюда заказа.
    /// </summary>
    [DataClass("FlyerDiscountItem")]
    public class FlyerDiscountItem : Discount
    {
        protected FlyerDiscountItem()
        {
        }

        public FlyerDiscountItem(decimal? percent, AuthData authData, bool manual, DiscountType type, DiscountItemStatus status,
                                 int flyerAmount)
            : base(percent, authData, manual, type, status)
        {
            this.flyerAmount = flyerAmount;
        }

        public FlyerDiscountItem(bool manual)
            : base(manual)
        {
        }

        /// <summary>
        /// Количество
        /// </summary>
        public int FlyerAmount
        {
            get { return flyerAmount; }
            set { flyerAmount = value; }
        }

        private int flyerAmount;
    }
}
