/*
 * Open-orders tab: a filtered list of opened orders, a setting for editing orders with
 * fiscalization errors, and a settable delete mode.
 */
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders
{
	public interface ICurrentOpenOrdersModel : IBaseCurrentOrdersModel
	{
		IReadOnlyObservableCollection<IOpenedOrderInfoModel> FilteredOpenOrders { get; }
		bool CanEditOrderWithFiscalizationErrorSetting { get; }
		bool DeleteMode { get; set; }
	}
}
