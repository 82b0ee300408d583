using System;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Windows;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Communicator;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Functional;
using Brarovo.Common.Helpers.Security;
using Brarovo.Common.Ui.MvcFramework.AttachedProperties;
using Brarovo.Common.Ui.MvcFramework.Input;
using Brarovo.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Services;
using Brarovo.Common.Ui.MvcFramework;
using Brarovo.Common.Ui.MvcFramework.Commands;
using Brarovo.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using Brarovo.Common.Ui.MvcFramework.ModelInterfaces.Filters;
using Brarovo.Common.Utils;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using IxteMex.Api.Analytics;
using IxteMex.Attributes;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Cooking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Print;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tasks;
using IxteMex.Common.Ui.MvcFramework.Services.Localization;
using IxteMex.Localization;
using IxteMex.Model.Deliveries.Utils;
using IxteMex.Print.Utils;
using Brarovo.Input.Processors.Deliveries;
using Brarovo.Input.Processors.Orders;
using Brarovo.Localization.Wpf;
using Brarovo.Framework.ComponentModel;

namespace IxteMex.Model.Deliveries
{
sealed partial class DeliveryModel : DisposableModelBase<DeliveryModel>, IDeliveryModel
{
    /// <summary>
    /// Reports each kind of update set in the flags to the front event service. Several flags can
    /// be set in one call, and each one fires its own event in a fixed order: created, then the
    /// blacklist event, then edited, cancelled, problem changed and order type changed. Events for
    /// the same delivery therefore reach subscribers in that order.
    /// </summary>
    private void FireEvents(DeliveryUpdateType deliveryUpdateTypes, IDeliveryOrder baseOrder, ICustomer customer)
    {
        // With no flags set there is nothing to report, so the method returns before the user
        // check. A None update never throws, even when no user is logged in.
        if (deliveryUpdateTypes == DeliveryUpdateType.None)
        {
            return;
        }

        // Every event needs the current user. An edit made with no user present is dropped as a
        // whole, and then no other flag in the same value is reported either. Any other
        // combination without a user throws.
        if (CurrentUser == null)
        {
            // This test runs before the throw, so a value that has DeliveryEdited together with
            // DeliveryCreated or DeliveryCancelled returns quietly here when there is no user.
            // Without DeliveryEdited, the same value throws.
            if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryEdited))
            {
                return;
            }

            // This is reached only when flags are set, no user is present, and DeliveryEdited is
            // not among the flags.
            throw new InvalidOperationException("Current user is undefined.");
        }

