/*
 * Close-session entry for a delivery, carrying the delivery model and its status classification.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface IOrderDeliveryCloseInfoModel : IOrderBaseCloseInfoModel
    {
        IDeliveryInfoModel Delivery { get; }

        OrderDeliveryCloseInfoStatus Status { get; }
    }


}
