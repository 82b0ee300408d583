/*
 * Sorts deliveries into read-only observable lists by logistics stage: time to cook, cooking or
 * waiting, on way, delivered, and closed or cancelled. It answers courier queries, such as whether
 * a courier has unsent deliveries, and publishes an observable delivery stream. The model is
 * disposable.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface IDeliveryLogisticsModel : IDisposable {
        /// <summary>
        /// Unlike the other lists, this one is typed as the concrete ReadOnlyFilterCollection.
        /// </summary>
        ReadOnlyFilterCollection<IDeliveryInfoModel> TimeToCookDeliveries { get; }

        IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesInCookingOrWaitingStatuses { get; }

        IReadOnlyObservableCollection<IDeliveryInfoModel> OnWayDeliveries { get; }

        IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveredDeliveries { get; }

        IReadOnlyObservableCollection<IDeliveryInfoModel> ClosedOrCancelledDeliveries { get; }

        IEnumerable<IDeliveryInfoModel> GetSplitDeliveriesBySourceId(Guid delivery);

        IObservable<IDeliveryInfoModel> BeforeSendDeliveriesPropertyObserver { get; }

        bool HasCourierNotSentDeliveries(IUser courier);

        bool IsInCookingStatesOrWaitingDelivery(IDeliveryInfoModel deliveryModel);

        bool IsCourierComeBack(IUser courier);

        IDeliveryInfoModel GetLastDeliveredDeliveryByCourier(IUser courier);
    }
}
