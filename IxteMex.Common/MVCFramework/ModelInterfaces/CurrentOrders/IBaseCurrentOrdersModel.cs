/*
 * Shared base of the current-orders tab models: view permissions for each tab, a hint text, a
 * settable search string with emptiness flags for the string and its result, and one counter per
 * tab; the model is disposable.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CurrentOrders {
    public interface IBaseCurrentOrdersModel : IDisposable {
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
