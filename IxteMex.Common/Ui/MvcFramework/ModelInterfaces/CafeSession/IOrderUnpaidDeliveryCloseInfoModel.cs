/*
 * Unpaid-delivery close entry that also reports whether the cafe session can be closed.
 */
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
	public interface IOrderUnpaidDeliveryCloseInfoModel : IOrderDeliveryCloseInfoModel, IOrderDeliveryCloseInfoModelBase
	{
		bool CanCloseCafeSession { get; }
	}
}
