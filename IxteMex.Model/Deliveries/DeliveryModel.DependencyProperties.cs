/*
 * Registers the delivery model's bindable properties, then builds the rules that keep the derived
 * ones current. Writable values use Register and yield a ModelProperty. Read-only values use
 * RegisterReadOnly, which yields a key used to set the value plus a public DependencyProperty for
 * binding and path building. The static constructor feeds a DependenciesTracker, which recomputes
 * each derived property when a listed source changes, including paths into the order, customer,
 * address, clock, session permissions and group settings. It also hooks four object paths to
 * static handlers. C# runs all static field initializers, top to bottom, before the static
 * constructor body.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Common.Services.DeliveryServices;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Common.Services.DeliveryServices.UaeAddressingSystem;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Commands;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Model.Data;
using IxteMex.Model.Utils;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

// ReSharper disable RedundantNameQualifier

namespace IxteMex.Model.Deliveries {
    // ReSharper disable once RedundantExtendsListEntry
    internal sealed partial class DeliveryModel : DisposableModelBase<DeliveryModel>, IDeliveryModel {
        /// <summary>
        /// Null by default and registered with its own change callback. The tracker recomputes
        /// CanSelectDeliveryServiceType and NumberUiWrapper from this value, so setting it through
        /// the key also refreshes those two.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<Guid?> SourceIdPropertyKey =
            RegisterReadOnly(o => o.SourceId, null, SourceIdChanged_UpdateCache);

        /// <summary>
        /// Each DependencyProperty field reads DependencyProperty from the key declared just above
        /// it. Static initializers run in textual order, so a field placed above its key would read
        /// a null key during type initialization and throw.
        /// </summary>
        public static readonly DependencyProperty SourceIdProperty =
            SourceIdPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to an empty string and passes CoerceString from
        /// EmptyAndNullStringsAreEqualCoerceValueHelper as the final argument.
        /// IsValidDeliveryComment is recomputed from this value together with IsSelfService.
        /// </summary>
        public static readonly ModelProperty<string> CommentProperty =
            Register(o => o.Comment, string.Empty, CommentChanged_UpdateCache, EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

        /// <summary>
        /// Delivery date and time, defaulting to DateTime.MinValue. It is a source of
        /// DeliveryOrderStatus, ConfirmAllowedByTime and ConfirmNeededByTime, and it is merged into
        /// the path whose changes raise OnBraratroCard5DependentPropertyChanged.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<DateTime> DateTimePropertyKey =
            RegisterReadOnly(o => o.DateTime, DateTime.MinValue, DateTimeChanged_UpdateCache);

        public static readonly DependencyProperty DateTimeProperty =
            DateTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to true, so a freshly created model reports the delivery date as set by the
        /// user until code assigns false.
        /// </summary>
        public static readonly ModelProperty<bool> DeliveryDateWasSetByUserProperty =
            Register(o => o.DeliveryDateWasSetByUser, true);

        /// <summary>
        /// Writable creation time, defaulting to DateTime.MinValue, with its own change callback.
        /// No tracker entry in this class lists it as a source.
        /// </summary>
        public static readonly ModelProperty<DateTime> CreateTimeProperty =
            Register(o => o.CreateTime, DateTime.MinValue, CreateTimeChanged_UpdateCache);

        /// <summary>
        /// Null until set through the key. IsConfirmTimeVisible is recomputed from it alone.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<DateTime?> ConfirmTimePropertyKey =
            RegisterReadOnly(o => o.ConfirmTime, null, ConfirmTimeChanged_UpdateCache);

        public static readonly DependencyProperty ConfirmTimeProperty =
            ConfirmTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Derived only from ConfirmTime, through CalculateIsConfirmTimeVisible, and registered
        /// with false as its default.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsConfirmTimeVisiblePropertyKey =
            RegisterReadOnly(o => o.IsConfirmTimeVisible, false);

        public static readonly DependencyProperty IsConfirmTimeVisibleProperty =
            IsConfirmTimeVisiblePropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from DateTime and from the current-time path, so it can change as the clock
        /// advances without any edit to the delivery itself.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> ConfirmAllowedByTimePropertyKey =
            RegisterReadOnly(o => o.ConfirmAllowedByTime, false);

        public static readonly DependencyProperty ConfirmAllowedByTimeProperty =
            ConfirmAllowedByTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Derived from the order's LastPrintTime and from LockedOrderInfo. PrintTime is derived in
        /// turn from this value and BillTime, so a print on the order updates two levels of
        /// properties.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<DateTime?> LastServicePrintTimePropertyKey =
            RegisterReadOnly(o => o.LastServicePrintTime, null, LastServicePrintTimeChanged_UpdateCache);

        public static readonly DependencyProperty LastServicePrintTimeProperty =
            LastServicePrintTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Second step of that chain: CalculatePrintTime reruns whenever LastServicePrintTime or
        /// BillTime changes.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<DateTime?> PrintTimePropertyKey =
            RegisterReadOnly(o => o.PrintTime, null, PrintTimeChanged_UpdateCache);

        public static readonly DependencyProperty PrintTimeProperty =
            PrintTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from DateTime, IsSelfService and the current time. IsSelfService follows the
        /// order type, so switching the order type can also change this flag.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> ConfirmNeededByTimePropertyKey =
            RegisterReadOnly(o => o.ConfirmNeededByTime, false);

        public static readonly DependencyProperty ConfirmNeededByTimeProperty =
            ConfirmNeededByTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Null by default. The tracker has no entry for it, so it changes only when code sets it
        /// through this key.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<DateTime?> LastSendTimePropertyKey =
            RegisterReadOnly(o => o.LastSendTime, null as DateTime?);

        public static readonly DependencyProperty LastSendTimeProperty =
            LastSendTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Plain writable string with no default or callback passed. Neither ExternalNumber nor
        /// OriginName is a source of any tracked property.
        /// </summary>
        public static readonly ModelProperty<string> ExternalNumberProperty =
            Register(o => o.ExternalNumber);

        public static readonly ModelProperty<string> OriginNameProperty =
            Register(o => o.OriginName);

        /// <summary>
        /// ActualTime, CloseTime, CancelTime and BillTime are nullable timestamps, null by default,
        /// each with its own change callback. Of these four, only BillTime is a tracker source,
        /// feeding PrintTime.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<DateTime?> ActualTimePropertyKey =
            RegisterReadOnly(o => o.ActualTime, null, ActualTimeChanged_UpdateCache);

        public static readonly DependencyProperty ActualTimeProperty =
            ActualTimePropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<DateTime?> CloseTimePropertyKey =
            RegisterReadOnly(o => o.CloseTime, null, CloseTimeChanged_UpdateCache);

        public static readonly DependencyProperty CloseTimeProperty =
            CloseTimePropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<DateTime?> CancelTimePropertyKey =
            RegisterReadOnly(o => o.CancelTime, null, CancelTimeChanged_UpdateCache);

        public static readonly DependencyProperty CancelTimeProperty =
            CancelTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Besides its own callback, a change here makes the tracker rerun CalculatePrintTime.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<DateTime?> BillTimePropertyKey =
            RegisterReadOnly(o => o.BillTime, null, BillTimeChanged_UpdateCache);

        public static readonly DependencyProperty BillTimeProperty =
            BillTimePropertyKey.DependencyProperty;

        /// <summary>
        /// PredictedCookingCompleteTime and PredictedDeliveryTime are writable, null by default and
        /// carry change callbacks. They are not sources of any tracked property.
        /// </summary>
        public static readonly ModelProperty<DateTime?> PredictedCookingCompleteTimeProperty =
            Register(o => o.PredictedCookingCompleteTime, null, PredictedCookingCompleteTimeChanged_UpdateCache);

        public static readonly ModelProperty<DateTime?> PredictedDeliveryTimeProperty =
            Register(o => o.PredictedDeliveryTime, null, PredictedDeliveryTimeChanged_UpdateCache);
        /// <summary>
        /// BillPrinted and IsPrintedBillActual default to false and carry change callbacks. The
        /// tracker does not derive them, so they change only through their keys.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> BillPrintedPropertyKey =
            RegisterReadOnly(o => o.BillPrinted, false, BillPrintedChanged_UpdateCache);

        public static readonly DependencyProperty BillPrintedProperty =
            BillPrintedPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> IsPrintedBillActualPropertyKey =
            RegisterReadOnly(o => o.IsPrintedBillActual, false, IsPrintedBillActualChanged_UpdateCache);

        public static readonly DependencyProperty IsPrintedBillActualProperty =
            IsPrintedBillActualPropertyKey.DependencyProperty;

        /// <summary>
        /// Nullable duration with a change callback. It is one of the sources of
        /// DeliveryOrderStatus.
        /// </summary>
        public static readonly ModelProperty<long?> DeliveryDurationInMinutesProperty =
            Register(o => o.DeliveryDurationInMinutes, null, DeliveryDurationInMinutesChanged_UpdateCache);

        /// <summary>
        /// Set through this key. Paths through it reach the customer's IsValidInput,
        /// IsValidFieldsLength, IsDirty, PhoneEditValue and NameWithSurnameStringView, so the model
        /// reacts to edits inside the customer object as well as to a new customer being assigned.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<ICustomerModel> CustomerPropertyKey =
            RegisterReadOnly(o => o.Customer);

        public static readonly DependencyProperty CustomerProperty =
            CustomerPropertyKey.DependencyProperty;

        public static readonly ModelProperty<string> EmailProperty =
            Register(o => o.Email);

        /// <summary>
        /// Phone and the address Street together drive IsValidPhone, so editing the street also
        /// revalidates the phone.
        /// </summary>
        public static readonly ModelProperty<string> PhoneProperty =
            Register(o => o.Phone, PhoneChanged_UpdateCache);

        public static readonly ModelProperty<string> PhoneExtensionProperty =
            Register(o => o.PhoneExtension, PhoneExtensionChanged_UpdateCache);

        /// <summary>
        /// Defaults to an empty string and carries its own change callback.
        /// </summary>
        public static readonly ModelProperty<string> CustomerNameProperty =
            Register(o => o.CustomerName, string.Empty, CustomerNameChanged_UpdateCache);

        /// <summary>
        /// Derived by CalculateIsValidPhone from Phone and Street. IsValidDeliveryDataInput lists
        /// it as a source.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidPhonePropertyKey =
            RegisterReadOnly(o => o.IsValidPhone);

        public static readonly DependencyProperty IsValidPhoneProperty =
            IsValidPhonePropertyKey.DependencyProperty;

        /// <summary>
        /// Number defaults to 0. NumberUiWrapper, a string defaulting to empty, is recomputed from
        /// Number and SourceId.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<int> NumberPropertyKey =
            RegisterReadOnly(o => o.Number, 0, NumberChanged_UpdateCache);

        public static readonly DependencyProperty NumberProperty =
            NumberPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<string> NumberUiWrapperPropertyKey =
            RegisterReadOnly(o => o.NumberUiWrapper, string.Empty);

        public static readonly DependencyProperty NumberUiWrapperProperty =
            NumberUiWrapperPropertyKey.DependencyProperty;

        /// <summary>
        /// Заказ.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<IOrderModel> OrderPropertyKey =
            RegisterReadOnly(o => o.Order);

        /// <summary>
        /// Many tracker sources are paths that start at this property: order state, product states,
        /// CanPay, CanPrint, TotalSum, LastPrintTime, the product list views and more. Assigning a
        /// different order therefore re-evaluates all of them at once.
        /// </summary>
        public static readonly DependencyProperty OrderProperty =
            OrderPropertyKey.DependencyProperty;

        /// <summary>
        /// Writable reference to opened-order info. The tracker does not use it.
        /// </summary>
        public static readonly ModelProperty<IOpenedOrderInfoModel> OrderInfoProperty =
            Register(o => o.OrderInfo);

        /// <summary>
        /// No default is passed here, only the change callback. The value is derived from the order
        /// type reached through Order and from LockedOrderInfo. It is a source of
        /// ConfirmNeededByTime, the send, unconfirm and close checks, IsValidAddress and every
        /// per-field address check.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsSelfServicePropertyKey =
            RegisterReadOnly(o => o.IsSelfService, IsSelfServiceChanged_UpdateCache);

        public static readonly DependencyProperty IsSelfServiceProperty =
            IsSelfServicePropertyKey.DependencyProperty;

        /// <summary>
        /// Shares the sources of IsSelfService: the order type reached through Order, and
        /// LockedOrderInfo.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<string> OrderTypeNamePropertyKey =
            RegisterReadOnly(o => o.OrderTypeName);

        public static readonly DependencyProperty OrderTypeNameProperty =
            OrderTypeNamePropertyKey.DependencyProperty;

        /// <summary>
        /// Derived only from LockedOrderInfo, through CalculateClosedOrderInfo.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<IClosedOrderInfoModel> ClosedOrderInfoPropertyKey =
            RegisterReadOnly(o => o.ClosedOrderInfo);

        public static readonly DependencyProperty ClosedOrderInfoProperty =
            ClosedOrderInfoPropertyKey.DependencyProperty;

        /// <summary>
        /// Writable. It is a source of IsSelfService, OrderTypeName, LastServicePrintTime,
        /// TotalSum, both product list views, CanGoToNewOrExistingOrder, CanViewOrderData and
        /// ClosedOrderInfo, so assigning it refreshes each of these.
        /// </summary>
        public static readonly ModelProperty<ILockedOrderInfoModel> LockedOrderInfoProperty =
            Register(o => o.LockedOrderInfo);

        /// <summary>
        /// Starts as Unconfirmed and is the most widely used source. Several flags are simple
        /// comparisons on it; for example, with Status equal to Closed, IsClosed and
        /// IsClosedOrCancelled are true and IsCancelled is false.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<DeliveryStatus> StatusPropertyKey =
            RegisterReadOnly(o => o.Status, DeliveryStatus.Unconfirmed, StatusChanged_UpdateCache);

        public static readonly DependencyProperty StatusProperty =
            StatusPropertyKey.DependencyProperty;

        /// <summary>
        /// Null by default, with a change callback. It is a source of CanSendDelivery only.
        /// </summary>
        public static readonly ModelProperty<ICourier> CourierProperty =
            Register(o => o.Courier, null, CourierChanged_UpdateCache);

        /// <summary>
        /// The cast gives the default a definite nullable type, which a bare null literal would
        /// lack. RideStatus and RideEcsId have no tracker links.
        /// </summary>
        public static readonly ModelProperty<RideStatus?> RideStatusProperty =
            Register(o => o.RideStatus, null as RideStatus?);

        public static readonly ModelProperty<Guid?> RideEcsIdProperty =
            Register(o => o.RideEcsId, null as Guid?);

        /// <summary>
        /// Read-only string with no default passed and no tracker entry. It changes only through
        /// its key.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<string> RideStatusProblemCommentPropertyKey =
            RegisterReadOnly(o => o.RideStatusProblemComment);

        public static readonly DependencyProperty RideStatusProblemCommentProperty =
            RideStatusProblemCommentPropertyKey.DependencyProperty;

        /// <summary>
        /// Writable flag with a change callback. The tracker does not use it.
        /// </summary>
        public static readonly ModelProperty<bool> IsCourierSelectedManuallyProperty =
            Register(o => o.IsCourierSelectedManually, IsCourierSelectedManuallyChanged_UpdateCache);

        /// <summary>
        /// Null by default, passed as a typed null.
        /// </summary>
        public static readonly ModelProperty<IUser> OperatorProperty =
            Register(o => o.Operator, null as IUser);

        /// <summary>
        /// Recomputed from Status and SourceId by CalculateCanSelectDeliveryServiceType.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanSelectDeliveryServiceTypePropertyKey =
            RegisterReadOnly(o => o.CanSelectDeliveryServiceType);

        public static readonly DependencyProperty CanSelectDeliveryServiceTypeProperty =
            CanSelectDeliveryServiceTypePropertyKey.DependencyProperty;

        /// <summary>
        /// Has the widest source set: the order's State, the State of each non-deleted product with
        /// compounds, Status, DateTime, DeliveryDurationInMinutes, both status timelines and the
        /// current time. The timelines also follow the clock, so a clock change reaches this value
        /// by more than one route. TimeToCookExceededNeedShowNotification and the three order
        /// button flags derive from it.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<DeliveryOrderStatus> DeliveryOrderStatusPropertyKey =
            RegisterReadOnly(o => o.DeliveryOrderStatus);

        public static readonly DependencyProperty DeliveryOrderStatusProperty =
            DeliveryOrderStatusPropertyKey.DependencyProperty;

        /// <summary>
        /// Computed inline as Status greater than Unconfirmed or Order not null. For example, an
        /// Unconfirmed delivery with no order gives false; attaching an order, or moving to any
        /// later status, gives true.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidOrderInputPropertyKey =
            RegisterReadOnly(o => o.IsValidOrderInput);

        public static readonly DependencyProperty IsValidOrderInputProperty =
            IsValidOrderInputPropertyKey.DependencyProperty;

        /// <summary>
        /// Computed inline as Status at or above Closed in the enum's ordering, so any status whose
        /// value is not below Closed counts. IsClosed below requires exact equality with Closed.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsClosedOrCancelledPropertyKey =
            RegisterReadOnly(o => o.IsClosedOrCancelled);

        public static readonly DependencyProperty IsClosedOrCancelledProperty =
            IsClosedOrCancelledPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> IsClosedPropertyKey =
            RegisterReadOnly(o => o.IsClosed);

        public static readonly DependencyProperty IsClosedProperty =
            IsClosedPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from Order, LockedOrderInfo, IsValidInput and Status.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanGoToNewOrExistingOrderPropertyKey =
            RegisterReadOnly(o => o.CanGoToNewOrExistingOrder);

        public static readonly DependencyProperty CanGoToNewOrExistingOrderProperty =
            CanGoToNewOrExistingOrderPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsSelfService, IsValidInput, Status, Courier and the order's CanPay.
        /// Assigning a courier or a change in the order's payability therefore re-evaluates it.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanSendDeliveryPropertyKey =
            RegisterReadOnly(o => o.CanSendDelivery);

        public static readonly DependencyProperty CanSendDeliveryProperty =
            CanSendDeliveryPropertyKey.DependencyProperty;

        /// <summary>
        /// Has the same sources as CanSendDelivery except Courier.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanUnconfirmDeliveryPropertyKey =
            RegisterReadOnly(o => o.CanUnconfirmDelivery);

        public static readonly DependencyProperty CanUnconfirmDeliveryProperty =
            CanUnconfirmDeliveryPropertyKey.DependencyProperty;

        /// <summary>
        /// Uses the unconfirm sources plus the current user's session permissions and the group
        /// settings' IsWaiterStation flag. A permission change or a change in station mode
        /// re-evaluates it.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanCloseDeliveryPropertyKey =
            RegisterReadOnly(o => o.CanCloseDelivery);

        public static readonly DependencyProperty CanCloseDeliveryProperty =
            CanCloseDeliveryPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsValidInput, Order and session permissions, the same sources as
        /// IsPreliminaryPaymentEnabled.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> EnableChangePaymentTypeButtonPropertyKey =
            RegisterReadOnly(o => o.EnableChangePaymentTypeButton);

        public static readonly DependencyProperty EnableChangePaymentTypeButtonProperty =
            EnableChangePaymentTypeButtonPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsValidInput, Status and the order's HaveNotDeletedProducts.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanManuallyPrintDeliveryBillPropertyKey =
            RegisterReadOnly(o => o.CanManuallyPrintDeliveryBill);

        public static readonly DependencyProperty CanManuallyPrintDeliveryBillProperty =
            CanManuallyPrintDeliveryBillPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsNew, IsValidDeliveryDataInput and Status. Unlike most action flags, it
        /// depends on the delivery-data part of validation rather than on IsValidInput.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanCancelDeliveryPropertyKey =
            RegisterReadOnly(o => o.CanCancelDelivery);

        public static readonly DependencyProperty CanCancelDeliveryProperty =
            CanCancelDeliveryPropertyKey.DependencyProperty;

        /// <summary>
        /// CanStornoDelivery and CanCancelSend share the same two sources, IsValidInput and Status.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanStornoDeliveryPropertyKey =
            RegisterReadOnly(o => o.CanStornoDelivery);

        public static readonly DependencyProperty CanStornoDeliveryProperty =
            CanStornoDeliveryPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to true and is recomputed inline from Status with an In test. It is one of the
        /// sources of IsValidMarketingSource.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> BeforeDeliverySendPropertyKey =
            RegisterReadOnly(o => o.BeforeDeliverySend, true);

        public static readonly DependencyProperty BeforeDeliverySendProperty =
            BeforeDeliverySendPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> CanCancelSendPropertyKey =
            RegisterReadOnly(o => o.CanCancelSend);

        public static readonly DependencyProperty CanCancelSendProperty =
            CanCancelSendPropertyKey.DependencyProperty;
        /// <summary>
        /// Also defaults to true and is recomputed from Status with an In test whose argument list
        /// also includes OnWay.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> BeforeDeliveryDeliveredPropertyKey =
            RegisterReadOnly(o => o.BeforeDeliveryDelivered, true);

        public static readonly DependencyProperty BeforeDeliveryDeliveredProperty =
            BeforeDeliveryDeliveredPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> IsCancelledPropertyKey =
            RegisterReadOnly(o => o.IsCancelled);

        public static readonly DependencyProperty IsCancelledProperty =
            IsCancelledPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to decimal zero. It is recomputed from LockedOrderInfo and the order's
        /// TotalSum.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<decimal> TotalSumPropertyKey =
            RegisterReadOnly(o => o.TotalSum, decimal.Zero);

        public static readonly DependencyProperty TotalSumProperty =
            TotalSumPropertyKey.DependencyProperty;

        /// <summary>
        /// Время в пути от выхода на доставку.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<TimeSpan?> OnWayStatusesTimelinePropertyKey =
            RegisterReadOnly(o => o.OnWayStatusesTimeline, null as TimeSpan?);

        /// <summary>
        /// CalculateOnWayStatusesTimeline reruns on each Status change and on each change of the
        /// current time. This value is also a source of DeliveryOrderStatus.
        /// </summary>
        public static readonly DependencyProperty OnWayStatusesTimelineProperty =
            OnWayStatusesTimelinePropertyKey.DependencyProperty;

        /// <summary>
        /// Время от доставки до выполнения.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<TimeSpan?> DeliveredStatusesTimelinePropertyKey =
            RegisterReadOnly(o => o.DeliveredStatusesTimeline, null as TimeSpan?);

        /// <summary>
        /// Uses the same sources as the on-way timeline, Status and current time, and likewise
        /// feeds DeliveryOrderStatus.
        /// </summary>
        public static readonly DependencyProperty DeliveredStatusesTimelineProperty =
            DeliveredStatusesTimelinePropertyKey.DependencyProperty;

        /// <summary>
        /// Not derived by the tracker. It is a source of both restriction checks,
        /// IsValidHouseForRestrictions and IsValidStreetForRestrictions.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<IDeliveryZoneAddressBindingModel> CurrentAddressZoneBindingPropertyKey =
            RegisterReadOnly(o => o.CurrentAddressZoneBinding);

        public static readonly DependencyProperty CurrentAddressZoneBindingProperty =
            CurrentAddressZoneBindingPropertyKey.DependencyProperty;

        /// <summary>
        /// UseUaeAddressingSystem, UseAddressLookup and UseAddressCity have no tracker entry and
        /// change only through their keys.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> UseUaeAddressingSystemPropertyKey =
            RegisterReadOnly(o => o.UseUaeAddressingSystem);

        public static readonly DependencyProperty UseUaeAddressingSystemProperty =
            UseUaeAddressingSystemPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> UseAddressLookupPropertyKey =
            RegisterReadOnly(o => o.UseAddressLookup);

        public static readonly DependencyProperty UseAddressLookupProperty =
            UseAddressLookupPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> UseAddressCityPropertyKey =
            RegisterReadOnly(o => o.UseAddressCity);

        public static readonly DependencyProperty UseAddressCityProperty =
            UseAddressCityPropertyKey.DependencyProperty;

        /// <summary>
        /// Writable flag that the tracker does not use.
        /// </summary>
        public static readonly ModelProperty<bool> IsNewAddressProperty =
            Register(o => o.IsNewAddress);
        /// <summary>
        /// Recomputed from the address's Line1. It feeds both IsValidAddress and
        /// HighlightStreetError.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidLine1PropertyKey =
            RegisterReadOnly(o => o.IsValidLine1);
        public static readonly DependencyProperty IsValidLine1Property =
            IsValidLine1PropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsSelfService, IsValidStreet, IsValidHouse and IsValidLine1. It is a
        /// source of IsValidDeliveryDataInput, so one address edit can travel up to IsValidInput
        /// and from there to the action flags.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidAddressPropertyKey =
            RegisterReadOnly(o => o.IsValidAddress);

        public static readonly DependencyProperty IsValidAddressProperty =
            IsValidAddressPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsSelfService and the address's House.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidHousePropertyKey =
            RegisterReadOnly(o => o.IsValidHouse);

        public static readonly DependencyProperty IsValidHouseProperty =
            IsValidHousePropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to true. It is recomputed from IsSelfService, House and
        /// CurrentAddressZoneBinding, so a new zone binding alone re-checks the house.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidHouseForRestrictionsPropertyKey =
            RegisterReadOnly(o => o.IsValidHouseForRestrictions, true);

        public static readonly DependencyProperty IsValidHouseForRestrictionsProperty =
            IsValidHouseForRestrictionsPropertyKey.DependencyProperty;

        /// <summary>
        /// CalculateHighlightHouseError combines IsValidHouseForRestrictions and IsValidHouse.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> HighlightHouseErrorPropertyKey =
            RegisterReadOnly(o => o.HighlightHouseError);

        public static readonly DependencyProperty HighlightHouseErrorProperty =
            HighlightHouseErrorPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsSelfService and the address's Street.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidStreetPropertyKey =
            RegisterReadOnly(o => o.IsValidStreet);

        public static readonly DependencyProperty IsValidStreetProperty =
            IsValidStreetPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to true. Its address source is Index rather than Street, alongside
        /// IsSelfService and CurrentAddressZoneBinding.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidStreetForRestrictionsPropertyKey =
            RegisterReadOnly(o => o.IsValidStreetForRestrictions, true);

        public static readonly DependencyProperty IsValidStreetForRestrictionsProperty =
            IsValidStreetForRestrictionsPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsValidStreet, IsValidStreetForRestrictions and IsValidLine1.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> HighlightStreetErrorPropertyKey =
            RegisterReadOnly(o => o.HighlightStreetError);

        public static readonly DependencyProperty HighlightStreetErrorProperty =
            HighlightStreetErrorPropertyKey.DependencyProperty;

        /// <summary>
        /// Watches IsSelfService and nine address fields: Street, House, Region, Building, Flat,
        /// Floor, Entrance, Doorphone and AdditionalInfo. Line1 and Index are not among them, so
        /// edits to those two do not re-run this length check.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidAddressFieldsLengthPropertyKey =
            RegisterReadOnly(o => o.IsValidAddressFieldsLength);

        public static readonly DependencyProperty IsValidAddressFieldsLengthProperty =
            IsValidAddressFieldsLengthPropertyKey.DependencyProperty;

        /// <summary>
        /// IsValidBuilding, IsValidFlat, IsValidEntrance, IsValidFloor, IsValidDoorphone and
        /// IsValidAddressAdditional each depend on IsSelfService plus the single matching address
        /// field.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidBuildingPropertyKey =
            RegisterReadOnly(o => o.IsValidBuilding);

        public static readonly DependencyProperty IsValidBuildingProperty =
            IsValidBuildingPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> IsValidFlatPropertyKey =
            RegisterReadOnly(o => o.IsValidFlat);

        public static readonly DependencyProperty IsValidFlatProperty =
            IsValidFlatPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> IsValidEntrancePropertyKey =
            RegisterReadOnly(o => o.IsValidEntrance);

        public static readonly DependencyProperty IsValidEntranceProperty =
            IsValidEntrancePropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> IsValidFloorPropertyKey =
            RegisterReadOnly(o => o.IsValidFloor);

        public static readonly DependencyProperty IsValidFloorProperty =
            IsValidFloorPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> IsValidDoorphonePropertyKey =
            RegisterReadOnly(o => o.IsValidDoorphone);

        public static readonly DependencyProperty IsValidDoorphoneProperty =
            IsValidDoorphonePropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> IsValidAddressAdditionalPropertyKey =
            RegisterReadOnly(o => o.IsValidAddressAdditional);

        public static readonly DependencyProperty IsValidAddressAdditionalProperty =
            IsValidAddressAdditionalPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsSelfService and Comment.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidDeliveryCommentPropertyKey =
            RegisterReadOnly(o => o.IsValidDeliveryComment);

        public static readonly DependencyProperty IsValidDeliveryCommentProperty =
            IsValidDeliveryCommentPropertyKey.DependencyProperty;

        /// <summary>
        /// No tracker entry; it changes only through its key.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsPackedStatusEnabledPropertyKey =
            RegisterReadOnly(o => o.IsPackedStatusEnabled);

        public static readonly DependencyProperty IsPackedStatusEnabledProperty =
            IsPackedStatusEnabledPropertyKey.DependencyProperty;

        /// <summary>
        /// HasProblem, ProblemComment and ConfirmSaveProblemDelivery are writable and each carries
        /// its own change callback. None of the three is a tracker source.
        /// </summary>
        public static readonly ModelProperty<bool> HasProblemProperty =
            Register(o => o.HasProblem, HasProblemChanged_UpdateCache);

        public static readonly ModelProperty<string> ProblemCommentProperty =
            Register(o => o.ProblemComment, ProblemCommentChanged_UpdateCache);

        public static readonly ModelProperty<bool> ConfirmSaveProblemDeliveryProperty =
            Register(o => o.ConfirmSaveProblemDelivery, ConfirmSaveProblemDeliveryChanged_UpdateCache);

        /// <summary>
        /// Read-only string with no tracker entry.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<string> SourceKeyPropertyKey =
            RegisterReadOnly(o => o.SourceKey);

        public static readonly DependencyProperty SourceKeyProperty =
            SourceKeyPropertyKey.DependencyProperty;

        /// <summary>
        /// Writable. It is a source of IsValidMarketingSource.
        /// </summary>
        public static readonly ModelProperty<IMarketingSource> MarketingSourceProperty =
            Register(o => o.MarketingSource);

        /// <summary>
        /// Recomputed from MarketingSource, HasAvailableMarketingSource, BeforeDeliverySend,
        /// MarketingSourceRequired and IsValidDeliveryDataInput.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidMarketingSourcePropertyKey =
            RegisterReadOnly(o => o.IsValidMarketingSource);

        public static readonly DependencyProperty IsValidMarketingSourceProperty =
            IsValidMarketingSourcePropertyKey.DependencyProperty;

        /// <summary>
        /// HasAvailableMarketingSource and MarketingSourceRequired default to false, are set only
        /// through their keys, and both feed IsValidMarketingSource.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> HasAvailableMarketingSourcePropertyKey =
            RegisterReadOnly(o => o.HasAvailableMarketingSource, false);

        public static readonly DependencyProperty HasAvailableMarketingSourceProperty =
            HasAvailableMarketingSourcePropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> MarketingSourceRequiredPropertyKey =
            RegisterReadOnly(o => o.MarketingSourceRequired, false);

        public static readonly DependencyProperty MarketingSourceRequiredProperty =
            MarketingSourceRequiredPropertyKey.DependencyProperty;

        /// <summary>
        /// Derived only from DeliveryOrderStatus.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> TimeToCookExceededNeedShowNotificationPropertyKey =
            RegisterReadOnly(o => o.TimeToCookExceededNeedShowNotification);

        public static readonly DependencyProperty TimeToCookExceededNeedShowNotificationProperty =
            TimeToCookExceededNeedShowNotificationPropertyKey.DependencyProperty;

        /// <summary>
        /// Writable edit mode with a change callback.
        /// </summary>
        public static readonly ModelProperty<DeliveryEditMode> CurrentEditModeProperty =
            Register(o => o.CurrentEditMode, CurrentEditModeChanged_UpdateCache);

        /// <summary>
        /// Computed inline: true unless Status is Cancelled and LockedOrderInfo is null. For
        /// example, a Cancelled delivery with locked order info still allows viewing order data;
        /// without it, the result is false.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanViewOrderDataPropertyKey =
            RegisterReadOnly(o => o.CanViewOrderData);

        public static readonly DependencyProperty CanViewOrderDataProperty =
            CanViewOrderDataPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from the order's own ProductListStringView and from LockedOrderInfo.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<string> ProductListStringViewPropertyKey =
            RegisterReadOnly(o => o.ProductListStringView);

        public static readonly DependencyProperty ProductListStringViewProperty =
            ProductListStringViewPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to empty. It is rebuilt when any item in CurrentVisibleOrderItemsLinear changes
        /// its Deleted flag, or an Amount registered on one of four item model types, or when
        /// LockedOrderInfo changes.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<string> ProductListHierarchicalStringViewPropertyKey =
            RegisterReadOnly(o => o.ProductListHierarchicalStringView, string.Empty);

        public static readonly DependencyProperty ProductListHierarchicalStringViewProperty =
            ProductListHierarchicalStringViewPropertyKey.DependencyProperty;

        /// <summary>
        /// Writable flag with a change callback.
        /// </summary>
        public static readonly ModelProperty<bool> SplitBetweenPersonsProperty =
            Register(o => o.SplitBetweenPersons, SplitBetweenPersonsChanged_UpdateCache);

        /// <summary>
        /// No tracker entry; it changes only through its key.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> InBatchUpdatePropertyKey =
            RegisterReadOnly(o => o.InBatchUpdate);

        public static readonly DependencyProperty InBatchUpdateProperty =
            InBatchUpdatePropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to false. It feeds HasUnappliedChanges and CanCancelDelivery.
        /// </summary>
        public static readonly ModelProperty<bool> IsNewProperty =
            Register(o => o.IsNew, false);

        /// <summary>
        /// Set only through its key. It is one of the sources of HasUnappliedChanges.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsDirtyPropertyKey =
            RegisterReadOnly(o => o.IsDirty);

        public static readonly DependencyProperty IsDirtyProperty =
            IsDirtyPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsValidAddress, IsValidPhone, IsValidAddressFieldsLength,
        /// IsValidMarketingSource and the customer's IsValidInput and IsValidFieldsLength.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidDeliveryDataInputPropertyKey =
            RegisterReadOnly(o => o.IsValidDeliveryDataInput);

        public static readonly DependencyProperty IsValidDeliveryDataInputProperty =
            IsValidDeliveryDataInputPropertyKey.DependencyProperty;

        /// <summary>
        /// Its only source is the order's ProductsWithCompounds path, so it is rechecked when the
        /// data on that path changes.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidDeliveryOrderInputPropertyKey =
            RegisterReadOnly(o => o.IsValidDeliveryOrderInput);

        public static readonly DependencyProperty IsValidDeliveryOrderInputProperty =
            IsValidDeliveryOrderInputPropertyKey.DependencyProperty;

        /// <summary>
        /// Combines only IsValidDeliveryDataInput and IsValidDeliveryOrderInput. It is the common
        /// source of most action flags below it in the tracker.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsValidInputPropertyKey =
            RegisterReadOnly(o => o.IsValidInput);

        public static readonly DependencyProperty IsValidInputProperty =
            IsValidInputPropertyKey.DependencyProperty;
        /// <summary>
        /// Свойство указывает было ли что-то изменено внутри заказа
        /// </summary>
        public static readonly ModelProperty<bool> OrderIsDirtyProperty =
            Register(o => o.OrderIsDirty);

        /// <summary>
        /// Computed inline: IsNew or IsDirty, or OrderIsDirty when an order is attached, or the
        /// customer's IsDirty when a customer is attached. For example, with IsNew and IsDirty
        /// false, no order and OrderIsDirty true, the result is false because the order check
        /// fails; attaching an order then makes it true.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> HasUnappliedChangesPropertyKey =
            RegisterReadOnly(o => o.HasUnappliedChanges);

        public static readonly DependencyProperty HasUnappliedChangesProperty =
            HasUnappliedChangesPropertyKey.DependencyProperty;

        /// <summary>
        /// Writable location that the tracker does not use.
        /// </summary>
        public static readonly ModelProperty<OrderLocation> LocationProperty =
            Register(o => o.Location);

        /// <summary>
        /// Recomputed from Order and the order's CanPrint.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> CanPrintOrderPropertyKey =
            RegisterReadOnly(o => o.CanPrintOrder);

        public static readonly DependencyProperty CanPrintOrderProperty =
            CanPrintOrderPropertyKey.DependencyProperty;

        /// <summary>
        /// ShowOrderPrintButton, ShowOrderCookedButton and ShowOrderPackedButton share the same
        /// sources: Order, the order's CanPrint and DeliveryOrderStatus.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> ShowOrderPrintButtonPropertyKey =
            RegisterReadOnly(o => o.ShowOrderPrintButton);

        public static readonly DependencyProperty ShowOrderPrintButtonProperty =
            ShowOrderPrintButtonPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> ShowOrderCookedButtonPropertyKey =
            RegisterReadOnly(o => o.ShowOrderCookedButton);

        public static readonly DependencyProperty ShowOrderCookedButtonProperty =
            ShowOrderCookedButtonPropertyKey.DependencyProperty;

        public static readonly ReadOnlyPropertyKey<bool> ShowOrderPackedButtonPropertyKey =
            RegisterReadOnly(o => o.ShowOrderPackedButton);

        public static readonly DependencyProperty ShowOrderPackedButtonProperty =
            ShowOrderPackedButtonPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputed from IsValidInput, Order and session permissions.
        /// </summary>
        public static readonly ReadOnlyPropertyKey<bool> IsPreliminaryPaymentEnabledPropertyKey =
            RegisterReadOnly(o => o.IsPreliminaryPaymentEnabled);

        public static readonly DependencyProperty IsPreliminaryPaymentEnabledProperty =
            IsPreliminaryPaymentEnabledPropertyKey.DependencyProperty;

        /// <summary>
        /// Runs once, before DeliveryModel is first used. It builds the shared paths, registers
        /// every derived property with Tracker, and then hooks the four path handlers.
        /// </summary>
        static DeliveryModel() {
            // Points to the CurrentTime of ModelFactory.CurrentTime. The lambda ignores the model
            // argument, so every instance follows the same clock.
            var pathToCurrentTime = ObjectPath
                .Create<DeliveryModel>(_ => ModelFactory.CurrentTime)
                .Combine(CurrentTimeModel.CurrentTimeProperty);
            // Order, then its OrderType. It is reused by IsSelfService, OrderTypeName and both
            // merged handler paths.
            var pathToOrderType = ObjectPath
                .CreatePath(OrderProperty)
                .Combine(OrderModel.OrderTypeProperty);
            // Amount of each non-deleted product with compounds. It is used only in the delivery
            // delay prediction path.
            var pathToNotDeletedProductsWithCompounds = ObjectPath
                .CreatePath(OrderProperty)
                .Combine<IOrderModel>(o => o.NotDeletedProductsWithCompounds)
                .Combine(OrderItemWithChildrenModelBase.AmountProperty);
            // Permissions of the active session's current user. CanCloseDelivery,
            // IsPreliminaryPaymentEnabled and EnableChangePaymentTypeButton watch it.
            var pathToSessionPermission = ObjectPath
                .Create<DeliveryModel>(_ => ModelFactory.ActiveSession.CurrentUserPermissions);
            // IsWaiterStation of the group settings. Only CanCloseDelivery uses it.
            var pathToIsWayterStation = ObjectPath
                .Create<DeliveryModel>(_ => ModelFactory.GroupSettings)
                .Combine(GroupSettingsModel.IsWaiterStationProperty);
            // Base path to Address. Each address validation entry combines it with the single
            // field that entry watches.
            var pathToAddress = ObjectPath
                .Create<DeliveryModel>(d => d.Address);
            // Each AddDependency takes the key to write, the calculation, and the sources whose
            // change reruns it. Derived flags feed further flags. For example, a new order type
            // updates IsSelfService, which reruns IsValidHouse and IsValidStreet, then
            // IsValidAddress, IsValidDeliveryDataInput and IsValidInput, and finally
            // CanSendDelivery, CanCloseDelivery and the other action flags. Most calculations are
            // lambdas calling instance methods; IsValidPhone is passed CalculateIsValidPhone as a
            // method group.
            Tracker = new DependenciesTracker<DeliveryModel>()
                .AddDependency(CanSelectDeliveryServiceTypePropertyKey, o => o.CalculateCanSelectDeliveryServiceType(),
                    StatusProperty, SourceIdProperty)
                .AddDependency(DeliveryOrderStatusPropertyKey, o => o.CalculateDeliveryOrderStatus(),
                    ObjectPath
                        .CreatePath(OrderProperty)
                        .Combine(OrderModel.StateProperty), StatusProperty,
                    ObjectPath
                        .CreatePath(OrderProperty)
                        .Combine<OrderModel>(o => o.NotDeletedProductsWithCompounds)
                        .Combine(OrderItemWithChildrenModelBase.StateProperty), DateTimeProperty,
                    DeliveryDurationInMinutesProperty, OnWayStatusesTimelineProperty,
                    DeliveredStatusesTimelineProperty, pathToCurrentTime)
                .AddDependency(IsSelfServicePropertyKey, o => o.CalculateIsSelfService(),
                    pathToOrderType, LockedOrderInfoProperty)
                .AddDependency(OrderTypeNamePropertyKey, o => o.CalculateOrderTypeName(),
                    pathToOrderType, LockedOrderInfoProperty)
                .AddDependency(NumberUiWrapperPropertyKey, o => o.CalculateNumberUiWrapper(), NumberProperty, SourceIdProperty)
                .AddDependency(ConfirmAllowedByTimePropertyKey, o => o.CalculateConfirmAllowedByTime(), DateTimeProperty,
                    pathToCurrentTime)
                .AddDependency(IsConfirmTimeVisiblePropertyKey, o => o.CalculateIsConfirmTimeVisible(), ConfirmTimeProperty)
                .AddDependency(ConfirmNeededByTimePropertyKey, o => o.CalculateConfirmNeededByTime(), DateTimeProperty,
                    IsSelfServiceProperty, pathToCurrentTime)
                .AddDependency(IsValidDeliveryDataInputPropertyKey, d => d.CalculateIsValidDeliveryDataInput(),
                    IsValidAddressProperty, IsValidPhoneProperty, IsValidAddressFieldsLengthProperty, IsValidMarketingSourceProperty,
                    ObjectPath.CreatePath(CustomerProperty).Combine(CustomerModel.IsValidInputProperty),
                    ObjectPath.CreatePath(CustomerProperty).Combine(CustomerModel.IsValidFieldsLengthProperty))
                .AddDependency(IsValidDeliveryOrderInputPropertyKey, d => d.CalculateIsValidDeliveryOrderInput(),
                    ObjectPath.CreatePath(OrderProperty).Combine<OrderModel>(o => o.ProductsWithCompounds))
                .AddDependency(IsValidInputPropertyKey, d => d.CalculateIsValidInput(),
                    IsValidDeliveryDataInputProperty, IsValidDeliveryOrderInputProperty)
                .AddDependency(IsValidOrderInputPropertyKey, o => o.Status > DeliveryStatus.Unconfirmed || o.Order != null,
                    StatusProperty, OrderProperty)
                .AddDependency(IsClosedOrCancelledPropertyKey, o => o.Status >= DeliveryStatus.Closed, StatusProperty)
                .AddDependency(IsClosedPropertyKey, o => o.Status == DeliveryStatus.Closed, StatusProperty)
                .AddDependency(CanGoToNewOrExistingOrderPropertyKey, d => d.CalculateCanGoToNewOrExistingOrder(), OrderProperty,
                    LockedOrderInfoProperty, IsValidInputProperty, StatusProperty)
                .AddDependency(CanSendDeliveryPropertyKey, d => d.CalculateCanSendDelivery(), IsSelfServiceProperty,
                    IsValidInputProperty, StatusProperty, CourierProperty, ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.CanPayProperty))
                .AddDependency(CanUnconfirmDeliveryPropertyKey, d => d.CalculateCanUnconfirmDelivery(), IsSelfServiceProperty,
                    IsValidInputProperty, StatusProperty, ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.CanPayProperty))
                .AddDependency(CanCloseDeliveryPropertyKey, d => d.CalculateCanCloseDelivery(), IsSelfServiceProperty,
                    IsValidInputProperty, StatusProperty, pathToSessionPermission, pathToIsWayterStation, ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.CanPayProperty))
                .AddDependency(BeforeDeliverySendPropertyKey, d => d.Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.Unconfirmed, DeliveryStatus.Unconfirmed), StatusProperty)
                .AddDependency(BeforeDeliveryDeliveredPropertyKey, d => d.Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.Unconfirmed, DeliveryStatus.Unconfirmed, DeliveryStatus.OnWay), StatusProperty)
                .AddDependency(LastServicePrintTimePropertyKey, d => d.CalculateLastServicePrintTime(),
                    ObjectPath.CreatePath(OrderProperty)
                        .Combine(OrderModel.LastPrintTimeProperty),
                    LockedOrderInfoProperty)
                .AddDependency(PrintTimePropertyKey, d => d.CalculatePrintTime(), LastServicePrintTimeProperty, BillTimeProperty)
                .AddDependency(TotalSumPropertyKey, d => d.CalculateTotalSum(),
                    LockedOrderInfoProperty, ObjectPath.CreatePath(OrderProperty)
                        .Combine(OrderModel.TotalSumProperty))
                .AddDependency(IsCancelledPropertyKey, d => d.Status == DeliveryStatus.Cancelled, StatusProperty)
                .AddDependency(OnWayStatusesTimelinePropertyKey, d => d.CalculateOnWayStatusesTimeline(), StatusProperty, pathToCurrentTime)
                .AddDependency(DeliveredStatusesTimelinePropertyKey, d => d.CalculateDeliveredStatusesTimeline(), StatusProperty,
                    pathToCurrentTime)
                .AddDependency(IsValidLine1PropertyKey, d => d.CalculateIsValidLine1(), pathToAddress.Combine(AddressModel.Line1Property))
                .AddDependency(IsValidAddressPropertyKey, d => d.CalculateIsValidAddress(), IsSelfServiceProperty, IsValidStreetProperty,
                    IsValidHouseProperty, IsValidLine1Property)
                .AddDependency(IsValidHousePropertyKey, d => d.CalculateIsValidHouse(), IsSelfServiceProperty,
                    pathToAddress.Combine(AddressModel.HouseProperty))
                .AddDependency(IsValidHouseForRestrictionsPropertyKey, d => d.CalculateIsValidHouseForRestrictions(),
                    IsSelfServiceProperty, pathToAddress.Combine(AddressModel.HouseProperty), CurrentAddressZoneBindingProperty)
                .AddDependency(HighlightHouseErrorPropertyKey, d => d.CalculateHighlightHouseError(),
                    IsValidHouseForRestrictionsProperty, IsValidHouseProperty)
                .AddDependency(IsValidStreetPropertyKey, d => d.CalculateIsValidStreet(), IsSelfServiceProperty,
                    pathToAddress.Combine(AddressModel.StreetProperty))
                .AddDependency(IsValidStreetForRestrictionsPropertyKey, d => d.CalculateIsValidStreetForRestrictions(),
                    IsSelfServiceProperty, CurrentAddressZoneBindingProperty, pathToAddress.Combine(AddressModel.IndexProperty))
                .AddDependency(HighlightStreetErrorPropertyKey, d => d.CalculateHighlightStreetError(), IsValidStreetProperty,
                    IsValidStreetForRestrictionsProperty, IsValidLine1Property)
                .AddDependency(IsValidAddressFieldsLengthPropertyKey, d => d.CalculateIsValidAddressFieldsLength(), IsSelfServiceProperty,
                    pathToAddress.Combine(AddressModel.StreetProperty), pathToAddress.Combine(AddressModel.HouseProperty),
                    pathToAddress.Combine(AddressModel.RegionProperty), pathToAddress.Combine(AddressModel.BuildingProperty),
                    pathToAddress.Combine(AddressModel.FlatProperty), pathToAddress.Combine(AddressModel.FloorProperty),
                    pathToAddress.Combine(AddressModel.EntranceProperty), pathToAddress.Combine(AddressModel.DoorphoneProperty),
                    pathToAddress.Combine(AddressModel.AdditionalInfoProperty))
                .AddDependency(IsValidBuildingPropertyKey, d => d.CalculateIsValidBuilding(),
                    IsSelfServiceProperty, pathToAddress.Combine(AddressModel.BuildingProperty))
                .AddDependency(IsValidFlatPropertyKey, d => d.CalculateIsValidFlat(), IsSelfServiceProperty,
                    pathToAddress.Combine(AddressModel.FlatProperty))
                .AddDependency(IsValidFloorPropertyKey, d => d.CalculateIsValidFloor(), IsSelfServiceProperty,
                    pathToAddress.Combine(AddressModel.FloorProperty))
                .AddDependency(IsValidEntrancePropertyKey, d => d.CalculateIsValidEntrance(), IsSelfServiceProperty,
                    pathToAddress.Combine(AddressModel.EntranceProperty))
                .AddDependency(IsValidDoorphonePropertyKey, d => d.CalculateIsValidDoorphone(), IsSelfServiceProperty,
                    pathToAddress.Combine(AddressModel.DoorphoneProperty))
                .AddDependency(IsValidAddressAdditionalPropertyKey, d => d.CalculateIsValidAddressAdditional(), IsSelfServiceProperty,
                    pathToAddress.Combine(AddressModel.AdditionalInfoProperty))
                .AddDependency(IsValidDeliveryCommentPropertyKey, d => d.CalculateIsValidDeliveryComment(), IsSelfServiceProperty,
                    CommentProperty)
                .AddDependency(ProductListStringViewPropertyKey, d => d.CalculateProductListStringView(),
                    ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.ProductListStringViewProperty),
                    LockedOrderInfoProperty)
                .AddDependency(ProductListHierarchicalStringViewPropertyKey, d => d.CalculateProductListHierarchicalStringView(),
                    ObjectPath.CreatePath(OrderProperty)
                        .Combine<IOrderModel>(o => o.CurrentVisibleOrderItemsLinear)
                        .Combine(OrderItemModel.DeletedProperty),
                    ObjectPath.CreatePath(OrderProperty)
                        .Combine<IOrderModel>(o => o.CurrentVisibleOrderItemsLinear)
                        .Combine(OrderItemWithChildrenModelBase.AmountProperty),
                    ObjectPath.CreatePath(OrderProperty)
                        .Combine<IOrderModel>(o => o.CurrentVisibleOrderItemsLinear)
                        .Combine(OrderItemLeafModifierModel.AmountProperty),
                    ObjectPath.CreatePath(OrderProperty)
                        .Combine<IOrderModel>(o => o.CurrentVisibleOrderItemsLinear)
                        .Combine(OrderItemTimePayServiceEntryModel.AmountProperty),
                    LockedOrderInfoProperty)
                .AddDependency(HasUnappliedChangesPropertyKey,
                    d => d.IsNew || d.IsDirty || (d.Order != null && d.OrderIsDirty) || (d.Customer != null && d.Customer.IsDirty),
                    IsNewProperty, IsDirtyProperty, OrderProperty, OrderIsDirtyProperty, ObjectPath.CreatePath(CustomerProperty).Combine(CustomerModel.IsDirtyProperty))
                .AddDependency(CanManuallyPrintDeliveryBillPropertyKey, model => model.CalculateCanManuallyPrintDeliveryBill(),
                    IsValidInputProperty, StatusProperty, ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.HaveNotDeletedProductsProperty))
                .AddDependency(CanViewOrderDataPropertyKey, d => d.Status != DeliveryStatus.Cancelled || d.LockedOrderInfo != null,
                    StatusProperty, LockedOrderInfoProperty)
                .AddDependency(IsValidPhonePropertyKey, CalculateIsValidPhone, PhoneProperty,
                    pathToAddress.Combine(AddressModel.StreetProperty))
                .AddDependency(IsValidMarketingSourcePropertyKey, d => d.CalculateIsValidMarketingSource(), MarketingSourceProperty,
                    HasAvailableMarketingSourceProperty, BeforeDeliverySendProperty, MarketingSourceRequiredProperty,
                    IsValidDeliveryDataInputProperty)
                .AddDependency(CanCancelDeliveryPropertyKey, d => d.CalculateCanCancelDelivery(), IsNewProperty,
                    IsValidDeliveryDataInputProperty, StatusProperty)
                .AddDependency(CanStornoDeliveryPropertyKey, d => d.CalculateCanStornoDelivery(), IsValidInputProperty, StatusProperty)
                .AddDependency(CanCancelSendPropertyKey, d => d.CalculateCanCancelSend(), IsValidInputProperty, StatusProperty)
                .AddDependency(ClosedOrderInfoPropertyKey, d => d.CalculateClosedOrderInfo(), LockedOrderInfoProperty)
                .AddDependency(TimeToCookExceededNeedShowNotificationPropertyKey, d => d.CalculateTimeToCookExceededNeedShowNotification(), DeliveryOrderStatusProperty)
                .AddDependency(CanPrintOrderPropertyKey, d => d.CalculateCanPrintOrder(), OrderProperty, ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.CanPrintProperty))
                .AddDependency(ShowOrderPrintButtonPropertyKey, d => d.CalculateShowPrintOrder(), OrderProperty, ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.CanPrintProperty), DeliveryOrderStatusProperty)
                .AddDependency(ShowOrderCookedButtonPropertyKey, d => d.CalculateShowOrderCooked(), OrderProperty, ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.CanPrintProperty), DeliveryOrderStatusProperty)
                .AddDependency(ShowOrderPackedButtonPropertyKey, d => d.CalculateShowOrderPacked(), OrderProperty, ObjectPath.CreatePath(OrderProperty).Combine(OrderModel.CanPrintProperty), DeliveryOrderStatusProperty)
                .AddDependency(IsPreliminaryPaymentEnabledPropertyKey, d => d.CalculatePreliminaryPaymentEnabled(),
                    IsValidInputProperty, OrderProperty, pathToSessionPermission)
                .AddDependency(EnableChangePaymentTypeButtonPropertyKey, d => d.CalculateChangePaymentTypeButtonEnabled(), IsValidInputProperty,
                    OrderProperty, pathToSessionPermission);
            // Merges the order type path with DateTime, so a change in either raises
            // PathDataChanged on the merged path.
            PathToBraratroCard5DependentProperties = ObjectPath.Merge(pathToOrderType, DateTimeProperty);
            // Subscribed once during type initialization; this constructor does not remove the
            // subscription.
            PathToBraratroCard5DependentProperties.PathDataChanged += OnBraratroCard5DependentPropertyChanged;
            // Merges the order type path with product amounts, so changing the type or the
            // quantity of a non-deleted product raises the prediction handler.
            PathToDeliveryDelayPredictionProperties = ObjectPath.Merge(pathToOrderType, pathToNotDeletedProductsWithCompounds);
            PathToDeliveryDelayPredictionProperties.PathDataChanged += OnDeliveryDelayPredictionOrderPropertyChanged;
            // Reaches the customer's PhoneEditValue, so both a new customer and edits to its phone
            // value raise the handler below.
            PathToCustomerPhoneEditValue =
                ObjectPath.CreatePath(CustomerProperty).Combine(CustomerModel.PhoneEditValueProperty);
            PathToCustomerPhoneEditValue.PathDataChanged += OnCustomerPhoneEditValuePropertyChanged;
            // Although the field name ends in EditValue, the path targets the customer's
            // NameWithSurnameStringView.
            PathToCustomerNameEditValue =
                ObjectPath.CreatePath(CustomerProperty).Combine(CustomerModel.NameWithSurnameStringViewProperty);
            // Subscribed once, like the other three path handlers.
            PathToCustomerNameEditValue.PathDataChanged += OnCustomerNameEditValuePropertyChanged;
        }
    }
}
