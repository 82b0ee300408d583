using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Deliveries
{
    /// <summary>
    /// A courier of the waiting-for-courier screen since his personal session opened: on the way
    /// he is timed against the latest promised time of his deliveries, back at the base he waits
    /// from his last closed delivery (or from the session opening). The list model keeps the
    /// trip figures up to date; the times here are read at the moment they are asked.
    /// </summary>
    internal sealed class CourierModel : ModelBase<CourierModel>, ICourierModel
    {
        public static readonly DependencyProperty IsOnWayProperty = Register(o => o.IsOnWay);

        private readonly DateTime sessionOpenTime;

        public CourierModel(IUser courier, DateTime sessionOpenTime)
        {
            Courier = courier ?? throw new ArgumentNullException(nameof(courier));
            this.sessionOpenTime = sessionOpenTime;
        }

        public IUser Courier { get; }

        public bool IsOnWay
        {
            get { return (bool)GetValue(IsOnWayProperty); }
            set { SetValue(IsOnWayProperty, value); }
        }

        public DateTime? LastClosedDeliveryTime { get; set; }

        public TimeSpan WaitingTimeBetweenDeliveries { get; set; }

        public DateTime LastSendTime { get; set; }

        public DateTime MaxEstimatedTime { get; set; }

        public DateTime MinEstimatedTime { get; set; }

        public TimeSpan TimeSinceSessionOpen => DateTime.Now - sessionOpenTime;

        /// <summary>
        /// On the way: the time left to the latest promised time (negative once it is passed).
        /// Back at the base: the time since the last delivery closed, or since the session opened
        /// when no delivery closed after it.
        /// </summary>
        public TimeSpan WaitingOrEstimatedTime
        {
            get
            {
                if (IsOnWay)
                    return MaxEstimatedTime - DateTime.Now;
                var waitingSince = LastClosedDeliveryTime > sessionOpenTime ? LastClosedDeliveryTime.Value : sessionOpenTime;
                return DateTime.Now - waitingSince;
            }
        }

        public bool CourierLate => IsOnWay && DateTime.Now > MaxEstimatedTime;

        /// <summary>
        /// The waits between past trips and, while back at the base, the current one.
        /// </summary>
        public TimeSpan TotalWaitingTime => IsOnWay ? WaitingTimeBetweenDeliveries : WaitingTimeBetweenDeliveries + WaitingOrEstimatedTime;

        /// <summary>
        /// The deliveries sent with this courier since his session opened.
        /// </summary>
        public int DeliveriesCount =>
            ((DeliveriesListModel)ModelFactoryBase.Instance.Deliveries).AllDeliveryInfos
            .Count(d => d.Courier?.User == Courier && d.LastSendTime > sessionOpenTime);

        public string TotalWaitingPercent
        {
            get
            {
                var sinceSessionOpen = TimeSinceSessionOpen;
                var share = sinceSessionOpen.Ticks > 0 ? (double)TotalWaitingTime.Ticks / sinceSessionOpen.Ticks : 0;
                return string.Format(BrdLocalResources.DoubleToPercentFormat, share);
            }
        }

        public long WaitingOrEstimatedTimeSort => WaitingOrEstimatedTime.Ticks;
    }
}
