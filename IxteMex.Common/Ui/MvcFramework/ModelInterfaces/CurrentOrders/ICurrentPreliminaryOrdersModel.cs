/*
 * Preliminary-orders tab: a filtered list of preliminary orders, with delete and convert modes
 * that are set independently.
 */
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders
{
	public interface ICurrentPreliminaryOrdersModel : IBaseCurrentOrdersModel
	{
		IReadOnlyObservableCollection<IPreliminaryOrderModel> FilteredPreliminaryOrders { get; }
		bool DeleteMode { get; set; }
		bool ConvertMode { get; set; }
	}
}