        if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryCreated))
        {
            Services.FrontEvents.FireDeliveryCreated(baseOrder, CurrentUser, customer);

            // The blacklist event sits inside the created branch.
            // DeliveryCreatedToBlackListCustomer on its own, without DeliveryCreated, fires
            // nothing. When both are set, the general created event always goes out before the
            // blacklist one.
            if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryCreatedToBlackListCustomer))
            {
                Services.FrontEvents.FireDeliveryCreatedToBlackListCustomer(baseOrder, CurrentUser, customer);
            }
        }

        // This is not an else branch. A value with both Created and Edited fires both events.
        if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryEdited))
        {
            Services.FrontEvents.FireDeliveryEdited(baseOrder, CurrentUser, customer);
        }

        if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryCancelled))
        {
            Services.FrontEvents.FireDeliveryCancelled(baseOrder, CurrentUser, customer);
        }

        if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryProblemChanged))
        {
            Services.FrontEvents.FireDeliveryProblemChanged(baseOrder, CurrentUser, customer);
        }
        
        // The order-type-changed event is raised last, after the other events in the same update.
        if (deliveryUpdateTypes.HasFlag(DeliveryUpdateType.DeliveryOrderTypeChanged))
        {
            Services.FrontEvents.FireDeliveryOrderTypeChanged(baseOrder, CurrentUser, customer);
        }
    }

    #region UpdateCaches

    /// <summary>
    /// Срабатывает при изменении id источника доставки
    /// </summary>
    private static void SourceIdChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<Guid?> e)
    {
        // Every data property in this region sends its change to DataPropertyChanged. A new data
        // property needs its own handler that follows the same pattern, or its dependent values
        // will not be recomputed.
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении комментарии
    /// </summary>
    private static void CommentChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<string> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении времени доставки
    /// </summary>
    private static void DateTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении времени создания доставки
    /// </summary>
    private static void CreateTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении времени подтверждения доставки
    /// </summary>
    private static void ConfirmTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении времени последней печати на кухне
    /// </summary>
    private static void LastServicePrintTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении времени отправки бланков бара, кухни и упаковки
    /// </summary>
    private static void PrintTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении времени отправки
    /// </summary>
    private static void ActualTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении времени доставленния
    /// </summary>
    private static void CloseTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении времени отмены
    /// </summary>
    private static void CancelTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении времени печати фискального чека
    /// </summary>
    private static void BillTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении предварительного времени окончания приготовления
    /// </summary>
    private static void PredictedCookingCompleteTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении предварительного времени доставки
    /// </summary>
    private static void PredictedDeliveryTimeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DateTime?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении признака печати фискального чека
    /// </summary>
    private static void BillPrintedChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<bool> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении признака актуальной печати фискального чека
    /// </summary>
    private static void IsPrintedBillActualChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<bool> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении продолжительности доставки в минутах
    /// </summary>
    private static void DeliveryDurationInMinutesChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<long?> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении телефона
    /// </summary>
    private static void PhoneChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<string> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении добавочного номера
    /// </summary>
    private static void PhoneExtensionChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<string> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении имени клиента
    /// </summary>
    private static void CustomerNameChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<string> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении номера доставки
    /// </summary>
    private static void NumberChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<int> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении типа доставки
    /// </summary>
    private static void IsSelfServiceChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<bool> e)
    {
        // Changing the self-service flag does not take the general data path. It goes to its own
        // handler, so whatever DataPropertyChanged refreshes is not triggered from here.
        self.IsSelfServicePropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении статуса доставки
    /// </summary>
    private static void StatusChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DeliveryStatus> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении курьера
    /// </summary>
    private static void CourierChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<ICourier> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении признака ручного выбора курьера
    /// </summary>
    private static void IsCourierSelectedManuallyChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<bool> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении наличия проблемной формы
    /// </summary>
    private static void HasProblemChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<bool> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении причины проблемы
    /// </summary>
    private static void ProblemCommentChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<string> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении признака сохранения проблемной формы
    /// </summary>
    private static void ConfirmSaveProblemDeliveryChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<bool> e)
    {
        self.DataPropertyChanged();
    }

    /// <summary>
    /// Срабатывает при изменении режима редактирования доставки
    /// </summary>
    private static void CurrentEditModeChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<DeliveryEditMode> e)
    {
        // The edit-mode change passes its event arguments on, so the handler can see both the old
        // mode and the new one. It does not call DataPropertyChanged.
        self.CurrentEditModeChanged(e);
    }

    /// <summary>
    /// Срабатывает при изменении признака разделения оплаты
    /// </summary>
    private static void SplitBetweenPersonsChanged_UpdateCache(DeliveryModel self, DpChangedEventArgs<bool> e)
    {
        // A change to payment splitting also goes to its own handler with the event arguments, and
        // not through DataPropertyChanged.
        self.SplitBetweenPersonsChanged(e);
    }

    #endregion

    #region Data Properties

    /// <summary>
    /// Id источника доставки
    /// </summary>
    [Description("Id источника доставки")]
    public Guid? SourceId
    {
        get => (Guid?)GetValue(SourceIdProperty);
        // The setter is private and writes through the property key, so the property is read-only
        // from outside and only this class can change it. Every property with a private setter and
        // a ...PropertyKey follows the same rule.
        private set => SetValue(SourceIdPropertyKey, value);
    }

    /// <summary>
    /// Комментарий
    /// </summary>
    [Description("Комментарий")]
    public string Comment 
    { 
        get => (string)GetValue(CommentProperty); 
        // Public setters write through the ordinary dependency property, so views and callers can
        // assign them directly. A change still reaches the handler registered for the property.
        set => SetValue(CommentProperty, value); 
    }

    /// <summary>
    /// Время доставки
    /// </summary>
    [Description("Время доставки")]
    public DateTime DateTime
    {
        // Unlike the other times, this delivery time is non-nullable, so it always holds a
        // DateTime value and never null.
        get => (DateTime)GetValue(DateTimeProperty);
        private set => SetValue(DateTimePropertyKey, value);
    }
        
    /// <summary>
    /// Была ли выбрана дата заказа пользователем
    /// </summary>
    [Description("Была ли выбрана дата заказа пользователем")]
    public bool DeliveryDateWasSetByUser
    {
        // Shows whether the delivery date was chosen by the user rather than set by the model. No
        // change handler for it appears in this region.
        get => (bool)GetValue(DeliveryDateWasSetByUserProperty);
        set => SetValue(DeliveryDateWasSetByUserProperty, value);
    }

    /// <summary>
    /// Время создания доставки
    /// </summary>
    [Description("Время создания доставки")]
    public DateTime CreateTime
    {
        get => (DateTime)GetValue(CreateTimeProperty);
        // The creation time has a public setter, although the confirmation, send, close and cancel
        // times below can only be set inside this class.
        set => SetValue(CreateTimeProperty, value);
    }

    /// <summary>
    /// Время подтверждения доставки
    /// </summary>
    [Description("Время подтверждения доставки")]
    public DateTime? ConfirmTime
    {
        get => (DateTime?)GetValue(ConfirmTimeProperty);
        // This stays null until the delivery is confirmed. It sends a change to
        // DataPropertyChanged through ConfirmTimeChanged_UpdateCache.
        private set => SetValue(ConfirmTimePropertyKey, value);
    }

    /// <summary>
    /// Признак видимости кнопки подтверждения заказа
    /// </summary>
    public bool IsConfirmTimeVisible => (bool)GetValue(IsConfirmTimeVisibleProperty);

    /// <summary>
    /// Признак доступности кнопки подтверждения заказа
    /// </summary>
    public bool ConfirmAllowedByTime => (bool)GetValue(ConfirmAllowedByTimeProperty);

    /// <summary>
    /// Время последней печати на кухне
    /// </summary>
    [Description("Время последней печати на кухне")]
    public DateTime? LastServicePrintTime => (DateTime?)GetValue(LastServicePrintTimeProperty);

    /// <summary>
    /// Время отправки бланков бара, кухни и упаковки
    /// </summary>
    [Description("Время отправки бланков бара, кухни и упаковки")]
    public DateTime? PrintTime => (DateTime?)GetValue(PrintTimeProperty);
    
    /// <summary>
    /// Признак доступности кнопки отметки заказа как отправленного на кухню
    /// </summary>
    public bool ConfirmNeededByTime => (bool)GetValue(ConfirmNeededByTimeProperty);

    /// <summary>
    /// Время отправки заказа
    /// </summary>
    [Description("Время отправки заказа")]
    public DateTime? LastSendTime
    {
        // LastSendTime and ActualTime both carry the description "Время отправки заказа", but they
        // are separate properties with separate keys. Only ActualTime has a cache handler in this
        // region.
        get => (DateTime?)GetValue(LastSendTimeProperty);
        private set => SetValue(LastSendTimePropertyKey, value);
    }

    /// <summary>
    /// Внешний номер
    /// </summary>
    [Description("Внешний номер")]
    public string ExternalNumber
    {
        get => (string)GetValue(ExternalNumberProperty);
        set => SetValue(ExternalNumberProperty, value);
    }

    /// <summary>
    /// Канал маркетинга
    /// </summary>
    public string OriginName
    {
        get => (string)GetValue(OriginNameProperty);
        set => SetValue(OriginNameProperty, value);
    }

    /// <summary>
    /// Время отправки заказа
    /// </summary>
    [Description("Время отправки заказа")]
    public DateTime? ActualTime
    {
        // The change is passed on through ActualTimeChanged_UpdateCache.
        get => (DateTime?)GetValue(ActualTimeProperty);
        private set => SetValue(ActualTimePropertyKey, value);
    }

    /// <summary>
    /// Время доставленния
    /// </summary>
    [Description("Время доставленния")]
    public DateTime? CloseTime
    {
        get => (DateTime?)GetValue(CloseTimeProperty);
        private set => SetValue(CloseTimePropertyKey, value);
    }

    /// <summary>
    /// Время отмены
    /// </summary>
    [Description("Время отмены")]
    public DateTime? CancelTime
    {
        get => (DateTime?)GetValue(CancelTimeProperty);
        private set => SetValue(CancelTimePropertyKey, value);
    }

    /// <summary>
    /// Время печати фискального чека
    /// </summary>
    [Description("Время печати фискального чека")]
    public DateTime? BillTime 
    { 
        // This stays null until a fiscal receipt has been printed. Its change is passed on through
        // BillTimeChanged_UpdateCache.
        get => (DateTime?)GetValue(BillTimeProperty);
        private set => SetValue(BillTimePropertyKey, value);
    }

    /// <summary>
    /// Предварительное время окончания приготовления
    /// </summary>
    public DateTime? PredictedCookingCompleteTime
    {
        get => (DateTime?)GetValue(PredictedCookingCompleteTimeProperty);
        // The predicted cooking and delivery times have public setters and can be null. Each
        // change to them is passed on to DataPropertyChanged.
        set => SetValue(PredictedCookingCompleteTimeProperty, value);
    }

    /// <summary>
    /// Предварительное время доставки
    /// </summary>
    public DateTime? PredictedDeliveryTime
    {
        get => (DateTime?)GetValue(PredictedDeliveryTimeProperty);
        set => SetValue(PredictedDeliveryTimeProperty, value);
    }

    /// <summary>
    /// Напечатан ли фискальный чек
    /// </summary>
    [Description("Напечатан ли фискальный чек")]
    public bool BillPrinted
    {
        get => (bool)GetValue(BillPrintedProperty);
        // BillPrinted and IsPrintedBillActual are separate flags. According to the description of
        // IsPrintedBillActual, a printed receipt whose sum no longer matches counts as not actual.
        private set => SetValue(BillPrintedPropertyKey, value);
    }

    /// <summary>
    /// Является ли напечатанный фискальный чек актуальным. Несоответчивие сумм или не напечатанный фискальный чек ведет к тому, что фискальный чек
    /// считается неактуальным
    /// </summary>
    [Description("Напечатан ли актуальный для заказа фискальный чек. Несоответчивие сумм или не напечатанный фискальный чек ведет к тому, что фискальный чек считается неактуальным")]
    public bool IsPrintedBillActual
    {
        get => (bool)GetValue(IsPrintedBillActualProperty);
        private set => SetValue(IsPrintedBillActualPropertyKey, value);
    }

    /// <summary>
    /// Продолжительность доставки в минутах
    /// </summary>
    public long? DeliveryDurationInMinutes
    {
        get => (long?)GetValue(DeliveryDurationInMinutesProperty);
        // A duration in minutes that can be null, where null means no value is set. Changes are
        // passed on through DeliveryDurationInMinutesChanged_UpdateCache.
        set => SetValue(DeliveryDurationInMinutesProperty, value);
    }

    /// <summary>
    /// Клиент
    /// </summary>
    [Description("Клиент")]
    public ICustomerModel Customer
    {
        get => (ICustomerModel)GetValue(CustomerProperty);
        // The customer model can only be replaced from inside this class. The plain name, phone
        // and email fields, however, can be set from outside.
        private set => SetValue(CustomerPropertyKey, value);
    }

    /// <summary>
    /// Email клиента
    /// </summary>
    [Description("Email клиента")]
    public string Email
    {
        get => (string)GetValue(EmailProperty);
        set => SetValue(EmailProperty, value);
    }

    /// <summary>
    /// Телефон
    /// </summary>
    [Description("Телефон")]
    public string Phone
    {
        get => (string)GetValue(PhoneProperty);
        // Each change to the phone, extension or customer name goes to DataPropertyChanged.
        // IsValidPhone is a read-only property that the model keeps up to date.
        set => SetValue(PhoneProperty, value);
    }

    /// <summary>
    /// Добавочный номер
    /// </summary>
    [Description("Добавочный номер")]
    public string PhoneExtension
    {
        get => (string)GetValue(PhoneExtensionProperty);
        set => SetValue(PhoneExtensionProperty, value);
    }

    /// <summary>
    /// Имя клиента
    /// </summary>
    [Description("Имя клиента")]
    public string CustomerName
    {
        get => (string)GetValue(CustomerNameProperty);
        set => SetValue(CustomerNameProperty, value);
    }

    /// <summary>
    /// Признак, что телефон правильно введен
    /// </summary>
    [Description("Признак, что телефон правильно введен")]
    public bool IsValidPhone => (bool)GetValue(IsValidPhoneProperty);

    /// <summary>
    /// Номер доставки
    /// </summary>
    [Description("Номер доставки")]
    public int Number
    {
        get => (int)GetValue(NumberProperty);
        // The delivery number can only be set inside the class. NumberUiWrapper is a separate
        // read-only string that shows this number on screen.
        private set => SetValue(NumberPropertyKey, value);
    }

    /// <summary>
    /// Отображение номера доставки для UI
    /// </summary>
    [Description("Отображение номера доставки для UI")]
    public string NumberUiWrapper => (string)GetValue(NumberUiWrapperProperty);

    /// <summary>
    /// Заказ
    /// </summary>
    [Description("Заказ")]
    public IOrderModel Order
    {
        get => (IOrderModel)GetValue(OrderProperty);
        // The order can only be replaced from inside this class, but OrderInfo below has a public
        // setter.
        private set => SetValue(OrderPropertyKey, value);
    }

    /// <summary>
    /// Модель доступа к функционалу открытого заказа
    /// </summary>
    [Description("Модель доступа к функционалу открытого заказа")]
    public IOpenedOrderInfoModel OrderInfo
    {
        get => (IOpenedOrderInfoModel)GetValue(OrderInfoProperty);
        set => SetValue(OrderInfoProperty, value);
    }

    /// <summary>
    /// Является самовывозом
    /// </summary>
    [Description("Является самовывозом")]
    public bool IsSelfService => (bool)GetValue(IsSelfServiceProperty);

    /// <summary>
    /// Наименование типа заказа
    /// </summary>
    [Description("Наименование типа заказа")]
    public string OrderTypeName => (string)GetValue(OrderTypeNameProperty);

    /// <summary>
    /// Модель заказа для завершенной доставки. Если доставка открыта, то свойство не определено (null).
    /// </summary>
    [Description("Модель заказа для завершенной доставки. Если доставка открыта, то свойство не определено (null).")]
    public IClosedOrderInfoModel ClosedOrderInfo => (IClosedOrderInfoModel)GetValue(ClosedOrderInfoProperty);

    /// <summary>
    /// Модель заказа для заблокированной доставки. Если доставка не заблокирована, то свойство не определено (null).
    /// </summary>
    [Description("Модель заказа для заблокированной доставки. Если доставка не заблокирована, то свойство не определено (null).")]
    public ILockedOrderInfoModel LockedOrderInfo
    {
        get => (ILockedOrderInfoModel)GetValue(LockedOrderInfoProperty);
        // According to its description, this is null unless the delivery is locked. It has a
        // public setter.
        set => SetValue(LockedOrderInfoProperty, value);
    }

    /// <summary>
    /// Статус доставки
    /// </summary>
    [Description("Статус доставки")]
    public DeliveryStatus Status
    {
        get => (DeliveryStatus)GetValue(StatusProperty);
        // Status can only be set inside the class. Each change to it goes to DataPropertyChanged
        // through StatusChanged_UpdateCache.
        private set => SetValue(StatusPropertyKey, value);
    }

    /// <summary>
    /// Информация о курьере
    /// </summary>
    [Description("Информация о курьере")]
    public ICourier Courier
    {
        get => (ICourier)GetValue(CourierProperty);
        // The courier has a public setter, and each change to it is passed on to
        // DataPropertyChanged. The manual-selection flag below works the same way.
        set => SetValue(CourierProperty, value);
    }

    /// <summary>
    /// Статус доставки курьером
    /// </summary>
    [Description("Статус доставки курьером")]
    public RideStatus? RideStatus
    {
        get => (RideStatus?)GetValue(RideStatusProperty);
        // RideStatus can be null, and no cache handler for it appears in this region.
        set => SetValue(RideStatusProperty, value);
    }

    /// <summary>
    /// ECS заказа курьера
    /// </summary>
    [Description("ECS заказа курьера")]
    public Guid? RideEcsId
    {
        get => (Guid?)GetValue(RideEcsIdProperty);
        set => SetValue(RideEcsIdProperty, value);
    }

    /// <summary>
    /// Комментарий проблемы заказа в системе манагеплей
    /// </summary>
    [Description("Комментарий проблемы заказа в системе манагеплей")]
    public string RideStatusProblemComment
    {
        get => (string)GetValue(RideStatusProblemCommentProperty);
        // This is read-only from outside and is set only inside this class.
        private set => SetValue(RideStatusProblemCommentPropertyKey, value);
    }

    /// <summary>
    /// Признак, что номер курьера введен вручную
    /// </summary>
    [Description("Признак, что номер курьера был введен вручную")]
    public bool IsCourierSelectedManually
    {
        get => (bool)GetValue(IsCourierSelectedManuallyProperty);
        set => SetValue(IsCourierSelectedManuallyProperty, value);
    }

    /// <summary>
    /// Кем была создана доставка
    /// </summary>
    [Description("Кем была создана доставка")]
    public IUser Operator 
    { 
        get => (IUser)GetValue(OperatorProperty);
        set => SetValue(OperatorProperty, value);
    }

    /// <summary>
    /// true - можно выбирать тип доставки; false - нельзя выбирать тип доставки
    /// </summary>
    [Description("true - можно выбирать тип доставки; false - нельзя выбирать тип доставки")]
    public bool CanSelectDeliveryServiceType => (bool)GetValue(CanSelectDeliveryServiceTypeProperty);

    /// <summary>
    /// Статус доставки
    /// </summary>
    /// <remarks>При изменении значения данного свойства необходимо синхронизировать его с ViewModel</remarks>
    [Description("Статус доставки")]
    public DeliveryOrderStatus DeliveryOrderStatus => (DeliveryOrderStatus)GetValue(DeliveryOrderStatusProperty);

    /// <summary>
    /// Признак, что данные для заказа введены корректно.
    /// </summary>
    [Description("Признак, что данные для заказа введены корректно.")]
    public bool IsValidOrderInput => (bool)GetValue(IsValidOrderInputProperty);

    /// <summary>
    /// Признак, что открытый заказ связанный с доставкой закрыт, либо удалён.
    /// </summary>
    [Description("Признак, что открытый заказ связанный с доставкой закрыт, либо удалён.")]
    public bool IsClosedOrCancelled => (bool)GetValue(IsClosedOrCancelledProperty);

    /// <summary>
    /// Признак, что открытый заказ закрыт
    /// </summary>
    [Description("Признак, что открытый заказ закрыт")]
    public bool IsClosed => (bool)GetValue(IsClosedProperty);

    /// <summary>
    /// Признак, что можно перейти на экран заказов для текущей доставки
    /// </summary>
    [Description("Признак, что можно перейти на экран заказов для текущей доставки")]
    public bool CanGoToNewOrExistingOrder => (bool)GetValue(CanGoToNewOrExistingOrderProperty);

    /// <summary>
    /// Признак, что можно производить действие Отправка заказа
    /// </summary>
    [Description("Признак, что можно производить действие \"Отправка заказа\"")]
    public bool CanSendDelivery => (bool)GetValue(CanSendDeliveryProperty);
           
    /// <summary>
    /// Признак, что можно производить действие Отмена подтверждения
    /// </summary>
    [Description("Признак, что можно производить действие \"Отмена подтверждения\"")]
    public bool CanUnconfirmDelivery => (bool)GetValue(CanUnconfirmDeliveryProperty);

    /// <summary>
    /// Признак, что можно производить действие Закрыть доставку
    /// </summary>
    [Description("Признак, что можно производить действие \"Закрыть доставку\"")]
    public bool CanCloseDelivery => (bool)GetValue(CanCloseDeliveryProperty);

    /// <summary>
    /// Открыто ли меню смены способа оплаты
    /// </summary>
    [Description("Открыто ли меню смены способа оплаты")]
    public bool EnableChangePaymentTypeButton => (bool)GetValue(EnableChangePaymentTypeButtonProperty);

    /// <summary>
    /// Признак, можно ли отправить фискальный чек
    /// </summary>
    [Description("Признак, можно ли отправить фискальный чек")]
    public bool CanManuallyPrintDeliveryBill => (bool)GetValue(CanManuallyPrintDeliveryBillProperty);

    /// <summary>
    /// Признак, что можно производить действие Отмена заказа
    /// и экранная переменная areElementsAllowed
    /// </summary>
    [Description("Признак, что можно производить действие \"Отмена заказа\"")]
    public bool CanCancelDelivery => (bool)GetValue(CanCancelDeliveryProperty);

    /// <summary>
    /// Признак, что можно производить действие Сторно заказа
    /// </summary>
    [Description("Признак, что можно производить действие \"Сторно заказа\"")]
    public bool CanStornoDelivery => (bool)GetValue(CanStornoDeliveryProperty);

    /// <summary>
    /// Признак, что доставка не была отправлена
    /// </summary>
    [Description("Признак, что доставка не была отправлена")]
    public bool BeforeDeliverySend => (bool)GetValue(BeforeDeliverySendProperty);

    /// <summary>
    /// Признак, что доставка не была отменена и не была доставлена
    /// </summary>
    [Description("Признак, что доставка не была отменена и не была доставлена")]
    public bool CanCancelSend => (bool)GetValue(CanCancelSendProperty);

    /// <summary>
    /// Признак, что доставка не была доставлена
    /// </summary>
    [Description("Признак, что доставка не была доставлена")]
    public bool BeforeDeliveryDelivered => (bool)GetValue(BeforeDeliveryDeliveredProperty);

    /// <summary>
    /// Признак, что доставка отменена
    /// </summary>
    [Description("Признак, что доставка отменена")]
    public bool IsCancelled => (bool)GetValue(IsCancelledProperty);

    /// <summary>
    /// Сумма доставки
    /// </summary>
    [Description("Сумма доставки")]
    public decimal TotalSum => (decimal)GetValue(TotalSumProperty);

    /// <summary>
    /// Таймлайн признака "В пути" для доставки таксистом
    /// </summary>
    [Description("Таймлайн признака \"В пути\" для доставки таксистом")]
    public TimeSpan? OnWayStatusesTimeline
    {
        get => (TimeSpan?)GetValue(OnWayStatusesTimelineProperty);
        // This can be null, which means there is no timeline. It is set only inside this class.
        private set => SetValue(OnWayStatusesTimelinePropertyKey, value);
    }

    /// <summary>
    /// Таймлайн признака "Доставлен" для доставки таксистом
    /// </summary>
    [Description("Таймлайн признака \"Доставлен\" для доставки таксистом")]
    public TimeSpan? DeliveredStatusesTimeline
    {
        get => (TimeSpan?)GetValue(DeliveredStatusesTimelineProperty);
        private set => SetValue(DeliveredStatusesTimelinePropertyKey, value);
    }

    #region UAE Specific

    /// <summary>
    /// Зона доставки
    /// </summary>
    [Description("Зона доставки")]
    public IDeliveryZoneAddressBindingModel CurrentAddressZoneBinding
    {
        get => (IDeliveryZoneAddressBindingModel)GetValue(CurrentAddressZoneBindingProperty);
        // This belongs to the UAE addressing block and holds the zone binding for the current
        // address. It can only be set inside this class.
        private set => SetValue(CurrentAddressZoneBindingPropertyKey, value);
    }
      
    /// <summary>
    /// Признак, что используется система адресации ОАЭ
    /// </summary>
    [Description("Признак, что используется система адресации ОАЭ")]
    public bool UseUaeAddressingSystem
    {
        get => (bool)GetValue(UseUaeAddressingSystemProperty);
        // This is set only inside the class and decides whether the UAE address format is used.
        private set => SetValue(UseUaeAddressingSystemPropertyKey, value);
    }

    /// <summary>
    /// Признак, что добавлена возможность поиска адреса
    /// </summary>
    [Description("Признак, что добавлена возможность поиска адреса")]
    public bool UseAddressLookup 
    { 
        get => (bool)GetValue(UseAddressLookupProperty);
        private set => SetValue(UseAddressLookupPropertyKey, value);
    }
      
    /// <summary>
    /// Признак, что доступно поле "Город"
    /// </summary>
    [Description("Признак, что доступно поле \"Город\"")]
    public bool UseAddressCity 
    { 
        get => (bool)GetValue(UseAddressCityProperty);
        private set => SetValue(UseAddressCityPropertyKey, value);
    }

    /// <summary>
    /// Признак, что введён новый адрес
    /// </summary>
    [Description("Признак, что введён новый адрес")]
    public bool IsNewAddress 
    { 
        get => (bool)GetValue(IsNewAddressProperty);
        // This can be set from outside and marks that a new address was entered instead of an
        // existing one.
        set => SetValue(IsNewAddressProperty, value);
    }

    /// <summary>
    /// Признак, что адрес задан корректно
    /// </summary>
    [Description("Признак, что адрес задан корректно")]
    public bool IsValidLine1 => (bool)GetValue(IsValidLine1Property);

    /// <summary>
    /// Признак, что адрес задан корректно
    /// </summary>
    [Description("Признак, что адрес задан корректно")]
    public bool IsValidAddress => (bool)GetValue(IsValidAddressProperty);

    #endregion

    /// <summary>
    /// Признак, что номер дома задан корректно
    /// </summary>
    [Description("Признак, что номер дома задан корректно")]
    public bool IsValidHouse => (bool)GetValue(IsValidHouseProperty);

    /// <summary>
    /// Признак, что разрешено использовать доставку по улице <see cref="Street"/> и дому <see cref="House"/>
    /// </summary>
    // Дома и улицы дополнительно проверяются, чтобы не было попыток использовать запрещенную улицу или запрещённый дом
    // Так как доступ к адресным ограничениям не дает данная модель
    [Description("Разрешено ли использовать улицу и дом")]
    public bool IsValidHouseForRestrictions => (bool)GetValue(IsValidHouseForRestrictionsProperty);

    /// <summary>
    /// Признак, что nеобходимо выделить ошибку в дом
    /// </summary>
    [Description("Признак, что nеобходимо выделить ошибку в дом")]
    public bool HighlightHouseError => (bool)GetValue(HighlightHouseErrorProperty);

    /// <summary>
    /// Признак, что улица задана корректно
    /// </summary>
    [Description("Признак, что улица задана корректно")]
    public bool IsValidStreet => (bool)GetValue(IsValidStreetProperty);

    /// <summary>
    /// Признак, что разрешено использовать доставку по улице <see cref="Street"/>
    /// </summary>
    // Улицы дополнительно проверяются, чтобы не было попыток использовать запрещенную улицу
    // Так как доступ к адресным ограничениям не дает данная модель
    [Description("Разрешено ли использовать улицу")]
    public bool IsValidStreetForRestrictions => (bool)GetValue(IsValidStreetForRestrictionsProperty);

    /// <summary>
    /// Признак, что nеобходимо выделить ошибку в улице
    /// </summary>
    [Description("Признак, что nеобходимо выделить ошибку в улице")]
    public bool HighlightStreetError => (bool)GetValue(HighlightStreetErrorProperty);

    /// <summary>
    /// Признак, что длина полей адреса корректна
    /// </summary>
    [Description("Признак, что длина полей адреса корректна")]
    public bool IsValidAddressFieldsLength => (bool)GetValue(IsValidAddressFieldsLengthProperty);

    /// <summary>
    /// Признак, что номер здания задан корректно
    /// </summary>
    [Description("Признак, что номер здания задан корректно")]
    public bool IsValidBuilding => (bool)GetValue(IsValidBuildingProperty);

    /// <summary>
    /// Признак, что номер квартиры задан корректно
    /// </summary>
    [Description("Признак, что номер квартиры задан корректно")]
    public bool IsValidFlat => (bool)GetValue(IsValidFlatProperty);

    /// <summary>
    /// Признак, что подъезд задан корректно
    /// </summary>
    [Description("Признак, что подъезд задан корректно")]
    public bool IsValidEntrance => (bool)GetValue(IsValidEntranceProperty);

    /// <summary>
    /// Признак, что этаж задан корректно
    /// </summary>
    [Description("Признак, что этаж задан корректно")]
    public bool IsValidFloor => (bool)GetValue(IsValidFloorProperty);

    /// <summary>
    /// Признак, что домофон задан корректно
    /// </summary>
    [Description("Признак, что домофон задан корректно")]
    public bool IsValidDoorphone => (bool)GetValue(IsValidDoorphoneProperty);

    /// <summary>
    /// Признак, что дополнительная информация по адресу задана корректно
    /// </summary>
    [Description("Признак, что дополнительная информация по адресу задана корректно")]
    public bool IsValidAddressAdditional => (bool)GetValue(IsValidAddressAdditionalProperty);

    /// <summary>
    /// Признак, что доставка задана корректно
    /// </summary>
    [Description("Признак, что доставка задана корректно")]
    public bool IsValidDeliveryComment => (bool)GetValue(IsValidDeliveryCommentProperty);

    /// <summary>
    /// Включен ли статус доставки "Упакован"
    /// </summary>
    [Description("Включен ли статус доставки \"Упакован\"")]
    public bool IsPackedStatusEnabled
    {
        get => (bool)GetValue(IsPackedStatusEnabledProperty);
        private set => SetValue(IsPackedStatusEnabledPropertyKey, value);
    }

    /// <summary>
    /// Проблема доставки
    /// </summary>
    [Description("Проблема доставки")]
    public bool HasProblem
    {
        get => (bool)GetValue(HasProblemProperty);
        // Any change to the problem flag goes to DataPropertyChanged through
        // HasProblemChanged_UpdateCache. The event reported for it is DeliveryProblemChanged in
        // FireEvents.
        set => SetValue(HasProblemProperty, value);
    }

    /// <summary>
    /// Причина проблемы
    /// </summary>
    [Description("Причина проблемы")]
    public string ProblemComment
    {
        get => (string)GetValue(ProblemCommentProperty);
        set => SetValue(ProblemCommentProperty, value);
    }

    /// <summary>
    /// Надо ли сохранять проблемную форму
    /// </summary>
    [Description("Надо ли сохранять проблемную форму")]
    public bool ConfirmSaveProblemDelivery
    {
        get => (bool)GetValue(ConfirmSaveProblemDeliveryProperty);
        // Any change is passed on through ConfirmSaveProblemDeliveryChanged_UpdateCache.
        set => SetValue(ConfirmSaveProblemDeliveryProperty, value);
    }

    /// <summary>
    /// Ключ источника доставки
    /// </summary>
    [Description("Ключ источника доставки")]
    public string SourceKey
    {
        get => (string)GetValue(SourceKeyProperty);
        private set => SetValue(SourceKeyPropertyKey, value);
    }

    /// <summary>
    /// Канал маркетинга
    /// </summary>
    [Description("Канал маркетинга")]
    public IMarketingSource MarketingSource
    {
        get => (IMarketingSource)GetValue(MarketingSourceProperty);
        // This can be set from outside. Its validity appears separately in IsValidMarketingSource,
        // and whether an available channel exists appears in HasAvailableMarketingSource.
        set => SetValue(MarketingSourceProperty, value);
    }

    /// <summary>
    /// Признак валидности выбранного канала маркетинга
    /// </summary>
    [Description("Признак валидности выбранного канала маркетинга")]
    public bool IsValidMarketingSource => (bool)GetValue(IsValidMarketingSourceProperty);

    /// <summary>
    /// Признак, что задан действующий канал маркетинга
    /// </summary>
    [Description("Признак, что задан действующий канал маркетинга")]
    public bool HasAvailableMarketingSource
    {
        get => (bool)GetValue(HasAvailableMarketingSourceProperty);
        // This is set only inside this class.
        private set => SetValue(HasAvailableMarketingSourcePropertyKey, value);
    }

    #endregion
}
}
