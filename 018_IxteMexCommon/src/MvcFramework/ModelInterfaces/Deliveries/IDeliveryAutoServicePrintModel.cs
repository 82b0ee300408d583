/*
 * A disposable model exposing one read-only observable list of deliveries in the time-to-cook set.
 */
using System;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface IDeliveryAutoServicePrintModel : IDisposable {
        IReadOnlyObservableCollection<IDeliveryInfoModel> TimeToCookDeliveries { get; }
    }
}
