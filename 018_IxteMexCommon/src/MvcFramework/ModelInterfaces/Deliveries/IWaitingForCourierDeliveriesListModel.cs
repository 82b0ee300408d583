/*
 * Describes the waiting-for-courier list: deliveries waiting for a courier, a filtered view driven
 * by a settable search string, all couriers as a mutable observable collection, and counts of
 * couriers on the way and waiting, with average waiting time and its percent string.
 */
using System;
using System.Collections.ObjectModel;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface IWaitingForCourierDeliveriesListModel {
        IReadOnlyObservableCollection<IDeliveryInfoModel> WaitingForCourierDeliveries { get; }

        ObservableCollection<ICourierModel> AllCouriers { get; }

        IReadOnlyObservableCollection<IDeliveryInfoModel> WaitingForCourierFilteredDeliveries { get; }

        string WaitingForCourierDeliveriesFilterSearchString { get; set; }

        int CouriersOnWayCount { get; }
        int WaitingCouriersCount { get; }
        TimeSpan AverageWaitingTime { get; }
        string AverageWaitingTimePercent { get; }
    }
}
