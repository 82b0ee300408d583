using System;
using JetBrains.Annotations;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.CertificateOfConformity;
using Brarovo.CashServer.Services.Data.CompoundItems;
using Brarovo.CashServer.Services.Data.CustomerCrm;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Documents.DocumentsCirculations;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Loyalty;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Migrations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.PriceList.Products;
using Brarovo.CashServer.Services.Data.ProductTunning;
using Brarovo.CashServer.Services.Data.ReportSettings;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.Reservation;
using Brarovo.CashServer.Services.Data.Streets;
using Brarovo.CashServer.Services.Data.TimeManagement;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Search;
using Brarovo.CashServer.Services.StopListManagement;
using Brarovo.Common;
using Brarovo.Data;
using static Brarovo.Data.ChequeSale;
using Brarovo.Data.OrderRecall;
using Brarovo.Deployment;
using IxteMex.Common;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Common.Text;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.AdditionalCommandsOperationsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CheckWriteOff;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CheckWriteOff.ProductRecalls;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CheckWriteOff.SaleCheques;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Coupons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Customers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DepartmentTransferOfFunds;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoginAndPinByBarcode;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tables;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.WaitersDebts;
using IxteMex.Controllers.Interfaces;
using IxteMex.Controllers.Interfaces.Kitchen;
using Brarovo.Input.Processors;
using Brarovo.CashServer.Services.Data.Orders.SplitOrders;
using Brarovo.CashServer.Services.Data.QRCode;
using Brarovo.CashServer.Services.Api.Sales;
using Brarovo.CashServer.Services.Data.ClosedOrdersFilter;
using Brarovo.Common.Ui.MvcFramework.Popups;
using JetBrains.Annotations;
using CashRegister = Brarovo.Data.CashRegister;
using CashRegisterCloseEncashmentSetup = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters.CashRegisterCloseEncashmentSetup;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;
using Gender = Brarovo.CashServer.Services.Data.Gender;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;
using RestaurantPrintOption = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters.RestaurantPrintOption;
using Terminal = Brarovo.Data.Terminal;

namespace IxteMex.Controllers.Core.Interfaces
{
    /// <summary>
    /// Interface for navigating between pages and executing Popups for Application
    /// </summary>
    [UsedImplicitly( ImplicitUseTargetFlags.WithMembers )]
    [SuppressMessage( "ReSharper", "MethodOverloadWithOptionalParameter" )]
    public interface IViewManager : IViewManagerBase, IViewManagerForApi
    {
        /// <summary>
        /// Raised when the current screen changes. CurrentScreenCategory reflects the screen after
        /// the change.
        /// </summary>
        event EventHandler<ScreenChangedEventArgs> ScreenChanged;
        /// <summary>
        /// Raised when a progress bar from ExecuteWithProgressBar or ShowProgressBar appears.
        /// </summary>
        event EventHandler ProgressbarShown;
        /// <summary>
        /// Raised when that progress bar goes away. Subscribers should expect it to follow
        /// ProgressbarShown.
        /// </summary>
        event EventHandler ProgressbarClosed;

        /// <summary>
        /// Popup shown event is raised when it's appeared
        /// </summary>
        event EventHandler<PopupChangedEventArgs> PopupShown;

        /// <summary>
        /// Popup closed event is raised when popup is hidden
        /// </summary>
        event EventHandler<PopupChangedEventArgs> PopupClosed;

        /// <summary>Помощник для проверки прав доступа</summary>
        IPermissionChecker PermissionChecker { get; }

        /// <summary>Определитель вызывающего пользователя</summary>
        CallerDeterminator CallerDeterminator { get; }

        /// <summary>Background Runner</summary>
        IBackgroundRunner BackgroundRunner { get; }

        /// <summary>Показать окно внесения/выплаты</summary>
        /// <param name="payInOutType">Тип внесения/выплаты</param>
        /// <param name="exactSum">Точное значение суммы</param>
        /// <param name="infoText">Информационная надпись</param>
        /// <param name="session">Кассовая сессия, если null - будет использована текущая</param>
        /// <param name="counteragent">Контрагент внесения, если нужно задать заранее</param>
        /// <param name="isWaiterDebt">Внесение/выплата из раздела долгов сотрудников</param>
        /// <param name="needCounteragentApprove">Необходимость указания контрагента</param>
        /// <param name="limitSum">Ограничение на введённую сумму</param>
        /// <returns>Введенная сумма (null, если отмена)</returns>
        [UsedImplicitly]
        decimal? ShowPayInOutPopup(IPayInOutType payInOutType, ICafeSession session, IUser counteragent,
            bool needCounteragentApprove,
            bool isWaiterDebt = false, decimal exactSum = 0, string infoText = null, decimal? limitSum = null);

        /// <summary>Механизм перехвата ввода</summary>
        IInputObserver InputEvents { get; }

        /// <summary>Запретить возвращаться к предыдущей странице</summary>
        void DisableGoBack();

        /// <summary>Показать окно редактора настроек отчета</summary>
        /// <param name="property">Параметер</param>
        /// <returns>Введенная сумма (null, если отмена)</returns>
        [UsedImplicitly]
        decimal? ShowNumberReportSettingsPropertyEditPopup(INumberReportSettingsPropertyModel property);
        /// <summary>Показать окно выбора количества гостей</summary>
        /// <returns>Выбранное количество гостей</returns>
        [UsedImplicitly]
        int? ShowGuestCountPopup( bool addinionalOrderPossible = false);

        /// <summary>Показать окно редактирования общего счетчика</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        int? ShowGenericCountPopup( Int32? maxValue, string validationContentTemplate,string title, bool addinionalOrderPossible = false);

        /// <summary>Показать окно редактирования целого значения</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        int? ShowIntegerPopup(string title, Int32? maxValue, Int32? minValue, bool allowZeroValue = false);

        /// <summary>Показать окно редактирования денежного значения</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        decimal? ShowMoneyPopup(string title, decimal minValue = 0, decimal maxValue = 9999999999.999999999m,
                                decimal defaultValue = 0, bool showCurrency = false);

        /// <summary>Показать окно редактирования десятичного значения</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        decimal? ShowDecimalPopup(string title, int precision = 9);

        /// <summary>Показать окно редактирования цифрового значения (в строке)</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        string ShowDigitStringPopup(string title, int maxLength, string defaultValue = null);

        /// <summary>Показать окно настроек группового модификатора</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        DialogResult ShowGroupModifierEditorPopup(IOrderItemGroupModifierProxy groupModifier, IBarcodeProductSearchController barcodeProductSearchController);

        /// <summary>Показать окно выбора даты</summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title = null, string okBtnText = null, string cancelBtnText = null);
        /// <summary>Показать окно выбора даты</summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDatePopup(DateTime selectedDate);
        /// <summary>Показать окно выбора даты. Дату можно выбирать не раньше чем minDate</summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDatePopup(DateTime selectedDate, DateTime minDate);
        /// <summary>Показать окно выбора даты.  Дату можно выбирать в диапазоне (minDate,maxDate)</summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDatePopup(DateTime selectedDate, DateTime minDate, DateTime maxDate);
        /// <summary>Показать окно выбора даты.  Дату можно выбирать в диапазоне (minDate,maxDate)</summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDatePopup( DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null);
        /// <summary>Показать окно выбора времени</summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDateTimePopup(DateTime time, string title);
        /// <summary>Показать окно выбора времени. Время не может быть раньше minDate</summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDateTimePopup(DateTime time, string title, DateTime minDate);
        /// <summary>Показать окно выбора времени. Время не может быть раньше minDate. errMsg - сообщение, которое будет сообщено пользователю при попытке поставить неправильное время</summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDateTimePopup(DateTime time, string title, DateTime minDate, string errMsg);
        /// <summary>Показать окно выбора времени. Время должно быть в определенных границах</summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDateTimePopup(DateTime time, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null);
        /// <summary>Показать окно выбора времени с учетом интервалов доставки </summary>
        /// <returns> Выбранная дата или null, если отмена </returns>
        [UsedImplicitly]
        DateTime? ShowDeliveryDateTimePopup(DateTime time, string title, DateTime minDate, IDeliveryModel model);

        /// <summary>
        /// Returns a dedicated result type, so a cancel cannot be read as a null date the way the
        /// other date popups report it.
        /// </summary>
        [UsedImplicitly]
        DeliveryDateTimeEditDialogResult ShowDeliveryIntervalsDateTimePopup(IDeliveryIntervalsDateTimeEditModel model, string title);

