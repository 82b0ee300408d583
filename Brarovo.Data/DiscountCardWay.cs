/*
 * Lists discount card ways: NONE, by discount type, or by price category.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("DiscountCardWay")]
    public enum DiscountCardWay
    {
        NONE,
        DISCOUNT_TYPE,
        PRICE_CATEGORY,
    }
}
