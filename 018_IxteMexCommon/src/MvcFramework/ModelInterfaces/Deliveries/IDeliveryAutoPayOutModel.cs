/*
 * A disposable model exposing two read-only observable delivery lists: deliveries to make a
 * pay-out for and deliveries to make a pay-in for.
 */
using System;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface IDeliveryAutoPayOutModel : IDisposable {
        IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesToMakePayOut { get; }
        IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesToMakePayIn { get; }
    }
}
