/*
 * Read-only coupon identity given as a series string and a number string.
 */
namespace IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Discount
{
    public interface ICard51CouponInfoModel
    {
        string Series { get; }

        string Number { get; }
    }
}
