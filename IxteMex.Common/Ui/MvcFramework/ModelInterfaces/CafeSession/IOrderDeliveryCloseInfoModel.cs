/*
 * Merges the delivery close-info base with the shared editable and to-close flags, and adds the
 * delivery model and its close status.
 */
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
	public interface IOrderDeliveryCloseInfoModel :
		IOrderDeliveryCloseInfoModelBase,
		IOrderBaseCloseInfoModel
	{
		IDeliveryInfoModel Delivery { get; }
		OrderDeliveryCloseInfoStatus Status { get; }
	}
}
