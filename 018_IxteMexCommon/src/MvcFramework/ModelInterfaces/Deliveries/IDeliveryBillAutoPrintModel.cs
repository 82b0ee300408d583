/*
 * A disposable model exposing one read-only observable list of deliveries awaiting bill printing.
 */
using System;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface IDeliveryBillAutoPrintModel : IDisposable {
        IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesToPrintBill { get; }
    }
}
