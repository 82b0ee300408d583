/*
 * One order-service filter choice: a display title and the service type key it stands for.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders
{
	public interface IOrderServiceFilterOption
	{
		string Title { get; set; }
		OrderServiceTypes Key { get; set; }
	}
}
