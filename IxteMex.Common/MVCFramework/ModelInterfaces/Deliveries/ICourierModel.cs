/*
 * Tracks one courier, as held in the AllCouriers list of the waiting-for-courier model: the user,
 * time since the session opened, waiting or estimated time, lateness, delivery count and waiting
 * share. Several times can be set, and WaitingOrEstimatedTimeSort gives a long key for sorting.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface ICourierModel {
        IUser Courier { get; }
        TimeSpan TimeSinceSessionOpen { get; }
        DateTime? LastClosedDeliveryTime { get; set; }
        TimeSpan WaitingOrEstimatedTime { get; }
        bool CourierLate { get; }
        TimeSpan WaitingTimeBetweenDeliveries { get; set; }
        TimeSpan TotalWaitingTime { get; }
        int DeliveriesCount { get; }
        string TotalWaitingPercent { get; }
        bool IsOnWay { get; set; }
        DateTime LastSendTime { get; set; }
        DateTime MaxEstimatedTime { get; set; }
        DateTime MinEstimatedTime { get; set; }
        long WaitingOrEstimatedTimeSort { get; }
    }
}
