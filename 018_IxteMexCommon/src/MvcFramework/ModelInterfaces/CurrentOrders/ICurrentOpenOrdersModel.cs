/*
 * Adds to the shared current-orders contract a read-only observable list of opened orders and a
 * settable delete mode.
 */
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CurrentOrders {
    public interface ICurrentOpenOrdersModel : IBaseCurrentOrdersModel {
        IReadOnlyObservableCollection<IOpenedOrderInfoModel> FilteredOpenOrders { get; }
        bool DeleteMode { get; set; }
    }
}
