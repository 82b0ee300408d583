/*
 * Describes the per-delivery view used by delivery lists and logistics: an identified, disposable
 * entity that wraps a delivery order entity and exposes its times, status, courier, customer
 * contacts, sums and status timelines. Most members are read-only. Contact fields, number, status,
 * cancel data, courier, debt sum and some flags can be set.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    /// <summary>
    /// Identified by a Guid through IWithId; BaseOrder gives the underlying delivery order entity.
    /// </summary>
    public interface IDeliveryInfoModel : IDisposable, IEntity, IWithId<Guid> {
        IDeliveryOrderEntity BaseOrder { get; }
        DateTime? PrintTime { get; }
        DateTime? BillTime { get; }
        long? LastDefaultTerminalDeliveryDurationInMinutes { get; set; }
        /// <summary>
        /// The moment to check against is passed in by the caller rather than taken inside the
        /// method.
        /// </summary>
        void CheckClaimDraftRideIsHandledExternally(DateTime now);
        string Comment { get; }
        DateTime DateTime { get; }
        bool ConfirmNeededByTime { get; }
        DateTime? LastSendTime { get; }
        DateTime? ActualTime { get; }
        DateTime? CloseTime { get; }
        DateTime? CancelTime { get; }
        bool BillPrinted { get; }
        /// <summary>
        /// Both duration fields are nullable, so a delivery may have no duration, and each has its
        /// own setter.
        /// </summary>
        long? DeliveryDurationInMinutes { get; set; }
        ICustomer Customer { get; }

        string Email { get; set; }
        string Phone { get; set; }
        string ExternalNumber { get; set; }
        string CustomerName { get; set; }

        int Number { get; set; }
        string NumberUiWrapper { get; }
        IOpenedOrderInfoModel OrderInfo { get; }
        bool IsSelfService { get; }
        IClosedOrderInfoModel ClosedOrderInfo { get; }
        ILockedOrderInfoModel LockedOrderInfo { get; set; }
        /// <summary>
        /// Status is settable on this view, while IDeliveryModel exposes it with a getter only and
        /// offers paired state-changing calls.
        /// </summary>
        DeliveryStatus Status { get; set; }
        IDeliveryCancelCause CancelCause { get; set; }
        string CancelComment { get; set; }
        ICourier Courier { get; set; }
        RideStatus? RideStatus { get; }
        string RideStatusProblemComment { get; }
        decimal CourierDebtSum { get; set; }
        bool IsCourierSelectedManually { get; set; }
        bool IsPrintedBillActual { get; set; }
        IUser Operator { get; set; }
        /// <summary>
        /// Getter only; its fourteen values run from Unconfirmed through the cooking, waiting,
        /// on-way and delivered stages to Closed and Cancelled.
        /// </summary>
        DeliveryOrderStatus DeliveryOrderStatus { get; }
        bool IsClosedOrCancelled { get; }
        string CustomerNameSort { get; }
        string CourierNameSort { get; }
        decimal TotalSum { get; }
        decimal PaymentsSum { get; }
        /// <summary>
        /// The timeline and status time spans are nullable, so each may be absent.
        /// </summary>
        TimeSpan? OnWayStatusesTimeline { get; }
        TimeSpan? DeliveredStatusesTimeline { get; }
        TimeSpan? CookingCompletedStatusTimeSpan { get; }
        IAddressModel Address { get; }
        bool HasProblem { get; }
        string ProblemComment { get; set; }
        TimeSpan? CurrentOnWayStatusTimeSpan { get; }
        TimeSpan? CurrentDeliveredStatusTimeSpan { get; }
        string AttentionMessage { get; }
        string SourceKey { get; }
        bool TimeToCookExceededNeedShowNotification { get; }

        string ProductListStringView { get; }
        bool SplitBetweenPersons { get; set; }
        /// <summary>
        /// Read-only here; the edit model opens a batch through BatchUpdate, which returns an
        /// IDisposable.
        /// </summary>
        bool InBatchUpdate { get; }
        bool IsPaid { get; }
        bool CanBeFastClosed { get; }
    }
}
