using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    // Вспомогательная информационная модель для отображения доставки в общих списках
    // Содержит в себе информацию о заказе, клиенте и курьере
    public interface IDeliveryInfoModel : IDisposable, IEntity, IWithId<Guid>
    {
        /// <summary>
        /// Order entity this info model wraps; the other members of this interface are read from it
        /// for display in shared lists.
        /// </summary>
        IDeliveryOrderEntity BaseOrder { get; }
        DateTime? PrintTime { get; }
        DateTime? BillTime { get; }
        /// <summary>
        /// Settable so the list can keep the last route duration computed for the default terminal,
        /// in minutes; null means none is known.
        /// </summary>
        long? LastDefaultTerminalDeliveryDurationInMinutes { get; set; }

        /// <summary>
        /// Takes the current time from the caller instead of reading the clock, so every check in
        /// one pass uses the same moment.
        /// </summary>
        void CheckClaimDraftRideIsHandledExternally(DateTime now);

        String Comment { get; }

        DateTime DateTime { get; }

        Boolean ConfirmNeededByTime { get; }

        Boolean ConfirmAllowedByTime { get; }

        DateTime? LastSendTime { get; }

        DateTime? ActualTime { get; }

        DateTime? CloseTime { get; }

        DateTime? CancelTime { get; }

        Boolean BillPrinted { get; }

        /// <summary>
        /// Nullable: null means no delivery duration has been set, which differs from a duration of
        /// zero minutes.
        /// </summary>
        Int64? DeliveryDurationInMinutes { get; set; }

        ICustomer Customer { get; }

        String Email { get; set; }
        String Phone { get; set; }
        String PhoneExtension { get; set; }
        String ExternalNumber { get; set; }
        String CustomerName { get; set; }
        Int32 Number { get; set; }
        String NumberUiWrapper { get; }

        IOpenedOrderInfoModel OrderInfo { get; }
        Boolean IsSelfService { get; }

        IClosedOrderInfoModel ClosedOrderInfo { get; }

        ILockedOrderInfoModel LockedOrderInfo { get; set; }

        DeliveryStatus Status { get; set; }
        IDeliveryCancelCause CancelCause { get; set; }
        String CancelComment { get; set; }
        ICourier Courier { get; set; }
        RideStatus? RideStatus { get; }
        String RideStatusProblemComment { get; }
        Decimal CourierDebtSum { get; set; }
        Boolean IsCourierSelectedManually { get; set; }
        Boolean IsPrintedBillActual { get; set; }
        IUser Operator { get; set; }
        DeliveryOrderStatus DeliveryOrderStatus { get; }
        /// <summary>
        /// One flag covering both final states, so lists can filter finished deliveries with a
        /// single check.
        /// </summary>
        Boolean IsClosedOrCancelled { get; }
        /// <summary>
        /// Sort keys kept apart from the display names so a list can order by them without
        /// formatting the visible text.
        /// </summary>
        String CustomerNameSort { get; }
        String CourierNameSort { get; }
        Decimal TotalSum { get; }
        Decimal PaymentsSum { get; }
        /// <summary>
        /// Kept apart from PaymentsSum so the share paid through BraratroCard51 can be shown or
        /// checked on its own.
        /// </summary>
        Decimal BraratroCard51PaymentsSum { get; }
        /// <summary>
        /// Null while the delivery has not reached the matching status, so the UI has nothing to
        /// show yet.
        /// </summary>
        TimeSpan? OnWayStatusesTimeline { get; }
        TimeSpan? DeliveredStatusesTimeline { get; }
        TimeSpan? CookingCompletedStatusTimeSpan { get; }
        IAddressModel Address { get; }
        Boolean HasProblem { get; }
        String ProblemComment { get; set; }
        /// <summary>
        /// Time spent in the current status, as distinct from the whole timeline above; null when
        /// the delivery is not in that status.
        /// </summary>
        TimeSpan? CurrentOnWayStatusTimeSpan { get; }
        TimeSpan? CurrentDeliveredStatusTimeSpan { get; }
        String AttentionMessage { get; }
        String SourceKey { get; }
        Boolean TimeToCookExceededNeedShowNotification { get; }

        String ProductListStringView { get; }

        /// <summary>
        /// Признак того, что заказ должен быть приготовлен в 1 чеке на 2 гостей.
        /// </summary>
        Boolean SplitBetweenPersons { get; set; }

        /// <summary>
        /// True while a batch update is running; readers can hold back reactions to property
        /// changes until it ends.
        /// </summary>
        Boolean InBatchUpdate { get; }

        Boolean HasFiscalizationError { get; }

        /// <summary>
        /// Признак, является ли способ фискализации заказа "до фактической оплаты".
        /// </summary>
        Boolean IsFiscalizedBeforePayment { get; }

        /// <summary>
        /// Признак того, что заказ доставки оплачен.
        /// </summary>
        Boolean IsPaid { get; }

        /// <summary>
        /// Указывает, может ли быстро закрыться доставка:
        /// Если кухня отключена или оплата произведена или отмена оплаты невозможна.
        /// </summary>
        Boolean CanBeFastClosed { get; }

        /// <summary>
        /// Таймер обратного отсчета до доставки
        /// </summary>
        TimeSpan DeliveryTimerCountDown { get; }

        /// <summary>
        /// Таймер ожидания готовности заказа
        /// </summary>
        TimeSpan DeliveryTimerCountUp { get; }

        /// <summary>
        /// Таймер завершен
        /// </summary>
        Boolean IsTimerCompleted { get; }
    }
}
