using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using Brarovo.Common.Ui;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Search;
using Brarovo.Controllers;
using Brarovo.Data;
using Brarovo.Deployment;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuantityChanger;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ReturnProducts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.ExternalCompany;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VatInvoice;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VoIP;
using IxteMex.Common.Ui.MvcFramework.SearchStringAdapters;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces.Kitchen;
using IxteMex.Controllers.Interfaces.Settings;
using IxteMex.Controllers.Interfaces.VoIP;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Kitchen;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Factory for every screen and popup controller of the terminal. Most methods return
    /// IDisposable, so whoever asks for a controller owns it and disposes it when the screen or
    /// popup closes. The factory is itself IDisposable, which ties the controllers it keeps to its
    /// own lifetime.
    /// </summary>
    public interface IControllerFactory : IDisposable 
    {


        #region IAdditionalOperationsController Members

        /// <summary>
        /// Returns a keyboard controller rather than a bare IDisposable, so the caller can route
        /// key input to it as well as dispose it.
        /// </summary>
        IKeyboardController GetAdditionalOperations(IAdditionalOperationsModel model);

        #endregion


        /// <summary>
        /// Takes no model, so whatever state it needs has to come from outside the call.
        /// </summary>
        IUserOperationController GetUserOperation();


        #region IPayInOutController Members

        /// <summary>
        /// isWaiterDebt and limitSum change how the pay-in/out popup behaves. limitSum is nullable,
        /// and null means the caller sets no limit.
        /// </summary>
        IDisposable GetPayInOut(IPayInOutModel model, IPopup popup, bool isWaiterDebt, decimal? limitSum);

        #endregion

        #region ITablesController Members

        /// <summary>
        /// Takes no arguments, so the tables screen is built from state the factory already holds.
        /// </summary>
        IDisposable GetTables();

        #endregion

        #region IOrdersBySectionController Members

        /// <summary>
        /// Takes no arguments, like GetTables, so the caller gets only a disposable handle back.
        /// </summary>
        IDisposable GetOrdersBySection();

        /// <summary>
        /// Keyboard navigation over tables is a separate controller from the screen itself, so a
        /// caller that wants both creates and disposes both.
        /// </summary>
        IKeyboardController GetTablesNavigation();

        #endregion      



        #region IAllWaiterOrdersController Members

        /// <summary>
        /// Полное управление заказами всех официантов
        /// </summary>
        IDisposable GetAllWaiterOrders(IAllWaiterOrdersModel model, IPopup popup);

        #endregion

        #region ILoginController Members

        /// <summary>
        /// Получить контроллер авторизации пользователя.
        /// <param name="model">Модель авторизации</param>
        /// <return>контроллер</return>
        /// </summary>
        IKeyboardController GetLogin(ILoginModel model, IInputObservable inputEvents);

        #endregion

        #region IOrderEditController

        /// <summary>
        /// Создать новый контроллер редактирования заказов.
        /// </summary>
        /// <param name="menu">Модель меню</param>
        /// <param name="order">Модель заказа</param>
        /// <param name="productSearch">Модель поиска по номенклатуре</param>
        /// <returns></returns>
        IOrderEditController GetOrderEdit(IMenuModel menu, IOrderModel order, IProductSearchModel productSearch, ILockedObjectsToken token, IInputObservable inputEvents);

        #endregion

        #region IDocumentsController

        /// <summary>
        /// Unlike GetOrderEdit, the lock token comes after inputEvents here. Positional callers
        /// must keep this order.
        /// </summary>
        IDisposable GetDocumentEdit(IDocumentEditModel document, IInputObservable inputEvents, ILockedObjectsToken token);

        /// <summary>
        /// Получить контроллер операций над документами.
        /// </summary>
        /// <returns></returns>
        IDocumentOperationsController GetDocumentOperations();

        #endregion

        #region IClosedOrderDetailsController Members

        /// <summary>
        /// Создать контроллер для страницы с информацией о закрытом заказе
        /// </summary>
        /// <param name="model">Модель детальной информации о заказе</param>
        /// <returns></returns>
        IDisposable GetClosedOrderDetails(IClosedOrderDetailsViewModel model, ILockedObjectsToken token, IClosedOrderRemovingObserveController removingObserveController = null);

        /// <summary>
        /// Overload of the method above for a delivery that has a closed order.
        /// removingObserveController is optional in both, and callers that pass nothing get null.
        /// </summary>
        IDisposable GetClosedOrderDetails(IDeliveryWithClosedOrder model, ILockedObjectsToken token, IClosedOrderRemovingObserveController removingObserveController = null);

        #endregion

        #region IRemovedOrderItemsController Members

        /// <summary>
        /// condition is evaluated per IUser. The signature alone does not say what a false result
        /// leads to.
        /// </summary>
        IDisposable GetOrderItemsWriteoffTypeChoose(IWriteoffTypeChooseModel model, string title, Func<IUser, bool> condition, IPopup popup);

        /// <summary>
        /// Removal-type choice shares this region with writeoff-type choice but takes no title or
        /// user condition.
        /// </summary>
        IDisposable GetOrderItemsRemovalTypeChoose(IRemovalTypeChooseModel model, IPopup popup);

        #endregion

        #region IModelNumpadController Members

        /// <summary>
        /// Popup numpad for date input. The popup is passed in, so its lifetime belongs to the
        /// caller.
        /// </summary>
        IDisposable GetDateNumpad(IDateNumpadModel model, IPopup popup);

        #endregion

        #region IOrderCancelController Members

        /// <summary>
        /// Cancel-cause choice for an order, shown in a popup the caller owns.
        /// </summary>
        IDisposable GetOrderCancelCauseChoose(ICancelCauseChooseModel model, IPopup popup);

        #endregion

        #region IGenericNumpadController Members

        /// <summary>
        /// Создать контроллер цифровой клавиатуры.
        /// </summary>
        /// <param name="model">Модель управления вводом данных с цифровой клавиатуры.</param>
        /// <returns></returns>
        IDisposable GetGenericNumpad(IGenericNumpadModel model, IPopup popup);

        #endregion


        #region IGroupModifierEditorController Members

        /// <summary>
        /// The barcode search controller is passed in rather than created here. The caller keeps
        /// ownership and may share one instance between this editor and other controllers.
        /// </summary>
        IGroupModifierEditorController GetGroupModifierEditor(IOrderItemGroupModifierProxy model, IBarcodeProductSearchController barcodeProductSearchController, IPopup popup);

        #endregion
        #region IOrderMoveController Members

        /// <summary>
        /// Needs the lock token because move operations change the order. GetOrderTableSelection
        /// below takes none.
        /// </summary>
        IDisposable GetOrderMoveOperationsPopup(IPopup popup, IOrderModel order, ILockedObjectsToken token);

        /// <summary>
        /// Table choice for moving an order. No lock token is passed, so the caller holds whatever
        /// lock is needed.
        /// </summary>
        IDisposable GetOrderTableSelection(IPopup popup, IOrderModel order);

        #endregion

        #region ITableSelectionController Members

        /// <summary>
        /// Создать контроллер для выбора столов.
        /// </summary>
        /// <param name="model">Модель схемы зала.</param>
        /// <param name="preselectedTables">Предварительно выбранные столы.</param>
        /// <returns>Экземпляр контроллера для выбора столов.</returns>
        IDisposable GetTableSelection(IPopup popup, ISectionSchemaModel model, IEnumerable<ITableModel> preselectedTables);

        #endregion

        #region IPersonalInformationController Members

        /// <summary>
        /// onRefresh is a callback to the caller. This signature does not say when the controller
        /// invokes it.
        /// </summary>
        IUserPersonalPageController GetUserPersonalPage(IPersonalInformationModel model, Action onRefresh);

        #endregion

        #region IWaiterWizardController Members

        /// <summary>
        /// isActiveVerifyAttendances is passed in explicitly rather than read by the factory, so
        /// each caller decides whether attendance checks apply when the session is opened.
        /// </summary>
        IOpenCafeSessionController GetOpenCafeSession(IOpenCafeSessionWizardModel model, bool isActiveVerifyAttendances);

        /// <summary>
        /// forceCloseSessionStep selects a ForceCloseCafeSessionMode. As with opening, the
        /// attendance-check flag comes from the caller.
        /// </summary>
        ICafeSessionController GetCloseCafeSession(ICloseCafeSessionModel closeCafeSessionModel, ForceCloseCafeSessionMode forceCloseSessionStep, bool isActiveVerifyAttendances);

        #endregion

        #region IAttendancesEditController Members

        /// <summary>
        /// Attendance editing for one employee, with no popup argument.
        /// </summary>
        IDisposable GetAttendancesEdit(IEmployeeModel employee);

        /// <summary>
        /// Wizard variant of attendance editing. It needs both the operational day wizard model and
        /// a popup, unlike GetAttendancesEdit.
        /// </summary>
        IDisposable GetOperationalDayWizardAttendancesEdit(IPopup popup, IOperationalDayWizardModel wizardModel, IEmployeeModel employee);

        #endregion

        #region IAttendancesViewController Members

        /// <summary>
        /// Создать новый контроллер для операций над модулем "Учет рабочего времени".
        /// </summary>
        /// <param name="employeesAttendances">Сведения о посещаемости сотрудников.</param>
        /// <returns>Экземпляр контроллера для операций над модулем "Учет рабочего времени".</returns>
        IAttendancesViewOperationsController GetAttendancesViewOperations(IEmployeesAttendancesModel employeesAttendances);

        /// <summary>
        /// Создать новый контроллер для просмотра 
        /// сведений о посещаемости сотрудников.
        /// </summary>
        /// <param name="employeesAttendances">Сведения о посещаемости сотрудников.</param>
        /// <returns>Экземпляр контроллера для просмотра сведений о посещаемости сотрудников.</returns>
        IAttendancesViewController GetAttendancesView(IEmployeesAttendancesModel employeesAttendances);

        #endregion

        #region IAttendanceEditController Members

        /// <summary>
        /// Создать новый контроллер для  редактирования отметки о присутствии сотрудника.
        /// </summary>
        /// <param name="model">Модель редактирования отметки о присутствии сотрудника.</param>
        /// <param name="popup"></param>
        /// <returns>Экземпляр контроллера для  редактирования отметки о присутствии сотрудника.</returns>
        IDisposable GetAttendanceEdit(IAttendanceEditModel model, IPopup popup);

        #endregion

        #region IDateTimeEditController Members

        /// <summary>
        /// Создать новый контроллер для редактирования даты и времени.
        /// </summary>
        /// <param name="model">Модель редактирования даты и времени.</param>
        /// <param name="control"></param>
        /// <returns>Экземпляр контроллера для редактирования даты и времени.</returns>
        IDisposable GetDateTimeEdit(IDateTimeEditModel model, IPopup control);

        /// <summary>
        /// Создать контроллер для редактирования даты и времени доставки являющейся частью интервала.
        /// </summary>
        /// <param name="model">Модель контроллера редактирования даты и времени доставки, являющейся частью интервала.</param>
        /// <param name="control">Popup.</param>
        /// <returns>Контроллер.</returns>
        IDisposable GetDeliveryDateTimeEdit(IDeliveryIntervalsDateTimeEditModel model, IPopup control);

        #endregion

        #region ITimeSpanEditController Members

        /// <summary>
        /// Создать контроллер для редактирования временного промежутка.
        /// </summary>
        /// <param name="model">Модель редактирования.</param>
        /// <returns>Контроллер для редактирования временного промежутка.</returns>
        IDisposable GetTimeSpanEdit(ITimeSpanEditModel model, IPopup popup);

        #endregion

        #region ISubstitutionCardController Members

        /// <summary>
        /// Создаёт контроллер управления меню замены карт.
        /// </summary>
        /// <param name="model">Модель меню замены карт.</param>
        /// <param name="inputEvents"></param>
        /// <returns></returns>
        ISubstitutionCardController GetSubstitutionCard(ISubstitutionCardModel model, IInputObservable inputEvents);

        #endregion

        #region IPrepayPopupController Members

        /// <summary>
        /// Создаёт контроллер окна предоплаты.
        /// </summary>
        /// <param name="prepayModel">Модель окна предоплат</param>
        /// <param name="cashRegister"></param>
        /// <param name="popup"></param>
        /// <returns>Возвращает контроллер окна предоплаты.</returns>
        IDisposable GetPrepayPopup(IPrepayModel prepayModel, ICashRegister cashRegister, IPopup popup,
                                   ILockedObjectsToken token);

        /// <summary>
        /// Создаёт контроллер окна оплаты официанту.
        /// </summary>
        /// <param name="model">Модель для окна оплаты официанту.</param>
        /// <param name="popup"></param>
        IDisposable GetPayOnWaiter(IPrepayModelBase model, IPopup popup, ILockedObjectsToken token);

        /// <summary>
        /// Создаёт контроллер окна предварительной оплаты.
        /// </summary>
        /// <param name="model">Модель окна предоплат</param>
        /// <param name="popup">Управление всплывающим окном.</param>
        /// <param name="token">Токен для открытого заказа. Если заказ закрывается, токен необходимо передать.</param>
        /// <param name="cashRegister"></param>
        /// <returns>Возвращает контроллер окна предоплаты.</returns>
        IDisposable GetPreliminaryPaymentPopup(IPreliminaryPaymentModel model, IPopup popup, ILockedObjectsToken token, ICashRegister cashRegister);

        /// <summary>
        /// Создаёт контроллер окна добровольного взноса.
        /// </summary>
        /// <param name="donationModel">Модель окна добровольного взноса</param>
        /// <param name="cashRegister"></param>
        /// <param name="popup"></param>
        /// <returns>Возвращает контроллер окна добровольного взноса.</returns>
        IDisposable GetDonationPopup(IDonationModel donationModel, ICashRegister cashRegister, IPopup popup,
                                     ILockedObjectsToken token);

        #endregion

        #region IDiscountsEditController members

        /// <summary>
        /// Создать контроллер для окна скидок с точной суммой.
        /// </summary>
        /// <param name="model">Модель окна скидок с точной суммой.</param>
        /// <param name="inputEvents"></param>
        /// <param name="popup"></param>
        /// <param name="token"></param>
        /// <returns>Контроллер окна скидок с точной суммой.</returns>
        IDisposable GetDiscountsPopup(IDiscountsEditModel model, IInputObservable inputEvents, IPopup popup,
                                      ILockedObjectsToken token);

        #endregion

        #region IReservesScreenController Members

        /// <summary>
        /// Создать контроллер, предназначенный для отображения списка бронений на определенную дату.
        /// </summary>
        /// <param name="model">Модель, предназначенная для отображения списка бронений на определенную дату.</param>
        /// <returns>Контроллер, предназначенный для отображения списка бронений на определенную дату.</returns>
        IReservesScreenController GetReservesScreen(ISelectedDateReservesModel model);

        #endregion

        #region IReservesSectionSchemaController Members

        /// <summary>
        /// Создать контроллер для схемы зала бронирований.
        /// </summary>
        /// <param name="model">Модель схемы зала бронирований для столов.</param>
        /// <returns>Контроллер схемы зала бронирований.</returns>
        IDisposable GetReservesSectionSchema(IPopup popup, IReservesSectionSchemaModel model, IEnumerable<ITableModel> preselectedTables);

        #endregion

        #region IAmountEditController Members

        /// <summary>
        /// Создать контроллер для редактирования количества.
        /// </summary>
        /// <param name="model">Модель редактирования количества.</param>
        /// <returns>Контроллер для редактирования количества.</returns>
        IDisposable GetAmountEdit(IAmountEditModel model, IPopup popup);

        #endregion

        #region IInventoryItemAmountEditController

        /// <summary>
        /// Создать контроллер для редактирования количества в инвентаризации.
        /// </summary>
        /// <param name="model">Модель редактирования количества.</param>
        /// <returns>Контроллер для редактирования количества.</returns>
        IDisposable GetInventoryItemAmountEdit(IInventoryItemAmountEditModel model, IPopup popup);

        #endregion

        #region ICompoundOrderItemEditController Members

        /// <summary>
        /// Создать контроллер для редактирования CompoundOrderItem.
        /// </summary>
        /// <param name="args">Either - Может содержать ICompoundOrderItem (если редактируется уже существующий CompoundOrderItem) или CompoundItemCreateParams (если в powwow нужно создавать новый CompoundOrderItem).</param>
        /// <param name="productFilter">Фильтр товаров для меню.</param>
        /// <param name="order">Заказ, в котором редактируется CompoundOrderItem.</param>
        /// <param name="comboGroupResrictions">Ограничения по группам для комбо-позиции либо null, если ограничения не установлены.</param>
        ICompoundOrderItemEditController GetCompoundOrderItemEdit(Either<ICompoundOrderItem, CompoundItemCreateParams> args, IProductTreeFilter productFilter, IBaseOrder order, IPopup popup, ComboGroupResrictions comboGroupResrictions = null);

        #endregion

        #region IComboEditController Members

        /// <summary>
        /// Takes BaseComboInputParams where GetCompoundOrderItemEdit uses Either, and returns a
        /// typed controller rather than a bare IDisposable.
        /// </summary>
        IComboEditController GetComboEdit(BaseComboInputParams args, IProductTreeFilter productFilter, IPopup popup);

        /// <summary>
        /// Создать контроллер для простой комбо-позиции оформляющейся по кнопкам.
        /// </summary>
        /// <param name="model">Моделя простой комбо-позиции оформляющейся по кнопкам.</param>
        /// <returns>Контроллер для простой комбо-позиции оформляющейся по кнопкам.</returns>
        IDisposable GetComboSimpleProductEdit(IComboSimpleProductEditModel model);

        #endregion

        #region ITimePayServiceTimeLimitEditController Members

        /// <summary>
        /// Time limit editor for a time-paid service, shown in a caller-owned popup.
        /// </summary>
        IDisposable GetTimePayServiceTimeLimitEdit(ITimePayServiceTimeLimitEditModel model, IPopup popup);

        #endregion

        #region IReserveEditController Members

        /// <summary>
        /// No popup and no input events are passed. The lock token is required and ties the edit to
        /// the locked reserve.
        /// </summary>
        IReserveEditController GetReserveEdit(IReserveModel model, ILockedObjectsToken token);

        #endregion

        #region IChooserController Members

        /// <summary>
        /// Создать контроллер для выбора сущностей.
        /// </summary>
        /// <typeparam name="TObj">Тип сущностей.</typeparam>
        /// <param name="model">Модель выбора сущностей.</param>
        /// <returns>Контроллер для выбора сущностей.</returns>
        IKeyboardController GetChooser<TObj>(IPopup popup, IChooserModel<TObj> model);

        #endregion

        #region IButtonsController Members

        /// <summary>
        /// clickAction receives the ButtonBase that was pressed, so the handler can tell which
        /// button in the model raised the click.
        /// </summary>
        IKeyboardController GetButtons(IPopup popup, IButtonsModel model, Action<ButtonBase> clickAction);

        #endregion

        #region IMultipleChooserController Members

        /// <summary>
        /// Создать контроллер для множественного выбора сущностей.
        /// </summary>
        /// <typeparam name="TObj">Тип сущностей.</typeparam>
        /// <param name="model">Модель выбора сущностей.</param>
        /// <returns>Контроллер для выбора сущностей.</returns>
        IKeyboardController GetMultipleChooser<TObj>(IPopup popup, IMultipleChooserModel<TObj> model);

        #endregion

        #region IQuantityChangerController Members

        /// <summary>
        /// Создать контроллер для изменения количества единиц номенклатуры.
        /// </summary>
        /// <param name="model">Модель изменения количества единиц номенклатуры.</param>
        /// <returns>Контроллер для изменения количества единиц номенклатуры.</returns>
        IKeyboardController GetQuantityChanger(IPopup popup, IQuantityChangerModel model);

        #endregion

        #region IPriceListDocumentChooserController Members

        /// <summary>
        /// A typed chooser for price list documents. It returns IDisposable, not
        /// IKeyboardController like the generic GetChooser.
        /// </summary>
        IDisposable GetPriceListDocumentChooser(IChooserModel<IBasePriceListDocument> chooserModel, IPopup popup);

        #endregion

        #region IMultiPropertyEditController Members

        /// <summary>
        /// validator decides whether a string is accepted. normalizator maps a string to its stored
        /// form. Both are supplied per call, so the editor holds no fixed rules of its own.
        /// </summary>
        IKeyboardController GetMultiPropertyEdit(IPopup popup, IStringListEditModel model, Func<String, bool> validator, Func<String, String> normalizator);

        #endregion

        #region ISettingsWizardController Members

        /// <summary>
        /// Создать контроллер для мастера настроек.
        /// </summary>
        /// <param name="model">Модель мастера настроек.</param>
        /// <returns>Контроллер для мастера настроек.</returns>
        IDisposable GetSettingsWizard(ISettingsWizardModel model);

        /// <summary>
        /// Создать контроллер для шага настроек, на котором необходимо задать интервал времени.
        /// </summary>
        /// <param name="model">Модель шага настроек, на котором необходимо задать интервал времени.</param>
        /// <returns>Контроллер шага настроек.</returns>
        ITimeIntervalStepController GetTimeIntervalStep(ITimeIntervalSettingsStepModel model);

        /// <summary>
        /// Создать контроллер для шага настроек.
        /// </summary>
        /// <typeparam name="TModel">Тип модели шага настроек.</typeparam>
        /// <param name="model">Модель шага настроек.</param>
        /// <returns>Контроллер шага настроек.</returns>
        IStepController GetStep<TModel>(TModel model) where TModel : ISettingsStepModelBase;

        #endregion

        #region ICustomReportSettingsController Members

        /// <summary>
        /// Создать контроллер пользовательского отчета.
        /// </summary>
        IDisposable GetCustomReportSettingsWizard(IPopup control);

        #endregion

        #region IOrderOperationsController Members

        /// <summary>
        /// Two overloads: this one takes no barcode search, the next takes one from the caller. The
        /// returned operations controller is typed, so callers reach its members directly.
        /// </summary>
        IOrderOperationsController GetOrderOperations();

        /// <summary>
        /// Passes a caller-owned barcode search controller through to order operations.
        /// </summary>
        IOrderOperationsController GetOrderOperations(IBarcodeProductSearchController barcodeProductSearchController);

        #endregion

        #region IOrderMoveOperationsController Members

        /// <summary>
        /// Operations controller with no arguments, returned typed rather than as IDisposable.
        /// </summary>
        IOrderMoveOperationsController GetOrderMoveOperations();

        #endregion

        #region IPrepayOperationsController Members

        /// <summary>
        /// Prepay operations controller with no arguments.
        /// </summary>
        IPrepayOperationsController GetPrepayOperations();

        #endregion

        #region IDonationOperationsController Members

        /// <summary>
        /// Donation operations controller with no arguments.
        /// </summary>
        IDonationOperationsController GetDonationOperations();

        #endregion

        #region IGuestAuthorizationController Members

        /// <summary>
        /// Создаёт контроллер авторизации гостя
        /// </summary>
        /// <returns>Возвращает контроллер авторизации гостя</returns>
        IDisposable GetGuestAuthorization(IInputObservable inputEvents); 

        #endregion

        #region ICardBoundOrderSearchController Members

        /// <summary>
        /// Создаёт контроллер для поиска заказа, привязанного к карте.
        /// </summary>
        /// <returns>Контроллер для поиска заказа, привязанного к карте.</returns>
        IDisposable GetCardBoundOrderSearch();

        #endregion

        #region IOrderToClientCardBindingController Members

        /// <summary>
        /// Binding an order to a client card needs the lock token of that order.
        /// </summary>
        IDisposable GetOrderToClientCardBinding(IOrderModel order, ILockedObjectsToken token);

        #endregion

        #region IClientCardInputController Members

        /// <summary>
        /// Создать контроллер для считывания карты.
        /// </summary>
        /// <param name="clientCardInputModel">Модель ввода клиентской карты.</param>
        /// <param name="popup"></param>
        /// <returns>Контроллер для считывания карты.</returns>
        IDisposable GetClientCardInput(IClientCardInputModel clientCardInputModel, IPopup popup);

        #endregion

        #region IOpenOrderSelectController Members

        /// <summary>
        /// Создать контроллер для выбора открытого заказа.
        /// </summary>
        /// <param name="openOrderSelectModel">Модель выбора открытого заказа.</param>
        /// <param name="popup"></param>
        /// <returns>Контроллер для выбора открытого заказа.</returns>
        IDisposable GetOpenOrderSelect(IOpenOrderSelectModel openOrderSelectModel, IPopup popup);

        #endregion

        #region IEntryCardGuestAuthorizationController Members

        /// <summary>
        /// Создает контроллер авторизации гостя по карте прохода
        /// </summary>
        /// <returns>Возвращает контроллер авторизации гостя по карте прохода.</returns>
        IDisposable GetEntryCardGuestAuthorization(IInputObservable inputEvents);

        #endregion

        #region IEntryCardBoundOrderSearchController Members

        /// <summary>
        /// Создаёт контроллер для поиска заказа, привязанного к карте прохода.
        /// </summary>
        /// <returns>Контроллер для поиска заказа, привязанного к карте прохода.</returns>
        IDisposable GetEntryCardBoundOrderSearch();

        #endregion

        #region ICommonCardBoundOrderSearchController Members

        /// <summary>
        /// Создаёт контроллер для поиска заказа, привязанного к карте.
        /// </summary>
        /// <returns>Контроллер для поиска заказа, привязанного к карте.</returns>
        IDisposable GetCommonCardBoundOrderSearch(IInputObservable inputEvents);

        #endregion

        #region IDeliveryController Members

        /// <summary>
        /// Создать контроллер для доставки.
        /// </summary>
        IDeliveryEditController GetDeliveryEdit(IDeliveryModel delivery, ILockedObjectsToken token);

        /// <summary>
        /// Создать контроллер для списка доставок.
        /// </summary>
        IDeliveriesScreenController GetDeliveriesList(IDeliveriesListModel model);

        /// <summary>
        /// Создать контроллер для выбора типа заказа для доставки.
        /// </summary>
        IDeliveryOrderTypeChooserController GetDeliveryOrderTypeChooser(IDeliveryOrderTypeChooserModel model);

        /// <summary>
        /// Получить контроллер операций над Деливери.
        /// </summary>
        /// <returns>Контроллер операций над Деливери.</returns>
        IDeliveryOperationsController GetDeliveryOperations();

        #endregion

        #region ReservesOperationsController members

        /// <summary>
        /// Создать контроллер управления операциями над бронированиями.
        /// </summary>
        /// <returns></returns>
        IReservesOperationsController GetReservesOperations();

        #endregion

        #region IWaiterOperationsController Members

        /// <summary>
        /// Создать контроллер управления операциями официанта.
        /// </summary>
        /// <returns>Контроллер управления операциями официанта.</returns>
        IWaiterOperationsController GetWaiterOperations();

        #endregion

        #region IProductSearchController Members

        /// <summary>
        /// Создать контроллер для поиска номенклатуры.
        /// </summary>
        /// <param name="model">Модель, предназначенная для поиска номенклатуры.</param>
        /// <param name="inputEvents"></param>
        /// <param name="popup"></param>
        /// <returns>Контроллер для поиска номенклатуры.</returns>
        IKeyboardController GetProductSearch(IProductSearchModel model, IInputObservable inputEvents, IPopup popup);
        /// <summary>
        /// Overload without a popup. It returns only IDisposable, so callers that need keyboard
        /// routing must use the three-argument form.
        /// </summary>
        IDisposable GetProductSearch(IProductSearchModel model, IInputObservable inputEvents);
        #endregion

        #region IProcessedDocumentController Members

        /// <summary>
        /// Popup for creating a new document. GetProcessedDocument below opens an existing one
        /// without a popup.
        /// </summary>
        IDisposable GetNewDocumentCreation(INewDocumentCreationModel model, IPopup popup);



        /// <summary>
        /// Takes only the document model, with no lock token, unlike GetDocumentEdit.
        /// </summary>
        IDisposable GetProcessedDocument(IDocumentModel document);

        #endregion

        #region IEmergencyCloseCafeSessionController Members

        /// <summary>
        /// Создаёт контроллер экстренного закрытия рабочего дня
        /// </summary>
        /// <param name="model">Модель экстренного закрытия рабочего дня</param>
        /// <returns>Контроллер экстренного закрытия рабочего дня</returns>
        IDisposable GetEmergencyCloseCafeSession(IEmergencyCloseCafeSessionModel model);

        #endregion


        #region IPayInOutOperationsController Members

        /// <summary>
        /// Создать контроллер для операций выплаты/внесения наличных.
        /// </summary>
        IPayInOutOperationsController GetPayInOutOperations();

        #endregion

        #region ISystemOperationsController Members

        /// <summary>
        /// System operations controller with no arguments.
        /// </summary>
        ISystemOperationsController GetSystemOperations();

        #endregion

        #region IReportsController Members

        /// <summary>
        /// Reports screen controller built from the caller's model.
        /// </summary>
        IDisposable GetReports(IReportsModel model);

        #endregion

        #region IFrontStatusController Members

        /// <summary>
        /// Создать контроллер для отображения состояния системы.
        /// </summary>
        /// <param name="frontStatus">Предоставляет сведения о текущем состоянии системы Удобный официантъ.</param>
        /// <param name="popup"></param>
        /// <returns>Контроллер для отображения состояния системы.</returns>
        IDisposable GetFrontStatus(IFrontStatus frontStatus, IPopup popup);

        #endregion

        #region IBraratroCard51 Members

        /// <summary>
        /// The methods in this region take a model and a popup. Those that read cards or codes also
        /// take inputEvents.
        /// </summary>
        IDisposable GetBraratroCard51Auth(IBraratroCard51AuthModel model, IPopup popup, IInputObservable inputEvents);

        /// <summary>
        /// Certificate authentication. It takes inputEvents, so it listens to terminal input while
        /// the popup is open.
        /// </summary>
        IDisposable GetBraratroCard5CertificateAuth(IBraratroCardCertificateAuthModel model, IPopup popup, IInputObservable inputEvents);

        /// <summary>
        /// Authentication by photo. No inputEvents are passed.
        /// </summary>
        IDisposable GetBraratroCard51AuthByPhoto(IBraratroCard51AuthByPhotoModel model, IPopup popup);

        /// <summary>
        /// Payment controller for this card type, shown in a caller-owned popup.
        /// </summary>
        IDisposable GetBraratroCard51Payment(IBraratroCard51PaymentModel model, IPopup popup);

        /// <summary>
        /// Certificate activation. It listens to terminal input, like certificate authentication.
        /// </summary>
        IDisposable GetBraratroCard5CertificateActivation(IBraratroCard5CertificateActivationModel model, IPopup popup, IInputObservable inputEvents);

        /// <summary>
        /// Verification popup. No inputEvents are passed.
        /// </summary>
        IDisposable GetBraratroCard5Verification(IBraratroCard5VerificationModel model, IPopup popup);

        /// <summary>
        /// The model is a generic digit string input, not a card-specific model. The caller
        /// supplies any card-specific behaviour.
        /// </summary>
        IDisposable GetBraratroCard5BindCertificate(IDigitStringValueInputModel model, IPopup popup, IInputObservable inputEvents);

        #endregion


        #region IBarcodeEdit Members

        /// <summary>
        /// Barcode editor. It takes inputEvents so scanned input can reach it.
        /// </summary>
        IDisposable GetBarcodeEdit(IBarcodeModel barcodeModel, IInputObservable inputEvents);

        #endregion

        #region ICustomerHostEdit Members

        /// <summary>
        /// Base customer info editor, separate from the additional info editor below.
        /// </summary>
        IDisposable GetCustomerHostEdit(ICustomerBaseInfoModel customer);

        /// <summary>
        /// Additional customer info is edited by its own controller and model.
        /// </summary>
        IDisposable GetCustomerAdditionalInfoEdit(ICustomerAdditionalInfoModel customer);

        #endregion

        #region IClosedOrdersNavigationController Members

        /// <summary>
        /// filteredOrdersNavigation is optional and defaults to null. The signature does not say
        /// which orders are shown without it.
        /// </summary>
        IDisposable GetClosedOrdersNavigation(IReadOnlyObservableCollection<IClosedOrderBaseModel> filteredOrdersNavigation = null);

        /// <summary>
        /// Fast food order navigation, with no arguments.
        /// </summary>
        IDisposable GetFastFoodOrdersNavigation();

        /// <summary>
        /// Watches one closed order by id for storno on the current terminal. The result can be
        /// passed as removingObserveController to GetClosedOrderDetails.
        /// </summary>
        IClosedOrderRemovingObserveController GetCurrentTerminalOrderStornoObserve(Guid closedOrderIdToObserve);

        #endregion

        #region IDynamicRegionController Members

        /// <summary>
        /// Dynamic region controller built from the caller's model.
        /// </summary>
        IDisposable GetDynamicRegion(IDynamicRegionModel model);

        #endregion

        #region IFastMenuOperationsController Members

        /// <summary>
        /// Fast menu controller built from the caller's menu model.
        /// </summary>
        IDisposable GetFastMenu(IFastMenuModel menu);

        #endregion

        #region StaticControllerCollector Members

        /// <summary>
        /// Добавляет контроллер, работающий в течение всего времени жизни приложения.
        /// </summary>
        /// <param name="controller">Контроллер, работающий в течение всего времени жизни приложения.</param>
        void AddStaticController(IDisposable controller);

        #endregion
        #region Kitchen

        /// <summary>
        /// Stop list editor. It takes only inputEvents and no model.
        /// </summary>
        IDisposable GetStopListEditController(IInputObservable inputEvents);

        #endregion
        #region IPermissionsController Members

        /// <summary>
        /// Returns a keyboard controller for the permissions popup, which also listens to input
        /// events.
        /// </summary>
        IKeyboardController GetPermissions(IPermissionsModel model, IPopup popup, IInputObservable inputEvents);

        #endregion


        #region WaitingToCourierDeliveries Members

        /// <summary>
        /// Takes a login model, so the list of deliveries waiting for a courier is bound to login
        /// state.
        /// </summary>
        IDisposable GetWaitingToCourierDeliveriesList(ILoginModel loginModel);

        #endregion WaitingToCourierDeliveries Members

        #region ILoginOperationsController Members

        /// <summary>
        /// Login operations controller with no arguments.
        /// </summary>
        ILoginOperationsController GetLoginOperations();

        #endregion

        #region IPastOrdersController Members

        /// <summary>
        /// Past orders screen shown in a popup. Its operations come from a separate call,
        /// GetPastOrdersOperationsController.
        /// </summary>
        IDisposable GetPastOrdersScreen(IPastOrdersModel pastOrdersModel, IPopup popup);

        #endregion

        #region IPastOrdersOperationsController Members

        /// <summary>
        /// Unlike most accessors here, the name ends in Controller. Callers must use this exact
        /// name.
        /// </summary>
        IPastOrdersOperationsController GetPastOrdersOperationsController();

        #endregion

        #region IStopListProductAmountEditController Members

        /// <summary>
        /// Only a popup is passed, with no model.
        /// </summary>
        IDisposable GetStopListProductAmountEdit(IPopup popup);

        #endregion

        #region IInputDiscountCardNumberController Members

        /// <summary>
        /// eventHandler is a plain .NET event handler for MultiCardRolledEventArgs. It is passed by
        /// the caller rather than exposed as an event on the returned controller.
        /// </summary>
        IDisposable GetInputDiscountCardNumber(IPopup popup, EventHandler<Brarovo.Framework.Common.CardProcessor.MultiCardRolledEventArgs> eventHandler, IInputObservable inputEvents);

        #endregion

        #region IOrderOperationsArea

        #region IDeliveryCustomerIncomingPhoneOperationsArea

        /// <summary>
        /// stickerNumber and count are plain ints, and this signature sets no range for them. The
        /// order item must be an ICookingOrderItem.
        /// </summary>
        IDisposable GetPrintDeliveryStickersForRegularOrder(IPopup popup, IOrderModel order, ICookingOrderItem orderItem, int stickerNumber, int count);

        #endregion

        #endregion

        #region KitchenController Members

        /// <summary>
        /// Future order items on the kitchen screen, in a popup.
        /// </summary>
        IKeyboardController GetKitchenFutureOrdersItems(IPopup popup);

        /// <summary>
        /// Takes the kitchen screen controller that is already running, so product actions can act
        /// on that screen.
        /// </summary>
        IKeyboardController GetKitchenProductActions(IPopup popup, IKitchenProductActionModel productActionModel, IKitchenScreenController kitchenScreenController);

        /// <summary>
        /// The filter editor gets the full kitchen product model next to its own filter model.
        /// </summary>
        IKeyboardController GetKitchenProductsFilterEdit(IPopup popup, IKitchenProductsFilterEditModel filterEditModel, IAllKitchenProductsModel allKitchenProductsModel);

        /// <summary>
        /// The three kitchen screen layouts (by columns, by products, by status) all return
        /// IKitchenScreenController. Each can be passed to the navigation and action methods that
        /// need one.
        /// </summary>
        IKitchenScreenController GetKitchenProductsByColumns(IKitchenProductsByColumnsModel productsByColumnModel);

        IKitchenScreenController GetKitchenProductsByProducts(IKitchenProductsByProductsModel productsByProductsModel);

        IKitchenScreenController GetKitchenProductsByStatus(IKitchenProductsByStatusModel productsGroupByStatusModel);

        /// <summary>
        /// Beep notification driven by the full kitchen product model.
        /// </summary>
        IDisposable GetKitchenBeepNotification(IAllKitchenProductsModel allKitchenProductsModel);

        #endregion

        #region KitchenNavigationController Members

        /// <summary>
        /// Each navigation controller pairs a layout model with the screen controller made for that
        /// same layout.
        /// </summary>
        IKeyboardController GetKitchenServesNavigation(IKitchenProductsByColumnsModel model, IKitchenScreenController kitchenScreenController);

        /// <summary>
        /// Order navigation over the by-columns layout, the same model type as serve navigation.
        /// </summary>
        IKeyboardController GetKitchenOrdersNavigation(IKitchenProductsByColumnsModel model, IKitchenScreenController kitchenScreenController);

        /// <summary>
        /// Navigation for the by-products layout.
        /// </summary>
        IKeyboardController GetKitchenProductsNavigation(IKitchenProductsByProductsModel model, IKitchenScreenController kitchenScreenController);

        /// <summary>
        /// Navigation for the by-status layout.
        /// </summary>
        IKeyboardController GetKitchenProductsByStatusNavigation(IKitchenProductsByStatusModel model, IKitchenScreenController kitchenScreenController);
        #endregion

        #region IKitchenStatusOperationsController Members

        /// <summary>
        /// Kitchen status operations controller with no arguments.
        /// </summary>
        IKitchenStatusOperationsController GetKitchenStatusOperations();

        #endregion

        #region ProductAssemblyChart Controllers

        /// <summary>
        /// Product assembly chart operations controller with no arguments.
        /// </summary>
        IProductAssemblyChartOperationsController GetProductAssemblyChartOperations();

        /// <summary>
        /// The assembly chart is built around a price provider passed in by the caller.
        /// </summary>
        IDisposable GetProductAssemblyChart(IProductPriceProvider productPriceProvider);

        /// <summary>
        /// Unlike most accessors here, the name ends in Controller. It returns a keyboard
        /// controller.
        /// </summary>
        IKeyboardController GetAssemblyChartDetailsController(IPopup popup, IContainingProductAssemblyChartsModel productAssemblyChartsModel);

        /// <summary>
        /// A property rather than a factory method, so every reader gets the same instance for the
        /// factory's lifetime.
        /// </summary>
        CookingTimeModeNotifications CookingTimeModeNotifications { get; }

        #endregion

        #region ProductStocks Controllers

        /// <summary>
        /// Product stocks screen. It returns a keyboard controller and has no popup.
        /// </summary>
        IKeyboardController GetProductStocks(IProductStocksModel model);

        /// <summary>
        /// Stock actions are shown in a caller-owned popup.
        /// </summary>
        IKeyboardController GetProductStockActions(IPopup popup, IProductStockActionsModel model);

        #endregion

        /// <summary>
        /// Sits outside any region. It builds one popup controller per notification model.
        /// </summary>
        IDisposable GetCookingTimeModeNotification(IPopup popup, ICookingTimeModeNotificationModel notificationModel);

        #region SplitProduct Controllers

        /// <summary>
        /// Split product controller with no arguments.
        /// </summary>
        IDisposable GetSplitProduct();

        #endregion
        #region CookedProducts Controllers
        /// <summary>
        /// Cooked products popup controller. The shared CookedProducts property below is obtained
        /// separately.
        /// </summary>
        IDisposable GetCookedProductsPopup(ICookedProductsModel cookedProductsModel, IPopup popup);

        #endregion

        #region IVoIP Members

        /// <summary>
        /// Ensure methods create a controller only if it does not exist yet. The instance is then
        /// read from a property, as with Pbx below.
        /// </summary>
        void EnsurePbxControllerCreated(IPbxModel pbxModel);

        /// <summary>
        /// Read it only after EnsurePbxControllerCreated.
        /// </summary>
        IPbxController Pbx { get; }

        /// <summary>
        /// Ensures the TAPI controller exists. The interface gives no property to read it back.
        /// </summary>
        void EnsureTapiControllerCreated(ITapiModel tapiModel);

        /// <summary>
        /// Takes no model. The handler is read from TelephonyCallsHandlerController afterwards.
        /// </summary>
        void EnsureTelephonyCallsHandlerControllerCreated();

        /// <summary>
        /// Read it only after EnsureTelephonyCallsHandlerControllerCreated.
        /// </summary>
        ITelephonyCallsHandlerController TelephonyCallsHandlerController { get; }

        #endregion

        #region BraratroCardCash Members

        /// <summary>
        /// Ensures the additional operations controller for this card type exists. Nothing is
        /// returned, and no property exposes it.
        /// </summary>
        void EnsureBraratroCard51AdditionalOperationsControllerCreated();

        #endregion BraratroCardCash Members

        #region CookedProducts Members

        /// <summary>
        /// Создает контроллер перемещения готового товара в раздел выданных.
        /// Если контроллер был создан ранее, возвращает его экземпляр.
        /// </summary>
        void EnsureCookedProductsControllerCreated();

        #endregion

        #region Delivery

        /// <summary>
        /// isNoUI defaults to false. Callers that run without a user interface pass true.
        /// </summary>
        void CreateBackgroundDeliveryControllers(bool isNoUI = false);

        #endregion

        /// <summary>
        /// Shared cooked products controller, set up through EnsureCookedProductsControllerCreated.
        /// </summary>
        ICookedProductsController CookedProducts { get; }

        #region IPaymentInitializationController Members

        /// <summary>
        /// Payment initialization controller with no arguments.
        /// </summary>
        IPaymentInitializationController GetPaymentInitialization();

        #endregion

        #region IBarcodeProductSearchController Members

        /// <summary>
        /// Two overloads: one searches by a product tree filter, the other by a fixed product
        /// collection. The search scope defaults to Product in both.
        /// </summary>
        IBarcodeProductSearchController GetBarcodeProductSearch(IProductTreeFilter productTreeFilter, BarcodeProductSearchScope searchScope = BarcodeProductSearchScope.Product);
        /// <summary>
        /// This overload searches only the products in the collection passed in.
        /// </summary>
        IBarcodeProductSearchController GetBarcodeProductSearch(IReadOnlyCollection<IProductModel> products, BarcodeProductSearchScope searchScope = BarcodeProductSearchScope.Product);
        #endregion

        #region ICustomerEditController Members
        /// <summary>
        /// loopItemControl is the popup in which the editor is shown.
        /// </summary>
        IDisposable GetCustomerEdit(ICustomerEditModel customerEditModel, IPopup loopItemControl, IInputObservable inputEvents);
        /// <summary>
        /// Read-only customer info popup, with no input events.
        /// </summary>
        IDisposable GetCustomerReadOnlyInfo(ICustomerReadOnlyInfoModel model, IPopup popup);

        #endregion ICustomerEditController Members

        #region GetVatInvoice

        /// <summary>
        /// VAT invoice view in a caller-owned popup.
        /// </summary>
        IDisposable GetVatInvoice(IVatInvoiceViewModel model, IPopup popup);
        #endregion

        #region Organization Details

        /// <summary>
        /// Organization details and e-invoice are edited by separate controllers, each with its own
        /// model and popup.
        /// </summary>
        IDisposable GetOrganizationDetails(IOrganizationDetailsEditModel model, IPopup popup);

        /// <summary>
        /// E-invoice editor in a caller-owned popup.
        /// </summary>
        IDisposable GetEInvoice(IEInvoiceEditModel model, IPopup popup);

        #endregion

        #region ICashDrawerCheckController Members

        /// <summary>
        /// Создать контроллер для отображения состояния денежного ящика
        /// </summary>
        /// <param name="cashRegister"></param>
        /// <param name="popup"></param>
        /// <returns>Контроллер для отображения состояния денежного ящика.</returns>
        IDisposable GetCashDrawerCheck(ICashRegister cashRegister, IPopup popup);

        #endregion

        #region IOrderItemProductCommentEditController Members

        /// <summary>
        /// Comment editor for one order item product, in a popup.
        /// </summary>
        IDisposable GetOrderItemProductCommentEdit(IOrderItemProductCommentEditModel model, IPopup popup);
        #endregion

        #region IOrderItemProductOpenPriceEditController Members
        /// <summary>
        /// Создает контроллер для редактирования открытой цены.
        /// </summary>
        /// <param name="productOpenPriceEditModel">Модель редактирования открытой цены.</param>
        /// <returns>Контроллер редактирования открытой цены.</returns>
        IDisposable GetOrderItemProductOpenPriceEdit(IOrderItemProductOpenPriceEditModel productOpenPriceEditModel, IPopup popup);
        #endregion

        #region ICouponEditController Members

        /// <summary>
        /// Создать контроллер для редактора купонов.
        /// </summary>
        /// <param name="couponEditModel">Модель редактора купонов.</param>
        /// <param name="inputEvents"></param>
        /// <param name="popup"></param>
        /// <param name="token"></param>
        /// <returns>Контроллер редактора купонов.</returns>
        IDisposable GetCouponEdit(ICouponEditModel couponEditModel, IInputObservable inputEvents, IPopup popup,
                                  ILockedObjectsToken token);

        #endregion

        #region ICustomerReferrerEditController members

        /// <summary>
        /// Создать контроллер для редактора реферальной программы.
        /// </summary>
        /// <param name="referrerEditModel">Модель редактора реферальной программы.</param>
        /// <param name="existingCustomerReferrer">Существующие данные реферальной программы для переоткрытия диалога редактирования.</param>
        /// <returns>Контроллер редактора реферальной программы.</returns>
        IDisposable GetCustomerReferrerEdit(ICustomerReferrerEditModel referrerEditModel, IPopup popup, CustomerReferrerInfo existingCustomerReferrer);

        #endregion

        #region IDiscountOperationsController Members

        /// <summary>
        /// Discount operations controller with no arguments.
        /// </summary>
        IDiscountOperationsController GetDiscountOperations();

        #endregion

        #region IMainCashUnavailableController members

        /// <summary>
        /// Создать контроллер о недоступности основной кассы.
        /// </summary>
        /// <returns>Контроллер о недоступности основной кассы.</returns>
        IDisposable GetMainCashUnavailable(IPopup popup);

        #endregion

        #region IStringSearchController Members

        /// <summary>
        /// Создать контроллер для поиска по строке (телефону).
        /// </summary>
        /// <typeparam name="TSource">Тип объектов.</typeparam>
        /// <typeparam name="TResult">Тип результата поиска объектов по имени или телефону.</typeparam>
        /// <param name="model">Модель поиска по строке (телефону).</param>
        /// <param name="popup"></param>
        /// <param name="searchCustomersType">Критерий поиска клиентов (по имени или телефону).</param>
        /// <returns>Контроллер поиска по строке (телефону).</returns>
        IStringSearchController GetAsyncStringSearch<TSource, TResult>(IStringSearchModel<TSource, TResult> model, IPopup popup, SearchCustomersType searchCustomersType = SearchCustomersType.All)
            where TResult : StringSearchModel<TSource>;

        /// <summary>
        /// Address search against an external source. It takes no search type, unlike
        /// GetAsyncStringSearch, whose default is ByQueryAutoDetect.
        /// </summary>
        IStringSearchController GetAsyncExternalAddressSearch<TSource, TResult>(IStringSearchModel<TSource, TResult> model, IPopup popup)
            where TResult : StringSearchModel<TSource>;

        #endregion

        #region IUserSearchCustomButtonController Members

        /// <summary>
        /// Создать контроллер для выбора пользователя.
        /// </summary>
        /// <param name="model">Модель поиска по строке (телефону).</param>
        /// <param name="popup"></param>
        /// <param name="inputEvents"></param>
        /// <param name="validationCallback"></param>
        /// <returns>Контроллер выбора пользователя.</returns>
        IDisposable GetUserSearchCustomButton(IPopup popup, IStringSearchModel<UserSelectionResult, StringSearchModel<UserSelectionResult>> model, IInputObservable inputEvents, Func<UserSelectionResult, ValidationResult> validationCallback);

        #endregion

        #region ICustomerSearchCustomButtonController Members

        /// <summary>
        /// Создать контроллер для выбора клиента и новой карты клиента.
        /// </summary>
        /// <param name="model">Модель поиска по строке (телефону).</param>
        /// <param name="popup"></param>
        /// <returns>Контроллер выбора клиента и новой карты клиента.</returns>
        IDisposable GetCustomerSearchCustomButton(IPopup popup, IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>> model);

        #endregion

        #region ICustomerSearchWithEditCustomButtonController Members

        /// <summary>
        /// Создать контроллер для выбора клиента и кнопкой "редактировать" -> "создать" клиента.
        /// </summary>
        /// <param name="model">Модель выбора клиента.</param>
        /// <param name="loopItemControl">popup</param>
        /// <param name="updatableController">Контроллер для обновлений в строке поиска</param>
        /// <returns>Контроллер выбора клиента и кнопкой "создать" клиента.</returns>
        IDisposable GetCustomerSearchWithEditCustomButton(IPopup loopItemControl, IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>> model, IUpdatableSearchController updatableController);

        /// <summary>
        /// Same signature as the customer variant above, with an organization search behind it.
        /// </summary>
        IDisposable GetOrganizationSearchWithEditCustomButton(IPopup loopItemControl, IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>> model, IUpdatableSearchController updatableController);

        #endregion

        #region ICustomerDiscountCardSearchCustomButtonController Members

        /// <summary>
        /// Создать контроллер для выбора дисконтной карты с кнопкой "создать дисконтную карту".
        /// </summary>
        /// <param name="loopItemControl">popup</param>
        /// <param name="model">Модель выбора дисконтной карты с кнопкой "создать дисконтную карту".</param>
        /// <returns>Контроллер выбора дисконтной карты с кнопкой "создать дисконтную карту".</returns>
        IDisposable GetCustomerDiscountCardSearchCustomButton(IPopup loopItemControl, IStringSearchModel<CustomerDiscountCard, StringSearchModel<CustomerDiscountCard>> model);

        #endregion

        /// <summary>
        /// Создать контроллер для выбора курьера
        /// </summary>
        /// <param name="loopItemControl">Popup, в котором появиться курьеры.</param>
        /// <param name="model">Модель поиска курьера.</param>
        /// <returns>Контроллер выбора курьера с кнопкой "создать курьера/изменить курьера".</returns>
        IDisposable GetCommonCourierSearchCustomButton(IPopup loopItemControl, IStringSearchModel<ICourier, CourierSearchModel> model);

        #region ISearchDefaultButtonController Members

        /// <summary>
        /// Создать контроллер для кнопки очистки строки поиска.
        /// </summary>
        /// <typeparam name="TSource">Тип объектов.</typeparam>
        /// <typeparam name="TResult">Тип результата поиска.</typeparam>
        /// <param name="popup"></param>
        /// <param name="model">Модель очистки строки поиска.</param>
        /// <returns>Контроллер с кнопкой очистки строки поиска.</returns>
        IDisposable GetSearchDefaultButton<TSource, TResult>(IPopup popup, IStringSearchModel<TSource, TResult> model)
            where TResult : StringSearchModel<TSource>;

        #endregion

        #region ICustomersController Members

        /// <summary>
        /// Customer operations controller with no arguments.
        /// </summary>
        ICustomerOperationsController GetCustomersOperations();

        #endregion

        #region CustomerToOrderBinding

        /// <summary>
        /// Создать контроллер управления последовательностью
        /// прив€зки клиентов к заказу.
        /// </summary>
        /// <returns>ћенеджер управлени€ процессом прив€зки клиентов к заказу</returns>
        ICustomerToOrderBindingController GetCustomerToOrderBindingController();

        #endregion

        #region ISyncStringSearchController

        /// <summary>
        /// Создать контроллер для поиска по строке.
        /// </summary>
        /// <typeparam name="TSource">Тип объектов.</typeparam>
        /// <typeparam name="TResult">Тип результата поиска объектов по имени или телефону.</typeparam>
        /// <param name="model">Модель поиска по строке.</param>
        /// <param name="popup"></param>
        /// <returns>Контроллер поиска по строке.</returns>
        IStringSearchController GetSyncStringSearch<TSource, TResult>(IStringSearchModel<TSource, TResult> model, IPopup popup)
            where TResult : StringSearchModel<TSource>;

        #endregion

        #region Street

        /// <summary>
        /// Street editor built from a street model.
        /// </summary>
        IDisposable GetStreetEditController(IStreetModel model);

        #endregion

        #region AddressesAndStreets Controllers

        /// <summary>
        /// Address and street operations controller with no arguments.
        /// </summary>
        IAddressAndStreetOperationsController GetAddressesAndStreetsOperations();

        #endregion

        #region IAddressesSearchCustomButtonController Members

        /// <summary>
        /// The first two variants search IAddressModel. The NewRuDaData variant below searches
        /// IAddress, so models built for one cannot be passed to the other.
        /// </summary>
        IDisposable GetAddressesSearchCustomButton(IPopup popup, IStringSearchModel<IAddressModel, StringSearchModel<IAddressModel>> searchModel);

        /// <summary>
        /// Same model type as GetAddressesSearchCustomButton, but a separate controller.
        /// </summary>
        IDisposable GetAddressesSearchCustomButtonRuDaData(IPopup popup, IStringSearchModel<IAddressModel, StringSearchModel<IAddressModel>> searchModel);

        /// <summary>
        /// Takes IAddress rather than IAddressModel.
        /// </summary>
        IDisposable GetAddressesSearchCustomButtonNewRuDaData(IPopup popup, IStringSearchModel<IAddress, StringSearchModel<IAddress>> searchModel);

        #endregion

        #region IStreetSearchCustomButtonController Members

        /// <summary>
        /// Street search with custom buttons.
        /// </summary>
        IDisposable GetStreetSearchCustomButton(IPopup popup, IStringSearchModel<IStreet, StringSearchModel<IStreet>> model);

        #endregion

        #region IRegionsSearchCustomButtonController Members

        /// <summary>
        /// Region search with custom buttons.
        /// </summary>
        IDisposable GetRegionsSearchCustomButton(IPopup popup, IStringSearchModel<IRegion, StringSearchModel<IRegion>> model);

        #endregion

        #region IMarketingSourceSearchCustomButtonController members

        /// <summary>
        /// Создать контроллер для поиска источника маркетинга с кнопками "Очистить строку поиска", "Редактировать источник маркетинга", "Создать источник маркетинга".
        /// </summary>
        /// <param name="popup"></param>
        /// <param name="model">Модель поиска источника маркетинга.</param>
        /// <returns>
        /// Контроллер поиска источника маркетинга с кнопками "Очистить строку поиска", "Редактировать источник маркетинга", "Создать источник маркетинга".
        /// </returns>
        IDisposable GetMarketingSourceSearchCustomButton(IPopup popup, IStringSearchModel<IMarketingSource, StringSearchModel<IMarketingSource>> model);

        #endregion

        #region ICitiesSearchCustomButtonController Members

        /// <summary>
        /// City search with custom buttons.
        /// </summary>
        IDisposable GetCitiesSearchCustomButton(IPopup popup, IStringSearchModel<ICity, StringSearchModel<ICity>> model);

        #endregion

        #region ICityOperationController Members

        /// <summary>
        /// Regions operations controller with no arguments.
        /// </summary>
        IRegionsOperationController GetRegionsOperationsController();

        #endregion

        #region IMarketingSourceOperationsController

        /// <summary>
        /// Marketing source operations controller with no arguments.
        /// </summary>
        IMarketingSourceOperationsController GetMarketingSourceOperationsController();

        #endregion

        #region ICityOperationController Members
        /// <summary>
        /// City operations controller with no arguments.
        /// </summary>
        ICityOperationController GetCityOperation();
        #endregion

        #region IAdvancedProductSearchController Members

        /// <summary>
        /// Создать контроллер для расширенного поиска по номенклатуре.
        /// </summary>
        /// <param name="model">Модель редактирования расширенного поиска по номенклатуре.</param>
        /// <returns>Контроллер расширенного поиска по номенклатуре.</returns>
        IKeyboardController GetAdvancedProductSearch(IPopup popup, IStringSearchModel<IProductModel, StringSearchModel<IProductModel>> model);

        #endregion

        #region IChooserScreenWithSearchController members

        /// <summary>
        /// TObj must be a reference type. The search model's result type is fixed to
        /// StringSearchModel of TObj.
        /// </summary>
        IKeyboardController GetChooserScreenWithSearch<TObj>(IPopup popup, IStringSearchModel<TObj, StringSearchModel<TObj>> model) where TObj : class;

        #endregion

        #region IEgaisProductSearchCustomButtonController Members

        /// <summary>
        /// Custom-button search over IEgaisProductInfo.
        /// </summary>
        IDisposable GetEgaisProductSearchCustomButton(IPopup popup, IStringSearchModel<IEgaisProductInfo, StringSearchModel<IEgaisProductInfo>> model);

        #endregion

        #region Courier

        /// <summary>
        /// Courier operations controller with no arguments.
        /// </summary>
        ICourierOperationsController GetCourierOperationsController();

        #endregion

        #region Manual link cash drawers

        /// <summary>
        /// Manual cash drawer linking, with no popup.
        /// </summary>
        IDisposable GetManualLinkCashDrawers(IManualLinkCashDrawersModel model);

        #endregion Manual link cash drawers

        #region IManualResetLocksController Members

        /// <summary>
        /// The lock service debug info provider is passed separately from the model.
        /// </summary>
        IDisposable GetManualResetLocks(IManualResetLocksModel model, ILockServiceDebugInfoProvider lockServiceInfo);

        #endregion IManualResetLocksController Members

        #region IWaitersDebtsController Members

        /// <summary>
        /// Waiter debts screen. It takes input events.
        /// </summary>
        IDisposable GetWaitersDebts(IWaiterDebtModel model, IInputObservable inputEvents);

        #endregion IWaitersDebtsController Members


        #region IMultiCashRegistersPaymentModeSelectionController Members

        /// <summary>
        /// Only the popup is passed, with no model.
        /// </summary>
        IDisposable GetMultiCashRegistersPaymentModeSelection(IPopup control);

        #endregion IMultiCashRegistersPaymentModeSelectionController Members

        #region DeliveryOrderEdit

        /// <summary>
        /// Создать контроллер для оформления доставки.
        /// </summary>
        /// <param name="menu">Модель меню.</param>
        /// <param name="deliveryModel">Модель доставки.</param>
        /// <param name="productSearch">Модель поиска по номенклатуре.</param>
        /// <param name="token"></param>
        /// <param name="inputEvents"></param>
        /// <returns>Контроллер для оформления доставки.</returns>
        IKeyboardController GetDeliveryOrderEdit(IMenuModel menu, IDeliveryModel deliveryModel, IProductSearchModel productSearch, ILockedObjectsToken token, IInputObservable inputEvents);

        #endregion

        #region ILoadingScreenController

        /// <summary>
        /// Создать контроллер для отображения экрана загрузки клиента.
        /// </summary>
        /// <param name="loadingScreenModel">Модель содержащая список задач которые выполняются на экране загрузки.</param>
        /// <returns>Контроллер для отображения экрана загрузки клиента.</returns>
        IDisposable GetLoadingScreen(ILoadingScreenModel loadingScreenModel);

        #endregion

        #region IShutdownScreenController

        /// <summary>
        /// Создать контроллер для отображения экрана.
        /// </summary>
        /// <param name="shutdownScreenModel">Модель для отображения экрана.</param>
        /// <returns>Контроллер для отображения экрана.</returns>
        IDisposable GetShutdownScreen(IShutdownScreenModel shutdownScreenModel);

        #endregion

        #region IMessageBoxController Members

        /// <summary>
        /// Keyboard controller for message box popups.
        /// </summary>
        IKeyboardController GetMessageBoxKeyboard(IPopup popup);

        /// <summary>
        /// Создать контроллер для клавиатуры, которая используется в поп-апе подтверждения кодов маркировок.
        /// </summary>
        IKeyboardController GetCommodityMarkKeyboard(IPopup popup, ICommodityMarkEditModel model);

        #endregion

        #region IMessageBoxAutoClosingController Members

        /// <summary>
        /// Создать контроллер автоматического закрытия messageBox
        /// </summary>
        /// <typeparam name="TResult">Тип результата closeAction</typeparam>
        /// <returns>Контроллер автоматического закрытия messageBox</returns>
        IDisposable GetMessageBoxAutoClosing<TResult>(IPopup popup, IMessageBoxModel<TResult> model);
        /// <summary>
        /// autoCloseAfterSec is nullable. Passing null means no close delay is given.
        /// defaultReturnedValue is the result the popup returns when it closes on its own.
        /// </summary>
        IDisposable GetMessageBoxAutoClosing<TResult>(TResult defaultReturnedValue, IPopup popup, TimeSpan? autoCloseAfterSec);

        #endregion

        #region IBarcodeMessageBoxController Members

        /// <summary>
        /// Barcode message box. It takes input events so scans can reach it.
        /// </summary>
        IDisposable GetBarcodeMessageBox(IBarcodeMessageBoxModel model, IInputObservable inputEvents, IPopup popup);

        #endregion

        #region IPopupOkCancelController

        /// <summary>
        /// OK and Cancel keyboard controller for a popup.
        /// </summary>
        IKeyboardController GetPopupOkCancelKeyboard(IPopup popup);

        #endregion

        #region ReaderDevice

        /// <summary>
        /// Configuration and edit of reader devices use separate models. The operations controller
        /// below takes no arguments.
        /// </summary>
        IDisposable GetReaderDeviceConfiguration(IReaderDeviceConfigurationModel model, IPopup popup);

        /// <summary>
        /// Editor for a single reader device.
        /// </summary>
        IDisposable GetReaderDeviceEdit(IReaderDeviceEditModel editModel, IPopup popup);

        /// <summary>
        /// Reader device operations controller with no arguments.
        /// </summary>
        IReaderDeviceOperationsController GetReaderDeviceOperations();

        #endregion

        #region IGuestNumpadController members
        /// <summary>
        /// Takes the same numpad model type as GetGenericNumpad, under a different method.
        /// </summary>
        IDisposable GetGuestNumpad(IGenericNumpadModel itemControl, IPopup popup);
        #endregion

        #region WaiterSearchByCardController Members

        /// <summary>
        /// The waiters collection holds the candidates that a read card is matched against.
        /// </summary>
        IDisposable GetWaiterSearchByCard(ICollection<IWaiterModel> waiters, IPopup popup, IInputObservable inputEvents);

        #endregion

        #region MagnetCardController Members

        /// <summary>
        /// Magnet card listener. It reads terminal input while the popup is open.
        /// </summary>
        IDisposable GetMagnetCardListener(IMagnetCardListenerModel magnetCardModel, IPopup popup, IInputObservable inputEvents);

        #endregion

        #region IReculculateController Members

        /// <summary>
        /// The type name is spelled IReculculateController while the method is GetRecalculate. Both
        /// names must be used exactly as they are.
        /// </summary>
        IReculculateController GetRecalculate();

        #endregion

        #region UnbindCashDrawerController members

        /// <summary>
        /// Needs both the cafe session and the cash drawer holder to unbind a drawer.
        /// </summary>
        IDisposable GetUnbindCashDrawer(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IPopup popup);

        #endregion UnbindCashDrawerController members

        #region IOrderTypedOrdersController Members

        /// <summary>
        /// Each current-list method takes its own model type. The last two take no model.
        /// </summary>
        IDisposable GetCurrentOpenOrders(ICurrentOpenOrdersModel model);

        /// <summary>
        /// Current closed orders list.
        /// </summary>
        IDisposable GetCurrentClosedOrders(ICurrentClosedOrdersModel model);

        /// <summary>
        /// Current preliminary orders list.
        /// </summary>
        IDisposable GetCurrentPreliminaryOrders(ICurrentPreliminaryOrdersModel model);

        /// <summary>
        /// Current documents list.
        /// </summary>
        IDisposable GetCurrentDocuments(ICurrentDocumentsModel model);

        /// <summary>
        /// No arguments, so it works on the current cafe session.
        /// </summary>
        IDisposable GetCurrentCafeSessionOrders();

        /// <summary>
        /// No arguments, like GetCurrentCafeSessionOrders.
        /// </summary>
        IDisposable GetCurrentCafeSessionOrderDetails();

        #endregion

        #region IPreliminaryOrdersController Members
        /// <summary>
        /// Создаёт контроллер предварительного заказа.
        /// </summary>
        /// <param name="model">Модель предварительного заказа</param>
        /// <param name="popup"></param>
        /// <returns>Контроллер предварительного заказа.</returns>
        IDisposable GetPreliminaryOrderPopup(IPreliminaryOrderDetailsModel model, IPopup popup);

        /// <summary>
        /// Создаёт контроллер предварительного заказа, привязанного к заказу.
        /// </summary>
        /// <param name="model">Модель предварительного заказа</param>
        /// <param name="targetOrder">Модель целевого заказа</param>
        /// <param name="token">Токен заблокированного заказа</param>
        /// <param name="popup"></param>
        /// <returns>Контроллер предварительного заказа, привязанного к заказу.</returns>
        IDisposable GetPreliminaryOrderPopup(IPreliminaryOrderDetailsModel model, IOrderModel targetOrder, ILockedObjectsToken token, IPopup popup);

        /// <summary>
        /// Preliminary order operations controller with no arguments.
        /// </summary>
        IPreliminaryOrderOperationsController GetPreliminaryOrderOperations();
        #endregion

        #region CardDiscountType

        /// <summary>
        /// Custom-button search over ICardDiscountType.
        /// </summary>
        IDisposable GetCardDiscountTypeSearchCustomButton(IPopup loopItemControl, IStringSearchModel<ICardDiscountType, StringSearchModel<ICardDiscountType>> model);

        #endregion

        #region PriceCategory

        /// <summary>
        /// The method name keeps the spelling PriceCategorys. It searches IClientPriceCategory.
        /// </summary>
        IDisposable GetPriceCategorysSearchCustomButton(IPopup loopItemControl, IStringSearchModel<IClientPriceCategory, StringSearchModel<IClientPriceCategory>> model);

        #endregion

        #region EgaisMarkUnseal

        /// <summary>
        /// Создает контроллер распечатки распечатывания с кузова с витрины по отвесу.
        /// </summary>
        /// <param name="model">Модель распечатки с кузова с витрины по отвесу.</param>
        /// <param name="inputEvents"></param>
        /// <param name="popup"></param>
        IDisposable GetEgaisMarkUnsealController(IEgaisMarkUnsealModel model, IInputObservable inputEvents, IPopup popup);

        #endregion EgaisMarkUnseal

        #region EgaisIncomingInvoices Members

        /// <summary>
        /// Returns a typed screen controller, unlike the invoice edit methods below.
        /// </summary>
        IEgaisIncomingInvoicesScreenController GetEgaisIncomingInvoices(IEgaisIncomingInvoicesListModel model);

        #endregion

        #region EgaisIncomingInvoiceEdit Members

        /// <summary>
        /// Editor for one incoming invoice.
        /// </summary>
        IDisposable GetEgaisIncomingInvoiceEdit(IEgaisIncomingInvoiceEditModel model);

        #endregion EgaisIncomingInvoiceEdit Members

        #region EgaisIncomingInvoiceItemEdit Members

        /// <summary>
        /// Invoice item editor. It takes input events so scans can reach it.
        /// </summary>
        IDisposable GetEgaisIncomingInvoiceItemEdit(IEgaisIncomingInvoiceItemEditModel model, IInputObservable inputEvents);

        #endregion EgaisIncomingInvoiceItemEdit Members

        #region IConfirmationCodeController

        /// <summary>
        /// Создать контроллер для редактирования кодов маркировок.
        /// </summary>
        /// <param name="model">Модель окна редактирования кодов маркировок.</param>
        /// <returns>Контроллер для редактирования кодов маркировок.</returns>
        IDisposable GetCommodityMarkEdit(ICommodityMarkEditModel model, IPopup popup, IInputObservable inputEvents);

        #endregion

        #region ICorrectionChequeFfd10Controller Members

        /// <summary>
        /// The Ffd10 and plain correction cheque controllers take different model types and are not
        /// interchangeable.
        /// </summary>
        IDisposable GetCorrectionChequeFfd10Controller(ICorrectionChequeFfd10Model model);

        #endregion ICorrectionChequeFfd10Controller Members

        #region ICorrectionChequeController Members

        /// <summary>
        /// Correction cheque controller built from its own model type.
        /// </summary>
        IDisposable GetCorrectionChequeController(ICorrectionChequeModel model);

        #endregion ICorrectionChequeController Members
        #region IMoveDishesToAnotherGuest Members

        /// <summary>
        /// Moving dishes between guests changes the order, so the lock token is required.
        /// </summary>
        IDisposable GetMoveDishesToAnotherGuest(IMoveDishesToAnotherGuestModel model, IPopup popup, ILockedObjectsToken token);

        #endregion

        #region ModelStateKeeper

        /// <summary>
        /// TModel must be a reference type that is IDisposable.
        /// </summary>
        IDisposable GetModelStateKeeper<TModel>(IModelStateKeeper<TModel> modelStateKeeper) where TModel : class, IDisposable;

        #endregion

        #region IReturnProductsController

        /// <summary>
        /// The lock token is named lockedObjectsToken here and comes last.
        /// </summary>
        IDisposable GetReturnProducts(IReturnProductsModel model, IInputObservable inputEvents, ILockedObjectsToken lockedObjectsToken);

        /// <summary>
        /// Additional operations for returns, shown in a popup.
        /// </summary>
        IDisposable GetReturnProductsAdditionalOperations(IPopup popup, IReturnProductsAdditionalOperationsModel model);
        #endregion IReturnProductsController

        #region PaymentControllers
        /// <summary>
        /// Starts the payment screen with a preset payment type and sum. lockingEntities lists what
        /// stays locked during payment, next to the token.
        /// </summary>
        IPaymentScreenController GetPayment(IPaymentScreenModel model,
            IPaymentType initialPaymentType,
            decimal initialSum,
            IReadOnlyCollection<ILockable> lockingEntities,
            IInputObservable inputEvents,
            ILockedObjectsToken token);

        /// <summary>
        /// Payment screen operations controller with no arguments.
        /// </summary>
        IPaymentScreenOperationsController GetPaymentOperations();

        #endregion

        #region Hardware

        /// <summary>
        /// Hardware setup screen built from the hardware list model.
        /// </summary>
        IDisposable GetHardwareSetupController(IHardwareListModel model);

        /// <summary>
        /// Each device kind, including Null and Virtual variants, has its own edit method and model
        /// type. The caller picks the one that matches the device.
        /// </summary>
        IDisposable GetScalesEdit(IScalesEditModel model, IPopup popup);

        IDisposable GetNullScalesEdit(INullScalesEditModel model, IPopup popup);

        IDisposable GetExternalScalesEdit(IExternalScalesEditModel model, IPopup popup);

        IDisposable GetPrinterEdit(IPrinterEditModel model, IPopup popup);

        IDisposable GetNullPrinterEdit(INullPrinterEditModel model, IPopup popup);

        IDisposable GetCashRegisterEdit(ICashRegisterEditModel model, IPopup popup);

        IDisposable GetNullCashRegisterEdit(INullCashRegisterEditModel model, IPopup popup);

        IDisposable GetVirtualCashRegisterEdit(IVirtualCashRegisterEditModel model, IPopup popup);

        /// <summary>
        /// Cash drawer management in a popup.
        /// </summary>
        IDisposable GetManageCashDrawers(IManageCashDrawersModel model, IPopup popup);

        #endregion

        #region IServerConnectionSettingsController Members

        /// <summary>
        /// Server connection settings editor.
        /// </summary>
        IDisposable GetServerConnectionSettingsEdit(IServerConnectionSettingsModel model, IPopup popup);

        #endregion IServerConnectionSettingsController Members

        #region WaiterOrders

        /// <summary>
        /// Orders of the selected waiter slot group, in a popup.
        /// </summary>
        IDisposable GetWaiterOrdersPopup(IWaiterSelectedSlotGroupOrdersModel model, IPopup popup);

        #endregion

        #region ITechSupportController members

        /// <summary>
        /// Создать контроллер техподдержки.
        /// </summary>
        IKeyboardController GetTechSupport(ITechSupportModel model, IPopup popup);

        #endregion

        #region  IAlertsController Members

        /// <summary>
        /// Alerts are tied to a table model and take the lock token.
        /// </summary>
        IDisposable GetAlerts(ITableModel model, IPopup popup, ILockedObjectsToken token);

        #endregion

        #region ExternalCompanySearch Controllers
        /// <summary>
        /// External company search in a popup.
        /// </summary>
        IDisposable GetExternalCompanySearch(IExternalCompanySearchModel model, IPopup popup);

        /// <summary>
        /// Returns the concrete ExternalUiOperationsController type rather than an interface.
        /// </summary>
        ExternalUiOperationsController GetExternalUiOperations();

        #endregion

        #region IKzRefundChequeInfoEditController members

        /// <summary>
        /// Takes a model, popup, input events and the lock token.
        /// </summary>
        IDisposable GetKzRefundChequeInfoEdit(IKzRefundChequeInfoModel model, IPopup popup, IInputObservable inputEvents, ILockedObjectsToken token);

        #endregion

        #region IStopListSettingsController members

        /// <summary>
        /// Stop list settings in a popup.
        /// </summary>
        IDisposable GetStopListSettingsController(IStopListSettingsModel model, IPopup popup);

        #endregion IStopListSettingsController  members
        #region EditClosedOrderPayments Controllers
        /// <summary>
        /// Editing payments of a closed order, in a popup.
        /// </summary>
        IDisposable GetEditClosedOrderPayments(IEditClosedOrderPaymentsModel model, IPopup popup);

        #endregion

        #region DeliverySettings Controllers

        /// <summary>
        /// Delivery settings. Only a popup is passed, with no model.
        /// </summary>
        IDisposable GetDeliverySettingsController(IPopup popup);

        #endregion DeliverySettings

    }
}
