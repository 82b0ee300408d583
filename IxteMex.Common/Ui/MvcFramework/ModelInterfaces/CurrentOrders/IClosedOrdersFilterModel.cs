/*
 * Filter state for closed orders: a current-group flag and title, the selected order service
 * types, and a settable collection of service filter options.
 */
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders
{
	public interface IClosedOrdersFilterModel
	{
		bool IsCurrentGroup { get; set; }
		string CurrentGroupTitleText { get; set; }
		OrderServiceTypes SelectedServiceTypes { get; set; }
		ObservableCollection<IOrderServiceFilterOption> OrderServiceFilterOption { get; set; }
	}
}