        /// <summary>Показать окно выбора времени</summary>
        /// <returns> Выбранное время или null, если отмена </returns>
        [UsedImplicitly]
        (bool, TimeSpan)? ShowTimePopup(TimeSpan time, TimeSpan timeMin, TimeSpan timeMax, string title, bool resetOption, Func<ITimeSpanEditModel, ValidationResult> validator);
        /// <summary>Показать окно редактирования числа как числа и единицы измерения.</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        decimal? ShowSimpleAmountEditPopup(string title, string name, IMeasuringUnit measuringUnit, decimal initialAmount,
                                           decimal minAmount, decimal maxAmount, bool integralValuesOnly, string hint = null);
        /// <summary>Показать окно редактирования количества блюда</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        decimal? ShowAmountEditPopup(IProduct dish, decimal currentAmount, decimal minimumAmount = 0.001m, decimal maximumAmount = 999.999m, bool isInteger = false, decimal? fractionalMaxValue = null);

        /// <summary>Показать окно выбора количества комбо</summary>
        /// <returns> null, если отмена </returns>
        decimal? ShowAmountEditPopup(IOrderItemComboModel combo);

        /// <summary>
        /// Returns null on cancel. Otherwise the pair holds the entered amount and the selected
        /// container for the product item.
        /// </summary>
        [UsedImplicitly]
        Pair<decimal, IContainer>? ShowAmountEditPopup(IOrderItemProductModel product);

        /// <summary>
        /// The same contract as the product overload, but for a compound item: null on cancel,
        /// otherwise the amount and its container.
        /// </summary>
        [UsedImplicitly]
        Pair<decimal, IContainer>? ShowAmountEditPopup(IOrderItemCompoundModel compound);

        /// <summary>
        /// Returns null on cancel. Otherwise the pair holds the amount and a flag.
        /// canDisablePrintBarcodeLabel controls whether the popup may offer that flag.
        /// </summary>
        [UsedImplicitly]
        Pair<decimal, bool>? ShowAmountEditPopup(IProduct product, decimal amount, bool canDisablePrintBarcodeLabel);

        /// <summary> Показать окно редактирования количества блюда в бланке по инвентаризации.</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        ContainerMeasurementInfo ShowInventoryItemAmountEditPopup(IProduct product, ContainerMeasurementInfo measurementInfo);

        /// <summary>
        /// Either holds an existing compound item to edit or the parameters to create a new one,
        /// never both. The result is the edited or created item.
        /// </summary>
        [UsedImplicitly]
        ICompoundOrderItem ShowCompoundOrderItemEditPopup(Either<ICompoundOrderItem, CompoundItemCreateParams> args, IProductTreeFilter productFilter, IBaseOrder order);

        /// <summary>
        /// Returns null on cancel. Otherwise the pair holds the combo builder together with the
        /// order builder it belongs to.
        /// </summary>
        [UsedImplicitly]
        Pair<IOrderComboBuilder, IBaseOrderBuilder>? ShowComboEditPopup(BaseComboInputParams args, IProductTreeFilter productFilter);

        /// <summary>Отображает часть интерфейса с выбором размера простого продукта комбо.</summary>
        [UsedImplicitly]
        IDisposable ShowComboSimpleProductEditStep(IComboSimpleProductEditModel model);

        /// <summary>Отображает часть интерфейса с выбором устройства сборки продукта комбо.</summary>
        [UsedImplicitly]
        IDisposable ShowComboCompoundProductEditStep(IComboCompoundProductEditModel model, Either<ICompoundOrderItem, CompoundItemCreateParams> args, IProductTreeFilter productFilter, IBaseOrder order, IPopup popup);

        /// <summary>Показать окно редактирования кол-ва времени, оплачиваемого посетителями</summary>
        /// <returns> Булевское, что вернул Попап и введённое количество времени</returns>
        [UsedImplicitly]
        Pair<bool, TimeSpan?> ShowTimePayServiceTimeLimitEditPopup(IOrderItemTimePayServiceModel timePayService);

        /// <summary>
        /// Указать скидку по заказу/всему счету гостя
        /// </summary>
        /// <returns> true, если скидка проставлена </returns>
        [UsedImplicitly]
        bool ShowDiscountPopup(IOrderModel order, IDeliveryModel delivery, ILoyaltyModel loyaltyActions, ILockedObjectsToken token);
        /// <summary>
        /// The cash variant of ShowDiscountPopup. The optional split arguments narrow the discount
        /// to one guest or one split: a null splitByDishInfo, guestId or paymentSplitMode leaves
        /// that narrowing off.
        /// </summary>
        bool ShowDiscountCashPopup(IOrderModel order, IDeliveryModel delivery, ILoyaltyModel loyaltyActions, ILockedObjectsToken token, ISplitByDishInfo splitByDishInfo = null, Guid? guestId = null, PaymentSplitMode? paymentSplitMode = null);
        /// <summary>
        /// Удалить блюдо из заказа
        /// </summary>
        /// <returns>Результат в какой программе удалить блюдо и код причины удаления</returns>
        IRemovalTypeChooseModel ShowRemovalTypeChoosePopup(bool anyItemsForPurchase, bool canCancel = true, string comment = null, bool isFastCancel = false, bool isWriteOffAvailable = true);

        (bool Canceled, IUser Waiter, WriteoffType BlameType) ShowWriteoffTypeChoosePopup(IRemovalTypeChooseModel removalTypeChooseModel, IReadOnlyCollection<IOrderItemModel> itemsForDelete, string userName, string title, Func<IUser, bool> condition);

        /// <summary>
        /// Ввести, сколько банковских чеков нужно напечатать
        /// </summary>
        /// <returns>Выбранное количество кассовых чеков или null, если пользователь нажал кнопку "отмена"</returns>
        [UsedImplicitly]
        int? ShowPriceTicketsCountPopup();

        /// <summary>
        /// Выбрать, какие столики просмотреть
        /// </summary>
        /// <returns>Выбранный список столиков или null, если пользователь нажал кнопку "отмена"</returns>
        [UsedImplicitly]
        TableModelsList ShowTableSelectionPopup(IEnumerable<ITableModel> preselectedTables);

        /// <summary>
        /// Returns null on cancel. Otherwise the pair holds the chosen day and the selected tables.
        /// minDate bounds the day the user may pick.
        /// </summary>
        [UsedImplicitly]
        Pair<DateTime, TableModelsList>? ShowReservesSectionSchema(DateTime day, DateTime minDate, IEnumerable<ITableModel> preselectedTables);

        /// <summary>Перейти в окно открытого заказа без проверки прав, или сделать его выбранным для Самовывоза либо Доставки.</summary>
        /// <param name="orderId">Id открытого заказа</param>
        /// <param name="selectOrderMode">Только выбрать заказ без перехода на него (используется режим выбора заказа для самовывоза/доставки)</param>
        /// <param name="token">Токен блокировки заказа</param>
        void NavigateToOrderEdit(Guid orderId, bool selectOrderMode, ILockedObjectsToken token);

        /// <summary>
        /// Перейти в окно открытого заказа без проверки прав, или сделать его выбранным для Самовывоза либо Доставки
        /// (заказ будет незащищен от одновременного доступа нескольких клиентов)
        /// </summary>
        /// <param name="orderId">Id открытого заказа</param>
        /// <param name="selectOrderMode">Только выбрать заказ без перехода на него (используется режим выбора заказа для самовывоза/доставки)</param>
        /// <param name="keepCurrentStateInHistory">Сохранить текущий вид в истории переходов</param>
        void NavigateToOrderEdit(Guid orderId, bool selectOrderMode, bool keepCurrentStateInHistory = true);

        /// <summary>
        /// Перейти в режим выбора аддитивного блюда, автоматически определяется каким образом подгрузить группы и продукты
        /// (формируется фильтр который определяется в настройках броадкаста)
        /// </summary>
        bool NavigateToAdditionalOperations();

        /// <summary>
        /// Выбрать, как переносить суммы в многокассовом режиме
        /// </summary>
        /// <returns>Выбранное поведение </returns>
        bool? ShowMultiCashRegistersPaymentModeSelectionPopup(IMultiCashRegistersPaymentModeSelectionModel pointOfSaleToSums);

        /// <summary>
        /// Returns whether navigation to the cash page happened, so callers must not assume the
        /// payment screen is open after this call. The token carries the order lock into payment.
        /// The trailing organization parameters are optional and may be left null. The per-Guid
        /// dictionary gives organization details for each key when one payment covers several
        /// entries.
        /// </summary>
        bool TryNavigateToCashPage(
            OrdersPaymentInfo ordersPaymentInfo,
            decimal initialSum,
            IPaymentType initialPaymentType,
            bool checkCanAuthPaymentPermissionAtEnter,
            bool allowGoBack,
            ILockedObjectsToken token,
            DeliveryAdditionalPaymentData deliveryAdditionalPaymentInfo = null,
            OrganizationDetailsInfo organizationDetailsInfo = null,
            IReadOnlyDictionary<Guid,OrganizationDetailsInfo> detailedOrganizationDetailsInfo = null );

         /// <summary>
         /// Like TryNavigateToCashPage, but starts from an order builder instead of prepared
         /// payment info. navigationFromOrderEdit records which screen the call came from.
         /// splitPaymentParentOrderId is set only when this payment is part of a split. A false
         /// result means the cash page was not opened and the caller stays where it is.
         /// </summary>
         bool TryNavigateToCashPageOrBackSafe(
            IBaseOrderBuilder orderBuilder,
            bool checkCanAuthPaymentPermissionAtEnter,
            bool allowGoBack,
            bool navigationFromOrderEdit,
            ILockedObjectsToken token,
            DeliveryAdditionalPaymentData deliveryAdditionalPaymentInfo = null,
            OrganizationDetailsInfo organizationDetailsInfo = null,
            IReadOnlyDictionary<Guid,OrganizationDetailsInfo> detailedOrganizationDetailsInfo = null,
            Guid? splitPaymentParentOrderId = null);

        /// <summary>Перейти на форму просмотра рабочих смен сотрудника</summary>
        /// <param name="employee">сотрудник</param>
        void NavigateToAttendancesEdit(IEmployeeModel employee);

        /// <summary>Показать попап для просмотра рабочих смен сотрудника</summary>
        /// <param name="wizardModel">модель визарда для выбора режима представления</param>
        /// <param name="employee">сотрудник</param>
        void ShowAttendancesEditPopup(IOperationalDayWizardModel wizardModel, IEmployeeModel employee);

        /// <summary>Перейти на экран просмотра бронирований</summary>
        void NavigateToReservesScreenView();

        /// <summary>Перейти на экран описания цветов указателей броней/заказов</summary>
        void NavigateToInfoColorTableView();

        /// <summary>Перейти в окно редактирования/создания брони</summary>
        /// <param name="reserve">Бронь по заказу</param>
        /// <param name="customer">Гость</param>
        /// <param name="token">Токен блокировки заказа</param>
        void NavigateToReserveEdit(IReserveEntity reserve, ICustomerEntity customer, ILockedObjectsToken token = null);

        /// <summary>Перейти в просмотр доставок</summary>
        /// <param name="resetSearchStringAndDataPeriod">Сбрасывать ли строку поиска и период</param>
        /// <param name="disableGoBack">Запретить возвращаться к экрану редактирования заказ</param>
        bool NavigateToDeliveriesScreenView( bool resetSearchStringAndDataPeriod = true, bool disableGoBack = false );

        /// <summary>
        /// An overload that opens the deliveries list with a problem-deliveries filter already
        /// applied. Unlike the bool overload, it does not report whether navigation happened.
        /// </summary>
        void NavigateToDeliveriesScreenView(ProblemDeliveriesFilterInfo problemDeliveriesFilterInfo);

        /// <summary>
        /// Перейти в окно редактирования доставки
        /// </summary>
        /// <param name="order">Заказ-доставка</param>
        /// <param name="customer">Клиент</param>
        /// <param name="fastClose">Признак досрочного закрытия доставки (при нажатии кнопки с поекупкой)</param>
        /// <param name="token">Токен блокировки заказа</param>
        /// <param name="fastCancel">Признак досрочного закрытия доставки (при нажатии кнопки с отменой)</param>
        /// <param name="forceEditMode">Перевести ли доставку в режим редактирования</param>
        bool NavigateToDeliveryEdit(IDeliveryOrderEntity order, ICustomerEntity customer, bool fastClose = false,
                                    ILockedObjectsToken token = null, bool fastCancel = false,
                                    OrderCancelInfo orderCancelInfo = null,
                                    DeliveryEditMode? forceEditMode = null);

        /// <summary>
        /// Показать окно выбора кассы (используется, если в сети есть больше одной кассы,
        /// в случае, когда к кассе можно перейти только за выбранным столом)
        /// </summary>
        /// <param name="registers">Список касс</param>
        /// <param name="showAnyway">Формировать ли окно всегда или только тогда, когда касс больше одной</param>
        /// <returns>Выбранная касса или null, если пользователь нажал кнопку "отмена"</returns>
        [UsedImplicitly]
        ICashRegister ChooseCashRegister(IReadOnlyCollection<ICashRegister> registers, bool showAnyway = false);

        /// <summary>
        /// Показать окно выбора подключенного кассового ящика (используется, когда подключено больше одного),
        /// </summary>
        /// <param name="drawerHolders">Список ящиков</param>
        /// <param name="cashRegister">Касса, для которой выбирается ящик, может быть null</param>
        /// <returns>Выбранный ящик или null, если пользователь нажал кнопку "отмена", если позиция только одна то возвращает ее</returns>
        [UsedImplicitly]
        ICashDrawerHolder ChooseCashDrawer(IReadOnlyCollection<ICashDrawerHolder> drawerHolders, ICashRegister cashRegister);

        /// <summary>
        /// Выбор типа СНО в кассовых чеках
        /// </summary>
        /// <param name="taxationSystems">Список СНО для выбора</param>
        /// <returns> Выбранное СНО, Maybe.Nothing если была нажата кнопка "Отмена" </returns>
        [UsedImplicitly]
        Brarovo.Data.TaxationSystem ChooseTaxationSystem(IReadOnlyCollection<Brarovo.Data.TaxationSystem> taxationSystems);

        /// <summary>
        /// Выбрать, как обрабатывать печать банковских чеков
        /// </summary>
        /// <returns>Выбранное поведение или null, если пользователь нажал кнопку "отмена"</returns>
        [UsedImplicitly]
        IPaymentType ChoosePaymentType(IReadOnlyCollection<IPaymentType> paymentTypes);

        /// <summary>
        /// Выбрать типы оплат и суммы,
        /// если выбраны не все, то точная сумма - null,
        /// если передан бланк даты из меню счета будет !=null
        /// тогда надо будет вернуть значения типов оплат и суммы для формирования бланка.
        /// </summary>
        /// <param name="baseOrder">Заказ даты</param>
        /// <param name="paymentTypes">Типы оплат для выбора</param>
        /// <returns></returns>
        [UsedImplicitly]
        IReadOnlyCollection<(IPaymentType PaymentType, decimal Sum)> ShowSelectPaymentsPopup( IBaseOrder baseOrder, IReadOnlyCollection<IPaymentType> paymentTypes );

        /// <summary>
        /// Показать каталог ценовых категорий
        /// </summary>
        /// <param name="documents">Список каталогов</param>
        /// <param name="selectedDocument">Изначально выбраный каталог (возможно null)</param>
        /// <param name="priceCategory">Ценовая категория, для использования в диалоге. Может быть null</param>
        /// <param name="product">Продукт, для которого производился поиск</param>
        /// <param name="productSize">Размер продукта, для поиска цены</param>
        /// <returns>Выбранный каталог или null, если пользователь нажал кнопку "отмена"</returns>
        [UsedImplicitly]
        Pair<IBasePriceListDocument, IUser>? ShowPriceListDocumentChooserPopup(IList<IBasePriceListDocument> documents, IBasePriceListDocument selectedDocument, IClientPriceCategory priceCategory, IProduct product, IProductSize productSize);

        /// <summary>
        /// Выбор действия по перему заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        [UsedImplicitly]
        void ShowOrderMoveOperationsPopup(IOrderModel order, ILockedObjectsToken token);

        /// <summary>
        /// Показать попап со списком открытых заказов официанта
        /// </summary>
        [UsedImplicitly]
        void ShowAllWaiterOrdersPopup(IWaiterModel waiter);

        /// <summary>
        /// Во всплывающем окне выбрать новое место для заказа
        /// </summary>
        /// <param name="order">Перемещаемый заказ</param>
        /// <returns>Выбранный стол или null, если пользователь нажал кнопку "отмена", либо присутствуют недоступные</returns>
        [UsedImplicitly]
        TableModelsList ShowOrderTableSelectionPopup( IOrderModel order );

        /// <summary>
        /// Показать попап для печати стикеров по продукту
        /// </summary>
        [UsedImplicitly]
        void ShowPrintDeliveryStickersSelectionPopup(IOrderModel order, ICookingOrderItem orderItem, int stickerNumber, int count);

        /// <summary>
        /// Показать детали выхода/прихода
        /// </summary>
        [UsedImplicitly]
        IAttendanceEditModel ShowAttendanceEditPopup(IAttendanceModel attendanceModel, ITimeIntervalModel timeIntervalModel, IUser user);

        /// <summary>Попытаться перейти на пустой экран, если вход/выход на кассу разрешен с рабочего стола пользователя.
        /// Если вход/выход на кассу запрещен - показания пользователю сообщения и при необходимости регистрации
        /// ухода/прихода на смену</summary>
        /// <param name="cashRegister">Касса</param>
        void TryToNavigateToCafeSessionClose(ICashRegister cashRegister);

        /// <summary>
        /// Navigates to the Z-report step of closing the cash session for the given register.
        /// </summary>
        void NavigateToCafeSessionCloseZReport(ICashRegister cashRegister);

        /// <summary>Перейти на пустой экран, если вход/выход на кассу разрешен с рабочего стола пользователя.
        /// Если вход/выход на кассу запрещен - показания пользователю сообщения и при необходимости регистрации
        /// ухода/прихода на смену</summary>
        /// <param name="cashRegister">Касса</param>
        void TryToNavigateToCafeSessionOpen(ICashRegister cashRegister, bool goBackOnFinish);

        /// <summary>
        /// Отобразить окно разделения блюда на гостей (или отмены)
        /// </summary>
        /// <param name="productAmount">Количество блюда</param>
        /// <param name="guestCount">Количество гостей</param>
        /// <param name="displayGuests">Отображать ли даже в одиночном заказе одного гостя</param>
        /// <param name="fractionAmountForbidden">Запретить количество меньшее 1</param>
        [UsedImplicitly]
        ISplitProductResult ShowSplitProductPopup(decimal productAmount, int guestCount, bool displayGuests, bool fractionAmountForbidden);

        /// <summary>
        /// Отобразить окно логина/пароля
        /// </summary>
        /// <param name="loginModel">Модель логина</param>
        void ShowLoginPopup(ILoginModel loginModel);

        /// <summary>
        /// Отобразить окно настройки подключения к серверу
        /// </summary>
        /// <param name="model">Модель настроек подключения</param>
        [UsedImplicitly]
        string ShowServerConnectionCodePopup(IServerConnectionSettingsModel model);

        /// <summary>
        /// Показать попап предоплаты
        /// </summary>
        /// <param name="order">Заказ, выбранный за столиком (либо новый)</param>
        /// <param name="cashRegister">Касса</param>
        /// <param name="showGuestPrepays">Флаг - нужно ли отображать предоплаты гостей</param>
        void ShowPrepayPopup(IBaseOrderBuilder order, ICashRegister cashRegister, ILockedObjectsToken token, bool showGuestPrepays = false);

        /// <summary>
        /// Показать попап частичного накладывания списания (предоплата на официанта)
        /// </summary>
        /// <param name="order">Заказ, выбранный за столиком (либо новый)</param>
        /// <returns>Тип оплаты и сумма списания</returns>
        [UsedImplicitly]
        Pair<IPaymentType, decimal>? ShowPayOnWaiterPopup(IBaseOrderBuilder order);

        /// <summary>
        /// Показать попап предварительного платежа
        /// </summary>
        /// <param name="delivery">Текущая доставка</param>
        /// <param name="selectedItem">Выбранное для внесения предварительного платежа блюдо</param>
        /// <param name="token">Токен блокировки заказа</param>
        /// <param name="deliveryAdditionalPaymentData">Информация о внесении предварительного платежа</param>
        /// <param name="cashRegister">Касса-0 </param>
        /// <param name="organizationDetailsInfo"></param>
        /// <param name="showGuestPrepays">Флаг - нужно ли отображать предоплаты гостей</param>
        /// <returns>true - был сделан предварительный платеж</returns>
        [UsedImplicitly]
        bool ShowPreliminaryPaymentPopup(IDeliveryModel delivery, IPaymentItem selectedItem,
                                         ILockedObjectsToken token,
                                         DeliveryAdditionalPaymentData deliveryAdditionalPaymentData,
                                         ICashRegister cashRegister,
                                         OrganizationDetailsInfo organizationDetailsInfo,
                                         bool showGuestPrepays = false );

        /// <summary>
        /// Показать попап внесения чаевых
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="cashRegister">Касса</param>
        /// <param name="token">Токен блокировки заказа</param>
        [UsedImplicitly]
        void ShowDonationPopup(IBaseOrderBuilder order, ICashRegister cashRegister, ILockedObjectsToken token);

        /// <summary>
        /// Показать попап списком вариантов выбора (например, Да/Нет)
        /// </summary>
        /// <typeparam name="T">Тип варианта выбора</typeparam>
        /// <returns>Выбранный вариант выбора или Nothing, если пользователь нажал кнопку "отмена"</returns>
        [UsedImplicitly]
        Maybe<T> ShowChooserPopup<T>(IChooserModel<T> model, string title, object help = null);

        /// <summary>
        /// Показать попап списком вариантов выбора
        /// </summary>
        /// <typeparam name="T">Тип варианта выбора</typeparam>
        /// <returns>Выбранные варианты выбора или пустой список, если пользователь нажал кнопку "отмена"</returns>
        [UsedImplicitly]
        IReadOnlyList<T> ShowMultipleChooserPopup<T>(IMultipleChooserModel<T> model,
                                                                 string title,
                                                                 object help);

        /// <summary>
        /// Показать попап с редактированием строки со списком
        /// </summary>
        /// <returns>Отредактированный список мульти-значений</returns>
        [UsedImplicitly]
        IList<ICustomerMultiPropertyValueEditModel> ShowMultiPropertyEditPopup(IStringListEditModel model,
                                                                               Func<string, bool> validator,
                                                                               Func<string, string> normalizator);

        /// <summary>
        /// Показать попап выбора причины отмены резерва
        /// </summary>
        /// <param name="isBanquet">Флаг - Банкеты</param>
        /// <returns>Выбранная причина</returns>
        [UsedImplicitly]
        ReserveCancelCause? ShowReserveCancelCausePopup( bool isBanquet);

        /// <summary>
        /// Like ShowReserveCancelCausePopup, but help supplies explanatory text for the case of an
        /// empty order. Returns null on cancel.
        /// </summary>
        [UsedImplicitly]
        ReserveCancelCause? ShowBanquetCancelCauseOnEmptyOrderPopup(string help, bool isBanquet);

        /// <summary>
        /// Показать попап выбора причины отмены доставки и ввода комментария
        /// </summary>
        /// <returns>Выбранная причина</returns>
        [UsedImplicitly]
        ICancelCauseChooseModel ShowDeliveryCancelCausePopup();

        /// <summary>
        /// Returns the edited settings. canCancelSettings controls whether the user may leave
        /// without confirming, and needTimeInterval controls whether an interval is asked for.
        /// </summary>
        [UsedImplicitly]
        EmployeeAttendanceReportSettings ShowEmployeeAttendancesReportSettings(EmployeeAttendanceReportSettings settings, string reportName, bool needTimeInterval, bool canCancelSettings);

        /// <summary>
        /// Edits the settings object in place and returns whether the user confirmed.
        /// canSelectPeriod = false keeps the period fixed.
        /// </summary>
        [UsedImplicitly]
        bool ShowCustomReportSettings(CustomReportSettings settings, string reportName, bool canCancelSettings, bool canSelectPeriod = true);

        /// <summary>
        /// Показать попап выбора кол-ва гостей
        /// </summary>
        /// <param name="minGuestCount">Минимальное кол-во гостей</param>
        /// <returns>Выбранное кол-во гостей</returns>
        int? ShowGuestCountPopup( int minGuestCount );

        /// <summary>
        /// Показать попап выбора количества персон
        /// </summary>
        /// <param name="minGuestCount">Минимальное кол-во гостей</param>
        /// <returns>Выбранное кол-во гостей</returns>
        [UsedImplicitly]
        int? ShowDeliveryGuestCountPopup( int minGuestCount );

        /// <summary>
        /// Показать попап со списком заказов ауттейкера
        /// </summary>
        void ShowWaiterOrdersPopup();

        /// <summary>
        /// Показать список касс в попапе
        /// </summary>
        /// <param name="data">Список касс</param>
        void ShowCashRegistersInfo(IList<ICashRegisterInfoModel> data);

        /// <summary>Перейти на сформированную страницу организации работы с документами.</summary>
        /// <param name="keepCurrentStateInHistory">Сохранить текущее состояние в истории</param>
        [UsedImplicitly]
        void NavigateToDocuments(bool keepCurrentStateInHistory = true);

        /// <summary>
        /// Показать список открытых заказов по всем столикам
        /// </summary>
        /// <param name="showAllOrders">Показать заказы всех официантов, а не только текущего</param>
        void NavigateToCurrentOrdersScreen(bool keepCurrentStateInHistory = true, bool showAllOrders = false);

        /// <summary>
        /// Показать список закрытых заказов по всем столикам
        /// </summary>
        void NavigateToClosedOrders(bool keepCurrentStateInHistory = true);

        /// <summary>
        /// Показать список закрытых заказов по всем столикам
        /// </summary>
        void NavigateToPreliminaryOrders(bool keepCurrentStateInHistory = true);

        /// <summary>
        /// Показать окно поиска прошлого заказа по номеру.
        /// </summary>
        int? ShowPastOrderSearchPopup();

        /// <summary>
        /// selectionMode makes the popup return the chosen order. searchNumber is the number
        /// entered through ShowPastOrderSearchPopup.
        /// </summary>
        IClosedOrderBaseModel ShowPastOrdersPopup(int searchNumber, IEnumerable<IClosedOrderInfoModel> closedOrders, IEnumerable<IPastOrderModel> pastOrders, bool selectionMode);

        /// <summary>
        /// Перейти в меню слияния принтера слипов и кассового ящика
        /// </summary>
        void NavigateToManualLinkCashDrawers();

        /// <summary>Метод показа окна выбора кол-ва ваучеров</summary>
        /// <returns></returns>
        [UsedImplicitly]
        int? ShowVoucherCountPopup(int count);

        /// <summary>Показать окно аутентификации в braratroOffice</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        AuthorizationData ShowBraratroCard51AuthPopup();

        /// <summary>Показать окно аутентификации в braratroOffice через Сертификат Сервера</summary>
        /// <returns> null, если отмена </returns>
        [UsedImplicitly]
        string ShowBraratroCard5CertificateAuthPopup();

        /// <summary>Показать окно аутентификации по фотографии посетителя</summary>
        /// <returns> null, если отмена или не удалось идентифицировать посетителя по фотографии </returns>
        AuthorizationData ShowBraratroCard51AuthByPhotoPopup(bool createGuestIfNotFound);

        /// <summary>Показать окно с информацией о сертификатах и счетах пользователя braratro Card 5.1</summary>
        [UsedImplicitly]
        void ShowBraratroCard51UserWalletsInfo(UserWalletsInfo userWalletsInfo);

        /// <summary>Показать окно информации о сертификате</summary>
        [UsedImplicitly]
        void ShowBraratroCard51CertificateInfo(CertificateInfo certificateInfo);

        /// <summary>
        /// Показать окно диагностики braratroCard 5
        /// </summary>
        void ShowBraratroCard5Diagnostics(BraratroCard5PosState posState);

        /// <summary>Показать окно получения суммы для оплаты гостем сертификатом</summary>
        /// <param name="maxPaymentSum"> Максимальная сумма оплаты </param>
        /// <param name="initialSum"> Начальная сумма (до копеек) </param>
        /// <param name="bonusesSum"> Общая сумма начисленных бонусов (опционально) </param>
        /// <param name="setExactSum"> Указать точную сумму </param>
        /// <returns> Сумма для оплаты (до копеек). Может быть null, если Отмена </returns>
        [UsedImplicitly]
        decimal? ShowBraratroCard51PaymentPopup(decimal maxPaymentSum, decimal initialSum, decimal? bonusesSum, bool setExactSum);

        /// <summary>Показать окно активации сертификата</summary>
        [UsedImplicitly]
        void ShowBraratroCard5CertificateActivationPopup(IBaseOrder order, AuthorizationData authData = null);

        /// <summary>
        /// Returns the entered certificate data, or null on cancel.
        /// </summary>
        [UsedImplicitly]
        string ShowBraratroCard5BindCertificatePopup();

        /// <summary>
        /// initialTimeoutSec sets the starting countdown in seconds for code entry. The result
        /// reports whether verification passed.
        /// </summary>
        [UsedImplicitly]
        bool ShowBraratroCard5CustomerVerificationPopup(IBaseOrder order, string phoneNumber, string verificationCode, int initialTimeoutSec);

        /// <summary>
        /// Перейти на окно формирования X-отсчетов
        /// </summary>
        /// <param name="cashRegister">Касса, для которой формируется отчет (может быть null для Main Network Cash)</param>
        void NavigateToReports(ICashRegister cashRegister);

        /// <summary>
        /// Перейти на окно формирования X-отчета
        /// </summary>
        /// <param name="reports">Доступные отчеты</param>
        /// <param name="selectedReport">Предварительно выбранный отчет</param>
        /// <param name="cashRegister">Касса, для которой формируется отчет (может быть null для Main Network Cash)</param>
        void NavigateToReports(List<IReport> reports, IReport selectedReport, ICashRegister cashRegister);

        /// <summary>Метод замены шаблона X-Отсчета в попап окне операций с кассой Кофемашина.</summary>
        /// <param name="virtualXReportMarkup">Шаблон виртуального X-отчета</param>
        /// <returns></returns>
        void NavigateToXReport([NotNull] XElement virtualXReportMarkup);

        /// <summary>
        /// Перейти на окно выбора блюд и дат в стоп-листе.
        /// В режиме нескольких точек продаж - не доступно. (Буквой М не показывается) 
        /// </summary>
        [UsedImplicitly]
        void NavigateToStopList();

        /// <summary>
        /// The result reports whether the popups were closed. A popup may refuse, so the result can
        /// be false.
        /// </summary>
        [UsedImplicitly]
        bool TryClosePopups();

        /// <summary>
        /// Asks the same question as TryClosePopups without closing anything, so callers can check
        /// before acting.
        /// </summary>
        [UsedImplicitly]
        bool CanClosePopups();
        /// <summary>
        /// Completes a UI lock that was started earlier.
        /// </summary>
        [UsedImplicitly]
        void TryCompleteLockUI();

        /// <summary>
        /// The result reports whether the back step happened. It is false, for example, once
        /// DisableGoBack has been called.
        /// </summary>
        [UsedImplicitly]
        bool TryNavigateBack();
        /// <summary>
        /// Unlike TryNavigateBack, this reports no result to the caller.
        /// </summary>
        [UsedImplicitly]
        void NavigateBack();
        /// <summary>
        /// A variant of NavigateBack for callers that cannot handle a failed back navigation.
        /// </summary>
        [UsedImplicitly]
        void NavigateBackSafe();
        /// <summary>
        /// Locks the UI right away. LockUiByTimer is the time-driven counterpart.
        /// </summary>
        [UsedImplicitly]
        void LockUI();
        /// <summary>
        /// Locks the UI on a timer rather than immediately.
        /// </summary>
        [UsedImplicitly]
        void LockUiByTimer();
        /// <summary>
        /// keepCurrentStateInHistory = false drops the current screen from the back history. The
        /// result reports whether navigation happened.
        /// </summary>
        [UsedImplicitly]
        bool NavigateToRestaurantSectionSchema(bool keepCurrentStateInHistory = true);
        /// <summary>
        /// The same history and result rules as NavigateToRestaurantSectionSchema.
        /// </summary>
        [UsedImplicitly]
        bool NavigateToOrdersByAllTables(bool keepCurrentStateInHistory = true);
        /// <summary>
        /// The same history and result rules, with the orders grouped by waiter.
        /// </summary>
        [UsedImplicitly]
        bool NavigateToOrdersByWaiter(bool keepCurrentStateInHistory = true);
        /// <summary>
        /// The same history and result rules, for tabs grouped by waiter.
        /// </summary>
        [UsedImplicitly]
        bool NavigateToTabsByWaiter(bool keepCurrentStateInHistory = true);
        /// <summary>
        /// Returns to whichever orders view was used last. The result reports whether navigation
        /// happened.
        /// </summary>
        bool NavigateToOrdersLastView();

        /// <summary>
        /// Перейти на окно редактирования FastFood заказа
        /// </summary>
        /// <param name="interactWithCustomerDisplay">Признак необходимости взаимодействия с системным покупательским дисплеем</param>
        /// <param name="lockedObjectsToken">Токен блокировки заказа, если равен null, будет заблокирован пустой заказ</param>
        [UsedImplicitly]
        bool NavigateToOrderEditFastFood(bool interactWithCustomerDisplay = true, ILockedObjectsToken lockedObjectsToken = null);

        /// <summary>
        /// Перейти на окно редактирования FastFood заказа
        /// </summary>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <param name="token">Токен блокировки заказа</param>
        /// <param name="keepCurrentStateInHistory">Сохранить текущее состояние в истории</param>
        bool NavigateToOrderEditFastFood( Guid orderId, ILockedObjectsToken token, bool keepCurrentStateInHistory = true );

        /// <summary>
        /// An overload that takes opened-order info and returns no result, so the caller cannot
        /// tell whether the screen opened.
        /// </summary>
        void NavigateToOrderEditFastFood( IOpenedOrderInfoModel order );

        /// <summary>
        /// Обработчик события кнопки - Вернуться на экран редактирования заказа
        /// </summary>
        [UsedImplicitly]
        void LeaveOrderEditScreen();

        /// <summary>
        /// Показать попап выбора Нового документа
        /// </summary>
        [UsedImplicitly]
        void ShowNewDocumentPopup();

        /// <summary>
        /// Создание списания из диалога Создание менеджма полки.
        /// </summary>
        /// <param name="product">Продукт для добавления в списание</param>
        /// <param name="amount">Количество</param>
        [UsedImplicitly]
        void ShowNewDocumentPopupFromShelfManager( IProduct product, decimal amount );

        /// <summary>
        /// Перейти на окно редактирования документа
        /// </summary>
        /// <param name="documentModel">Модель обрабатываемого документа</param>
        /// <param name="checkPermission">Необходимость проверки прав</param>
        /// <param name="token">Токен блокировки</param>
        [UsedImplicitly]
        void NavigateToDocumentEdit(IDocumentModel documentModel, bool checkPermission, ILockedObjectsToken token);

        /// <summary>
        /// Перейти на окно просмотра обработанного документа
        /// </summary>
        /// <param name="document">Документ для просмотра</param>
        [UsedImplicitly]
        void NavigateToProcessedDocument(IDocumentEntity document);

        /// <summary>
        /// Перейти на страницу персональной информации о пользователе
        /// </summary>
        /// <param name="mustLogoutOnBack">Выйти из аккаунта пользователя при переходе назад с данной страницы.</param>
        [UsedImplicitly]
        void NavigateToUserPersonalPage(bool mustLogoutOnBack);

        /// <summary>
        /// Перейти на страницу персональной информации о пользователе
        /// </summary>
        /// <param name="user">Пользователь для просмотра/редактирования записи о его приходе/уходе</param>
        /// <param name="mustLogoutOnBack">Выйти из аккаунта пользователя при переходе назад с данной страницы.</param>
        [UsedImplicitly]
        void NavigateToUserPersonalPage(IUser user, bool mustLogoutOnBack);

        /// <summary>
        /// Показать попап с сообщениями для текущего пользователя
        /// </summary>
        [UsedImplicitly]
        void ShowMessagesPopup();

        /// <summary>Перейти на страницу просмотра/регистрации приходов/уходов</summary>
        [UsedImplicitly]
        void NavigateToAttendancesViewPage();

        /// <summary>
        /// Показать окно закрытого заказа
        /// </summary>
        /// <param name="closedOrder">заказ для просмотра</param>
        /// <param name="initiallyCheckPermission">проверить ли права перед показом заказа</param>
        /// <param name="keepCurrentStateInHistory">Сохранить текущее состояние для навигации назад</param>
        /// <param name="filteredOrdersNavigation">Список заказов после применения фильтра для навигации между ними на странице закрытого заказа</param>
        [UsedImplicitly]
        void NavigateToClosedOrderDetails(IClosedOrderBaseModel closedOrder, bool initiallyCheckPermission, bool keepCurrentStateInHistory, IReadOnlyObservableCollection<IClosedOrderBaseModel> filteredOrdersNavigation = null);

        /// <summary>
        /// Перейти на страницу мастера замены карты
        /// </summary>
        [UsedImplicitly]
        void NavigateToSubstitutionCardWizard();

        /// <summary>
        /// Показать попап со статусом Фронта
        /// </summary>
        void ShowFrontStatusPopup();

        /// <summary>
        /// Выбрать вариант сдачи.
        /// </summary>
        /// <returns>Выбранный вариант. Maybe.Nothing - если выбор сделан не был.</returns>
        [UsedImplicitly]
        Maybe<TOption> ShowChangePopup<TOption>( string currentCurrencySum, string additionalCurrenciesSum,
                                                 IReadOnlyCollection<(TOption option, string text)> options );

        /// <summary>
        /// Отобразить окно уведомления о том, что главная касса не подключена
        /// </summary>
        [UsedImplicitly]
        bool ShowMainCashUnavialiableWindow();

        /// <summary>
        /// Перейти на страницу входа
        /// </summary>
        [UsedImplicitly]
        bool NavigateToStartPage();

        /// <summary>
        /// Returns false when navigation does not take place. screenFromNavigate may be null, which
        /// leaves the origin screen unset.
        /// </summary>
        bool TryNavigateTo( IScreenToNavigate screenToNavigate, IScreenToNavigate screenFromNavigate = null );

        /// <summary>
        /// Opens the order only when the checks pass, and the bool result reports whether it did.
        /// fastCancel and orderCancelInfo are optional and default to no cancellation. The token is
        /// the lock the caller already holds on this order.
        /// </summary>
        bool NavigateToOrderEditIfPossible( IBaseOrder order, bool keepCurrentStateInHistory, bool interactWithCustomerDisplay, ILockedObjectsToken token, bool fastCancel = false, OrderCancelInfo orderCancelInfo = null );

        /// <summary>
        /// Выполняет указанное действие с отображением прогрессбара
        /// </summary>
        void ExecuteWithProgressBar(Action action, string message, IObservable<string> messages = null, bool canShowAtShutdown = false);

        /// <summary>
        /// The action receives a callback that replaces the progress-bar text while the action
        /// runs. canShowAtShutdown allows the progress bar to appear during shutdown; with
        /// closeProgressBar false it stays up when the action ends, for what the caller shows next.
        /// </summary>
        void ExecuteWithProgressBar(Action<Action<string>> action, string message, bool canShowAtShutdown = false, bool closeProgressBar = true);

        /// <summary>
        /// Выполняет указанную функцию с отображением прогрессбара
        /// </summary>
        TResult ExecuteWithProgressBar<TResult>(Func<Action<string>, TResult> func, string message, bool canShowAtShutdown = false);

        /// <summary>
        /// Выполняет указанную функцию с отображением прогрессбара
        /// </summary>
        TResult ExecuteWithProgressBar<TResult>(Func<TResult> func, string message, IObservable<string> messages = null, bool canShowAtShutdown = false);  

        /// <summary>
        /// Выполняет указанную функцию с отображением прогрессбара
        /// </summary>
        TResult ExecuteWithProgressBar<TResult>(Func<Task<TResult>> funcTask, string message, IObservable<string> messages = null, bool canShowAtShutdown = false);

        /// <summary>
        /// Дожидается окончания указанной задачи с отображенением прогрессбара
        /// </summary>
        void ExecuteWithProgressBar(Task task, string message, IObservable<string> messages = null);
        /// <summary>
        /// Выполняет указанную задачу с отображенением прогрессбара
        /// </summary>
        TResult ExecuteWithProgressBar<TResult>(Task<TResult> task, string message, IObservable<string> messages = null, bool canShowAtShutdown = false);

        /// <summary>
        /// Отображает прогрессбар бесконечно, пока не будет вызван Dispose полученного обьекта
        /// </summary>
        /// <param name="messages">последовательность сообщений, выводящихся на форму, пока отображается прогрессбар</param>
        /// <returns></returns>
        [Obsolete]
        IDisposable ShowProgressBar(IObservable<string> messages);

        /// <summary>
        /// Перейти на экран принудительного завершения кассовой сессии
        /// </summary>
        void NavigateToEmergencyCloseCafeSession();

        /// <summary>
        /// Opens the screen where locks are reset by hand.
        /// </summary>
        void NavigateToManualResetLocks();

        /// <summary>
        /// The context supplies the update progress that the popup shows.
        /// </summary>
        void ShowUpdateProgressPopup(DeploymentUpdateContext context);

        /// <summary>
        /// Opens the barcode editor screen.
        /// </summary>
        void NavigateToBarcodeEditor();

        /// <summary>
        /// The category of the screen currently shown, kept in step with ScreenChanged.
        /// </summary>
        ScreenCategory CurrentScreenCategory { get; }

        /// <summary>
        /// While this is true the UI is held for an upgrade.
        /// </summary>
        bool IsLockedForUpgrade { get; }

        /// <summary>
        /// A step of cash-session closing that shows the reports for the given register.
        /// </summary>
        void NavigateToCafeSessionStepReports(ICashRegister cashRegister);

        /// <summary>
        /// A step of cash-session closing that closes the employee attendances.
        /// </summary>
        void NavigateToCafeSessionStepCloseEmployeeAttendances(ICashRegister cashRegister);

        /// <summary>
        /// Диалоговое окно снятия привязки кассового ящика от кассы.
        /// </summary>
        /// <param name="cafeSession">
        /// Кассовая сессия, в рамках которой происходит снятие/удаление привязки, может принимать значение null,
        /// если сессия ещё не открыта. Такое возможно, если вход на кассу происходит по деловому времени.
        /// </param>
        /// <param name="cashDrawerHolder">Кассовый ящик</param>
        /// <param name="selectedWaiter">Текущий выбранный сотрудник для выбора</param>
        /// <param name="waiters">Список сотрудников, из котрого выбирается инкассатор и кассир</param>
        /// <returns>Флаг, был ли сделан выбор и нажата кнопка ОК.</returns>
        bool ShowUnbindCashDrawer(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser selectedWaiter, IList<IUser> waiters);

        /// <summary>
        /// Окно ввода номера дисконтной карты (перемещено из DiscountCardWizard)
        /// </summary>
        /// <param name="cardRolledHandler">Обработчик прокрутки карты</param>
        /// <returns>Номер карты</returns>
        [CanBeNull]
        string ShowInputDiscountCardNumberPopup(EventHandler<MultiCardRolledEventArgs> cardRolledHandler);

        /// <summary>
        /// Показать попап с отчетом об ошибке
        /// </summary>
        [UsedImplicitly]
        void ShowErrorReport(IMainWindow mainWindow, string exception, string previousSteps, int hResult);

        /// <summary>
        /// Показать попап с изменением остатка продукта в стоп-листе
        /// </summary>
        [UsedImplicitly]
        void ShowStopListProductAmountEditPopup(IProduct product);

        /// <summary>
        /// Показать окно схем сборки
        /// После закрытия обновляет заказ с новыми операциями сборки,
        /// указанные в результате попапа, если были сделаны изменения
        /// </summary>
        [UsedImplicitly]
        bool ShowProductAssemblyChart(IContainingProductAssemblyChartsModel model);

        /// <summary>
        /// Показать окно с доп. операциями по продукту кухни
        /// </summary>
        [UsedImplicitly]
        void ShowKitchenProductActionsPopup(IAllKitchenProductsModel allKitchenProductsModel, IKitchenOrderItemModel productModel, IKitchenScreenController kitchenScreenController);
        /// <summary>
        /// Показать окно с доп. операциями по продукту кухни
        /// </summary>
        [UsedImplicitly]
        void ShowKitchenProductActionsPopup(IAllKitchenProductsModel allKitchenProductsModel, IKitchenItemsGroupModel serveModel, IKitchenScreenController kitchenScreenController);

        /// <summary>
        /// Показать окно с фильтрами для продуктов кухни
        /// </summary>
        [UsedImplicitly]
        void ShowKitchenProductsFilterEditPopup(IAllKitchenProductsModel allKitchenProducts);

        /// <summary>
        /// Shows a notification about a kitchen item that has been updated.
        /// </summary>
        void ShowUpdatedKitchenItemNotification(IKitchenItemNotificationModel updatedKitchenItemNotification);
        /// <summary>
        /// Shows a notification about the cooking time mode.
        /// </summary>
        void ShowCookingTimeModeNotification(ICookingTimeModeNotificationModel model);

        /// <summary>
        /// Перейти на страницу продуктов кухни по ордерам
        /// </summary>
        void NavigateToKitchenProductsByOrder(bool keepCurrentStateInHistory);
        /// <summary>
        /// Перейти на страницу продуктов кухни по подачам
        /// </summary>
        void NavigateToKitchenProductsByServe(bool keepCurrentStateInHistory);
        /// <summary>
        /// Перейти на страницу продуктов кухни по продуктам
        /// </summary>
        void NavigateToKitchenProductsByProducts(bool keepCurrentStateInHistory);
        /// <summary>
        /// Перейти на страницу продуктов кухни по статусу
        /// </summary>
        void NavigateToKitchenProductsByStatus(bool keepCurrentStateInHistory);

        /// <summary>
        /// Показать окно с блюдами кухни для ещё не созданных заказов
        /// </summary>
        [UsedImplicitly]
        void ShowKitchenFutureOrdersItemsPopup(IKitchenFutureOrdersItemsModel model);

        /// <summary>Перейти на экран продуктов кухни</summary>
        void ShowKitchenProductsScreen(bool keepCurrentStateInHistory);
        /// <summary>
        /// Opens the product stocks screen.
        /// </summary>
        void NavigateToProductStocks();
        /// <summary>
        /// Shows the actions available for one product stock entry.
        /// </summary>
        void ShowProductStockActionsPopup(IProductStockModel productStockModel);
        /// <summary>
        /// Shows the popup with the cooked products.
        /// </summary>
        void ShowCookedProductsPopup();
        /// <summary>
        /// requiredCardTrack limits input to one card track. When it is null, any card is accepted.
        /// </summary>
        IGuestUser ShowClientCardInputPopup(string requiredCardTrack = null);
        /// <summary>
        /// The same card-track rule as ShowClientCardInputPopup, but the result is a customer
        /// entity.
        /// </summary>
        ICustomerEntity ShowBraratroCard5ClientCardInputPopup(string requiredCardTrack = null);

        /// <summary>
        /// Disposing the returned object removes the button. Hold on to it for as long as the
        /// button should stay visible.
        /// </summary>
        IDisposable AddPluginConfigButton(string caption, Action action);
        /// <summary>
        /// Switches to the plugin configuration page.
        /// </summary>
        void SelectPluginConfigPage();
        /// <summary>
        /// Switches to the loading state.
        /// </summary>
        void NavigateToLoadingState();
        /// <summary>
        /// Returns false when the switch to the shutdown state is not made.
        /// </summary>
        bool TryNavigateToShutdownState();

        /// <summary>Показать попап выбора существующего заказа для перехода на него.</summary>
        [UsedImplicitly]
        IOpenedOrderInfoModel ShowOpenOrderSelectPopup(IEnumerable<IOpenedOrderInfoModel> boundOrders);

        /// <summary>Показать окно выбора типа заказа.</summary>
        [UsedImplicitly]
        Maybe<IOrderType> ShowOrderTypeSelectPopup(IReadOnlyCollection<IOrderType> availableOrderTypes, IOrderType currentOrderType = null);

        /// <summary>
        /// Returns Nothing on cancel, so currentGender stays unchanged.
        /// </summary>
        [UsedImplicitly]
        Maybe<Gender> ShowGenderSelectPopup(Gender currentGender);

        /// <summary>
        /// Попытаться наладить соединение с лицензионным сервером по указанным лицензируемым модулям.
        /// </summary>
        IDisposable TryGetLicenseConnection(bool showErrorMessage, params int[] moduleIds);

        /// <summary>Показать окно редактирования данных о проблемах намерений доставки</summary>
        /// <param name="hasProblem">Есть ли проблема (статус готовки)</param>
        /// <param name="problemComment">Есть ли проблема (статус готовки)</param>
        /// <param name="rideStatusProblemComment">Есть ли проблема (статус курьера)</param>
        [UsedImplicitly]
        IDeliveryProblemDataEditModel ShowDeliveryProblemDataEditPopup(bool hasProblem, string problemComment, string rideStatusProblemComment);

        /// <summary>Показать окно редактирования списка типов заказов, по которым определяется доступность курьеров</summary>
        /// <param name="availableOrderTypes">Все доступные типы заказов</param>
        /// <param name="preSelectedOrderTypes">Выбранные предварительно типы заказов</param>
        [UsedImplicitly]
        IDeliveryOrderTypeChooserModel ShowDeliveryOrderTypeChooserEditPopup(
            IOrderType[] availableOrderTypes,
            IOrderType[] preSelectedOrderTypes);

        /// <summary>
        /// Показать окно поиска клиента
        /// </summary>
        void ShowCustomerSearchEditPopup();

        /// <summary>
        /// The organization counterpart of ShowCustomerSearchEditPopup.
        /// </summary>
        void ShowOrganizationSearchEditPopup();

        /// <summary>
        /// Returns the edited customer together with the discount card info.
        /// </summary>
        CustomerWithDiscountCardInfo ShowCustomerEditPopup(ICustomerEntity customer);

        /// <summary>
        /// orderBuilder may be null when no order is involved. canUnbindCustomer controls whether
        /// the customer can be unbound from the order.
        /// </summary>
        bool ShowCustomerReadOnlyInfoPopup(ICustomerEntity customer, Permission permission, [CanBeNull] IBaseOrderBuilder orderBuilder, bool canUnbindCustomer);

        /// <summary>
        /// Показать окно поиска корпоративного клиента (с редактированием данных покупателя)
        /// </summary>
        VatInvoiceParameters ShowVatCustomerSearchEditPopup(IBaseOrder baseOrder, string chequeNumber,
            ICafeSession cafeSession, bool isOriginal);


        /// <summary>
        /// Показать попап с реквизитами юр.лица или покупателя
        /// </summary>
        ///  <param name="customer">Модель данных клиента</param>
        /// <param name="canShowCustomerButton">Можно ли вывести кнопку перехода на поиск и редактирования клиентов</param>
        OrganizationDetailsInfo ShowOrganizationDetailsEditPopup(ICustomerEntity customer, bool canShowCustomerButton);

        /// <summary>
        /// Показать окно поиска и создания клиента-покупателя с реквизитами
        /// </summary>
        ExternalCompanyInfo ShowExternalCompanySearchPopup(EInvoiceCountryType eInvoiceCountryType);

        /// <summary>
        /// Показать окно ЭДО
        /// </summary>
        /// <param name="customer">Данные клиента</param>
        /// <param name="canShowCustomersButton">Можно ли вывести кнопку перехода на поиск и редактирования клиентов</param>
        /// <param name="canShowCancelEinvoiceButton">Можно ли отменить ЭДО</param>
        /// <param name="defaultPrintReceiptCheque"></param>
        /// <param name="isExistingCompany">Есть ли информация по организации в реквизитах заказа</param>
        /// <param name="isPrintReceiptChequeVisible"></param>
        /// <param name="isSplitVat">Флаг: Совмещать ли НДС с обычным</param>
        /// <param name="isPaVisible">Выводить ли поле оригинального номера чека для учрежедений</param>
        /// <param name="paCompanyDetails"> Информация по государственной организации </param>
        /// <param name="isSplitVatVisible">Признак того, что опция "Соединить НДС и обычный" видна</param>
        EInvoicePopupResult ShowEInvoiceEditPopup(ICustomerEntity customer, bool canShowCustomersButton,
                                                  bool canShowCancelEinvoiceButton, bool defaultPrintReceiptCheque,
                                                  bool isExistingCompany,
                                                  bool isPrintReceiptChequeVisible = true,
                                                  bool isSplitVat = false,
                                                  bool isPaVisible = false,
                                                  PaCompanyDetails paCompanyDetails = null,
                                                  bool isSplitVatVisible = false);

        /// <summary>
        /// Shows the cash drawer operations for the given register.
        /// </summary>
        void ShowCashDrawerPopup(ICashRegister cashRegister);

        /// <summary>
        /// The last argument is an error message shown to the user, so a failed connection can be
        /// entered again.
        /// </summary>
        IServerConnectionSettingsModel ShowServerConnectionSettings(string serverUrl, string userName, string userPassword, string code, string errorMessage);

        /// <summary>
        /// With isReadonly set, the comment is shown but cannot be edited.
        /// </summary>
        [UsedImplicitly]
        string ShowOrderItemProductCommentPopup(string comment, bool isReadonly);

        /// <summary>
        /// Returns null on cancel. Otherwise the pair holds the price and a string.
        /// orderPricingTime may be null.
        /// </summary>
        [UsedImplicitly]
        Pair<decimal, string>? ShowOrderItemProductOpenPricePopup(IOrderItemProductModel parentProduct, DateTime? orderPricingTime);

        /// <summary>
        /// Edits coupons for the order while it is locked by the token.
        /// </summary>
        [UsedImplicitly]
        void ShowCouponEditPopup( IOrderModel order, ILoyaltyModel loyalty, ILockedObjectsToken token );

        /// <summary>
        /// The result reports whether the referrer was set.
        /// </summary>
        bool ShowCustomerReferrerEditPopup(AuthorizationData customerAuthData, ILoyaltyModel loyalty);

        /// <summary>
        /// Показать попап поиска и редактирования сотрудника
        /// </summary>
        [UsedImplicitly]
        SearchMatches<UserSelectionResult> ShowUserSearchPopup(
            IEnumerable<UserSelectionResult> users,
            SearchAlgorithm<UserSelectionResult> searchAlgorithmFreezed,
            Func<StringSearchModel<UserSelectionResult>, string> getStringSearchDetailedInfo, string title, Func<UserSelectionResult, ValidationResult> validationCallback
        );

        /// <summary>
        /// Показать окно поиска клиента
        /// </summary>
        [UsedImplicitly]
        SearchMatches<ICustomerEntity> ShowCustomerSearchPopup(
            SearchAlgorithm<ICustomerEntity> searchAlgorithmFreezed, Func<StringSearchModel<ICustomerEntity>, string> getStringSearchDetailedInfo,
            string searchString, ISet<Guid> highlightedCustomerIds, string title, string newCustomerButtonTitle, bool isVisibleSkipButton = false,
            Func<StringSearchModel<ICustomerEntity>, bool> whereFunc = null, SearchCustomersType searchCustomersType = SearchCustomersType.All);

        /// <summary>
        /// Показать окно поиска и создания клиента-покупателя
        /// </summary>
        [UsedImplicitly]
        SearchMatches<ICustomerEntity> ShowCustomerSearchWithEditPopup(SearchAlgorithm<ICustomerEntity> searchAlgorithmFreezed,
            Func<StringSearchModel<ICustomerEntity>, string> getStringSearchDetailedInfo,
            string searchString, string title, string newCustomerButtonTitle,
            Func<StringSearchModel<ICustomerEntity>, bool> whereFunc = null);

        /// <summary>
        /// Показать окно поиска и создания организации (юр.лица)
        /// </summary>
        [UsedImplicitly]
        SearchMatches<ICustomerEntity> ShowOrganizationSearchPopup(SearchAlgorithm<ICustomerEntity> searchAlgorithmFreezed,
            Func<StringSearchModel<ICustomerEntity>, string> getStringSearchDetailedInfo,
            string searchString, ISet<Guid> highlightedCustomerIds,
            bool isVisibleSkipButton = false,
            Func<StringSearchModel<ICustomerEntity>, bool> whereFunc = null);

        /// <summary>
        ///  Показать окно поиска и создания организации (юр.лица)
        /// </summary>
        [UsedImplicitly]
        SearchMatches<ICustomerEntity> ShowOrganizationSearchWithEditPopup(SearchAlgorithm<ICustomerEntity> searchAlgorithmFreezed,
            Func<StringSearchModel<ICustomerEntity>, string> getStringSearchDetailedInfo,
            string searchString, Func<StringSearchModel<ICustomerEntity>, bool> whereFunc = null);

        /// <summary>
        /// Показать окно поиска и создания адреса (для доставки)
        /// </summary>
        [UsedImplicitly]
        SearchMatches<IAddressModel> ShowAddressSearchRuDaData(SearchAlgorithm<IAddressModel> searchAlgorithmFreezed, string title, ICustomerModel customer, string buttonCaption);

        /// <summary>
        /// An overload over a given list of IAddress. isAsyncExternalAddressSearch turns on
        /// external address lookup that runs asynchronously.
        /// </summary>
        [UsedImplicitly]
        SearchMatches<IAddress> ShowAddressSearchRuDaData( IEnumerable<IAddress> addresses, SearchAlgorithm<IAddress> searchAlgorithmFreezed,
                                                                    Func<StringSearchModel<IAddress>, string> getStringSearchDetailedInfo,
                                                                    string initialSearchString, string title, ICustomerModel customer, string buttonCaption, bool isVisibleEditButton, bool isSearchLineHidden, bool isVisibleItemEditButton
                                                                    , bool isAsyncExternalAddressSearch
        );

        /// <summary>
        /// The IAddressModel overload. isManuallySearch adds a manual search mode on top of the
        /// options of the IAddress overload.
        /// </summary>
        [UsedImplicitly]
        SearchMatches<IAddressModel> ShowAddressSearchRuDaData(
            IEnumerable<IAddressModel> addresses,
            SearchAlgorithm<IAddressModel> searchAlgorithmFreezed,
            Func<StringSearchModel<IAddressModel>, string> getStringSearchDetailedInfo,
            string initialSearchString, string title, ICustomerModel customer, string buttonCaption, bool isVisibleEditButton, bool isSearchLineHidden, bool isVisibleItemEditButton
            , bool isManuallySearch, bool isAsyncExternalAddressSearch
        );

        /// <summary>
        /// Показать окно поиска кодировок
        /// </summary>
        [UsedImplicitly]
        SearchMatches<EncodingMetadataLookup> ShowEncodingSearchPopup(SearchAlgorithm<EncodingMetadataLookup> searchAlgorithmFreezed, Func<StringSearchModel<EncodingMetadataLookup>, string> getStringSearchDetailedInfo, string searchString, string title);

        /// <summary>
        /// Показать окно поиска и создания адреса (для доставки)
        /// </summary>
        [UsedImplicitly]
        SearchMatches<IAddressModel> ShowAddressSearchPopup(
            IEnumerable<IAddressModel> addresses, SearchAlgorithm<IAddressModel> searchAlgorithmFreezed,
            Func<StringSearchModel<IAddressModel>, string> getStringSearchDetailedInfo);

        /// <summary>
        /// showCity adds the city to the street rows.
        /// </summary>
        SearchMatches<IStreet> ShowStreetSearchPopup(SearchAlgorithm<IStreet> searchAlgorithmFreezed, Func<StringSearchModel<IStreet>, string> getStringSearchDetailedInfo, string initialSearchString, bool showCity);

        /// <summary>
        /// Searches the delivery-zone address bindings, starting from initialSearchString.
        /// </summary>
        SearchMatches<IDeliveryZoneAddressBindingModel> ShowDeliveryZoneSearchPopup(
            IEnumerable<IDeliveryZoneAddressBindingModel> deliveryZoneAddressBindings,
            SearchAlgorithm<IDeliveryZoneAddressBindingModel> searchAlgorithmFreezed,
            Func<StringSearchModel<IDeliveryZoneAddressBindingModel>, string> getStringSearchDetailedInfo,
            string initialSearchString);

        /// <summary>
        /// Searches among the waiters passed in.
        /// </summary>
        SearchMatches<IWaiterModel> ShowWaiterSearchPopup(
            IEnumerable<IWaiterModel> waiters,
            SearchAlgorithm<IWaiterModel> searchAlgorithmFreezed,
            Func<StringSearchModel<IWaiterModel>, string> getStringSearchDetailedInfo);

        /// <summary>
        /// initiallySelectedRegion marks the region that is preselected when the popup opens.
        /// </summary>
        SearchMatches<IRegion> ShowDeliveryRegionSearchPopup(IEnumerable<IRegion> sourceRegions, SearchAlgorithm<IRegion> searchAlgorithmFreezed, Func<StringSearchModel<IRegion>, string> getStringSearchDetailedInfo, IRegion initiallySelectedRegion);

        /// <summary>
        /// initiallySelectedProduct marks the product that is preselected when the popup opens.
        /// </summary>
        SearchMatches<IEgaisProductInfo> ShowEgaisProductSearchPopup(IEnumerable<IEgaisProductInfo> sourceProducts, SearchAlgorithm<IEgaisProductInfo> searchAlgorithmFreezed, Func<StringSearchModel<IEgaisProductInfo>, string> getStringSearchDetailedInfo, IEgaisProductInfo initiallySelectedProduct);

        /// <summary>
        /// Wraps the search result in Maybe, so cancelling the popup is a separate outcome from a
        /// completed search. Callers must check for Nothing before reading the matches.
        /// allowResetCourier lets the popup leave the delivery without a courier, and
        /// getCourierDeliveriesCount supplies a per-user count for display.
        /// </summary>
        Maybe<SearchMatches<ICourier>> ShowCommonCourierSearchPopup(
            IEnumerable<ICourier> sourceCouriers, IDeliveryModel delivery, SearchAlgorithm<ICourier> searchAlgorithmFreezed, Func<IUser, int> getCourierDeliveriesCount, bool allowResetCourier,
            string searchButtonCancelText);

        /// <summary>
        /// selectedSource marks the entry that is preselected.
        /// </summary>
        SearchMatches<IMarketingSource> ShowMarketingSourceSearchPopup(IEnumerable<IMarketingSource> source, SearchAlgorithm<IMarketingSource> searchAlgorithmFreezed, Func<StringSearchModel<IMarketingSource>, string> getStringSearchDetailedInfo, IMarketingSource selectedSource);

        /// <summary>
        /// selectedCity marks the entry that is preselected.
        /// </summary>
        SearchMatches<ICity> ShowCitySearchPopup(IEnumerable<ICity> sourceCities, SearchAlgorithm<ICity> searchAlgorithmFreezed, Func<StringSearchModel<ICity>, string> getStringSearchDetailedInfo, ICity selectedCity);

        /// <summary>
        /// selectProductFunc, when it is not null, decides whether a found product can be picked.
        /// switchBetweenSearches lets the user move between search modes. onProductSelected, when it is
        /// not null, is called with each product picked (null when none) and keeps the popup open while
        /// needAdding is set; showModifiers offers modifiers too, priced by productPriceProvider when
        /// useProductPriceProviderModifierPrices is set.
        /// </summary>
        FoundProductInfo ShowProductSearchPopup( IProductTreeFilter filter, IProductPriceProvider productPriceProvider, bool advancedSearch = false, bool switchBetweenSearches = true, bool needBarcodeProductSearch = false, Func<IProductModel, bool> selectProductFunc = null,
            bool showModifiers = false, bool needAdding = false, bool useProductPriceProviderModifierPrices = false, Func<IProductModel, bool> onProductSelected = null );

        /// <summary>
        /// excludeCustomerIds keeps the cards of these customers out of the results.
        /// </summary>
        SearchMatches<CustomerDiscountCard> ShowCustomerDiscountCardSearchPopup(IEnumerable<CustomerDiscountCard> cards, SearchAlgorithm<CustomerDiscountCard> searchAlgorithmFreezed, Func<StringSearchModel<CustomerDiscountCard>, string> getStringSearchDetailedInfo, Guid[] excludeCustomerIds);
        /// <summary>
        /// Searches among the discount types passed in.
        /// </summary>
        SearchMatches<ICardDiscountType> ShowCardDiscountTypeSearchPopup(IEnumerable<ICardDiscountType> discountTypes, SearchAlgorithm<ICardDiscountType> searchAlgorithmFreezed, Func<StringSearchModel<ICardDiscountType>, string> getStringSearchDetailedInfo);

        /// <summary>
        /// Searches among the price categories passed in.
        /// </summary>
        SearchMatches<IClientPriceCategory> ShowPriceCategorySearchPopup(IEnumerable<IClientPriceCategory> priceCategories, SearchAlgorithm<IClientPriceCategory> searchAlgorithmFreezed, Func<StringSearchModel<IClientPriceCategory>, string> getStringSearchDetailedInfo);

        /// <summary>
        /// Показать окно Создания/Редактирования карты ул.
        /// </summary>
        [UsedImplicitly]
        CreateNewStreetModel ShowStreetEditPopup(string streetName);

        /// <summary>
        /// Показать окно Создания/Редактирования карты ул.
        /// </summary>
        [UsedImplicitly]
        CreateNewAddressModel ShowAddressEditPopup(IAddressModel address, string title);

        /// <summary>
        /// Перейти в окно просмотра долгов сотрудников
        /// </summary>
        [UsedImplicitly]
        bool NavigateToWaitersDebts();

        /// <summary>
        /// Показать окно поиска/выбора причины включения в чёрный список гостя 
        /// </summary>
        bool ShowCustomerBlackListInfoEditPopup(ICustomerBlackListInfoEditModel customerBlackListInfoEditModel);

        /// <summary>
        /// Показать окно с предупреждением того, что пользователь в ЧС
        /// </summary>
        bool ShowCustomerInBlackListWarningPopup(ICustomerInBlackListWarningModel customerInBlackListWarningModel);

        /// <summary>
        /// Показать окно c Отзывом о госте и оценкой "Я доставлю ему каждый день"
        /// </summary>
        ICustomerAdditionalInfoModel ShowCustomerAdditionalInfoPopup(ICustomerModel customerModel);

        /// <summary>
        /// Opens the configuration of reader devices.
        /// </summary>
        void ShowReaderDevicesConfig();
        /// <summary>
        /// Edits one reader device.
        /// </summary>
        [UsedImplicitly]
        void ShowEditReaderDevice(ReaderDevice readerDevice);
        /// <summary>
        /// Key presses are paused until the returned object is disposed.
        /// </summary>
        [UsedImplicitly]
        IDisposable PauseKeyPress();

        /// <summary>
        /// Shows a preliminary order without a target order.
        /// </summary>
        void ShowPreliminaryOrderPopup( IPreliminaryOrder preliminaryOrder );

        /// <summary>
        /// Shows a preliminary order against a target order, while that order is locked by the
        /// token.
        /// </summary>
        void ShowPreliminaryOrderPopup( IPreliminaryOrder preliminaryOrder, IOrderModel targetOrder, ILockedObjectsToken token );

        /// <summary>
        /// Сбрасывает кэш вьюх
        /// </summary>
        [UsedImplicitly]
        void ResetViewCache();

        /// <summary>
        /// The optional arguments default to no email and no previous info. needPrintReceipt asks
        /// for a printed receipt as well.
        /// </summary>
        ChequeAdditionalInfo ShowChequeAdditionalInfoPopup( ChequeReceiveType chequeOptions, string chequeDefaultEmail = null, ChequeAdditionalInfo chequeInfo = null, bool isVirtualCashRegister = false, bool needPrintReceipt = false );
        /// <summary>
        /// The barcode search controller is optional.
        /// </summary>
        void ShowEgaisMarkUnsealModelPopup( IBarcodeProductSearchController barcodeProductSearchController = null );

        /// <summary>
        /// Opens the list of incoming EGAIS invoices.
        /// </summary>
        [UsedImplicitly]
        void NavigateToEgaisIncomingInvoices();

        /// <summary>
        /// Opens one incoming EGAIS invoice for editing.
        /// </summary>
        void NavigateToEgaisIncomingInvoiceEdit(IEgaisIncomingInvoiceInfoModel invoice);

        /// <summary>
        /// Перейти на экран редактирования ЕГАИС марок накладной, у которых индивидуальное подтверждение
        /// </summary>
        void NavigateToEgaisIncomingInvoiceItemEdit(IEgaisIncomingInvoiceItemInfoModel item, EgaisMarkConfirm markConfirm);
        
        /// <summary>
        /// Shows the status info of an EGAIS invoice.
        /// </summary>
        void ShowEgaisInvoiceStatusInfo( IEgaisInvoiceStatusInfo egaisInvoiceStatusInfo );

        /// <summary>
        /// excludedGuests cannot be chosen as targets. canMoveGuestToNewOrder allows moving a guest
        /// into a new order.
        /// </summary>
        IMoveDishesToAnotherGuestResultsModel ShowMoveDishesToAnotherGuestPopup(IBaseOrderEntity order, ILockedObjectsToken token,
            bool canMoveGuestToNewOrder, IBaseOrderGuest selectedGuest, IReadOnlyCollection<IBaseOrderGuest> excludedGuests);

        /// <summary>
        /// The choice is made within the given cash session.
        /// </summary>
        bool ShowIsCancellationChooser( ICafeSession cafeSession );

        /// <summary>
        /// The correction cheque screen for the FFD variant.
        /// </summary>
        void NavigateToCorrectionChequeFfd10(ICashRegister cashRegister);

        /// <summary>
        /// The general correction cheque screen for the given register.
        /// </summary>
        void NavigateToCorrectionCheque(ICashRegister cashRegister);

        /// <summary>
        /// isBuyChequeMode switches the screen into buy-cheque mode.
        /// </summary>
        void NavigateToReturnProducts( ICashRegister cashRegister, IClosedOrderBaseModel order, bool isBuyChequeMode = false);

        /// <summary>
        /// Opens the list of orders in the current cash session.
        /// </summary>
        void NaviateToCurrentCafeSessionOrdersScreen();

        /// <summary>
        /// Shows one order of the current session by its id.
        /// </summary>
        void ShowCurrentCafeSessionOrderDetailsPopup( Guid orderId );

        /// <summary>
        /// Shows the additional operations for a product return.
        /// </summary>
        void ShowReturnProductsAdditionalOperationsPopup( IReturnProductsModel model );

        /// <summary>
        /// Nothing means the user cancelled, and the type passed in stays in force. The select
        /// popups below follow the same rule.
        /// </summary>
        Maybe<CorrectionReason> ShowCorrectionChequeTypeSelectPopup( CorrectionReason currrentType );

        /// <summary>
        /// Only the options passed in are offered. With an empty params array, no option is
        /// offered.
        /// </summary>
        Maybe<FfdDocumentType> ShowFfdDocumentTypeSelectPopup(FfdDocumentType currentOperation, params FfdDocumentType[] options);

        /// <summary>Показать окно выбора действия для чека коррекции</summary>
        Maybe<ChequeTransferType> ShowCorrectionChequeTransferTypeSelectPopup( ChequeTransferType currentTransferType );

        /// <summary>
        /// Only the tax rates passed in are offered.
        /// </summary>
        Maybe<CorrectionChequeTaxRate> ShowCorrectionChequeTaxRateSelectPopup(CorrectionChequeTaxRate currentTaxRate, IEnumerable<CorrectionChequeTaxRate> taxRates);

        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<CorrectionChequePaymentType> ShowCorrectionChequePaymentTypeSelectPopup( CorrectionChequePaymentType currentPaymentType );

        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<CorrectionChequeTaxSystemType> ShowCorrectionChequeTaxSystemTypeSelectPopup( CorrectionChequeTaxSystemType currentTaxSystemType );

        /// <summary>
        /// Only the types passed in are offered.
        /// </summary>
        Maybe<ReaderDeviceType> ShowReaderDeviceTypeSelectPopup( IEnumerable<ReaderDeviceType> availableTypes, ReaderDeviceType currentReaderDeviceType );

        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<ApplicationReaderDevice> ShowReaderDeviceApplicationDeviceSelectPopup( IList<ApplicationReaderDevice> applicationDevices, ApplicationReaderDevice currentDevice );

        /// <summary>
        /// Only the locales passed in are offered.
        /// </summary>
        Maybe<BrarovoLocale> ShowLangSelectPopup(IEnumerable<BrarovoLocale> availableTypes, string title);

        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<ReaderDeviceCaseConversion> ShowReaderDeviceCaseConversionSelectPopup( ReaderDeviceCaseConversion currentCaseConversion );

        /// <summary>
        /// Показать попап выбора плагина 
        /// <image src="../Resources/API3.8/ShowPluginActionForPastOrderSelectPopup.png" alt="иконка" style="float:left" />
        /// </summary>
        /// <param name="pluginActions">Список плагинов</param>
        /// <returns>
        /// true - действие выполнено
        /// false - действие не выполнено
        /// </returns>
        Maybe<IPluginButton<(Guid, ICashRegister), IScreenToNavigate>> ShowPluginActionForPastOrderSelectPopup( IReadOnlyCollection<IPluginButton<(Guid, ICashRegister), IScreenToNavigate>> pluginActions );
        
        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<Terminal> ShowScalesTerminalSelectPopup( IList<Terminal> terminals, Terminal currentTerminal );

        /// <summary>
        /// currentDriver is an int, unlike the item type in the list.
        /// </summary>
        Maybe<IScaleItem> ShowScalesDriverSelectPopup(
            IList<IScaleItem> drivers, int currentDriver );

        /// <summary>
        /// Nothing on cancel. A null popupTitle leaves the title unset.
        /// </summary>
        Maybe<int> ShowNumberSelectPopup(IList<int> numbers, int currentNumber, string popupTitle = null);
        /// <summary>
        /// The same contract as ShowNumberSelectPopup, for strings.
        /// </summary>
        Maybe<string> ShowStringSelectPopup(IList<string> strings, string currentString, string popupTitle = null);

        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<SerialPortFlowControl> ShowPrinterFlowControlTypeSelectPopup(IEnumerable<SerialPortFlowControl> flowControlTypes, SerialPortFlowControl currentflowControlType);
        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<PrintOrientation> ShowPrinterPrintOrientationTypeSelectPopup(IEnumerable<PrintOrientation> printOrientationTypes, PrintOrientation currentPrintOrientationType);
        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<CheckwayProduct> ShowPrinterProductIdSelectPopup(IEnumerable<CheckwayProduct> productIds, CheckwayProduct currentProductId);

        /// <summary>
        /// productScale gives the sizes. The stop list is taken into account for the sizes offered.
        /// </summary>
        IProductSize ShowProductSizeWithStopListChooser( IProduct product,
            IEnumerable<IProductSize> availableSizes, IProductScale productScale );

        /// <summary>
        /// Chooses one of the combo sizes passed in.
        /// </summary>
        IProductSize ShowComboSizeChooser(IReadOnlyCollection<IProductSize> sizes);

        /// <summary>
        /// Перейти на страницу с настройками оборудования
        /// </summary>
        void NavigateToHardwareSetup();

        /// <summary>Перейти на страницу редактирования оборудования</summary>
        /// <param name="device">Оборудование для редактирования</param>
        void ShowHardwareEdit(IHardwareInfo device);

        /// <summary>
        /// Показать окно для связи касса-ящик
        /// </summary>
        /// <param name="cashRegister">Касса</param>
        /// <param name="cashDrawers">Список ящиков</param>
        /// <returns>Сопоставленная пара (касса, ящик)</returns>
        IManageCashDrawersModel ShowManageCashDrawersPopup(CashRegister cashRegister, ObservableCollection<CashDrawerHolder> cashDrawers);

        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<CourierSettlementType> ShowCashRegisterCourierSettlementPopup(CourierSettlementType currentCourierSettlement);

        (CommodityMarkState State, ICommodityMarkInfo Mark, List<string> IntermediateMarkBarcodes) ShowCommodityMarkEdit(
          IBaseOrder order,
          IDishOrderEntry dishOrderEntry,
          IProductOrderItem parentOrderItem,
          IProductTreeFilter productTreeFilter,
          bool canBeIgnored,
          bool isDeleteMark,
          IReadOnlyCollection<string> intermediateMarkBarcodes,
          IBarcodeProductSearchController barcodeProductSearchController = null,
          bool isSingleScanMode = true,
          int minMarksCount = 0,
          int maxMarksCount = 0);

        (CommodityMarkState State, ICommodityMarkInfo Mark, List<string> IntermediateMarkBarcodes) ShowCommodityMarkEdit(
            ICorrectionChequeItemModel correctionChequeItemModel,
            IBarcodeProductSearchController barcodeProductSearchController = null,
            IReadOnlyList<ICorrectionChequeItemModel> correctionChequeItems = null,
            bool isDeleteMark = false,
            int minMarksCount = 0,
            int maxMarksCount = 0);

        (CommodityMarkState State, ICommodityMarkInfo Mark, List<string> IntermediateMarkBarcodes) ShowCommodityMarkEdit(
          IClosedOrderBaseModel order,
          IProduct returnProduct,
          IBarcodeProductSearchController barcodeProductSearchController = null);

        /// <summary>
        /// Nothing on cancel.
        /// </summary>
        Maybe<UploadScheme> ShowCashRegisterUploadSchemeSelectPopup(UploadScheme currentUploadScheme);

        /// <summary>
        /// Only the versions passed in are offered.
        /// </summary>
        Maybe<OfdVersion> ShowCashRegisterOfdVersionSelectPopup( IEnumerable<OfdVersion> availableOfdVersions, OfdVersion currentOfdVersion );

        /// <summary>
        /// Only the models passed in are offered.
        /// </summary>
        Maybe<CashRegisterModelInfo> ShowCashRegisterModelSelectPopup(
            IEnumerable<CashRegisterModelInfo> availableModels, CashRegisterModelInfo currentModelInfo );

        /// <summary>
        /// Only the options passed in are offered.
        /// </summary>
        Maybe<CashDrawerOptions> ShowCashRegisterCashDrawerOptionsSelectPopup(
            IEnumerable<CashDrawerOptions> availableCashDrawerOptions,
            CashDrawerOptions currentCashDrawerOptions );

        /// <summary>Показать окно выбора СНО кассы</summary>
        /// <param name="currentTaxationSystem">Текущая выбранная СНО</param>
        [UsedImplicitly]
        Maybe<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters.TaxationSystem> ShowCashRegisterTaxationSystemSelectPopup(IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters.TaxationSystem currentTaxationSystem);

        /// <summary>
        /// Показать попап для выбора расчётной схемы НДС
        /// </summary>
        /// <param name="currentTaxCategory">Текущая расчетная схема</param>
        /// <returns>Расчетная схема, если сделан выбор, Maybe.Nothing если не сделан</returns>
        [UsedImplicitly]
        Maybe<ITaxCategory> ShowTaxCategorySelection(Maybe<ITaxCategory> currentTaxCategory);

        /// <summary>
        /// Показать окно выбора стратегии печати по блюдам кассового ресторана
        /// </summary>
        /// <param name="restaurantPrintOption">Способ печати, если его не изменили, то текущий тип печати</param>
        /// <returns>Текущий тип печати, если его не изменили, иначе новый выбранный тип печати</returns>
        [UsedImplicitly]
        Maybe<RestaurantPrintOption> ShowCashRegisterRestaurantPrintOptionSelectPopup(
            RestaurantPrintOption restaurantPrintOption );
        
        /// <summary>
        /// Nothing on cancel, so the current setup stays in force.
        /// </summary>
        Maybe<CashRegisterCloseEncashmentSetup> ShowCashRegisterCloseEncashmentSetupPopup(
            CashRegisterCloseEncashmentSetup currentCloseEncashmentSetup );

        /// <summary>
        /// Shows the info for an item of an order.
        /// </summary>
        void ShowFullProductInfoPopup( IOrderItemModel orderItemModel );

        /// <summary>
        /// An overload that also shows the allergen groups passed in.
        /// </summary>
        void ShowFullProductInfoPopup( IProduct product, IEnumerable<IAllergenGroup> allergenNames  );
        /// <summary>
        /// An overload that shows the product alone, with no allergens passed in.
        /// </summary>
        void ShowFullProductInfoPopup( IProduct orderProduct );

        /// <summary>
        /// Shows the tech support popup.
        /// </summary>
        [UsedImplicitly]
        void ShowTechSupportPopup();

        /// <summary>
        /// Показать попап настроек автозакрытия после оплаты
        /// </summary>
        void ShowAlertsPopup(ITableModel model);

        /// <summary>
        /// Показать попап со списком типов счета-фактуры
        /// </summary>
        Maybe<PaCompanyDocumentType> ShowPublicAdministrationDocumentTypeSelectPopup(
            IReadOnlyCollection<PaCompanyDocumentType> avaliablePaCompanyDocumentTypes,
            PaCompanyDocumentType currentPaCompanyDocumentType);

        /// <summary>
        /// Показать попап настроек стоп-листа
        /// </summary>
        void ShowStopListSettings();

        /// <summary>
        /// Показать окно возврата кухни
        /// </summary>
        /// <returns>Результат</returns>
        Maybe<IKzRefundChequeInfoModel> ShowKzRefundForm();

        /// <summary>
        /// Показать попап фильтра по типу доставки, является открыт или закрыт чек
        /// </summary>
        /// <returns>Результат работы</returns>
        ClosedOrdersFilterPopupResult ShowClosedOrdersFilterPopup(
            bool isCurrentGroup,
            OrderServiceTypes orderTypes,
            Dictionary<OrderServiceTypes, string> orderTypesFilterOptions);

        /// <summary>
        /// Показать попап настроек доставки
        /// </summary>
        void ShowDeliverySettings();
    }
}
