/*
 * Disposable base for the current-orders tabs. It holds flags for viewing open, closed and
 * preliminary orders and documents, a hint, a settable search string with emptiness flags, and a
 * count for each tab.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders
{
	public interface IBaseCurrentOrdersModel : IDisposable
	{
		bool CanViewOpenOrders { get; }
		bool CanViewClosedOrders { get; }
		bool CanViewPreliminaryOrders { get; }
		bool CanViewDocuments { get; }
		string HintText { get; }

		string SearchString { get; set; }
		bool IsSearchStringEmpty { get; }
		bool IsSearchResultEmpty { get; }
		int OpenOrdersCount { get; }
		int ClosedOrdersCount { get; }
		int DocumentsCount { get; }
		int PreliminaryOrdersCount { get; }
	}
}
