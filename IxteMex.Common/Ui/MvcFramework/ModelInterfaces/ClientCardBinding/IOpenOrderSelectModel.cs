/*
 * Picker over a read-only list of opened orders, with a settable Result that holds the chosen
 * order.
 */
using System.Collections.ObjectModel;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding
{
	public interface IOpenOrderSelectModel
	{
		IOpenedOrderInfoModel Result { get; set; }
		ReadOnlyCollection<IOpenedOrderInfoModel> Items { get; }
	}
}
