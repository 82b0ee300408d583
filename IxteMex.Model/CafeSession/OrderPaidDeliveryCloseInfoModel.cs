/*
 * Delivery close-session entry whose status is always Paid, fixed by passing
 * OrderDeliveryCloseInfoStatus.Paid to the base constructor.
 */
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Model.CafeSession
{
    internal sealed class OrderPaidDeliveryCloseInfoModel : OrderDeliveryCloseInfoModel, IOrderPaidDeliveryCloseInfoModel
    {
        public OrderPaidDeliveryCloseInfoModel(IDeliveryInfoModel delivery) : base(delivery, OrderDeliveryCloseInfoStatus.Paid)
        {
        }
    }
}
