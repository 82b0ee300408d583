/*
 * Keeps one delivery order's state as WPF dependency properties in step with the cash-server
 * entity and derives display state from it. Update copies each new IDeliveryOrderEntity into plain
 * properties. It then decides from the delivery status and the payment timing whether the delivery
 * shows an opened order model, a locked order model, both or neither. A static DependenciesTracker
 * recomputes the derived properties (computed status, timers, sums, payment and close flags,
 * attention text) whenever one of their listed sources or the shared current-time model changes.
 * Several frequently read properties keep their value in a private field that a change callback
 * refreshes, and their setters skip SetValue when nothing changed. The constructor fills every
 * property through Update and only then calls StartTracking; DisposeCore releases the address
 * model and the customer.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Data.Properties;
using IxteMex.Common.Ui.ControlsAndFormsDepended.Wpf.LostFocusBug;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Localization.Resources;
using IxteMex.Model.Orders;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Context;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Model.Deliveries
{
    #pragma warning disable 67

    /// <summary>
    /// Модель доставки, соответствующая <see cref="IDeliveryOrderEntity"/> с актуальным статусом.
    /// </summary>
    sealed internal class DeliveryInfoModel : DisposableModelBase<DeliveryInfoModel>, IDeliveryInfoModel
    {
        /// <summary>
        /// Модель всех заказов.
        /// </summary>
        private static IAllOrdersModel AllOrdersModel { get { return ModelFactory.AllOrders; } }
        
        /// <summary>
        /// Fixed at construction from the order's Id. Update throws for any entity whose Id
        /// differs, so an instance stays bound to the same delivery for its whole life.
        /// </summary>
        private readonly Guid id;
        public Guid Id
        {
            get { return id; }
        }

        /// <summary>
        /// Последний увиденный заказ (обновленный полностью)
        /// </summary>
        private IDeliveryOrderEntity lastSeenOrder;


        /// <summary>
        /// Последнее, запомненное время приготовления доставки на терминале c ролью "Официант" или контрольном терминале при упавшем веб-сервере.
        /// </summary>
        private long? lastDefaultTerminalDeliveryDurationInMinutes;

        /// <summary>
        /// Настройки подтверждения, актуальные на текущий момент
        /// </summary>
        private IDeliveryConfirmationSettings deliveryConfirmationSettings;

        /// <summary>
        /// Shared by all instances and built once in the static constructor. It holds each derived
        /// property key, the function that computes it and the properties or object paths whose
        /// changes trigger recomputation. Each instance joins it through StartTracking at the end
        /// of its constructor.
        /// </summary>
        private static readonly DependenciesTracker<DeliveryInfoModel> Tracker;

        /// <summary>
        /// Read-only properties are registered as a private key plus a public DependencyProperty.
        /// Only this class holds the key and can write the value, while bindings and GetValue go
        /// through the public field.
        /// </summary>
        private static readonly DependencyPropertyKey CommentPropertyKey;
        public static readonly DependencyProperty CommentProperty;

        private static readonly DependencyPropertyKey DateTimePropertyKey;
        public static readonly DependencyProperty DateTimeProperty;

        private static readonly DependencyPropertyKey ConfirmNeededByTimePropertyKey;
        public static readonly DependencyProperty ConfirmNeededByTimeProperty;

        private static readonly DependencyPropertyKey ConfirmAllowedByTimePropertyKey;
        public static readonly DependencyProperty ConfirmAllowedByTimeProperty;

        private static readonly DependencyPropertyKey LastSendTimePropertyKey;
        public static readonly DependencyProperty LastSendTimeProperty;

        private static readonly DependencyPropertyKey ActualTimePropertyKey;
        public static readonly DependencyProperty ActualTimeProperty;

        private static readonly DependencyPropertyKey CloseTimePropertyKey;
        public static readonly DependencyProperty CloseTimeProperty;

        private static readonly DependencyPropertyKey CancelTimePropertyKey;
        public static readonly DependencyProperty CancelTimeProperty;

        private static readonly DependencyPropertyKey BillPrintedPropertyKey;
        public static readonly DependencyProperty BillPrintedProperty;

        /// <summary>
        /// Unlike its read-only neighbours, DeliveryDurationInMinutes is registered as writable,
        /// and its public setter lets code outside the class change it.
        /// </summary>
        public static readonly DependencyProperty DeliveryDurationInMinutesProperty;

        private static readonly DependencyPropertyKey CustomerPropertyKey;
        public static readonly DependencyProperty CustomerProperty;

        public static readonly DependencyProperty EmailProperty;

        public static readonly DependencyProperty PhoneProperty;

        public static readonly DependencyProperty PhoneExtensionProperty;

        public static readonly DependencyProperty ExternalNumberProperty;

        public static readonly DependencyProperty CustomerNameProperty;

        public static readonly DependencyProperty NumberProperty;

        private static readonly DependencyPropertyKey NumberUiWrapperPropertyKey;
        public static readonly DependencyProperty NumberUiWrapperProperty;

        private static readonly DependencyPropertyKey OrderInfoPropertyKey;
        public static readonly DependencyProperty OrderInfoProperty;

        private static readonly DependencyPropertyKey IsSelfServicePropertyKey;
        public static readonly DependencyProperty IsSelfServiceProperty;

        private static readonly DependencyPropertyKey ClosedOrderInfoPropertyKey;
        public static readonly DependencyProperty ClosedOrderInfoProperty;

        public static readonly DependencyProperty LockedOrderInfoProperty;

        public static readonly DependencyProperty StatusProperty;

        public static readonly DependencyProperty CancelCauseProperty;

        public static readonly DependencyProperty CancelCommentProperty;

        public static readonly DependencyProperty CourierProperty;

        private static readonly DependencyPropertyKey RideStatusPropertyKey;
        public static readonly DependencyProperty RideStatusProperty;

        private static readonly DependencyPropertyKey RideStatusProblemCommentPropertyKey;
        public static readonly DependencyProperty RideStatusProblemCommentProperty;

        public static readonly DependencyProperty CourierDebtSumProperty;

        public static readonly DependencyProperty IsCourierSelectedManuallyProperty;

        public static readonly DependencyProperty IsPrintedBillActualProperty;

        public static readonly DependencyProperty OperatorProperty;

        private static readonly DependencyPropertyKey DeliveryOrderStatusPropertyKey;
        public static readonly DependencyProperty DeliveryOrderStatusProperty;

        private static readonly DependencyPropertyKey IsClosedOrCancelledPropertyKey;
        public static readonly DependencyProperty IsClosedOrCancelledProperty;

        private static readonly DependencyPropertyKey CustomerNameSortPropertyKey;
        public static readonly DependencyProperty CustomerNameSortProperty;

        private static readonly DependencyPropertyKey CourierNameSortPropertyKey;
        public static readonly DependencyProperty CourierNameSortProperty;

        private static readonly DependencyPropertyKey TotalSumPropertyKey;
        public static readonly DependencyProperty TotalSumProperty;

        private static readonly DependencyPropertyKey PaymentsSumPropertyKey;
        public static readonly DependencyProperty PaymentsSumProperty;

        private static readonly DependencyPropertyKey BraratroCard51PaymentsSumPropertyKey;
        public static readonly DependencyProperty BraratroCard51PaymentsSumProperty;

        private static readonly DependencyPropertyKey OnWayStatusesTimelinePropertyKey;
        public static readonly DependencyProperty OnWayStatusesTimelineProperty;

        private static readonly DependencyPropertyKey DeliveredStatusesTimelinePropertyKey;
        public static readonly DependencyProperty DeliveredStatusesTimelineProperty;

        private static readonly DependencyPropertyKey CookingCompletedStatusTimeSpanPropertyKey;
        public static readonly DependencyProperty CookingCompletedStatusTimeSpanProperty;

        private static readonly DependencyPropertyKey AddressPropertyKey;
        public static readonly DependencyProperty AddressProperty;

        private static readonly DependencyPropertyKey HasProblemPropertyKey;
        public static readonly DependencyProperty HasProblemProperty;

        public static readonly DependencyProperty ProblemCommentProperty;

        private static readonly DependencyPropertyKey CurrentOnWayStatusTimeSpanPropertyKey;
        public static readonly DependencyProperty CurrentOnWayStatusTimeSpanProperty;

        private static readonly DependencyPropertyKey CurrentDeliveredStatusTimeSpanPropertyKey;
        public static readonly DependencyProperty CurrentDeliveredStatusTimeSpanProperty;

        private static readonly DependencyPropertyKey AttentionMessagePropertyKey;
        public static readonly DependencyProperty AttentionMessageProperty;

        private static readonly DependencyPropertyKey SourceKeyPropertyKey;
        public static readonly DependencyProperty SourceKeyProperty;

        private static readonly DependencyPropertyKey TimeToCookExceededNeedShowNotificationPropertyKey;
        public static readonly DependencyProperty TimeToCookExceededNeedShowNotificationProperty;

        private static readonly DependencyPropertyKey ProductListStringViewPropertyKey;
        public static readonly DependencyProperty ProductListStringViewProperty;

        public static readonly DependencyProperty SplitBetweenPersonsProperty;

        private static readonly DependencyPropertyKey InBatchUpdatePropertyKey;
        public static readonly DependencyProperty InBatchUpdateProperty;

        private static readonly DependencyPropertyKey HasFiscalizationErrorPropertyKey;
        public static readonly DependencyProperty HasFiscalizationErrorProperty;

        private static readonly DependencyPropertyKey IsFiscalizedBeforePaymentPropertyKey;
        public static readonly DependencyProperty IsFiscalizedBeforePaymentProperty;

        private static readonly DependencyPropertyKey IsPaidPropertyKey;
        public static readonly DependencyProperty IsPaidProperty;

        private static readonly DependencyPropertyKey CanBeFastClosedPropertyKey;
        public static readonly DependencyProperty CanBeFastClosedProperty;

        private static readonly DependencyPropertyKey DeliveryTimerCountDownPropertyKey;
        public static readonly DependencyProperty DeliveryTimerCountDownProperty;

        private static readonly DependencyPropertyKey DeliveryTimerCountUpPropertyKey;
        public static readonly DependencyProperty DeliveryTimerCountUpProperty;

        private static readonly DependencyPropertyKey IsTimerCompletedPropertyKey;
        public static readonly DependencyProperty IsTimerCompletedProperty;

        /// <summary>
        /// Mirror fields for DeliveryDurationInMinutes, OrderInfo and DeliveryOrderStatus. The
        /// *Changed_UpdateCache callbacks at the end of the class write them on every change of the
        /// dependency value, and the getters read these fields instead of calling GetValue.
        /// </summary>
        private long? _deliveryDurationInMinutes_cached = null;
        private IOpenedOrderInfoModel _orderInfo_cached;
        private DeliveryOrderStatus _deliveryOrderStatus_cached;

        static DeliveryInfoModel()
        {
            // Comment defaults to an empty string and passes through
            // EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString on every write; its change
            // callback does nothing.
            CommentPropertyKey = RegisterReadOnly(o => o.Comment, string.Empty, (_1, _2) => { }, EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);
            CommentProperty = CommentPropertyKey.DependencyProperty;

            // DateTime, DeliveryDurationInMinutes, OrderInfo, Status and DeliveryOrderStatus are
            // registered with callbacks that refresh their mirror fields. Without those callbacks
            // the cached getters would keep returning the first value they ever saw.
            DateTimePropertyKey = RegisterReadOnly(o => o.DateTime, DateTime.MinValue, DateTimeChanged_UpdateCache);
            DateTimeProperty = DateTimePropertyKey.DependencyProperty;

            ConfirmNeededByTimePropertyKey = RegisterReadOnly(o => o.ConfirmNeededByTime, false);
            ConfirmNeededByTimeProperty = ConfirmNeededByTimePropertyKey.DependencyProperty;

            ConfirmAllowedByTimePropertyKey = RegisterReadOnly(o => o.ConfirmAllowedByTime, false);
            ConfirmAllowedByTimeProperty = ConfirmAllowedByTimePropertyKey.DependencyProperty;

            // The time properties start as null and receive values from the entity on the first
            // Update. CalculateDeliveredStatusesTimeline later reads ActualTime and LastSendTime
            // through .Value.
            LastSendTimePropertyKey = RegisterReadOnly(o => o.LastSendTime, (DateTime?) null);
            LastSendTimeProperty = LastSendTimePropertyKey.DependencyProperty;

            ActualTimePropertyKey = RegisterReadOnly(o => o.ActualTime, (DateTime?) null);
            ActualTimeProperty = ActualTimePropertyKey.DependencyProperty;

            CloseTimePropertyKey = RegisterReadOnly(o => o.CloseTime, (DateTime?) null);
            CloseTimeProperty = CloseTimePropertyKey.DependencyProperty;

            CancelTimePropertyKey = RegisterReadOnly(o => o.CancelTime, (DateTime?) null);
            CancelTimeProperty = CancelTimePropertyKey.DependencyProperty;

            BillPrintedPropertyKey = RegisterReadOnly(o => o.BillPrinted, false);
            BillPrintedProperty = BillPrintedPropertyKey.DependencyProperty;

            DeliveryDurationInMinutesProperty = Register(o => o.DeliveryDurationInMinutes, DeliveryDurationInMinutesChanged_UpdateCache);

            CustomerPropertyKey = RegisterReadOnly(o => o.Customer);
            CustomerProperty = CustomerPropertyKey.DependencyProperty;

            EmailProperty = Register(o => o.Email);

            PhoneProperty = Register(o => o.Phone);

            PhoneExtensionProperty = Register(o => o.PhoneExtension);

            ExternalNumberProperty = Register(o => o.ExternalNumber);

            CustomerNameProperty = Register(o => o.CustomerName, string.Empty);

            NumberProperty = Register(o => o.Number, 0);

            NumberUiWrapperPropertyKey = RegisterReadOnly(o => o.NumberUiWrapper, string.Empty);
            NumberUiWrapperProperty = NumberUiWrapperPropertyKey.DependencyProperty;

            OrderInfoPropertyKey = RegisterReadOnly(o => o.OrderInfo, OrderInfoChanged_UpdateCache);
            OrderInfoProperty = OrderInfoPropertyKey.DependencyProperty;

            // The IsSelfService callback stores nothing in a cache. It reruns
            // NormalizeAddressAndCourierInput, so switching an order to self-service clears its
            // address and courier as soon as the flag changes.
            IsSelfServicePropertyKey = RegisterReadOnly(o => o.IsSelfService, IsSelfServiceChanged_UpdateCache);
            IsSelfServiceProperty = IsSelfServicePropertyKey.DependencyProperty;

            ClosedOrderInfoPropertyKey = RegisterReadOnly(o => o.ClosedOrderInfo);
            ClosedOrderInfoProperty = ClosedOrderInfoPropertyKey.DependencyProperty;

            LockedOrderInfoProperty = Register(o => o.LockedOrderInfo);

            // Status defaults to DeliveryStatus.New, the same value that _status_cached starts
            // with, so the cached getter and the dependency value agree before the first change.
            StatusProperty = Register(o => o.Status, DeliveryStatus.New, StatusChanged_UpdateCache);

            CancelCauseProperty = Register(o => o.CancelCause);

            CancelCommentProperty = Register(o => o.CancelComment);

            CourierProperty = Register(o => o.Courier, default(ICourier));

            RideStatusPropertyKey = RegisterReadOnly(o => o.RideStatus, default(RideStatus?));
            RideStatusProperty = RideStatusPropertyKey.DependencyProperty;

            RideStatusProblemCommentPropertyKey = RegisterReadOnly(o => o.RideStatusProblemComment);
            RideStatusProblemCommentProperty = RideStatusProblemCommentPropertyKey.DependencyProperty;

            CourierDebtSumProperty = Register(o => o.CourierDebtSum);

            IsCourierSelectedManuallyProperty = Register(o => o.IsCourierSelectedManually);

            IsPrintedBillActualProperty = Register(o => o.IsPrintedBillActual);
            OperatorProperty = Register(o => o.Operator, default(IUser));

            DeliveryOrderStatusPropertyKey = RegisterReadOnly(o => o.DeliveryOrderStatus, DeliveryOrderStatusChanged_UpdateCache);
            DeliveryOrderStatusProperty = DeliveryOrderStatusPropertyKey.DependencyProperty;

            // The tracker computes IsClosedOrCancelled as Status > Delivered. It is therefore true
            // for every DeliveryStatus value numerically greater than Delivered, and the result
            // depends on the enum's numbering.
            IsClosedOrCancelledPropertyKey = RegisterReadOnly(o => o.IsClosedOrCancelled);
            IsClosedOrCancelledProperty = IsClosedOrCancelledPropertyKey.DependencyProperty;

            CustomerNameSortPropertyKey = RegisterReadOnly(o => o.CustomerNameSort, string.Empty);
            CustomerNameSortProperty = CustomerNameSortPropertyKey.DependencyProperty;

            CourierNameSortPropertyKey = RegisterReadOnly(o => o.CourierNameSort, string.Empty);
            CourierNameSortProperty = CourierNameSortPropertyKey.DependencyProperty;

            TotalSumPropertyKey = RegisterReadOnly(o => o.TotalSum, decimal.Zero);
            TotalSumProperty = TotalSumPropertyKey.DependencyProperty;

            PaymentsSumPropertyKey = RegisterReadOnly(o => o.PaymentsSum, decimal.Zero);
            PaymentsSumProperty = PaymentsSumPropertyKey.DependencyProperty;

            BraratroCard51PaymentsSumPropertyKey = RegisterReadOnly(o => o.BraratroCard51PaymentsSum, decimal.Zero);
            BraratroCard51PaymentsSumProperty = BraratroCard51PaymentsSumPropertyKey.DependencyProperty;

            OnWayStatusesTimelinePropertyKey = RegisterReadOnly(o => o.OnWayStatusesTimeline, default(TimeSpan?));
            OnWayStatusesTimelineProperty = OnWayStatusesTimelinePropertyKey.DependencyProperty;

            DeliveredStatusesTimelinePropertyKey = RegisterReadOnly(o => o.DeliveredStatusesTimeline, default(TimeSpan?));
            DeliveredStatusesTimelineProperty = DeliveredStatusesTimelinePropertyKey.DependencyProperty;

            CookingCompletedStatusTimeSpanPropertyKey = RegisterReadOnly(o => o.CookingCompletedStatusTimeSpan, default(TimeSpan?));
            CookingCompletedStatusTimeSpanProperty = CookingCompletedStatusTimeSpanPropertyKey.DependencyProperty;

            AddressPropertyKey = RegisterReadOnly(o => o.Address);
            AddressProperty = AddressPropertyKey.DependencyProperty;

            HasProblemPropertyKey = RegisterReadOnly(o => o.HasProblem);
            HasProblemProperty = HasProblemPropertyKey.DependencyProperty;

            ProblemCommentProperty = Register(o => o.ProblemComment);

            CurrentOnWayStatusTimeSpanPropertyKey = RegisterReadOnly(o => o.CurrentOnWayStatusTimeSpan);
            CurrentOnWayStatusTimeSpanProperty = CurrentOnWayStatusTimeSpanPropertyKey.DependencyProperty;

            CurrentDeliveredStatusTimeSpanPropertyKey = RegisterReadOnly(o => o.CurrentDeliveredStatusTimeSpan);
            CurrentDeliveredStatusTimeSpanProperty = CurrentDeliveredStatusTimeSpanPropertyKey.DependencyProperty;

            AttentionMessagePropertyKey = RegisterReadOnly(o => o.AttentionMessage);
            AttentionMessageProperty = AttentionMessagePropertyKey.DependencyProperty;

            SourceKeyPropertyKey = RegisterReadOnly(o => o.SourceKey);
            SourceKeyProperty = SourceKeyPropertyKey.DependencyProperty;

            TimeToCookExceededNeedShowNotificationPropertyKey = RegisterReadOnly(o => o.TimeToCookExceededNeedShowNotification);
            TimeToCookExceededNeedShowNotificationProperty = TimeToCookExceededNeedShowNotificationPropertyKey.DependencyProperty;

            ProductListStringViewPropertyKey = RegisterReadOnly(o => o.ProductListStringView);
            ProductListStringViewProperty = ProductListStringViewPropertyKey.DependencyProperty;

            SplitBetweenPersonsProperty = Register(o => o.SplitBetweenPersons);

            InBatchUpdatePropertyKey = RegisterReadOnly(o => o.InBatchUpdate);
            InBatchUpdateProperty = InBatchUpdatePropertyKey.DependencyProperty;

            HasFiscalizationErrorPropertyKey = RegisterReadOnly(o => o.HasFiscalizationError, false);
            HasFiscalizationErrorProperty = HasFiscalizationErrorPropertyKey.DependencyProperty;

            IsFiscalizedBeforePaymentPropertyKey = RegisterReadOnly(o => o.IsFiscalizedBeforePayment, false);
            IsFiscalizedBeforePaymentProperty = IsFiscalizedBeforePaymentPropertyKey.DependencyProperty;

            IsPaidPropertyKey = RegisterReadOnly(o => o.IsPaid, false);
            IsPaidProperty = IsPaidPropertyKey.DependencyProperty;

            CanBeFastClosedPropertyKey = RegisterReadOnly(o => o.CanBeFastClosed, false);
            CanBeFastClosedProperty = CanBeFastClosedPropertyKey.DependencyProperty;

            DeliveryTimerCountDownPropertyKey = RegisterReadOnly(o => o.DeliveryTimerCountDown, TimeSpan.Zero);
            DeliveryTimerCountDownProperty = DeliveryTimerCountDownPropertyKey.DependencyProperty;

            DeliveryTimerCountUpPropertyKey = RegisterReadOnly(o => o.DeliveryTimerCountUp, TimeSpan.Zero);
            DeliveryTimerCountUpProperty = DeliveryTimerCountUpPropertyKey.DependencyProperty;

            IsTimerCompletedPropertyKey = RegisterReadOnly(o => o.IsTimerCompleted, false);
            IsTimerCompletedProperty = IsTimerCompletedPropertyKey.DependencyProperty;

            // Object paths shared by several dependencies: the CurrentTime property of the shared
            // time model, the active session's permission set and the group's IsWaiterStation
            // flag. Listing the time path is what makes time-based values such as the timers and
            // the computed status recompute as the clock advances.
            var modelCurrentTimePath = ObjectPath.Create((DeliveryInfoModel _) => ModelFactory.CurrentTime).Combine(CurrentTimeModel.CurrentTimeProperty);
            var userPermissionsPath = ObjectPath.Create((DeliveryInfoModel _) => ModelFactory.ActiveSession.CurrentUserPermissions);
            var isWaiterStationPath = ObjectPath.Create((DeliveryInfoModel _) => ModelFactory.GroupSettings).Combine(GroupSettingsModel.IsWaiterStationProperty);

            // The dependencies form chains. Status and the current time feed the two timelines,
            // and these together with OrderInfo and its product states feed DeliveryOrderStatus.
            // DeliveryOrderStatus in turn feeds the current span properties,
            // CookingCompletedStatusTimeSpan, CanBeFastClosed and
            // TimeToCookExceededNeedShowNotification, and that last flag feeds AttentionMessage.
            Tracker = new DependenciesTracker<DeliveryInfoModel>()
                .AddDependency(
                    DeliveryOrderStatusPropertyKey,
                    _ => _.CalculateDeliveryOrderStatus(),
                    ObjectPath.CreatePath(OrderInfoProperty).Combine(OpenedOrderInfoModel.StateProperty),
                    StatusProperty,
                    ObjectPath.CreatePath(OrderInfoProperty).Combine((OpenedOrderInfoModel o) => o.NotDeletedProductsWithCompounds).Combine(OrderInfoItem.StateProperty),
                    DateTimeProperty,
                    OnWayStatusesTimelineProperty,
                    DeliveredStatusesTimelineProperty,
                    modelCurrentTimePath)
                .AddDependency(
                    ConfirmNeededByTimePropertyKey,
                    _ => _.CalculateConfirmNeededByTime(),
                    DateTimeProperty,
                    IsSelfServiceProperty,
                    modelCurrentTimePath)
                .AddDependency(
                    ConfirmAllowedByTimePropertyKey,
                    _ => _.CalculateConfirmAllowedByTime(),
                    DateTimeProperty,
                    IsSelfServiceProperty,
                    modelCurrentTimePath)
                .AddDependency(
                    IsClosedOrCancelledPropertyKey,
                    _ => _.Status > DeliveryStatus.Delivered, 
                    StatusProperty)
                .AddDependency(
                    CustomerNameSortPropertyKey,
                    _ => (_.Customer != null) ? _.Customer.NameSurname() : _.CustomerName,
                    CustomerProperty)
                .AddDependency(
                    CourierNameSortPropertyKey,
                    _ => (_.Courier != null) ? _.Courier.Name : string.Empty,
                    CourierProperty)
                .AddDependency(
                    TotalSumPropertyKey,
                    d => d.CalculateTotalSum(),
                    LockedOrderInfoProperty,
                    ObjectPath.CreatePath(OrderInfoProperty).Combine(OpenedOrderInfoModel.TotalSumProperty))
                .AddDependency(
                    OnWayStatusesTimelinePropertyKey,
                    d => d.CalculateOnWayStatusesTimeline(),
                    StatusProperty,
                    modelCurrentTimePath)
                .AddDependency(
                    CurrentOnWayStatusTimeSpanPropertyKey,
                    d => d.CalculateCurrentOnWayStatusTimeSpan(),
                    OnWayStatusesTimelineProperty,
                    DeliveryOrderStatusProperty)
                .AddDependency(
                    DeliveredStatusesTimelinePropertyKey,
                    d => d.CalculateDeliveredStatusesTimeline(),
                    StatusProperty,
                    modelCurrentTimePath)
                .AddDependency(
                    CurrentDeliveredStatusTimeSpanPropertyKey,
                    d => d.CalculateCurrentDeliveredStatusTimeSpan(),
                    DeliveredStatusesTimelineProperty,
                    DeliveryOrderStatusProperty)
                .AddDependency(
                    AttentionMessagePropertyKey,
                    d => d.CalculateAttentionMessage(),
                    TimeToCookExceededNeedShowNotificationProperty,
                    HasProblemProperty,
                    ProblemCommentProperty)
                .AddDependency(
                    CookingCompletedStatusTimeSpanPropertyKey,
                    d => d.CalculateCookingCompletedStatusTimeSpan(),
                    DeliveryOrderStatusProperty,
                    modelCurrentTimePath)
                .AddDependency(
                    DeliveryTimerCountDownPropertyKey,
                    d => d.CalculateDeliveryTimerCountDown(),
                    DateTimeProperty,
                    modelCurrentTimePath)
                .AddDependency(
                    DeliveryTimerCountUpPropertyKey,
                    d => d.CalculateDeliveryTimerCountUp(),
                    DateTimeProperty,
                    modelCurrentTimePath)
                .AddDependency(
                    ProductListStringViewPropertyKey,
                    d => d.CalculateProductListStringView(),
                    ObjectPath.CreatePath(OrderInfoProperty).Combine(OpenedOrderInfoModel.ProductListStringViewProperty),
                    LockedOrderInfoProperty)
                .AddDependency(
                    ClosedOrderInfoPropertyKey,
                    d => d.CalculateClosedOrderInfo(),
                    LockedOrderInfoProperty)
                .AddDependency(
                    TimeToCookExceededNeedShowNotificationPropertyKey,
                    d => d.CalculateTimeToCookExceededNeedShowNotification(),
                    DeliveryOrderStatusProperty)
                .AddDependency(
                    CanBeFastClosedPropertyKey,
                    d => d.CalculateCanBeFastClosed(),
                    StatusProperty,
                    IsSelfServiceProperty,
                    DeliveryOrderStatusProperty,
                    userPermissionsPath,
                    isWaiterStationPath)
                .AddDependency(
                    IsPaidPropertyKey,
                    CalculateIsPaid,
                    StatusProperty,
                    LockedOrderInfoProperty,
                    PaymentsSumProperty,
                    ObjectPath.CreatePath(OrderInfoProperty).Combine(OpenedOrderInfoModel.TotalSumProperty))
                .AddDependency(
                    HasFiscalizationErrorPropertyKey,
                    d => d.CalculateHasFiscalizationError(),
                    ObjectPath.CreatePath(OrderInfoProperty).Combine(OpenedOrderInfoModel.HasFiscalizationErrorProperty))
                .AddDependency(
                    IsFiscalizedBeforePaymentPropertyKey,
                    d => d.CalculateIsFiscalized(),
                    ObjectPath.CreatePath(OrderInfoProperty).Combine(OpenedOrderInfoModel.IsFiscalizedBeforePaymentProperty))
                .AddDependency(
                    IsTimerCompletedPropertyKey,
                    d => d.CalculateIsDeliveryCompleted(),
                    StatusProperty);
        }

        /// <summary>
        /// True only while the computed status is TimeToCookExceeded and the delivery settings
        /// enable the notification. The settings flag is not a tracker dependency, so the
        /// constructor also reassigns this property directly whenever IDeliverySettings changes on
        /// the server.
        /// </summary>
        private bool CalculateTimeToCookExceededNeedShowNotification()
        {
            return DeliveryOrderStatus == DeliveryOrderStatus.TimeToCookExceeded && Services.Config.DeliverySettings.ShowTimeToCookNotification;
        }

        /// <summary>
        /// Returns null unless a locked order exists and is a closed order. Otherwise it registers
        /// or refreshes that order in the all-orders model and exposes the model that call returns,
        /// so each LockedOrderInfo change goes through AddOrUpdateClosedOrder.
        /// </summary>
        IClosedOrderInfoModel CalculateClosedOrderInfo()
        {
            if (LockedOrderInfo == null || !LockedOrderInfo.IsClosedOrder) return null;

            return AllOrdersModel.AddOrUpdateClosedOrder(LockedOrderInfo.BaseOrder);
        }

        /// <summary>
        /// A delivery whose Delivery.SourceId is set shows its number through the
        /// split-by-cash-registers format resource. Any other delivery shows the bare number in
        /// invariant culture, so 42 becomes "42". Update calls this after assigning Number and
        /// lastSeenOrder, because it reads both through Number and BaseOrder.
        /// </summary>
        private string CalculateNumberUiWrapper()
        {
            if (BaseOrder.Delivery.SourceId.HasValue)
            {
                return string.Format(Brarovo.Data.Properties.Resources.DeliverySplitByCashRegistersNumberFormat, Number);
            }
            return Number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Вычисляет состав доставки в виде строки.
        /// </summary>
        /// <returns>Состав доставки в виде строки.</returns>
        private string CalculateProductListStringView()
        {
            // The open order takes precedence over the locked one. When neither exists the result
            // is an empty string, not null.
            if (OrderInfo != null)
                return OrderInfo.ProductListStringView;
            if (LockedOrderInfo != null)
                return LockedOrderInfo.ProductListStringView;
            return string.Empty;
        }
        
        /// <summary>
        /// Only set while the computed status is CookingCompleted, where it measures how long ago
        /// the last product finished cooking. For example, finish times of 17:10 and 17:20 with a
        /// current time of 17:32 give 12 minutes. The result is null when no product has a finish
        /// time.
        /// </summary>
        private TimeSpan? CalculateCookingCompletedStatusTimeSpan()
        {
            if (DeliveryOrderStatus
                != DeliveryOrderStatus.CookingCompleted)
                return null;
            // OrderInfo is read without a null check. CalculateDeliveryOrderStatus returns
            // CookingCompleted only after it has confirmed that OrderInfo is non-null and has
            // products.
            var cookingCompletedTimes = OrderInfo.NotDeletedProductsWithCompounds.Where(oi => oi.CookingFinishTime.HasValue).Select(oi => oi.CookingFinishTime).ToArray();
            if (!cookingCompletedTimes.Any()) return null;

            var now = ModelFactory.CurrentTime.CurrentTime;
            var maxTime = cookingCompletedTimes.Max();
            return maxTime != null ? now - maxTime.Value : null;
        }

        /// <summary>
        /// Time left until the promised delivery time, which turns negative once that time has
        /// passed. With DateTime at 18:00, a current time of 17:45 gives 15 minutes and 18:10 gives
        /// -10 minutes. For delivered, closed and cancelled deliveries it is held at zero.
        /// </summary>
        private TimeSpan CalculateDeliveryTimerCountDown()
        {
            if (Status.IsDeliveredClosedOrCancelled()) return TimeSpan.Zero;

            return DateTime - ModelFactory.CurrentTime.CurrentTime;
        }

        /// <summary>
        /// Counts the time past the promised delivery time and never goes below zero. Against
        /// 18:00, a current time of 17:45 gives zero and 18:10 gives 10 minutes. It is also zero
        /// for delivered, closed and cancelled deliveries.
        /// </summary>
        private TimeSpan CalculateDeliveryTimerCountUp()
        {
            if (Status.IsDeliveredClosedOrCancelled()) return TimeSpan.Zero;

            var result = ModelFactory.CurrentTime.CurrentTime - DateTime;

            return result <= TimeSpan.Zero ? TimeSpan.Zero : result;
        }
        
        /// <summary>
        /// Adds one line per active warning and joins the lines with Environment.NewLine. When
        /// nothing applies the result is null, not an empty string, so a null test tells whether
        /// any message exists.
        /// </summary>
        private string CalculateAttentionMessage()
        {
            var messageList = new List<string>();
            if (TimeToCookExceededNeedShowNotification)
            {
                messageList.Add(BrdLocalResources.NeedStartDeliveryCook);
            }
            if (HasProblem)
            {
                // When a problem is flagged, the ride-status comment line is added only if that
                // comment is present. The delivery problem line is always added, with a
                // placeholder resource text when ProblemComment is null or empty.
                if (!RideStatusProblemComment.IsNullOrEmpty()) messageList.Add(string.Format(BrdLocalResources.RideStatusProblemCommentFormat, RideStatusProblemComment));
                messageList.Add(string.Format(BrdLocalResources.DeliveryProblemCommentFormat, !string.IsNullOrEmpty(ProblemComment) ? ProblemComment : BrdLocalResources.DeliveryHasNoProblemComment));
            }
            return !messageList.Any() ? null : messageList.Join(Environment.NewLine);
        }

        /// <summary>
        /// OnWayStatusesTimeline is the current time minus the promised time, so negating it gives
        /// the time left before the promised time. With DateTime at 18:00, a current time of 17:50
        /// gives 10 minutes and 18:05 gives -5 minutes. For every other computed status the result
        /// is null.
        /// </summary>
        private TimeSpan? CalculateCurrentOnWayStatusTimeSpan()
        {
            switch (DeliveryOrderStatus)
            {
                case DeliveryOrderStatus.OnWayLatesToClient:
                case DeliveryOrderStatus.OnWayGoesToClient:
                    return -OnWayStatusesTimeline;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Negates DeliveredStatusesTimeline in the same way, which gives the time left until the
        /// expected return worked out there. The result is null outside the two delivered statuses.
        /// </summary>
        private TimeSpan? CalculateCurrentDeliveredStatusTimeSpan()
        {
            switch (DeliveryOrderStatus)
            {
                case DeliveryOrderStatus.DeliveredLatesToBase:
                case DeliveryOrderStatus.DeliveredGoesToBase:
                    return -DeliveredStatusesTimeline;
                default:
                    return null;
            }
        }

        /// <summary>
        /// When the configuration forbids prepaying on one terminal and closing on another, every
        /// prepay item must belong to a local cash register. An order with no prepay items passes,
        /// because All is true on an empty sequence.
        /// </summary>
        private bool CalculateCanBeClosedOnCurrentTerminal()
        {
            if (!Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
            {
                return BaseOrder.GetPrepayItems().All(x => x.CashRegister.IsLocal());
            }
            return true;
        }

        /// <summary>
        /// Fast close requires several things at once. The terminal check above must pass, the
        /// station must not be a waiter station, and the status must not be Unconfirmed, Closed or
        /// Cancelled. The delivery must be Delivered, or self-service with cooking complete, and
        /// the user must hold CAN_APPROVE_DELIVERY or CAN_CLOSE_DELIVERY. For example, a Delivered
        /// courier order on a cash station with CAN_CLOSE_DELIVERY gives true, and the same order
        /// on a waiter station gives false.
        /// </summary>
        private bool CalculateCanBeFastClosed()
        {
            if (!CalculateCanBeClosedOnCurrentTerminal())
            {
                return false;
            }
            if (!ModelFactory.GroupSettings.IsWaiterStation &&
                Status != DeliveryStatus.Unconfirmed &&
                Status != DeliveryStatus.Closed &&
                Status != DeliveryStatus.Cancelled)
            {
                if (Status == DeliveryStatus.Delivered ||
                    (IsSelfService && DeliveryOrderStatus == DeliveryOrderStatus.CookingCompleted))
                {
                    return ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_APPROVE_DELIVERY) ||
                           ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_CLOSE_DELIVERY);
                }
            }
            return false;
        }

        /// <summary>
        /// Each fiscalization flag reads OrderInfo once into a local and returns false when there
        /// is no open order, for example after Update has moved the order to a locked model only.
        /// </summary>
        private bool CalculateHasFiscalizationError()
        {
            var orderInfo = OrderInfo;
            
            return orderInfo != null && orderInfo.HasFiscalizationError;
        }

        private bool CalculateIsFiscalized()
        {
            var orderInfo = OrderInfo;

            return orderInfo != null && orderInfo.IsFiscalizedBeforePayment;
        }

        /// <summary>
        /// Mirror fields for DateTime and Status. Their initial values equal the defaults
        /// registered for those properties, and only DateTimeChanged_UpdateCache and
        /// StatusChanged_UpdateCache write them.
        /// </summary>
        private DateTime _dateTime_cached = DateTime.MinValue;
        private DeliveryStatus _status_cached = DeliveryStatus.New;

        /// <summary>
        /// Requires a non-null order. The customer may be null, in which case Customer stays unset
        /// until UpdateCustomer is called. The confirmation settings are loaded before the first
        /// Update because Update reads them for Unconfirmed deliveries.
        /// </summary>
        public DeliveryInfoModel(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            id = order.Id;
            // The address model must exist before Update runs, because Update and
            // NormalizeAddressAndCourierInput write into it.
            Address = new AddressModel();

            SubscribeOnServerEntityChange<IDeliverySettings>(() => TimeToCookExceededNeedShowNotification = CalculateTimeToCookExceededNeedShowNotification());

            deliveryConfirmationSettings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            // Keeps the stored confirmation settings current, and a Removed event sets the field
            // to null. Update treats null as confirmation disabled, and
            // CalculateConfirmAllowedByTime treats it as no restriction. The field is not a
            // tracker dependency, so ConfirmAllowedByTime picks up new settings only on its next
            // recomputation, such as the next clock change.
            SubscribeOnServerEntityChange<IDeliveryConfirmationSettings>((settings, eventType) => deliveryConfirmationSettings = eventType == EntityEventType.Removed ? null : settings);

            Update(order);
            if (customer != null)
            {
                UpdateCustomer(customer);
            }
            // Tracking starts only after the first Update, so every derived property is first
            // computed from populated source values.
            StartTracking(Tracker);
        }

        /// <summary>
        /// While the delivery is on its way, this is the time elapsed since the promised delivery
        /// time, rounded to minutes. With DateTime at 18:00, a current time of 18:05 gives 5
        /// minutes and 17:50 gives -10 minutes. In every other status the result is null.
        /// </summary>
        private TimeSpan? CalculateOnWayStatusesTimeline()
        {
            if (Status == DeliveryStatus.OnWay)
                return (ModelFactory.CurrentTime.CurrentTime - DateTime).RoundToMinutes();
            return null;
        }

        private TimeSpan? CalculateDeliveredStatusesTimeline()
        {
            if (Status != DeliveryStatus.Delivered)
                return null;
            // The outbound trip, ActualTime minus LastSendTime, is assumed to take as long as the
            // return trip, and the current time is compared with that expected return. A delivery
            // sent at 12:00 and delivered at 12:30 is expected back at 13:00, so 12:45 gives -15
            // minutes and 13:10 gives 10 minutes. Both times must be set whenever Status is
            // Delivered.
            return (ModelFactory.CurrentTime.CurrentTime - (ActualTime.Value + (ActualTime.Value - LastSendTime.Value))).RoundToMinutes();
        }

        /// <summary>
        /// Same precedence as the product list: the open order's sum first, then the locked order's
        /// sum, and zero when neither exists.
        /// </summary>
        private decimal CalculateTotalSum()
        {
            if (OrderInfo != null)
                return OrderInfo.TotalSum;
            if (LockedOrderInfo != null)
                return LockedOrderInfo.TotalSum;
            return decimal.Zero;
        }

        /// <summary>
        /// The getter reads the mirror field, and the setter returns early when the value is
        /// unchanged. The mirror field itself changes only in DateTimeChanged_UpdateCache, after
        /// SetValue has stored a new value.
        /// </summary>
        public DateTime DateTime
        {
            get { return _dateTime_cached; }
            private set
            {
                if (_dateTime_cached == value) return;
                SetValue(DateTimePropertyKey, value);
            }
        }

        /// <summary>
        /// Latest print time among the order's items. LINQ Max over nullable values ignores nulls
        /// and returns null when no item has a print time, and in that case BillTime is returned.
        /// </summary>
        public DateTime? PrintTime { 
            get { 
                var time = BaseOrder.Items.Max(i => i.PrintTime); 
                if (time == null) 
                    return BillTime; return time; 
            } 
        }

        /// <summary>
        /// Filled from Delivery.BillDateTime on every Update and used as the fallback for
        /// PrintTime.
        /// </summary>
        public DateTime? BillTime { get; private set; }

        #region Подтверждение доставки официантом

        /// <summary>
        /// Проверка необходимости подтверждения доставки, с учётом параметра "подтверждение заказа в срок"
        /// </summary>
        /// <returns></returns>
        private bool CalculateConfirmNeededByTime()
        {
            // A delivery without a duration never needs confirmation. Otherwise the time left
            // before cooking must start is compared with the configured timeout. For example,
            // DateTime 18:00, a current time of 17:00 and a 40-minute duration leave 20 minutes.
            // That is under a 30-minute timeout, so confirmation is needed.
            if (!DeliveryDurationInMinutes.HasValue) { return false; }
            
            // Требуемое время подтверждения доставки
            var deliveryConfirmingTimeout = Services.Config.DeliveryConfirmingTimeout;

            // Если от текущего до времени доставки остаётся меньше требуемого, то достаточно старого алгоритма подтверждения по кнопке
            var timeBeforeDelivery = DateTime - ModelFactory.CurrentTime.CurrentTime - TimeSpan.FromMinutes(DeliveryDurationInMinutes.Value);
            return timeBeforeDelivery < deliveryConfirmingTimeout;
        }

        /// <summary>
        /// Проверка возможности нажать на кнопку "подтвердить доставку" по времени заказа
        /// </summary>
        /// <returns>Не наступило ли окончательное время подтверждения</returns>
        private bool CalculateConfirmAllowedByTime()
        {
            // Missing settings mean no restriction, and a zero ConfirmAllowedIntervalDuration also
            // allows confirmation at any time. Otherwise confirmation opens once the promised time
            // is within that interval. With a 2-hour interval, a delivery 3 hours ahead gives
            // false, and one 1 hour ahead, or already past its time, gives true.
            if (deliveryConfirmationSettings == null) return true;

            return deliveryConfirmationSettings.ConfirmAllowedIntervalDuration.Equals(TimeSpan.Zero)
                    || DateTime - ModelFactory.CurrentTime.CurrentTime <= deliveryConfirmationSettings.ConfirmAllowedIntervalDuration;
        }

        #endregion

        #region Status calculation

        /// <summary>
        /// Вычисление статуса доставки <see cref="DeliveryOrderStatus"/>.
        /// </summary>
        /// <returns></returns>
        DeliveryOrderStatus CalculateDeliveryOrderStatus()
        {
            // Все доставки, помеченные как новые, являются заказами на время.
            switch (Status)
            {
                case DeliveryStatus.Unconfirmed:
                    return DeliveryOrderStatus.Unconfirmed;
                // For New deliveries the kitchen side decides. No open order, no products or an
                // unfixed order fall back to the time-to-cook check, and CostIncreased counts as
                // cooked. Otherwise an order-level processing status is mapped through the
                // configured status sets, and only when the order has none are the individual
                // product states inspected.
                case DeliveryStatus.New:
                    if (OrderInfo == null || OrderInfo.NotDeletedProductsWithCompounds.Count == 0)
                    {
                        // Блюд в доставке может не быть. Например, при разделении доставки, в одном из
                        // классов нету продуктов и они не приходят с сервера. Но так как заказ будет
                        // удален, то мы отловим его состояние и все впорядке.
                        return CalculateTimeToCookStatus();
                    }
                    if (OrderInfo.State == TableServiceState.NotFixed)
                    {
                        return CalculateTimeToCookStatus();
                    }
                    if (OrderInfo.State == TableServiceState.CostIncreased)
                    {
                        return DeliveryOrderStatus.CookingCompleted;
                    }
                    // Whenever BaseOrder carries a processing status, it overrides the individual
                    // product states.
                    var processingStatus = BaseOrder.ProcessingStatus;
                    if (processingStatus != null)
                    {
                        return KitchenOrderStatusToDeliveryOrderStatus(processingStatus.Value);
                    }
                    //если на заказ нет статусов готовки
                    var productStates = OrderInfo.NotDeletedProductsWithCompounds.Select(p => p.State).ToList();
                    // Reached only when there is at least one product, because the empty case
                    // returned earlier. Min on an empty sequence of enum values would throw
                    // InvalidOperationException.
                    return CalculateCookingStatus(productStates);
                case DeliveryStatus.Waiting:
                    return DeliveryOrderStatus.Waiting;
                case DeliveryStatus.OnWay:
                    // OnWay splits on the sign of its timeline: a null or non-positive value gives
                    // OnWayLatesToClient and a positive one gives OnWayGoesToClient. An order
                    // promised for 18:00 is therefore OnWayLatesToClient at 17:50 and
                    // OnWayGoesToClient at 18:05.
                    var elapsedTime = OnWayStatusesTimeline;
                    return elapsedTime == null || elapsedTime <= TimeSpan.Zero? DeliveryOrderStatus.OnWayLatesToClient : DeliveryOrderStatus.OnWayGoesToClient;
                case DeliveryStatus.Delivered:
                    var deliveredDuration = DeliveredStatusesTimeline;
                    // Delivered follows the same rule on its timeline. With the expected return at
                    // 13:00, a current time of 12:45 gives DeliveredLatesToBase and 13:10 gives
                    // DeliveredGoesToBase.
                    return !deliveredDuration.HasValue || deliveredDuration <= TimeSpan.Zero 
                        ? DeliveryOrderStatus.DeliveredLatesToBase 
                        : DeliveryOrderStatus.DeliveredGoesToBase;
                case DeliveryStatus.Closed:
                    return DeliveryOrderStatus.Closed;
                case DeliveryStatus.Cancelled:
                    return DeliveryOrderStatus.Cancelled;
                // Any DeliveryStatus value that is not listed throws, so a new status value needs
                // a case here and another in UpdateOrder.
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// В зависимости от того, что будет раньше: готовка или доставка, возвращает соответствующий статус.
        /// </summary>
        private DeliveryOrderStatus CalculateTimeToCookStatus()
        {
            // Worked example with DateTime 18:00 and a 40-minute duration. At 17:00 timepoint is
            // 20 minutes, which gives WaitingTimeToCook. At 17:30 it is -10 minutes, which gives
            // TimeToCook as long as -10 minutes plus DeliveryProcessingTimeout stays positive. A
            // missing duration counts as zero.
            var timeToDelivery = DateTime - ModelFactory.CurrentTime.CurrentTime;

            var deliveryDuration = DeliveryDurationInMinutes.HasValue
                                       ? TimeSpan.FromMinutes(DeliveryDurationInMinutes.Value)
                                       : TimeSpan.Zero;

            var timepoint = timeToDelivery - deliveryDuration;

            if (timepoint > TimeSpan.Zero) return DeliveryOrderStatus.WaitingTimeToCook;

            // TimeToCookExceeded requires two things: timepoint plus the processing timeout must
            // have reached zero, and the delivery must have been created at least that timeout
            // ago. With a 15-minute timeout, a timepoint of -20 minutes qualifies only if
            // CreateTime is 15 or more minutes in the past; otherwise the result stays TimeToCook.
            bool timeToCookExpired = timepoint + Services.Config.DeliveryProcessingTimeout <= TimeSpan.Zero;
            if (timeToCookExpired && BaseOrder.Delivery.CreateTime + Services.Config.DeliveryProcessingTimeout - ModelFactory.CurrentTime.CurrentTime <= TimeSpan.Zero)
                return DeliveryOrderStatus.TimeToCookExceeded;
            return DeliveryOrderStatus.TimeToCook;
        }

        private DeliveryOrderStatus CalculateCookingStatus(IEnumerable<OrderProductState> productStates)
        {
            // The smallest product state by enum value decides. PrintedNotCooking defers to the
            // time-to-cook check, CookingStarted gives CookingStarted, and CookingCompleted,
            // Served, InBill and Archived all give CookingCompleted. Any other state throws.
            var minState = productStates.Min();
            switch (minState)
            {
                case OrderProductState.PrintedNotCooking:
                    return CalculateTimeToCookStatus();
                case OrderProductState.CookingStarted:
                    return DeliveryOrderStatus.CookingStarted;
                case OrderProductState.CookingCompleted:
                    return DeliveryOrderStatus.CookingCompleted;
                case OrderProductState.Served:
                    return DeliveryOrderStatus.CookingCompleted;
                case OrderProductState.InBill:
                case OrderProductState.Archived:
                    return DeliveryOrderStatus.CookingCompleted;
                default:
                    throw new ArgumentOutOfRangeException("minState");
            }
        }

        /// <summary>
        /// Checks the configured packed, cooked and cooking status sets in that order. Packed and
        /// cooked both map to CookingCompleted and cooking maps to CookingStarted; a status found
        /// in none of the sets throws ArgumentOutOfRangeException.
        /// </summary>
        private DeliveryOrderStatus KitchenOrderStatusToDeliveryOrderStatus(OrderProcessingStatus orderProcessingStatus)
        {
            if (orderProcessingStatus.In(Services.Deliveries.ProcessingStatusesForPacked))
            {
                return DeliveryOrderStatus.CookingCompleted;
            }
            if (orderProcessingStatus.In(Services.Deliveries.ProcessingStatusesForCooked))
            {
                return DeliveryOrderStatus.CookingCompleted;
            }
            if (orderProcessingStatus.In(Services.Deliveries.ProcessingStatusesForCooking))
            {
                return DeliveryOrderStatus.CookingStarted;
            }
            throw new ArgumentOutOfRangeException("orderProcessingStatus");
        }
        #endregion

        /// <summary>
        /// Обновление статуса доставки. Вызывается изнутри <see cref="IAllOrdersModel"/>.
        /// </summary>
        /// <param name="order">Обновленный заказ.</param>
        internal IDeliveryInfoModel Update(IDeliveryOrderEntity order)
        {
            // The Id check keeps the model bound to one delivery. The reference check after it
            // skips all work when the caller passes the same entity object again, but a different
            // object with identical content still runs a full update.
            if (order.Id != Id)
                throw new ArgumentException("Wrong cash server delivery id.");

            if (ReferenceEquals(order, lastSeenOrder))
            {
                return this;
            }

            lastSeenOrder = order;

            // Evaluated before IsSelfService is reassigned from this order, so it uses the
            // self-service flag left by the previous update. Here it only feeds the log line;
            // UpdateOrder evaluates the rule again after the flag is refreshed.
            bool paymentBeforeSendDelivery = IsPaymentBeforeSendDelivery(order.Status, order.Delivery.Status);

            this.Log.InfoFormat("Updating delivery info: Number = {0}, OrderId = {1}, DeliveryId = {2}, " +
                "OrderStatus = {3}, DeliveryStatus = {4}, PaymentBeforeSendDelivery = {5}",
                order.Number, order.Id, order.Delivery.Id, order.Status, order.Delivery.Status,
                paymentBeforeSendDelivery);

            // Every assignment runs inside the scope returned by Tracker.WithoutTrackingOf(this),
            // with InBatchUpdate raised. The Disposable resets InBatchUpdate to false when the
            // inner using block ends, including when an assignment throws.
            using (Tracker.WithoutTrackingOf(this))
            {
                InBatchUpdate = true;
                using (Disposable.Create(() => { InBatchUpdate = false; }))
                {
                    // deliveryStatus may be rewritten below, and that value is used only to choose
                    // the order models in UpdateOrder. The Status property further down is
                    // assigned order.Delivery.Status as received.
                    var deliveryStatus = order.Delivery.Status;
                    var lastSendTime = order.Delivery.LastSendTime;

                    if (deliveryStatus == DeliveryStatus.Unconfirmed &&
                        (deliveryConfirmationSettings == null || !deliveryConfirmationSettings.IsConfirmationEnabled))
                    {
                        // Если доставка сохранилась в статусе "Необработанный" (где возможно звонить не дожидаясь назначения времени
                        // доставки), а кассовый сервер был обновлен до версии с поддержкой подтверждения доставки, то на клиенте
                        // доставка будет отображаться в статусе "Неподтвержденный" (данный статус не предусмотрен для такой
                        // доставки), приведем ее к статусу "Подтвержденный"
                        deliveryStatus = DeliveryStatus.New;
                    }

                    // Set before the address and order models are handled, so its change callback,
                    // NormalizeAddressAndCourierInput and IsPaymentBeforeSendDelivery inside
                    // UpdateOrder all see this order's value.
                    IsSelfService = order.IsSelfService();

                    CancelCause = order.Delivery.CancelCause;
                    CancelComment = order.Delivery.CancelComment;

                    // The setters for DateTime, DeliveryDurationInMinutes and Status return early
                    // when the value is unchanged. Repeating the same data therefore raises no
                    // change for those properties.
                    DateTime = order.Delivery.DeliverTime;
                    LastSendTime = lastSendTime;
                    BillTime = order.Delivery.BillDateTime;
                    ActualTime = order.Delivery.ActualTime;
                    CloseTime = order.Delivery.CloseTime;
                    CancelTime = order.Delivery.CancelTime;
                    DeliveryDurationInMinutes = order.Delivery.DeliveryDurationInMinutes;
                    Number = order.Number;
                    // Must come after Number, because the wrapper formats the number just
                    // assigned.
                    NumberUiWrapper = CalculateNumberUiWrapper();
                    Comment = order.Delivery.Comment;
                    Courier = order.Delivery.GetDeliveryCourier();
                    // CurrentRide may be null, which leaves RideStatus null. The problem comment
                    // text comes from the deliveries service for the same ride.
                    RideStatus = order.Delivery.CurrentRide?.Status;
                    RideStatusProblemComment = Services.Deliveries.TryGetRideStatusProblemCommentText(order.Delivery.CurrentRide);
                    CourierDebtSum = order.Delivery.CourierDebtSum;
                    LastDefaultTerminalDeliveryDurationInMinutes = order.Delivery.LastDefaultTerminalDeliveryDurationInMinutes;
                    Operator = order.Delivery.DeliveryOperator;
                    BillPrinted = order.Delivery.BillPrinted;
                    IsPrintedBillActual = order.Delivery.IsPrintedBillActual;
                    Phone = order.Delivery.Phone;
                    PhoneExtension = order.Delivery.PhoneExtension;
                    Email = order.Delivery.Email;
                    ExternalNumber = order.ExternalNumber;
                    CustomerName = order.Delivery.CustomerName;
                    HasProblem = order.Delivery.HasProblem;
                    ProblemComment = order.Delivery.ProblemComment;
                    // A null server address leaves the current address model as it was instead of
                    // clearing it.
                    if (order.Delivery.Address != null)
                    {
                        Address.Update(order.Delivery.Address);
                    }
                    // Runs again after Address.Update, which may have refilled fields that the
                    // IsSelfService callback had cleared. For courier deliveries it trims the
                    // address strings.
                    NormalizeAddressAndCourierInput();
                    SourceKey = order.OriginName;
                    SplitBetweenPersons = order.Delivery.SplitBetweenPersons;
                    Status = order.Delivery.Status;
                    // PaymentsSum comes from the orders service. BraratroCard51PaymentsSum adds up
                    // only authorized BraratroCard51 payments whose processing type is BOTH. It
                    // reads BaseOrder, which already points at this order because lastSeenOrder
                    // was assigned at the start.
                    PaymentsSum = Services.Orders.GetProcessedPaymentSum(order);
                    BraratroCard51PaymentsSum = BaseOrder.Payments.Where(item => item.IsAuthorizedBraratroCard51Payment() 
                            //Берем сумму только для дебетовой оплаты
                            && item.Type.PaymentProcessingType == PaymentProcessingType.BOTH).Sum(item => item.Sum);

                    // Runs after every scalar property is assigned, so the payment-timing rule
                    // inside reads the IsSelfService value taken from this order.
                    UpdateOrder(order, deliveryStatus);
                }
            }
            return this;
        }

        /// <summary>
        /// Обновление информации о клиенте. Вызывается изнутри <see cref="IAllOrdersModel"/>.
        /// </summary>
        /// <param name="customer">Обновленный клиент.</param>
        internal void UpdateCustomer(ICustomerEntity customer)
        {
            // A null customer throws ArgumentNullException. The constructor avoids this by
            // skipping the call when it has no customer.
            Customer = customer ?? throw new ArgumentNullException("customer");
        }

        /// <summary>
        /// Chooses which order models the delivery exposes. Unconfirmed and New keep only an opened
        /// model. Waiting, OnWay and Delivered keep an opened and a locked model unless payment
        /// happens before sending, in which case they take the Closed branch. Closed and Cancelled
        /// keep only a locked model, or none when the order is DELETED.
        /// </summary>
        private void UpdateOrder(IDeliveryOrderEntity order, DeliveryStatus status)
        {
            switch (status)
            {
                case DeliveryStatus.Unconfirmed:
                    UpdateOrder(order, null);
                    break;
                case DeliveryStatus.New:
                    UpdateOrder(order, null);
                    break;
                case DeliveryStatus.Waiting:
                case DeliveryStatus.OnWay:
                case DeliveryStatus.Delivered:
                    if (IsPaymentBeforeSendDelivery(order.Status, status))
                    {
                        // goto case reuses the Closed branch, so OrderInfo is cleared and only a
                        // locked model remains.
                        goto case DeliveryStatus.Closed;
                    }
                    UpdateOrder(order, new LockedOrderInfoModel(order, AllOrdersModel.NeedDisplayGuests(order)));
                    break;
                case DeliveryStatus.Closed:
                case DeliveryStatus.Cancelled:
                    // A DELETED order ends up with neither model, so TotalSum falls back to zero,
                    // ProductListStringView to an empty string and IsPaid to false.
                    if (order.Status == OrderStatus.DELETED)
                    {
                        UpdateOrder(null, null);
                        break;
                    }
                    UpdateOrder(null, new LockedOrderInfoModel(order, AllOrdersModel.NeedDisplayGuests(order)));
                    break;
                default:
                    throw new UnsupportedEnumValueException<DeliveryStatus>(Status);
            }
        }

        /// <summary>
        /// A null order clears OrderInfo. Otherwise an existing OpenedOrderInfoModel is updated in
        /// place rather than replaced, so OrderInfo keeps the same object. The cast holds because
        /// OrderInfo is assigned only in this method, and only ever null or a new
        /// OpenedOrderInfoModel.
        /// </summary>
        private void UpdateOrder(IDeliveryOrderEntity order, ILockedOrderInfoModel lockedOrderInfo)
        {
            if (order == null)
            {
                OrderInfo = null;
            }
            else
            {
                if (OrderInfo == null)
                {
                    OrderInfo = new OpenedOrderInfoModel(order);
                }
                else
                {
                    var orderInfo = (OpenedOrderInfoModel) OrderInfo;
                    orderInfo.Update(order);
                }
            }
            // A LockedOrderInfoModel is created on each pass through the Waiting-to-Cancelled
            // branches and assigned here. ClosedOrderInfo, TotalSum, IsPaid and
            // ProductListStringView all list LockedOrderInfoProperty as a tracker dependency.
            LockedOrderInfo = lockedOrderInfo;
        }

        /// <summary>
        /// Self-service, closed and cancelled deliveries always count as paid before sending. New
        /// and Unconfirmed follow the DeliveryPaymentTimeOption setting, true only for
        /// AT_DELIVERY_SEND. Waiting, OnWay and Delivered count only when the order itself is
        /// CLOSED, so an OnWay courier delivery with an open order gives false and keeps its opened
        /// model.
        /// </summary>
        private bool IsPaymentBeforeSendDelivery(OrderStatus orderStatus, DeliveryStatus deliveryStatus)
        {
            if (IsSelfService)
            {
                return true;
            }
            if (deliveryStatus.In(DeliveryStatus.Closed, DeliveryStatus.Cancelled))
            {
                return true;
            }
            if (deliveryStatus.In(DeliveryStatus.New, DeliveryStatus.Unconfirmed))
            {
                return Services.Config.DeliveryPaymentTimeOption == DeliveryPaymentTimeOption.AT_DELIVERY_SEND;
            }
            return orderStatus == OrderStatus.CLOSED;
        }

        private void IsSelfServicePropertyChanged()
        {
            NormalizeAddressAndCourierInput();
        }

        /// <summary>
        /// Последний увиденный заказ (обновленный полностью)
        /// </summary>
        public IDeliveryOrderEntity BaseOrder { get { return lastSeenOrder; } }
        
        /// <summary>
        /// Последнее, запомненное время приготовления доставки на терминале c ролью "Официант" или контрольном терминале при упавшем веб-сервере.
        /// </summary>
        public long? LastDefaultTerminalDeliveryDurationInMinutes { get { return lastDefaultTerminalDeliveryDurationInMinutes; } set { lastDefaultTerminalDeliveryDurationInMinutes = value; } }

        public void CheckClaimDraftRideIsHandledExternally(DateTime now)
        {
            // Closed or cancelled deliveries and deliveries without a current ride are skipped.
            // Otherwise a delivery warning with the order number is posted when
            // CheckClaimDraftStatusChangedInTime reports false for the given time.
            if(IsClosedOrCancelled) { return; }

            var currentRide = BaseOrder.Delivery.CurrentRide;
            if(currentRide == null) { return; }

            if(!currentRide.CheckClaimDraftStatusChangedInTime(now)) {
                Services.Messages.AddWarningMessage(string.Format(BrdLocalResources.DeliveryConnectionProblem, Number), MessagesResources.Delivery);
            }
        }

        /// <summary>
        /// Очистка данных модели. Вызывается изнутри <see cref="IAllOrdersModel"/>.
        /// </summary>
        protected override void DisposeCore()
        {
            // Disposes the address model created in the constructor, then runs the base cleanup,
            // then clears Customer.
            Address.Dispose();

            base.DisposeCore();
            Customer = null;
        }

        public override string ToString() { return string.Format("Id: {0}, Number: {1}", id, Number); }

        /// <summary>
        /// A self-service order keeps no delivery address or courier. Street and Region become
        /// null, every other address text field becomes an empty string, and the courier and its
        /// debt are reset. For a courier delivery only the address strings are trimmed.
        /// </summary>
        private void NormalizeAddressAndCourierInput()
        {
            if (IsSelfService)
            {
                Address.Street = null;
                // A chained assignment sets all eleven text fields to string.Empty in one
                // statement.
                Address.Line1 = Address.Line2 =
                    Address.House = Address.Building = Address.Flat = Address.Entrance = Address.Floor =
                    Address.Doorphone = Address.Index = Address.AdditionalInfo =  Address.ExternalCartographyId = string.Empty;
                Address.Region = null;
                Courier = null;
                CourierDebtSum = decimal.Zero;
            }
            else
            {
                Address.TrimStringProperties();
            }
        }

        /// <summary>
        /// A cancelled delivery is never paid, and a closed locked order always is. Otherwise the
        /// payments must exactly equal the open order's total: 700 plus 300 against a total of 1000
        /// is paid, while 950 is not, and neither is an overpayment. Without an open order the
        /// result is false.
        /// </summary>
        private static bool CalculateIsPaid(DeliveryInfoModel model)
        {
            if (model.Status == DeliveryStatus.Cancelled)
                return false;
            if (model.LockedOrderInfo != null && model.LockedOrderInfo.IsClosedOrder)
                return true;
            return model.OrderInfo != null && model.PaymentsSum + model.BraratroCard51PaymentsSum == model.OrderInfo.TotalSum;
        }

        /// <summary>
        /// Drives IsTimerCompleted. It is true for delivered, closed or cancelled deliveries, the
        /// same condition that sets both timers to zero.
        /// </summary>
        private bool CalculateIsDeliveryCompleted()
        {
            return Status.IsDeliveredClosedOrCancelled();
        }

        #region Dependency properties
        /// <summary>
        /// Комментарий доставки.
        /// </summary>
        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            private set { SetValue(CommentPropertyKey, value); }
        }

        /// <summary>
        /// Нужно ли подтверждение доставки по времени.
        /// </summary>
        public bool ConfirmNeededByTime
        {
            get { return (bool)GetValue(ConfirmNeededByTimeProperty); }
        }

        /// <summary>
        /// Разрешено ли подтверждение доставки по времени.
        /// </summary>
        public bool ConfirmAllowedByTime
        {
            get { return (bool)GetValue(ConfirmAllowedByTimeProperty); }
        }

        /// <summary>
        /// Дата и время отправки доставки.
        /// </summary>
        public DateTime? LastSendTime
        {
            get { return (DateTime?)GetValue(LastSendTimeProperty); }
            private set { SetValue(LastSendTimePropertyKey, value); }
        }

        /// <summary>
        /// Фактическая дата и время доставки.
        /// </summary>
        public DateTime? ActualTime
        {
            get { return (DateTime?)GetValue(ActualTimeProperty); }
            private set { SetValue(ActualTimePropertyKey, value); }
        }

        /// <summary>
        /// Дата и время закрытия заказа.
        /// </summary>
        public DateTime? CloseTime
        {
            get { return (DateTime?)GetValue(CloseTimeProperty); }
            private set { SetValue(CloseTimePropertyKey, value); }
        }

        /// <summary>
        /// Время отмены заказа.
        /// </summary>
        public DateTime? CancelTime
        {
            get { return (DateTime?)GetValue(CancelTimeProperty); }
            private set { SetValue(CancelTimePropertyKey, value); }
        }

        /// <summary>
        /// Признак того, что чек напечатан.
        /// </summary>
        public bool BillPrinted
        {
            get { return (bool)GetValue(BillPrintedProperty); }
            private set { SetValue(BillPrintedPropertyKey, value); }
        }
       
        /// <summary>
        /// Ожидаемое время формирования заказа (время на доставку).
        /// </summary>
        public long? DeliveryDurationInMinutes
        {
            // The setter skips SetValue when old and new values are both null, or both hold the
            // same number. A change between null and a number, or between two numbers, is written,
            // and the callback then refreshes the cache.
            get { return _deliveryDurationInMinutes_cached; }
            set
            {
                if(!_deliveryDurationInMinutes_cached.HasValue && !value.HasValue) return;
                if (value.HasValue && _deliveryDurationInMinutes_cached.HasValue &&
                    value.Equals(_deliveryDurationInMinutes_cached)) return;

                SetValue(DeliveryDurationInMinutesProperty, value);
            }
        }

        /// <summary>
        /// Информация о клиенте, заказавшем доставку (если есть).
        /// </summary>
        public ICustomer Customer
        {
            get { return (ICustomer)GetValue(CustomerProperty); }
            private set { SetValue(CustomerPropertyKey, value); }
        }

        /// <summary>
        /// Email получателя.
        /// </summary>
        public string Email
        {
            get { return (string)GetValue(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }

        /// <summary>
        /// Номер телефона получателя.
        /// </summary>
        public string Phone
        {
            get { return (string)GetValue(PhoneProperty); }
            set { SetValue(PhoneProperty, value); }
        }

        /// <summary>
        /// Добавочный номер.
        /// </summary>
        public string PhoneExtension
        {
            get { return (string)GetValue(PhoneExtensionProperty); }
            set { SetValue(PhoneExtensionProperty, value); }
        }

        /// <summary>
        /// Номер заказа во внешней системе.
        /// </summary>
        public string ExternalNumber
        {
            get { return (string)GetValue(ExternalNumberProperty); }
            set { SetValue(ExternalNumberProperty, value); }
        }

        /// <summary>
        /// Имя клиента.
        /// </summary>
        public string CustomerName
        {
            get { return (string)GetValue(CustomerNameProperty); }
            set { SetValue(CustomerNameProperty, value); }
        }

        /// <summary>
        /// Номер заказа (при сортировке).
        /// </summary>
        public int Number
        {
            get { return (int)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        /// <summary>
        /// Номер заказа (в UI).
        /// </summary>
        public string NumberUiWrapper
        {
            get { return (string)GetValue(NumberUiWrapperProperty); }
            private set { SetValue(NumberUiWrapperPropertyKey, value); }
        }

        /// <summary>
        /// Информация об открытом заказе, если он доступен.
        /// </summary>
        public IOpenedOrderInfoModel OrderInfo
        {
            // A change from null to null, or between values that are Equals-equal, is ignored.
            // Only a real change reaches SetValue and then OrderInfoChanged_UpdateCache.
            get { return _orderInfo_cached; }
            private set
            {
                if (_orderInfo_cached == null && value == null) return;
                if (value != null && _orderInfo_cached != null && value.Equals(_orderInfo_cached))
                    return;
                SetValue(OrderInfoPropertyKey, value);
            }
        }

        /// <summary>
        /// Самовывоз.
        /// </summary>
        public bool IsSelfService
        {
            get { return (bool)GetValue(IsSelfServiceProperty); }
            private set { SetValue(IsSelfServicePropertyKey, value); }
        }

        /// <summary>
        /// Информация о закрытом счёте, если тот доступен
        /// </summary>
        public IClosedOrderInfoModel ClosedOrderInfo
        {
            get { return (IClosedOrderInfoModel)GetValue(ClosedOrderInfoProperty); }
        }

        /// <summary>
        /// Заблокированный заказ
        /// </summary>
        public ILockedOrderInfoModel LockedOrderInfo
        {
            get { return (ILockedOrderInfoModel)GetValue(LockedOrderInfoProperty); }
            set { SetValue(LockedOrderInfoProperty, value); }
        }

        /// <summary>
        /// Статус доставки.
        /// </summary>
        public DeliveryStatus Status
        {
            // A change made from outside Update also reaches the tracker. It recomputes
            // DeliveryOrderStatus, both timelines, IsClosedOrCancelled, CanBeFastClosed, IsPaid
            // and IsTimerCompleted.
            get { return _status_cached; }
            set
            {
                if (value.Equals(_status_cached)) return;
                SetValue(StatusProperty, value);
            }
        }

        /// <summary>
        /// Причина отказа
        /// </summary>
        public IDeliveryCancelCause CancelCause
        {
            get { return (IDeliveryCancelCause)GetValue(CancelCauseProperty); }
            set { SetValue(CancelCauseProperty, value); }
        }

        /// <summary>
        /// Комментарий к причине отказа
        /// </summary>
        public string CancelComment
        {
            get { return (string)GetValue(CancelCommentProperty); }
            set { SetValue(CancelCommentProperty, value); }
        }

        /// <summary>
        /// Информация о курьере, выполняющем доставку (если есть).
        /// </summary>
        public ICourier Courier
        {
            get { return (ICourier)GetValue(CourierProperty); }
            set { SetValue(CourierProperty, value); }
        }

        /// <summary>
        /// Статус выполнения заявки
        /// </summary>
        public RideStatus? RideStatus
        {
            get { return (RideStatus?)GetValue(RideStatusProperty); }
            private set { SetValue(RideStatusPropertyKey, value); }
        }

        /// <summary>
        /// Комментарий к статусу выполнения заявки
        /// </summary>
        public string RideStatusProblemComment
        {
            get { return (string)GetValue(RideStatusProblemCommentProperty); }
            private set { SetValue(RideStatusProblemCommentPropertyKey, value); }
        }

        /// <summary>
        /// Сумма долга курьера.
        /// </summary>
        public decimal CourierDebtSum
        {
            get { return (decimal)GetValue(CourierDebtSumProperty); }
            set { SetValue(CourierDebtSumProperty, value); }
        }

        /// <summary>
        /// Признак того, что курьер выбран вручную.
        /// </summary>
        public bool IsCourierSelectedManually
        {
            get { return (bool)GetValue(IsCourierSelectedManuallyProperty); }
            set { SetValue(IsCourierSelectedManuallyProperty, value); }
        }

        /// <summary>
        /// Признак того, что последние изменения в чеке напечатаны.
        /// </summary>
        public bool IsPrintedBillActual
        {
            get { return (bool)GetValue(IsPrintedBillActualProperty); }
            set { SetValue(IsPrintedBillActualProperty, value); }
        }

        /// <summary>
        /// Пользователь, оформивший доставку.
        /// </summary>
        public IUser Operator
        {
            get { return (IUser)GetValue(OperatorProperty); }
            set { SetValue(OperatorProperty, value); }
        }

        /// <summary>
        /// Вычисляемый статус доставки.
        /// </summary>
        public DeliveryOrderStatus DeliveryOrderStatus => _deliveryOrderStatus_cached;

        /// <summary>
        /// Закрыта/отменена ли доставка.
        /// </summary>
        public bool IsClosedOrCancelled { get { return (bool)GetValue(IsClosedOrCancelledProperty); } }

        /// <summary>
        /// Фильтр для имени клиента.
        /// </summary>
        public string CustomerNameSort
        {
            // Computed by the tracker from the customer entity's NameSurname, and falls back to
            // the plain CustomerName text when no customer entity is attached.
            get { return (string)GetValue(CustomerNameSortProperty); }
        }

        /// <summary>
        /// Фильтр для имени курьера.
        /// </summary>
        public string CourierNameSort
        {
            // An empty string when no courier is assigned, for example for self-service orders
            // after normalization.
            get { return (string)GetValue(CourierNameSortProperty); }
        }

        /// <summary>
        /// Общая сумма заказа.
        /// </summary>
        public decimal TotalSum
        {
            get { return (decimal)GetValue(TotalSumProperty); }
        }

        /// <summary>
        /// Сумма оплаты заказа.
        /// </summary>
        public decimal PaymentsSum
        {
            get { return (decimal)GetValue(PaymentsSumProperty); }
            private set { SetValue(PaymentsSumPropertyKey, value); }
        }

        /// <summary>
        /// Сумма оплаты заказа картами braratroCard51
        /// </summary>
        public decimal BraratroCard51PaymentsSum
        {
            get { return (decimal)GetValue(BraratroCard51PaymentsSumProperty); }
            private set { SetValue(BraratroCard51PaymentsSumPropertyKey, value); }
        }

        /// <summary>
        /// Время на доставку.
        /// </summary>
        public TimeSpan? OnWayStatusesTimeline
        {
            get { return (TimeSpan?)GetValue(OnWayStatusesTimelineProperty); }
            private set { SetValue(OnWayStatusesTimelinePropertyKey, value); }
        }

        /// <summary>
        /// Продолжительность статусов "Заказ доставлен".
        /// </summary>
        public TimeSpan? DeliveredStatusesTimeline
        {
            get { return (TimeSpan?)GetValue(DeliveredStatusesTimelineProperty); }
            private set { SetValue(DeliveredStatusesTimelinePropertyKey, value); }
        }

        /// <summary>
        /// Вычисляет продолжительность статусов  "Готовится завершена" и "На доставку".
        /// </summary>
        public TimeSpan? CookingCompletedStatusTimeSpan { get { return (TimeSpan?)GetValue(CookingCompletedStatusTimeSpanProperty); } }

        /// <summary>
        /// Адрес доставки.
        /// </summary>
        public IAddressModel Address
        {
            // Created once in the constructor and updated in place afterwards; the private setter
            // is called only there.
            get { return (IAddressModel)GetValue(AddressProperty); }
            private set { SetValue(AddressPropertyKey, value); }
        }

        /// <summary>
        /// Признак наличия какой-либо проблемы с доставкой.
        /// </summary>
        public bool HasProblem
        {
            get { return (bool)GetValue(HasProblemProperty); }
            private set { SetValue(HasProblemPropertyKey, value); }
        }

        /// <summary>
        /// Комментарий к проблеме с доставкой.
        /// </summary>
        public string ProblemComment
        {
            get { return (string)GetValue(ProblemCommentProperty); }
            set { SetValue(ProblemCommentProperty, value); }
        }

        /// <summary>
        /// Вычисляет продолжительность текущего статуса "В пути".
        /// </summary>
        public TimeSpan? CurrentOnWayStatusTimeSpan { get { return (TimeSpan?)GetValue(CurrentOnWayStatusTimeSpanProperty); } }

        /// <summary>
        /// Вычисляет продолжительность текущего статуса "Доставлен" .
        /// </summary>
        public TimeSpan? CurrentDeliveredStatusTimeSpan { get { return (TimeSpan?)GetValue(CurrentDeliveredStatusTimeSpanProperty); } }

        /// <summary>
        /// Сообщение о необходимости внимания.
        /// </summary>
        public string AttentionMessage { get { return (string)GetValue(AttentionMessageProperty); } }

        /// <summary>
        /// Пользовательское имя источника доставки.
        /// </summary>
        public string SourceKey
        {
            get { return (string)GetValue(SourceKeyProperty); }
            private set { SetValue(SourceKeyPropertyKey, value); }
        }

        /// <summary>
        /// Нужно ли показывать уведомление о том, что нужно готовить блюда доставки.
        /// </summary>
        public bool TimeToCookExceededNeedShowNotification
        {
            // The setter is used by the IDeliverySettings subscription. The tracker writes the
            // same value through its key when DeliveryOrderStatus changes.
            get { return (bool)GetValue(TimeToCookExceededNeedShowNotificationProperty); }
            private set { SetValue(TimeToCookExceededNeedShowNotificationPropertyKey, value); }
        }

        /// <summary>
        /// Состав доставки в строковом виде.
        /// </summary>
        public string ProductListStringView
        {
            get { return (string)GetValue(ProductListStringViewProperty); }
        }

        public bool SplitBetweenPersons
        {
            get { return (bool)GetValue(SplitBetweenPersonsProperty); }
            set { SetValue(SplitBetweenPersonsProperty, value); }
        }

        /// <summary>
        /// Является ли объект изменяемым в данный момент
        /// </summary>
        public bool InBatchUpdate
        {
            // True only while Update copies fields, between its explicit assignment and the
            // Disposable that resets it.
            get { return (bool)GetValue(InBatchUpdateProperty); }
            private set { SetValue(InBatchUpdatePropertyKey, value); }
        }

        public bool HasFiscalizationError
        {
            get { return (bool)GetValue(HasFiscalizationErrorProperty); }
            private set { SetValue(HasFiscalizationErrorPropertyKey, value); }
        }

        public bool IsFiscalizedBeforePayment
        {
            get { return (bool)GetValue(IsFiscalizedBeforePaymentProperty); }
            private set { SetValue(IsFiscalizedBeforePaymentPropertyKey, value); }
        }

        public bool IsPaid
        {
            get { return (bool)GetValue(IsPaidProperty); }
        }

        public bool CanBeFastClosed
        {
            get { return (bool)GetValue(CanBeFastClosedProperty); }
        }

        public TimeSpan DeliveryTimerCountDown
        {
            get { return (TimeSpan)GetValue(DeliveryTimerCountDownProperty); }
        }

        public TimeSpan DeliveryTimerCountUp
        {
            get { return (TimeSpan)GetValue(DeliveryTimerCountUpProperty); }
        }

        public bool IsTimerCompleted
        {
            get { return (bool)GetValue(IsTimerCompletedProperty); }
            private set { SetValue(IsTimerCompletedPropertyKey, value); }
        }

        /// <summary>
        /// These callbacks keep each mirror field equal to its dependency value. They run for every
        /// write, including the tracker's writes to DeliveryOrderStatus through its key.
        /// </summary>
        private static void DateTimeChanged_UpdateCache(DeliveryInfoModel self, DpChangedEventArgs<DateTime> e)
        {
            self._dateTime_cached = e.NewValue;
        }

        private static void DeliveryDurationInMinutesChanged_UpdateCache(DeliveryInfoModel self, DpChangedEventArgs<long?> e)
        {
            self._deliveryDurationInMinutes_cached = e.NewValue;
        }

        private static void OrderInfoChanged_UpdateCache(DeliveryInfoModel self, DpChangedEventArgs<IOpenedOrderInfoModel> e)
        {
            self._orderInfo_cached = e.NewValue;
        }

        /// <summary>
        /// Unlike the other callbacks, this one stores nothing in a cache. It reapplies the address
        /// and courier normalization for the new self-service value.
        /// </summary>
        private static void IsSelfServiceChanged_UpdateCache(DeliveryInfoModel self, DpChangedEventArgs<bool> e)
        {
            self.IsSelfServicePropertyChanged();
        }

        private static void StatusChanged_UpdateCache(DeliveryInfoModel self, DpChangedEventArgs<DeliveryStatus> e)
        {
            self._status_cached = e.NewValue;
        }

        private static void DeliveryOrderStatusChanged_UpdateCache(DeliveryInfoModel self, DpChangedEventArgs<DeliveryOrderStatus> e)
        {
            self._deliveryOrderStatus_cached = e.NewValue;
        }
        #endregion
    }
}
