/*
 * Describes the list of deliveries waiting for a courier. It holds the full collection, a filtered
 * collection paired with a settable search string, and all couriers. It also reports on-way and
 * waiting courier counts and the average waiting time. An enum of courier and self-service filter
 * modes sits alongside.
 */
using System;
using System.Collections.ObjectModel;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    public interface IWaitingForCourierDeliveriesListModel
    {
        IReadOnlyObservableCollection<IDeliveryInfoModel> WaitingForCourierDeliveries { get; }
        ObservableCollection<ICourierModel> AllCouriers { get; }
        IReadOnlyObservableCollection<IDeliveryInfoModel> WaitingForCourierFilteredDeliveries { get; }
        string WaitingForCourierDeliveriesFilterSearchString { get; set; }
        /// <summary>
        /// Число курьеров, находящихся в пути
        /// </summary>
        Int32 CouriersOnWayCount { get; }

        /// <summary>
        /// Число курьеров, находящихся в ожидании
        /// </summary>
        Int32 WaitingCouriersCount { get; }

        /// <summary>
        /// Среднее время ожидания готовки доставок
        /// </summary>
        TimeSpan AverageWaitingTime { get; }

        String AverageWaitingTimePercent { get; }
    }
    public enum SingleCourierAndSelfServiceFilterMode
    {
        ByCourier = 0,
        SelfService = 1,
        /// <summary>
        /// The values run 0, 1, 2 and are not bit flags, so 2 is its own mode rather than a
        /// combination of the other two.
        /// </summary>
        ByCourierAndSelfService  = 2
    }
}
