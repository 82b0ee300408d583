/*
 * Adds to the shared current-orders contract a read-only observable list of preliminary orders,
 * plus settable delete and convert mode switches.
 */
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CurrentOrders {
    public interface ICurrentPreliminaryOrdersModel : IBaseCurrentOrdersModel {
        IReadOnlyObservableCollection<IPreliminaryOrderModel> FilteredPreliminaryOrders { get; }

        bool DeleteMode { get; set; }
        bool ConvertMode { get; set; }
    }
}
