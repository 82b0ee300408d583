/*
 * Defines the editable delivery: an identified, disposable entity that wraps a delivery and its
 * order builder and exposes customer, address, courier, times, and a long set of validity and
 * permission flags. Its lifecycle goes through method pairs, because Status has a getter only.
 * Saving and operator assignment take a locked-objects token. DiscardUnappliedChanges and
 * WriteDeliveryBuilderFields work on edits before they are saved. IDeliveryModelProperties gives
 * the dependency property identifiers for the two dirty flags.
 */
using System;
using System.Windows;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Framework.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {

    /// <summary>
    /// Exposes WPF dependency property identifiers named for the IsDirty and OrderIsDirty flags.
    /// </summary>
    public interface IDeliveryModelProperties {
        DependencyProperty IsDirty { get; }
        DependencyProperty OrderIsDirty { get; }
    }

    /// <summary>
    /// Status has only a getter on this interface; the state-changing calls come in pairs:
    /// SetConfirmed and SetUnconfirmed, SetDelivered and SetNotDelivered, Close and CancelClose.
    /// </summary>
    public interface IDeliveryModel : IDisposable, IEntity, IWithId<Guid> {
        IDelivery BaseDelivery { get; }

        IDeliveryOrderBuilder Builder { get; }
        ICustomerModel Customer { get; }
        bool IsValidPhone { get; }
        string CityPhoneCode { get; }
        IAddressModel Address { get; }
        IAddressModel CustomerOriginalAddress { get; set; }
        bool BraratroNetDependentPropertyChangedAfterWizardDone { get; set; }
        bool DeliveryDelayPredictionPropertyChangedAfterMsgShown { get; set; }
        DateTime? CookingFinishTime { get; set; }

        /// <summary>
        /// Both events use plain EventHandler, so a handler receives no changed value and must read
        /// it from the model.
        /// </summary>
        event EventHandler BraratroCard5DependentPropertyChanged;
        event EventHandler SplitBetweenPersonsPropertyChanged;

        bool IsNewOrUnconfirmed { get; }
        bool CancelEcsCourierAndRideWarningShown { get; set; }
        bool FixedRestrictions { get; set; }

        /// <summary>
        /// The confirm moment comes from the caller; SetUnconfirmed takes none.
        /// </summary>
        void SetConfirmed(DateTime dateTime);

        void SetUnconfirmed();

        /// <summary>
        /// SetDelivered likewise takes its moment from the caller; SetNotDelivered is its
        /// counterpart with no argument.
        /// </summary>
        void SetDelivered(DateTime dateTime);

        void SetNotDelivered();

        void ChangeDateTime(DateTime dateTime);

        /// <summary>
        /// The courier can be changed through this call or through the Courier setter;
        /// IsCourierSelectedManually is kept as a separate settable flag.
        /// </summary>
        void ChangeCourier(ICourier courier);

        void Close();

        void CancelClose();

        void SendDelivery();

        void BeginWait();

        void ResetIsPrintedBillActual();

        void UpdateCurrentAddressZoneBinding();

        void SetAddressZoneBinding(IDeliveryZoneAddressBindingModel binding);

        ICustomerModel ReplaceCustomer(ICustomerEntity customer);

        bool PaymentBeforeSendDelivery { get; }

        /// <summary>
        /// The second argument tells the model whether the service type changed together with the
        /// order type.
        /// </summary>
        void ChangeOrderType(IOrderType newOrderType, bool serviceTypeChanged);

        /// <summary>
        /// Like AssignDeliveryOperatorIfNeeded and the DelayedDeliverySavingHandler delegate, this
        /// takes an ILockedObjectsToken, the mark that the data is handled by one thread.
        /// </summary>
        void SaveChanges(ILockedObjectsToken token);

        void WriteDeliveryBuilderFields();

        void DiscardUnappliedChanges();

        void NormalizeAddressAndCourierInput();

        void AssignDeliveryOperatorIfNeeded(ILockedObjectsToken token);

        /// <summary>
        /// Returns an IDisposable, so the batch scope is closed by disposing it, for example with a
        /// using block; InBatchUpdate is the matching read-only flag.
        /// </summary>
        IDisposable BatchUpdate();

        OrganizationDetailsInfo GetOrganizationDetailsInfo();
        
        /// <summary>
        /// Заменяет заказ и/или данные заказчика 
        /// </summary>
        /// <param name="order">Количество и состав блюд, адрес. Если order == null, то заказ будет удалён.</param>
        /// <param name="customer">Данные заказчика (Имя, телефон, email). Если customer == null, то заказчик будет удалён.</param>
        void Update(IDeliveryOrderEntity order, ICustomerEntity customer);

        /// <summary>
        /// Предоставляет информацию о наличии несохраненных изменений по всей доставке
        /// </summary>
        bool IsDirty { get; }

        /// <summary>
        /// Предоставляет информацию о том, является ли данная доставка новой
        /// </summary>
        bool IsNew { get; set; }
        
        /// <summary>
        /// Предоставляет информацию о том, является ли введенная доставка корректной
        /// </summary>
        bool IsValidInput { get; }

        decimal CourierDebtSum { get; set; }

        string LastVerifiedDeliveryRestrictionsHash { get; set; }

        long? LastDefaultTerminalDeliveryDurationInMinutes { get; set; }

        /// <summary>
        /// The parameter defaults to true, so a bare SetDirty() passes true and clearing needs
        /// SetDirty(false); IsDirty has only a getter on this interface.
        /// </summary>
        void SetDirty(bool isDirty = true);

        /// <summary>
        /// Nullable, so a delivery can have no source id.
        /// </summary>
        Guid? SourceId { get; }
        string Comment { get; set; }
        DateTime DateTime { get; }
        bool DeliveryDateWasSetByUser { get; set; }
        DateTime CreateTime { get; set; }
        /// <summary>
        /// The nullable times, such as ConfirmTime, PrintTime, CloseTime and CancelTime, may be
        /// null. DateTime and CreateTime are plain DateTime and cannot be null.
        /// </summary>
        DateTime? ConfirmTime { get; }
        bool IsConfirmTimeVisible { get; }
        bool ConfirmAllowedByTime { get; }
        DateTime? LastServicePrintTime { get; }
        DateTime? PrintTime { get; }
        bool ConfirmNeededByTime { get; }
        DateTime? LastSendTime { get; }
        string ExternalNumber { get; set; }
        string OriginName { get; set; }
        DateTime? ActualTime { get; }
        DateTime? CloseTime { get; }
        DateTime? CancelTime { get; }
        DateTime? BillTime { get; }
        DateTime? PredictedCookingCompleteTime { get; set; }
        DateTime? PredictedDeliveryTime { get; set; }
        bool BillPrinted { get; }
        bool IsPrintedBillActual { get; }
        long? DeliveryDurationInMinutes { get; set; }
        string Email { get; set; }
        string Phone { get; set; }
        string CustomerName { get; set; }
        /// <summary>
        /// Number is read-only here but settable on IDeliveryInfoModel.
        /// </summary>
        int Number { get; }
        string NumberUiWrapper { get; }
        IOrderModel Order { get; }
        IOpenedOrderInfoModel OrderInfo { get; set; }
        bool IsSelfService { get; }
        string OrderTypeName { get; }
        IClosedOrderInfoModel ClosedOrderInfo { get; }
        ILockedOrderInfoModel LockedOrderInfo { get; set; }
        DeliveryStatus Status { get; }
        ICourier Courier { get; set; }
        RideStatus? RideStatus { get; }
        string RideStatusProblemComment { get; }
        bool IsCourierSelectedManually { get; set; }
        IUser Operator { get; set; }
        bool CanSelectDeliveryServiceType { get; }
        DeliveryOrderStatus DeliveryOrderStatus { get; }
        bool IsValidOrderInput { get; }
        bool IsClosedOrCancelled { get; }
        bool IsClosed { get; }
        bool CanGoToNewOrExistingOrder { get; }
        bool CanSendDelivery { get; }
        bool CanUnconfirmDelivery { get; }
        bool CanCloseDelivery { get; }
        bool CanManuallyPrintDeliveryBill { get; }
        bool CanCancelDelivery { get; }
        bool CanStornoDelivery { get; }
        bool BeforeDeliverySend { get; }
        bool CanCancelSend { get; }
        bool BeforeDeliveryDelivered { get; }
        bool IsCancelled { get; }
        decimal TotalSum { get; }
        TimeSpan? OnWayStatusesTimeline { get; }
        TimeSpan? DeliveredStatusesTimeline { get; }
        IDeliveryZoneAddressBindingModel CurrentAddressZoneBinding { get; }
        /// <summary>
        /// The seven read-only address system switches, from UseUaeAddressingSystem to
        /// UseAddressSystemLegacy, are separate booleans; nothing in this contract makes them
        /// exclusive of each other.
        /// </summary>
        bool UseUaeAddressingSystem { get; }
        bool UseAddressNewFormat { get; }
        bool UseAddressLookup { get; }
        bool UseAddressCity { get; }
        bool UseAddressInternational { get; }
        bool UseAddressIntNoPostCode { get; }
        bool UseAddressSystemLegacy { get; }
        bool IsNewAddress { get; set; }
        /// <summary>
        /// Each address field has its own read-only validity flag. For house and street there are
        /// also ForRestrictions and Highlight variants, apart from the plain IsValidHouse and
        /// IsValidStreet.
        /// </summary>
        bool IsValidLine1 { get; }
        bool IsValidAddress { get; }
        bool IsValidHouse { get; }
        bool IsValidHouseForRestrictions { get; }
        bool HighlightHouseError { get; }
        bool IsValidStreet { get; }
        bool IsValidStreetForRestrictions { get; }
        bool HighlightStreetError { get; }
        bool IsValidAddressFieldsLength { get; }
        bool IsValidBuilding { get; }
        bool IsValidFlat { get; }
        bool IsValidEntrance { get; }
        bool IsValidFloor { get; }
        bool IsValidDoorphone { get; }
        bool IsValidAddressAdditional { get; }
        bool IsValidDeliveryComment { get; }
        bool IsPackedStatusEnabled { get; }
        /// <summary>
        /// HasProblem, ProblemComment and ConfirmSaveProblemDelivery are all settable; the separate
        /// problem edit model also has RideStatusProblemComment, which is read-only here.
        /// </summary>
        bool HasProblem { get; set; }
        string ProblemComment { get; set; }
        bool ConfirmSaveProblemDelivery { get; set; }
        string SourceKey { get; }
        IMarketingSource MarketingSource { get; set; }
        bool IsValidMarketingSource { get; }
        bool HasAvailableMarketingSource { get; }
        bool MarketingSourceRequired { get; }
        bool TimeToCookExceededNeedShowNotification { get; }
        DeliveryEditMode CurrentEditMode { get; set; }
        bool CanViewOrderData { get; }

        string ProductListStringView { get; }
        string ProductListHierarchicalStringView { get; }
        bool SplitBetweenPersons { get; set; }
        bool InBatchUpdate { get; }
        /// <summary>
        /// Validity is split into delivery data, delivery order and order input flags, next to the
        /// overall IsValidInput.
        /// </summary>
        bool IsValidDeliveryDataInput { get; }
        bool IsValidDeliveryOrderInput { get; }
        /// <summary>
        /// OrderIsDirty is settable, unlike IsDirty, and both are named in
        /// IDeliveryModelProperties.
        /// </summary>
        bool OrderIsDirty { get; set; }
        bool HasUnappliedChanges { get; }
        OrderLocation Location { get; set; }
        bool CanPrintOrder { get; }
        bool ShowOrderPrintButton { get; }
        bool ShowOrderCookedButton { get; }
        bool ShowOrderPackedButton { get; }
        bool IsPreliminaryPaymentEnabled { get; }
    }
}
