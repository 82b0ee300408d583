/*
 * Disposable screen model that filters current-session orders by a settable search string, with
 * flags for an empty query and empty results.
 */
using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders
{
	public interface ICurrentCafeSessionOrdersScreenModel : IDisposable
	{
		IReadOnlyObservableCollection<ICurrentCafeSessionOrderModel> FilteredOrders { get; }
		string SearchString { get; set; }
		bool IsSearchStringEmpty { get; }
		bool IsSearchResultEmpty { get; }
	}
}
