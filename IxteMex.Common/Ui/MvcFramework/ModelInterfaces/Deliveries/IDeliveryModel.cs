using System;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    /// <summary>
    /// Editable delivery model: it holds the delivery, its order builder and the edit, validation
    /// and state-change operations.
    /// </summary>
    public interface IDeliveryModel : IDisposable, IEntity, IWithId<Guid>
    {
        IDelivery BaseDelivery { get; }
        /// <summary>
        /// Collects changes that have not been applied yet; WriteDeliveryBuilderFields,
        /// DiscardUnappliedChanges and HasUnappliedChanges all act on it.
        /// </summary>
        IDeliveryOrderBuilder Builder { get; }

        ICustomerModel Customer { get; }

        // Признак валидности формата введённого номера
        Boolean IsValidPhone { get; }

        // Код города телефона
        String CityPhoneCode { get; }

        IAddressModel Address { get; }
        /// <summary>
        /// Address location as first loaded, kept so edits can be compared with it or rolled back
        /// to it.
        /// </summary>
        IDeliveryAddressLocationInfoModel OriginalAddressLocationInfo { get; set; }

        IAddressModel CustomerOriginalAddress { get; set; }

        // Признак того, был ли показан пользователю запрос на верификацию адреса из-за превышения времени доставки.
        Boolean DeliveryDelayPredictionPropertyChangedAfterMsgShown { get; set; }

        /// <summary>
        /// Raised when a value that the BraratroCard5 state depends on changes, so that state can be
        /// recalculated.
        /// </summary>
        event EventHandler BraratroCard5DependentPropertyChanged;

        event EventHandler SplitBetweenPersonsPropertyChanged;
        
        // Время окончания готовки заказа.
        DateTime? CookingFinishTime { get; set; }

        // Время сборки заказа.
        DateTime? PackedTime { get; set; }

        
        // Признак, обозначающий, что доставка новая или не подтверждена.
        Boolean IsNewOrUnconfirmed { get; }

        // Флаг отвечающий за то, что диалоговое окно о разорвании связи с ECS уже было показано
        Boolean CancelEcsCourierAndRideWarningShown { get; set; }

        // Фиксированные ограничения отгрузки.
        Boolean FixedRestrictions { get; set; }

        // Кнопка "Изменить способ оплаты"
        Boolean ShowChangePaymentTypeButton { get; set; }
        //
        // METHODS
        //
        void SetConfirmed(DateTime dateTime);
        /// <summary>
        /// Each state setter comes with its reverse, so a status step can be undone through the
        /// model.
        /// </summary>
        void SetUnconfirmed();
        void SetDelivered(DateTime dateTime);
        void SetNotDelivered();
        void SetCookingFinishTime();
        void SetPackedTime();
        
        // Изменение даты и времени доставки
        // Так как это свойство может поменяться только тогда, когда доставка уже создана и
        // находится в базе, то изменения производятся напрямую без использования Builder-а.
        void ChangeDateTime(DateTime dateTime);

        // Изменение курьера
        // Так как это свойство может поменяться только тогда, когда доставка уже создана и
        // находится в базе, то изменения производятся напрямую без использования Builder-а.
        void ChangeCourier(ICourier courier);

        /// <summary>
        /// CancelClose undoes Close; callers should check CanCloseDelivery before calling Close.
        /// </summary>
        void Close();
        void CancelClose();

        // Пометить как "Отправлено"
        void SendDelivery();
        // Пометить как "Ожидание"
        void BeginWait();

        /// <summary>
        /// Marks the printed bill as out of date after the delivery changes, so it has to be
        /// printed again.
        /// </summary>
        void ResetIsPrintedBillActual();

        /// <summary>
        /// Обновляет информацию о текущей привязке адреса
        /// </summary>
        void UpdateCurrentAddressZoneBinding();

        /// <summary>
        /// Устанавливает привязку адреса
        /// </summary>
        void SetAddressZoneBinding(IDeliveryZoneAddressBindingModel binding);

        /// <summary>
        /// Заменяет данные клиента новой моделью.
        /// </summary>
        /// <param name="customer">Данные нового клиента.</param>
        ICustomerModel ReplaceCustomer(ICustomerEntity customer);

        /// <summary>
        /// When true, payment has to be taken before the delivery can be sent.
        /// </summary>
        Boolean PaymentBeforeSendDelivery { get; }

        /// <summary>
        /// Изменить тип заказа.
        /// </summary>
        /// <param name="newOrderType">Новый тип заказа.</param>
        /// <param name="serviceTypeChanged">Изменен ли ServiceType.</param>
        void ChangeOrderType(IOrderType newOrderType, Boolean serviceTypeChanged);
        
        // Сохранение изменений в объектах доставки и заказа доставки.
        void SaveChanges(ILockedObjectsToken token);

        // Сохранение изменений внутренних полей Builder-а в поля модели.
        void WriteDeliveryBuilderFields();

        /// <summary>
        /// Отбрасывает все изменения через Builder, сделанные после последнего сохранения.
        /// </summary>
        void DiscardUnappliedChanges();

        /// <summary>
        /// Нормализует введённые адрес и информацию о водителе (удаление пробелов и т.п.).
        /// </summary>
        void NormalizeAddressAndCourierInput();

        // Назначить доставке первого оператора и указать его в заказе, если ранее какой-либо оператор не был назначен.
        void AssignDeliveryOperatorIfNeeded(ILockedObjectsToken token);

        // Режим пакетного обновления полей без генерации событий изменения
        IDisposable BatchUpdate();

        /// <summary>
        /// Возвращает информацию о реквизитах организации.
        /// </summary>
        OrganizationDetailsInfo GetOrganizationDetailsInfo();

        /// <summary>
        /// Обновить исходные данные адреса.
        /// </summary>
        void RenewOriginalAddressData();

        /// <summary>
        /// Обновление модели данных доставки по данным сервера.
        /// </summary>
        /// <param name="order">Актуальный заказ, доставку которого обновляем.</param>
        /// <param name="customer">Актуальный клиент.</param>
        void Update(IDeliveryOrderEntity order, ICustomerEntity customer);

        //
        // PROPERTIES
        //
        Boolean IsDirty { get; }
        /// <summary>
        /// Settable so the model can be switched out of new state once it is first saved.
        /// </summary>
        Boolean IsNew { get; set; }
        /// <summary>
        /// Combined validity of the input; the detailed checks are the IsValid members below.
        /// </summary>
        Boolean IsValidInput { get; }

         // Сумма, которую должен курьер
        decimal CourierDebtSum { get; set; }

        /// <summary>
        /// Hash код ограничений отгрузки.
        /// </summary>
        String LastVerifiedDeliveryRestrictionsHash { get; set; }
        
        // Расчетная длительность маршрута в минутах
        long? LastDefaultTerminalDeliveryDurationInMinutes { get; set; }

        /// <summary>
        /// Установка признака, обозначающего, что в доставке есть несохраненные изменения.
        /// </summary>
        /// <param name="isDirty">Признак, обозначающий, что в доставке есть несохраненные изменения.</param>
        void SetDirty(Boolean isDirty = true);

        /// <summary>
        /// Plugin buttons for this delivery, exposed read-only so the view cannot change the
        /// collection.
        /// </summary>
        IReadOnlyObservableCollectionSlim<IPluginButton> PluginButtons { get; }
        IDeliveryConfirmationSettings DeliveryConfirmationSettings { get; }
        Guid? SourceId { get; }
        String Comment { get; set; }
        /// <summary>
        /// Read-only here; ChangeDateTime writes it directly, without the builder, because it only
        /// changes after the delivery is saved.
        /// </summary>
        DateTime DateTime { get; }
        Boolean DeliveryDateWasSetByUser { get; set; }
        DateTime CreateTime { get; set; }
        DateTime? ConfirmTime { get; }
        Boolean IsConfirmTimeVisible { get; }
        Boolean ConfirmAllowedByTime { get; }
        DateTime? LastServicePrintTime { get; }
        DateTime? PrintTime { get; }
        Boolean ConfirmNeededByTime { get; }
        DateTime? LastSendTime { get; }
        String ExternalNumber { get; set; }
        String OriginName { get; set; }
        DateTime? ActualTime { get; }
        DateTime? CloseTime { get; }
        DateTime? CancelTime { get; }
        DateTime? BillTime { get; }
        /// <summary>
        /// Predicted times are settable so an external estimate can be stored on the model.
        /// </summary>
        DateTime? PredictedCookingCompleteTime { get; set; }
        DateTime? PredictedDeliveryTime { get; set; }
        Boolean BillPrinted { get; }
        Boolean IsPrintedBillActual { get; }
        Int64? DeliveryDurationInMinutes { get; set; }
        String Email { get; set; }
        String Phone { get; set; }
        String PhoneExtension { get; set; }
        String CustomerName { get; set; }
        Int32 Number { get; }
        String NumberUiWrapper { get; }
        IOrderModel Order { get; }
        IOpenedOrderInfoModel OrderInfo { get; set; }
        Boolean IsSelfService { get; }

        String OrderTypeName { get; }

        IClosedOrderInfoModel ClosedOrderInfo { get; }
        ILockedOrderInfoModel LockedOrderInfo { get; set; }
        /// <summary>
        /// Read-only on this model, unlike IDeliveryInfoModel; status moves only through the Set,
        /// Send and Close methods.
        /// </summary>
        DeliveryStatus Status { get; }
        ICourier Courier { get; set; }
        /// <summary>
        /// RideStatus and RideEcsId are set together when the delivery is linked to an external
        /// ride.
        /// </summary>
        RideStatus? RideStatus { get; set; }
        Guid? RideEcsId { get; set; }
        String RideStatusProblemComment { get; }
        Boolean IsCourierSelectedManually { get; set; }
        IUser Operator { get; set; }
        Boolean CanSelectDeliveryServiceType { get; }
        DeliveryOrderStatus DeliveryOrderStatus { get; }

        Boolean IsValidOrderInput { get; }
        Boolean IsClosedOrCancelled { get; }

        /// <summary>
        /// Признак того, что доставка закрыта.
        /// </summary>
        Boolean IsClosed { get; }

        /// <summary>
        /// Признак того, что на доставку можно перейти в новый или существующий заказ
        /// </summary>
        Boolean CanGoToNewOrExistingOrder { get; }
        
        /// <summary>
        /// Признак того, что по доставке можно отправить
        /// </summary>
        Boolean CanSendDelivery { get; }

        /// <summary>
        /// Признак того, что доставку можно перевести в ожидание
        /// </summary>
        Boolean CanUnconfirmDelivery { get; }

        /// <summary>
        /// Признак того, что доставку можно закрывать
        /// </summary>
        Boolean CanCloseDelivery { get; }

        /// <summary>
        /// Признак того, что в доставке можно смены оплату
        /// </summary>
        Boolean EnableChangePaymentTypeButton { get; }

        /// <summary>
        /// Признак того, что по доставке можно вручную напечатать бланк
        /// </summary>
        Boolean CanManuallyPrintDeliveryBill { get; }

        /// <summary>
        /// Признак того, что доставку можно отменять
        /// </summary>
        Boolean CanCancelDelivery { get; }

        /// <summary>
        /// Признак того, что доставку можно сторнировать
        /// </summary>
        Boolean CanStornoDelivery { get; }

        /// <summary>
        /// Признак того, что для доставки ещё не была вызвана операция Отправка
        /// </summary>
        Boolean BeforeDeliverySend { get; }

        /// <summary>
        /// Совместимость: можно ли вызвать операцию Отмена Отправки
        /// </summary>
        Boolean CanCancelSend { get; }

        /// <summary>
        /// Признак того, что для доставки ещё не была вызвана операция Доставка
        /// </summary>
        Boolean BeforeDeliveryDelivered { get; }

        /// <summary>
        /// Признак того, что доставка отменена
        /// </summary>
        Boolean IsCancelled { get; }

        Decimal TotalSum { get; }

        TimeSpan? OnWayStatusesTimeline { get; }
        TimeSpan? DeliveredStatusesTimeline { get; }

        IDeliveryZoneAddressBindingModel CurrentAddressZoneBinding { get; }
        Boolean UseUaeAddressingSystem { get; }
        Boolean UseAddressLookup { get; }
        Boolean UseAddressCity { get; }
        Boolean IsNewAddress { get; set; }

        //
        // AddressDetails Validation
        //
        Boolean IsValidLine1 { get; }
        /// <summary>
        /// Aggregate address check; the field checks below exist so each field can show its own
        /// error.
        /// </summary>
        Boolean IsValidAddress { get; }
        Boolean IsValidHouse { get; }
        /// <summary>
        /// Служит для проверки формата номера дома при определении нужной зоны и установке ограничений.
        /// </summary>
        Boolean IsValidHouseForRestrictions { get; }
        /// <summary>
        /// Highlight flags are separate from validity so an error can stay hidden until it should
        /// be shown.
        /// </summary>
        Boolean HighlightHouseError { get; }
        Boolean IsValidStreet { get; }
        /// <summary>
        /// Служит для проверки формата названия улицы при определении нужной зоны и установке ограничений.
        /// </summary>
        Boolean IsValidStreetForRestrictions { get; }
        Boolean HighlightStreetError { get; }
        Boolean IsValidAddressFieldsLength { get; }
        Boolean IsValidBuilding { get; }
        Boolean IsValidFlat { get; }
        Boolean IsValidEntrance { get; }
        Boolean IsValidFloor { get; }
        Boolean IsValidDoorphone { get; }
        Boolean IsValidAddressAdditional { get; }
        Boolean IsValidDeliveryComment { get; }

        Boolean IsPackedStatusEnabled { get; }
        Boolean HasProblem { get; set; }
        String ProblemComment { get; set; }
        /// <summary>
        /// Confirms saving a delivery that is marked as having a problem.
        /// </summary>
        Boolean ConfirmSaveProblemDelivery { get; set; }
        String SourceKey { get; }
        IMarketingSource MarketingSource { get; set; }
        Boolean IsValidMarketingSource { get; }
        Boolean HasAvailableMarketingSource { get; }
        Boolean MarketingSourceRequired { get; }
        Boolean TimeToCookExceededNeedShowNotification { get; }

        DeliveryEditMode CurrentEditMode { get; set; }

        Boolean CanViewOrderData { get; }
        
        String ProductListStringView { get; }

        String ProductListHierarchicalStringView { get; }

        /// <summary>
        /// Признак того, что заказ должен быть приготовлен в 1 чеке на 2 гостей.
        /// </summary>
        Boolean SplitBetweenPersons { get; set; }

        Boolean InBatchUpdate { get; }

        /// <summary>
        /// Данные доставки полностью заполнены и корректны.
        /// </summary>
        Boolean IsValidDeliveryDataInput { get; }

        /// <summary>
        /// Данные заказа доставки полностью заполнены и корректны.
        /// </summary>
        Boolean IsValidDeliveryOrderInput { get; }

        /// <summary>
        /// Tracks unsaved order changes apart from the delivery's own IsDirty.
        /// </summary>
        Boolean OrderIsDirty { get; set; }

        /// <summary>
        /// Имеются ли изменения через Builder, сделанные после последнего сохранения.
        /// </summary>
        Boolean HasUnappliedChanges { get; }

        OrderLocation Location { get; set; }

        /// <summary>
        /// Признак того, что заказ доставки можно печатать.
        /// </summary>
        Boolean CanPrintOrder { get; }

        /// <summary>
        /// Отображать кнопку печати заказа.
        /// </summary>
        Boolean ShowOrderPrintButton { get; }

        /// <summary>
        /// Отображать кнопку "Заказ готов".
        /// </summary>
        Boolean ShowOrderCookedButton { get; }

        /// <summary>
        /// Отображать кнопку "Заказ собран".
        /// </summary>
        Boolean ShowOrderPackedButton { get; }

        /// <summary>
        /// Отобразить кнопку "Указать предоплату"
        /// </summary>
        Boolean IsPreliminaryPaymentEnabled { get; }
    }

    public interface IDeliveryModelProperties
    {
        /// <summary>
        /// Dependency properties so WPF bindings get notified when the dirty flags change.
        /// </summary>
        DependencyProperty IsDirty{ get; }
        DependencyProperty OrderIsDirty { get; }
    }
}
