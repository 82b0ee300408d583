using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework.ModelInterfaces.Buttons;
using IxteMex.Common.MVCFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.MVCFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Discount;
using IxteMex.Common.MVCFramework.ModelInterfaces.Egais;
using IxteMex.Common.MVCFramework.ModelInterfaces.FrontStatus;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Keyboard;
using IxteMex.Common.MVCFramework.ModelInterfaces.Maintenance;
using IxteMex.Common.MVCFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Payment;
using IxteMex.Common.MVCFramework.ModelInterfaces.Plugins;
using IxteMex.Common.MVCFramework.ModelInterfaces.PriceCategories;
using IxteMex.Common.MVCFramework.ModelInterfaces.Prepay;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.MVCFramework.ModelInterfaces.Settings;
using IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger;
using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using IxteMex.Common.MVCFramework.ModelInterfaces.Search;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;
using IxteMex.Common.MVCFramework.ModelInterfaces.VoIP;
using IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Settings;
using IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps;
using IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion;
using System.Windows.Controls.Primitives;

using Brarovo.CashServer.Services.Data.BraratroCard51;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using DeliveryAdditionalPaymentData = IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;
using IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;
using IxteMex.Common.MVCFramework.ModelInterfaces.ProductAssemblyChart;
using IxteMex.Common.MVCFramework.ModelInterfaces.ProductStocks;
using IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>
	/// Фабрика моделей для представлений.
	/// </summary>
	public interface IModelFactory
	{
		#region Properties

		#region Primary Models

		/// <summary>
		/// Текущее время.
		/// </summary>
		ICurrentTimeModel CurrentTime { get; }

		/// <summary>
		/// Информация об окружении.
		/// </summary>
		IEnvironmentInfoModel EnvironmentInfo { get; }

		/// <summary>
		/// Раскладка клавиатуры.
		/// </summary>
		Keyboard.ILayoutModel Layout { get; }

		/// <summary>
		/// Модель новых сообщений.
		/// </summary>
		INewMessagesModel NewMessages { get; }

		/// <summary>
		/// Активная сессия.
		/// </summary>
		ISessionModel ActiveSession { get; }

		/// <summary>
		/// Модель конфигурации кафе (точки продаж, столы и т.п).
		/// </summary>
		ICafeSetupModel CafeSetup { get; }

		/// <summary>
		/// Схема торгового зала.
		/// </summary>
		Sections.ISectionSchemaModel SectionSchema { get; }

		/// <summary>
		/// Схема бронирования торгового зала.
		/// </summary>
		Sections.IReservesSectionSchemaModel ReservesSectionSchema { get; }

		/// <summary>
		/// Модель оповещений о периодах скидок.
		/// </summary>
		IDiscountPeriodChangedNotifierModel DiscountsNotifier { get; }

		/// <summary>
		/// Модель для работы с PBX (IP-телефонией).
		/// </summary>
		VoIP.IPbxModel PbxModel { get; }

		/// <summary>
		/// Модель для работы с TAPI (плата CTI - Computer Telephony Integration).
		/// </summary>
		ITapiModel TapiModel { get; }
		#endregion


		#region Specific Dialogs

		/// <summary>
		/// Модель для выбора количества продукта (сомножители количество и меры).
		/// </summary>
		
		IAmountEditModel GetSimpleAmountEdit( string title, string name,
			IMeasuringUnit measuringUnit, decimal initialAmount, decimal minAmount,
			decimal maxAmount, bool integralValuesOnly,  string hint);

		/// <summary>
		/// Модель для выбора количества продукта.
		/// </summary>
		IAmountEditModel GetAmountEdit( IProduct dish, decimal initialAmount,
			decimal minAmount,  decimal maxAmount, bool integralValuesOnly); 

		/// <summary>
		/// Модель для выбора количества продукта.
		/// </summary>
		IAmountEditModel GetAmountEdit( IOrderItemComboModel combo); 

		/// <summary>
		/// Модель для выбора количества продукта.
		/// </summary>
		IAmountEditModel GetAmountEdit( IOrderItemProductModel product);

		/// <summary>
		/// Модель для выбора количества продукта.
		/// </summary>
		IAmountEditModel GetAmountEdit( IOrderItemCompoundModel compound);

		/// <summary>
		/// Модель для выбора количества продукта.
		/// </summary>
		IAmountEditModel GetAmountEdit( IProduct product, decimal amount, bool canDisablePrintBarcodeLabel);

		/// <summary>
		/// Модель для выбора количества продукта инвентаризации.
		/// </summary>
		DocumentsCirculation.IInventoryItemAmountEditModel GetInventoryAmountEdit( IProduct product,
			ContainerMeasurementInfo measurementInfo);

		/// <summary>
		/// Модель для выбора состава составного блюда.
		/// </summary>
		CompoundOrderItems.ICompoundOrderItemEditModel GetCompoundOrderItemEdit( ICompoundOrderItemBuilder orderItem,
			Func<Products.IProductTreeNodeModel, bool> productChecker, IBaseOrder order, ComboGroupResrictions comboGroupResrictions);

		/// <summary>
		/// Модель для выбора продуктов в комбо блюде.
		/// </summary>
		Combos.IComboEditModel GetComboEdit( Combos.BaseComboInputParams args);

		/// <summary>
		/// Модель для выбора времени в услуге "Время как услуга".
		/// </summary>
		ITimePayServiceTimeLimitEditModel GetTimePayServiceTimeLimitEdit( IOrderItemTimePayServiceModel timePayService);

		/// <summary>
		/// Модель раздела.
		/// </summary>
		Sections.ISectionModel GetSection( IRestaurantSection section);

		/// <summary>
		/// Модель дополнительных операций.
		/// </summary>
		IAdditionalOperationsModel GetAdditionalOperations(Func<bool> hasOldPluginsConfigPagesEvaluator);

		/// <summary>
		/// Модель "долги официантов".
		/// </summary>
		IWaiterDebtModel GetWaiterDebts();

		/// <summary>
		/// Модель всех официантов.
		/// </summary>
		IAllWaitersModel AllWaiters { get; }

		/// <summary>
		/// Модель заказов официанта.
		/// </summary>
		IAllWaiterOrdersModel GetAllWaiterOrders( IWaiterModel waiter);

		/// <summary>
		/// Модель заказов выбранной группы слотов.
		/// </summary>
		IWaiterSelectedSlotGroupOrdersModel GetWaiterSelectedSlotGroupOrders();

		/// <summary>
		/// Модель экрана входа.
		/// </summary>
		ILoginModel GetLogin();

		/// <summary>
		/// Модель слота заказа.
		/// </summary>
		IWaiterSlot GetPositionOrderWaiter( int position, IWaiterModel waiter);

		/// <summary>
		/// Модель группы слотов.
		/// </summary>
		ISlotGroup GetSlotGroup( IWaiterModel waiter, int number, IReadOnlyCollection<IWaiterSlot> slots);

		/// <summary>
		/// Модель всех заказов.
		/// </summary>
		IAllOrdersModel AllOrders { get; }

		/// <summary>
		/// Модель всех продуктов.
		/// </summary>
		Products.IAllProductsModel AllProducts { get; }

		/// <summary>
		/// Модель информации о скидке.
		/// </summary>
		Discount.IDiscountItemModel GetDiscountItem( IAppliedDiscountItem appliedDiscountItem, Guid? customerId, decimal orderEntriesSum, string ownerInformation, bool isActive, bool isReadOnly, bool canDelete,  decimal? guestSum = null);

		/// <summary>
		/// Модель для стола.
		/// </summary>
		ITableModel GetTable( ITable table);

		/// <summary>
		/// Модель для официанта.
		/// </summary>
		IWaiterModel GetWaiterById(Guid id);

		/// <summary>
		/// Модель персональной информации пользователя.
		/// </summary>
		PersonalInformation.IPersonalInformationModel GetPersonalInformation( IUser user, bool mustLogoutOnBack);

		/// <summary>
		/// Модель выбора типа удаления позиций накладной.
		/// </summary>
		IRemovalTypeChooseModel GetOrderItemsRemovalTypeChoose( bool anyItemsForPurchase, bool isFastCancel);

		/// <summary>
		/// Диалог выбора причины удаления позиций накладной.
		/// </summary>
		ICancelCauseChooseModel GetOrderCancelCauseChoose();

		/// <summary>
		/// Модель интервала времени.
		/// </summary>
		TimeManagement.ITimeIntervalModel GetTimeInterval(DateTime timeStart, DateTime timeEnd);

		/// <summary>
		/// Инициирует открытие окна просмотра/редактирования посещаемости.
		/// </summary>
		TimeManagement.IEmployeesAttendancesModel GetEmployeesAttendances();

		/// <summary>
		/// Модель мастера создания операционного дня.
		/// </summary>
		TimeManagement.IOperationalDayWizardModel GetOperationalDayWizard();

		/// <summary>
		/// Модель представления "Открытия кафе"
		/// </summary>
		CafeSession.IOpenCafeSessionWizardModel GetOpenCafeSession( ICashRegister cashRegister,
			ICafeSessionSettings cafeSessionSettings);

		/// <summary>
		/// Инициирует закрытие кафе.
		/// </summary>
		CafeSession.ICloseCafeSessionModel GetCloseCafeSession( CafeSession.ICloseCafeSessionWizardModel closeCafeSessionWizardModel,
			CafeSession.ICafeSessionInfoModel cafeSessionInfoModel);

		/// <summary>
		/// Модель мастера закрытия кафе.
		/// </summary>
		CafeSession.ICloseCafeSessionWizardModel GetCloseCafeSessionWizard( ICafeSessionSettings cafeSessionSettings, ICashRegister cashRegister);

		/// <summary>
		/// Модель данных сессии кафе.
		/// </summary>
		CafeSession.ICafeSessionInfoModel GetCafeSessionInfo( ICafeSession cafeSession, ICafeSessionSettings cafeSessionSettings, CafeSessionRelatedEntities relatedEntities, ILockedObjectsToken token);

		/// <summary>
		/// Модель данных предварительного заказа сессии кафе.
		/// </summary>
		CafeSession.IPreliminaryOrderDeleteInfoModel GetPreliminaryOrderDeleteInfo( IPreliminaryOrder preliminaryOrder);

		/// <summary>
		/// Модель данных о заказе сессии кафе.
		/// </summary>
		CafeSession.IOrderOpenedCloseInfoModel GetOrderOpenedCloseInfo( Orders.IOpenedOrderInfoModel orderModel, bool isToClose, bool isEditable);

		/// <summary>
		/// Модель данных об отчет о закрытии кафе.
		/// </summary>
		CafeSession.IReportCloseInfoModel GetReportCloseInfo( IReport report, bool isChecked, bool isEnabled);

		/// <summary>
		/// Модель ручного подключения ящиков.
		/// </summary>
		IManualLinkCashDrawersModel GetManualLinkCashDrawers();

		/// <summary>
		/// Модель подключения ящика.
		/// </summary>
		ICashDrawerLinkModel GetCashDrawerLink(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IList<IUser> users);

		/// <summary>
		/// Модель данных о закрытии сессии кафе для сотрудника.
		/// </summary>
		CafeSession.IPersonalSessionCloseInfoModel GetPersonalSessionCloseInfo( IUser user);

		/// <summary>
		/// Модель данных о закрытии сессии кафе для категории отчетов.
		/// </summary>
		CafeSession.IReportCategoryCloseInfoModel GetReportCategoryCloseInfo( string name);

		/// <summary>
		/// Модель редактирования данных о посещаемости.
		/// </summary>
		TimeManagement.IAttendanceEditModel GetAttendanceEdit( TimeManagement.IAttendanceModel attendanceModel, 
			TimeManagement.ITimeIntervalModel timeIntervalModel,  IUser user);

		/// <summary>
		/// Модель редактирования даты при помощи цифровой клавиатуры.
		/// </summary>
		IDateNumpadModel GetDateNumpadEdit( DateTime defaultValue, string title, string okBtnText = null, string cancelBtnText = null);

		/// <summary>
		/// Модель редактирования даты и времени.
		/// </summary>
		TimeManagement.IDateTimeEditModel GetDateTimeEdit( DateTime time);
		
		/// <summary>
		/// Модель редактирования даты и времени.
		/// с минимальным подстветкой цвета минимальной даты
		/// </summary>
		TimeManagement.IDateTimeEditModel GetDateTimeEdit( DateTime time, DateTime minDate);

		/// <summary>
		/// Модель редактирования даты и времени.
		/// с минимальным подстветкой цвета минимальной даты и возможностью пльзовательского сообщения об ошибках
		/// </summary>
		TimeManagement.IDateTimeEditModel GetDateTimeEdit( DateTime time, DateTime minDate, string errMsg);

		/// <summary>
		/// Модель редактирования даты и времени с кликабельной областью для дополнительных действий
		/// </summary>
		TimeManagement.IDateTimeEditModel GetDateTimeEdit( DateTime time, string additionalButtonCaption, DateTime minDate);

		/// <summary>
		/// Модель редактирования даты и времени.
		/// с минимальным и максимальным подстветкой цвета минимальной и максимальной дат
		/// </summary>
		TimeManagement.IDateTimeEditModel GetDateTimeEdit( DateTime time, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null);

		/// <summary>
		/// Модель редактирования даты и времени для доставки.
		/// </summary>
		TimeManagement.IDeliveryIntervalsDateTimeEditModel GetDeliveryIntervalsDateTimeEdit( DateTime time, DateTime minDate, Either<Deliveries.IDeliveryModel, bool> deliveryModelOrIsDefaultSelfService);

		/// <summary>
		/// Модель для выбора интервала времени.
		/// </summary>
		TimeManagement.ITimeSpanEditModel GetTimeEdit( TimeSpan time,  TimeSpan timeMin,  TimeSpan timeMax,
			bool resetOption, Func<TimeManagement.ITimeSpanEditModel, ValidationResult> validator,  string title);

		/// <summary>
		/// Инициирует показ диалога выбора типа списания позиций накладной.
		/// </summary>
		IWriteoffTypeChooseModel GetOrderItemsWriteoffTypeChoose( IRemovalTypeChooseModel removalTypeChooseModel, IReadOnlyCollection<IOrderItemModel> itemsForDelete, string orderWaiterName);

		/// <summary>
		/// Модель подложки блюда.
		/// </summary>
		ISubstitutionCardModel GetSubstitutionCard();

		/// <summary>
		/// Модель разделения блюда на гостей.
		/// </summary>
		ISplitProductModel GetSplitProduct( decimal productAmount, int guestCount, bool displayGuests, bool fractionAmountForbidden);

		#endregion

		#region Reserves

		/// <summary>
		/// Модель бронирований на сегодня.
		/// </summary>
		Reserves.ICurrentDateReservesModel CurrentDateReserves { get; }

		/// <summary>
		/// Модель бронирований на выбранную дату.
		/// </summary>
		Reserves.ISelectedDateReservesModel SelectedDateReserves { get; }

		/// <summary>
		/// Создаёт модель бронирования.
		/// </summary>
		Reserves.IReserveModel CreateReserve( IReserveEntity reserve, ICustomerEntity customer = null);

		#endregion

		#region Deliveries

		/// <summary>
		/// Модель доставок.
		/// </summary>
		Deliveries.IDeliveriesListModel Deliveries {get;}

		/// <summary>
		/// Получить информацию о незакрытых накладных у курьеров.
		/// </summary>
		IList<CafeSession.IOrderDeliveryCloseInfoModel> GetDeliveriesForCloseCafeSession(Guid sessionId);

		/// <summary>
		/// Модель авто-печати сервисного чека.
		/// </summary>
		Deliveries.IDeliveryAutoServicePrintModel GetDeliveryAutoServicePrint();

		/// <summary>
		/// Модель авто-печати накладной.
		/// </summary>
		Deliveries.IDeliveryBillAutoPrintModel GetDeliveryBillAutoPrint();

		/// <summary>
		/// Модель авто-списания.
		/// </summary>
		Deliveries.IDeliveryAutoPayOutModel GetDeliveryAutoPayOut();

		/// <summary>
		/// Модель настройки логистики.
		/// </summary>
		Deliveries.IDeliveryLogisticsModel GetDeliveryLogistics();

		/// <summary>
		/// Создаёт модель доставки.
		/// </summary>
		Deliveries.IDeliveryModel CreateDelivery( IDeliveryOrderEntity order, ICustomerEntity customer);

		/// <summary>
		/// Добавляет или обновляет информацию о доставке.
		/// </summary>
		Deliveries.IDeliveryInfoModel AddOrUpdateDeliveryInfo( IDeliveryOrderEntity order);

		#endregion

		#region Customers

		/// <summary>
		/// Создает модель клиента <see cref="ICustomerModel"/>
		/// </summary>
		ICustomerModel CreateCustomerModel( ICustomerEntity customer, PersonalDataProcessingSettings settings);
		#endregion

		#region Dialogs

		/// <summary>
		/// Модель выбора из набора элементов.
		/// </summary>
		Buttons.IChooserModel<TObj> GetChooser<TObj>( IEnumerable<IButtonItemModel<TObj>> items = null);

		/// <summary>
		/// Модель выбора из набора элементов.
		/// </summary>
		Buttons.IChooserModel<TObj> GetChooser<TObj>(IEnumerable<TObj> items, Func<TObj, string> stringReprSelector, int maxColumns = 3);

		/// <summary>
		/// Модель кнопок.
		/// </summary>
		Buttons.IButtonsModel GetButtons(IEnumerable<ButtonBase> buttons, int maxColumns = 3);

		/// <summary>
		/// Модель выбора из набора элементов.
		/// </summary>
		Buttons.IMultipleChooserModel<TObj> GetMultipleChooser<TObj>(IEnumerable<TObj> items, Func<TObj, string> stringReprSelector, int maxColumns = 3, int minSelectedItemsCount = 1, int maxSelectedItemsCount = int.MaxValue);

		/// <summary>
		/// Модель выбора количества элементов.
		/// </summary>
		QuantityChanger.IQuantityChangerModel GetQuantityChanger( string name, string text,
			int minimalQuantity, int maximalQuantity,
			IReadOnlyCollection<(string title, int value, int minValue, int maxValue)> items,
			string okBtnText = null, string cancelBtnText = null);
		#endregion

		#endregion


		#region Methods

		/// <summary>
		/// Возвращает безличного официанта.
		/// </summary>
		IWaiterModel NullWaiter { get; }

		/// <summary>
		/// Обновляет информацию об официантах.
		/// </summary>
		void UpdateAllWaiters();

		/// <summary>
		/// Обновляет информацию о заказах.
		/// </summary>
		void UpdateOrders();

		/// <summary>
		/// Обновить ближайшие бронирования.
		/// </summary>
		void UpdateNearestReserves();

		/// <summary>
		/// Обновить предварительные заказы для доставки.
		/// </summary>
		void UpdateDeliveries();

		/// <summary>
		/// Гарантирует, что модели, созданные при конструировании, уже проиницализированы.
		/// </summary>
		void EnsurePrimaryModelsCreated();

		/// <summary>
		/// Освобождает созданные модели.
		/// </summary>
		void Dispose();

		/// <summary>
		/// Модель шага в мастере настроек OLAP-отчета.
		/// </summary>
		ITimeIntervalSettingsStepModel GetTimeIntervalSettingsStep(bool needMinutes);

		/// <summary>
		/// Модель экрана управления отчетами времени рабочего дня.
		/// </summary>
		ISettingsWizardModel GetSettingsWizard(List<ISettingsStepState> steps, bool canCancelSettings);

		/// <summary>
		/// Модель экрана управления отчетами времени рабочего дня.
		/// </summary>
		ISettingsStepModelBase GetEmployeeAttendancesSettingsStep();

		/// <summary>
		/// Модель мастера настроек пользовательского отчета.
		/// </summary>
		/// <param name="title">Заголовок мастера.</param>
		/// <param name="settings">Настройки отчета.</param>
		/// <param name="canCancelSettings">Разрешить отмену настроек, если возможно их построить на основании данных соседних полей.</param>
		/// <param name="canSelectPeriod">Разрешить выбор периода.</param>
		ICustomReportSettingsWizardModel GetCustomReportSettingsWizard(string title, CustomReportSettings settings, bool canCancelSettings, bool canSelectPeriod);

		/// <summary>
		/// Модель работы с настройкой параметра пользовательского числового отчета.
		/// </summary>
		INumberReportSettingsPropertyEditModel GetNumberReportSettingsPropertyEdit(INumberReportSettingsPropertyModel property);

		/// <summary>
		/// Получить модель операционного дня за текущие сутки.
		/// </summary>
		IAttendancesTimeIntervalModel GetOperationalDayAttendancesTimeInterval();

		/// <summary>
		/// Получить модель текущего временного интервала.
		/// </summary>
		IAttendancesTimeIntervalModel GetCurrentAttendancesTimeInterval();

		/// <summary>
		/// Получить модель временного интервала для определенной даты.
		/// </summary>
		IAttendancesTimeIntervalModel GetAttendancesTimeIntervalFor(DateTime date);

		/// <summary>
		/// Получить модель операционного дня следующего за указанным.
		/// </summary>
		IAttendancesTimeIntervalModel GetNextAttendancesTimeInterval(IAttendancesTimeIntervalModel attendancesTimeInterval);

		/// <summary>
		/// Получить модель операционного дня предшествующего указанному.
		/// </summary>
		IAttendancesTimeIntervalModel GetPreviousAttendancesTimeInterval(IAttendancesTimeIntervalModel attendancesTimeInterval);

		/// <summary>
		/// Получить модель временного интервала.
		/// </summary>
		IAttendancesTimeIntervalModel GetArbitraryAttendancesTimeInterval(DateTime begin, DateTime end);

		#endregion

		#region DocumentsCirculation

		/// <summary>
		/// Модель создания нового документа движения средств.
		/// </summary>
		INewDocumentCreationModel GetNewDocumentCreation(IEnumerable<IConfigurablePaymentType> paymentTypes);

		/// <summary>
		/// Модель документа движения средств.
		/// </summary>
		IDocumentModel GetDocument( IDocumentEntity document);

		/// <summary>
		/// Модель документа движения средств.
		/// </summary>
		IDocumentInfoModel GetDocumentInfo( IDocumentEntity document);

		/// <summary>
		/// Модель сложной позиции документа движения средств.
		/// </summary>
		IDocumentItemModel GetDocumentItem( IDocumentItem documentItem);

		/// <summary>
		/// Модель сложной позиции документа движения средств.
		/// </summary>
		IDocumentItemModel GetDocumentItem( IDocumentItemBuilder documentItem);

		#endregion

		#region Maintenance

		/// <summary>
		/// Модель списка кафе сессий, которые нужно закрыть.
		/// </summary>
		IEmergencyCloseCafeSessionModel GetEmergencyOperations( IEnumerable<ICafeSession> notClosedCafeSessions);
		#endregion

		#region PayIn/Out

		/// <summary>
		///  Модель выполнения операций на кассе
		/// </summary>
		/// <param name="payInOutType">Тип внесения/снятия</param>
		/// <param name="cafeSession">Сессия кафе</param>
		/// <param name="counteragent">Контрагент внесения/изъятия</param>
		/// <param name="needCounteragentApprove">Делать ли подтверждение контрагента</param>
		/// <param name="exactSum">Конкретная сумма с устройства</param>
		/// <param name="infoText">Информационное сообщение для пользователя</param>
		IPayInOutModel GetPayInOut(IPayInOutType payInOutType, ICafeSession cafeSession, IUser counteragent, 
			bool needCounteragentApprove, decimal exactSum, string infoText);

		#endregion

		#region Products menus

		/// <summary>
		/// Модель для поиска продукта
		/// </summary>
		IProductSearchModel GetProductSearch(IReadOnlyCollection<Products.IProductModel> products,
			Products.Menus.IProductPriceProvider productPriceProvider, bool showWholeList = false);

		#endregion

		/// <summary>
		/// Модель настроек группы.
		/// </summary>
		IGroupSettingsModel GroupSettings { get; }

		#region Barcode

		/// <summary>
		/// Модель редактирования ветрины.
		/// </summary>
		IBarcodeModel GetBarcode( Sections.ISectionModel section);

		#endregion

		#region IClosedOrderDetailsViewModel

		/// <summary>
		/// Модель для представления просмотра детализации закрытого заказа
		/// </summary>
		IClosedOrderDetailsViewModel GetClosedOrderDetailsView(
			IClosedOrderBaseModel closedOrder,
			IReadOnlyObservableCollection<IClosedOrderBaseModel> allClosedOrders);
		#endregion

		#region KeyBoard

		/// <summary>
		/// Модель для представления клавиатуры для ввода целочисленного строкового 
		/// значения (цифровая симметричная раскладка)
		/// </summary>
		IDigitStringValueInputModel GetDigitStringValueInput();

		/// <summary>
		/// Модель для представления клавиатуры для ввода целочисленного строкового значения (цифровая симметричная раскладка)
		/// </summary>
		/// <param name="maxLength">Максимальная длина вводимого значения.</param>
		/// <param name="isMaskNeeded">Должно ли значение быть замаскировано (при вводе и отображении).</param>
		IDigitStringValueInputModel GetDigitStringValueInput(int maxLength, bool isMaskNeeded = true);

		#endregion

		#region Number Input

		/// <summary>
		/// Модель для представления клавиатуры для ввода числового целочисленного (natural, целое число больше или равно нулю)  значения
		/// </summary>
		/// <param name="mode">Режим ввода</param>
		/// <param name="maxValue">Максимальное значение</param>
		INumberValueInputModel GetNumberValueInput(NumberValueInputModelMode mode, decimal maxValue);
		/// <summary>
		/// Модель для представления клавиатуры для ввода числового целочисленного (natural, целое число больше или равно нулю)  значения
		/// </summary>
		/// <param name="mode">Режим ввода</param>
		/// <param name="maxValue">Максимальное значение</param>
		/// <param name="minValue">Минимальное значение</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <param name="allowZeroValue">Разрешить ноль.</param>
		INumberValueInputModel GetNumberValueInput(NumberValueInputModelMode mode, 
			decimal maxValue, decimal minValue, decimal defaultValue, bool allowZeroValue = false);

		/// <summary>
		/// Модель для представления клавиатуры для ввода значения в денежном эквиваленте
		/// </summary>
		IMoneyValueInputModel GetMoneyValueInput();

		/// <summary>
		/// Модель для представления клавиатуры для ввода значения в денежном эквиваленте
		/// </summary>
		/// <param name="minValue">Минимальное значение</param>
		/// <param name="maxValue">Максимальное значение</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <param name="showCurrency">Показывать ли символ валюты</param>
		IMoneyValueInputModel GetMoneyValueInput(decimal maxValue, decimal minValue, decimal defaultValue, bool showCurrency);

		#endregion

		#region ProductsMenu

		/// <summary>
		/// Модель меню для редактора накладных
		/// </summary>
		/// <param name="documentEdit">Модель проведения документа</param>
		Products.Menus.IMenuModel GetMenuForDocumentEditor(DocumentsCirculation.IDocumentEditModel documentEdit);

		/// <summary>
		/// Модель меню для редактора ветрины
		/// </summary>
		Products.Menus.IMenuModel GetMenuForBarcodeEditor(IBarcodeModel barcodeModel);

		/// <summary>
		/// Модель динамической области
		/// </summary>
		IDynamicRegionModel GetDynamicRegion(Products.Menus.IProductTreeFilter filter, Products.Menus.IProductPriceProvider productPriceProvider);

		/// <summary>
		/// Модель меню для представления редактирования блюд в заказе
		/// </summary>
		Products.Menus.IMenuModel GetMenuForOrderEdit(IOrderModel order);

		/// <summary>
		/// Модель меню для представления редактирования блюд в заказе доставки
		/// </summary>
		Products.Menus.IMenuModel GetMenuForDeliveryOrderEdit(Deliveries.IDeliveryModel delivery);

		#endregion

		#region OrderEdit

		/// <summary>
		/// Модель для представления редактирования доставки с открытыми заказом
		/// </summary>
		/// <param name="delivery">Модель доставки</param>
		IDeliveryWithOpenedOrderEditModel GetDeliveryWithOpenedOrderEdit(Deliveries.IDeliveryModel delivery);

		/// <summary>
		/// Модель для представления обычного редактирования накладной
		/// </summary>
		/// <param name="order">Модель накладной</param>
		IOrderEditViewModel GetOrderEditView(IOrderModel order);

		/// <summary>
		/// Модель для представления фастового редактирования накладной
		/// </summary>
		/// <param name="order">Модель накладной</param>
		IOrderEditFastFoodViewModel GetOrderEditFastFoodView(IOrderModel order);

		#endregion

		#region Draft documents

		/// <summary>
		/// Модель представления редактирования документа
		/// </summary>
		/// <param name="document">Модель документа</param>
		DocumentsCirculation.IDocumentEditModel GetDocumentEdit(DocumentsCirculation.IDocumentModel document);

		#endregion

		#region StopList

		/// <summary>
		/// Модель представления редактирования стоп-листа
		/// </summary>
		IStopListEditModel GetStopListEdit();

		#endregion

		#region Permissions Chekcer

		/// <summary>
		/// Модель для введения проверки доступа к указанному разрешению
		/// </summary>
		/// <param name="permissions">Проверяемые разрешения</param>
		/// <param name="checkMode">Метод проверки (любое или все указанные разрешения)</param>
		/// <param name="description">Текст в диалоге</param>
		/// <param name="userType">Тип пользователя для отсеивания списка сотрудников разрешенных для проверки</param>
		/// <param name="allowedUser">Разрешенный пользователь для отсева списка сотрудников разрешенных для проверки</param>
		/// <param name="action">Действие</param>
		/// <param name="title">Заголовок</param>
		/// <param name="cancelBtnText">Текст на кнопке "Отмена"</param>
		IPermissionsModel GetPermissions(IEnumerable<Permission> permissions, PermissionsCheckMode checkMode, string description, UserType userType, IUser allowedUser, string action, string title, string cancelBtnText = null); 

		#endregion

		#region Keyboard

		/// <summary>
		/// Модель для представления раскладки клавиатуры
		/// </summary>
		/// <param name="text">Исходный текст</param>
		/// <param name="acceptsReturn">Разрешен ввод с аттрибутом Return</param>
		/// <param name="maxLength">Максимальная длина текста</param>
		/// <param name="capitalize">Включить ли верхний регистр</param>
		/// <param name="isPassword">Является ли вводимый текст паролем</param>
		/// <param name="title">Заголовок</param>
		/// <param name="enableCardSlider">Включить ли возможность ввода с помощью считывателя карт</param>
		/// <param name="enableBarcode">Включить ли возможность ввода баркода с помощью сканера</param>
		/// <param name="okBtnText">Текст кнопки "ОК"</param>
		/// <param name="cancelBtnText">Текст на кнопке отмены</param>
		IKeyboardModel GetKeyboard(string text, bool acceptsReturn, int maxLength, bool capitalize, bool isPassword, string title, bool enableCardSlider, bool enableBarcode, string okBtnText = null, string cancelBtnText = null);

		/// <summary>
		/// Модель для ввода номера телефона
		/// </summary>
		/// <param name="title">Заголовок</param>
		/// <param name="phone">Текущий номер телефона</param>
		/// <param name="countyPhoneCode">Код страны</param>
		/// <param name="cityPhoneCode">Код города</param>
		/// <param name="maxLength">Максимальная длина вводимых символов</param>
		IPhoneKeyboardModel GetPhoneKeyboard( string title, string phone, string countyPhoneCode, string cityPhoneCode, int maxLength);


		#endregion

		#region Messagebox

		/// <summary>
		/// Модель диалога для ввода значения
		/// </summary>
		IMessageBoxModel<TResult> MessageBox<TResult>();

		/// <summary>
		/// Создаёт модель диалога для ввода штрихкода.
		/// </summary>
		IBarcodeMessageBoxModel BarcodeMessageBox();

		#endregion

		#region Waiting for courier

		/// <summary>
		/// Модель для представления доставок, ожидающих курьера
		/// </summary>
		Deliveries.IWaitingForCourierDeliveriesListModel GetWaitingToCourierDeliveriesList();
		#endregion

		#region Past orders

		/// <summary>
		/// Модель контрольного заказа
		/// </summary>
		IPastOrderModel GetPastOrder(PastOrder order);

		/// <summary>
		/// Модель контрольных чеков
		/// </summary>
		IPastOrdersModel GetPastOrders(int fiscalChequeNumber, IEnumerable<IClosedOrderInfoModel> closedOrders, IEnumerable<IPastOrderModel> pastOrders, bool selectionMode);
		#endregion

		#region ClosedOrderInfoItem

		/// <summary>
		/// Модель элемента списка информации о закрытом заказе. Текстовый вид.
		/// </summary>
		IClosedOrderTextInfoItemModel GetClosedOrderTextInfoItemModel(string text);
		/// <summary>
		/// Модель элемента списка информации о закрытом заказе. Заголовок.
		/// </summary>
		IClosedOrderHeaderInfoItemModel GetClosedOrderHeaderInfoItemModel(string text);
		/// <summary>
		/// Модель элемента списка информации о закрытом заказе. Суб-заголовок.
		/// </summary>
		IClosedOrderSubHeaderInfoItemModel GetClosedOrderSubHeaderInfoItemModel(string text);
		/// <summary>
		/// Модель элемента списка информации о закрытом заказе. Жирный текст.
		/// </summary>
		IClosedOrderBoldTextInfoItemModel GetClosedOrderBoldTextInfoItemModel(string text);

		#endregion

		#region PriceCategories

		/// <summary>
		/// Модель всех ценовых категорий.
		/// </summary>
		IAllPriceCategoriesModel AllPriceCategories { get; }

		#endregion

		#region Generic Numpads

		/// <summary>
		/// Модель обобщенного создания цифровой клавиатуры для ввода числового значения.
		/// </summary>
		/// <param name="minValue">Минимальное значение.</param>
		/// <param name="maxValue">Максимальное значение.</param>
		/// <param name="minValueValidationContentTemplate">Шаблон сообщения для не валидного минимального значения.</param>
		/// <param name="maxValueValidationContentTemplate">Шаблон сообщения для не валидного максимального значения.</param>
		/// <param name="title">Заголовок.</param>
		/// <param name="allowZeroValue">Можно ли вводить ноль.</param>
		/// <param name="okBtnText">Текст на кнопке "ОК".</param>
		/// <param name="cancelBtnText">Текст на кнопке отмены.</param>
		IGenericNumpadModel GetGenericNumpad(int? minValue, int? maxValue, string minValueValidationContentTemplate, string maxValueValidationContentTemplate, string title, bool allowZeroValue = false, string okBtnText = null, string cancelBtnText = null);

		#endregion

		#region Stop List

		/// <summary>
		/// Модель контроля количества продукта в стоп-листе.
		/// </summary>
		IStopListProductAmountEditModel GetStopListProductAmountEdit(IProduct product);

		#endregion

		#region Props values

		/// <summary>
		/// Создает модель списка в диалоге быстрого добавления записей.
		/// </summary>
		/// <param name="enumerable">Список элементов в диалоге и их дефолтного выбора.</param>
		/// <param name="selectedItem">Выбранный элемент по умолчанию.</param>
		/// <param name="itemMaxLength">Максимальная длина записи в диалоге.</param>
		/// <param name="canEditRecords">Можно ли редактировать элементы в списке.</param>
		/// <param name="keyboardStyle">Стиль клавиатуры при добавлении значений в список.</param>
		/// <param name="isHasResetValue">Показывать ли кнопку сброса.</param>
		IStringListEditModel GetStringListEdit(IEnumerable<Pair<string, bool>> enumerable, string selectedItem, int itemMaxLength, bool canEditRecords, KeyboardStyle keyboardStyle, bool isHasResetValue);

		#endregion

		#region Delivery Addresses

		/// <summary>
		/// Модель телефона для представления заказчика.
		/// </summary>
		IPhoneModel GetPhone(string number, bool isMain);

		/// <summary>
		/// Модель емейла для представления заказчика.
		/// </summary>
		IEmailModel GetEmail(string email, bool isMain);

		/// <summary>
		/// Модель адреса для представления заказчика.
		/// </summary>
		IAddressModel GetAddress();

		/// <summary>
		/// Модель привязки адреса к зоне доставки.
		/// </summary>
		Deliveries.IDeliveryZoneAddressBindingModel GetZoneAddressBindingModel( DeliveryZoneAddressBinding source, IStreet street);

		/// <summary>
		/// Модель улицы для представления доставки.
		/// </summary>
		IStreetModel GetStreetModel(string streetName, ICity city, bool canChangeCity);

		/// <summary>
		/// Модель адреса для представления доставки.
		/// </summary>
		IAddressModel GetAddressModel( IAddressModel address, string title);

		#endregion

		#region Preliminary orders

		/// <summary>
		/// Модель доставки с закрытым заказом.
		/// </summary>
		Deliveries.IDeliveryWithClosedOrder GetDeliveryWithClosedOrder(Deliveries.IDeliveryModel delivery, bool canStornoOrder);

		#endregion

		#region Product Assembly Chart

		/// <summary>
		/// Модель фильтра для состава продуктов выбранного размера. Только продукты с "Печатью в сборочном чеке = Да".
		/// </summary>
		Products.Menus.IProductTreeFilter GetAssemblyChartProductFilter();

		/// <summary>
		/// Возвращает модель продукта для отображения в сборочной карте.
		/// </summary>
		/// <param name="product">Модель продукта.</param>
		/// <param name="size">Размер.</param>
		/// <param name="assemblyChart">Данные сборочной карты.</param>
		/// <param name="encodedPhoto">Фото продукта для размера.</param>
		IProductAssemblyChartModel GetProductAssemblyChart(IProductModel product, IProductSize size, AssemblyChart assemblyChart, string encodedPhoto);

		#endregion

		#region KDS

		// фильтр по продуктам для КДС
		Kitchen.IKitchenProductsFilterEditModel GetKitchenProductsFilterEdit(Kitchen.IAllKitchenProductsModel allKitchenProducts);

		// представления для отображения позиций КДС
		Kitchen.IKitchenProductsByColumnsModel GetKitchenProductsByOrder(Kitchen.IAllKitchenProductsModel allKitchenProducts);
		/// <summary>
		/// Gives the same kind of model as GetKitchenProductsByOrder, grouped by serve instead of
		/// by order, and is built from the same IAllKitchenProductsModel.
		/// </summary>
		Kitchen.IKitchenProductsByColumnsModel GetKitchenProductsByServe(Kitchen.IAllKitchenProductsModel allKitchenProducts);
		/// <summary>
		/// Shows kitchen items grouped by product, built from the same IAllKitchenProductsModel as
		/// the column views above.
		/// </summary>
		Kitchen.IKitchenProductsByProductsModel GetKitchenProductsByProducts(Kitchen.IAllKitchenProductsModel allKitchenProducts);

		// обертка для хранения всех позиций на КДС
		Kitchen.IAllKitchenProductsModelWrapper GetAllKitchenProductsWrapper();

		// действия над продуктами на КДС
		Kitchen.IKitchenProductActionModel GetProductAction(Kitchen.IAllKitchenProductsModel allKitchenProductsModel, Kitchen.IKitchenOrderItemModel productModel);
		/// <summary>
		/// Overload for a whole serve group. The overload above acts on one order item, and both
		/// return the same action model type.
		/// </summary>
		Kitchen.IKitchenProductActionModel GetProductAction(Kitchen.IAllKitchenProductsModel allKitchenProductsModel, Kitchen.IKitchenItemsGroupModel serveModel);

		// уведомления об изменениях в позициях КДС
		Kitchen.IKitchenItemNotificationModel GetDeletedKitchenModifierNotification(Kitchen.IKitchenOrderItemModifierModel modifier, KitchenProductCookingStatus oldStatus);
		/// <summary>
		/// Notification for a modifier that was added. It takes no old cooking status, unlike the
		/// deletion and update notifications around it.
		/// </summary>
		Kitchen.IKitchenItemNotificationModel GetAddedKitchenModifierNotification(Kitchen.IKitchenOrderItemModifierModel modifier);
		/// <summary>
		/// Notification for a removed product. It carries the product's modifiers and comment so
		/// that all of them can be shown together, plus the cooking status the product had before
		/// it was removed.
		/// </summary>
		Kitchen.IKitchenItemNotificationModel GetDeletedKitchenProductNotification(Kitchen.IKitchenOrderItemCookingModel product,
			IEnumerable<Kitchen.IKitchenOrderItemModifierModel> modifiers, Kitchen.IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus);
		/// <summary>
		/// Notification for a changed comment, carrying the cooking status from before the change.
		/// </summary>
		Kitchen.IKitchenItemNotificationModel GetUpdatedKitchenCommentNotification(Kitchen.IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus);
		/// <summary>
		/// Notification for a removed comment, carrying the cooking status from before the removal.
		/// </summary>
		Kitchen.IKitchenItemNotificationModel GetDeletedKitchenCommentNotification(Kitchen.IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus);
		/// <summary>
		/// Notification about the cooking time mode. It takes no arguments.
		/// </summary>
		Kitchen.ICookingTimeModeNotificationModel GetCookingTimeModeNotification();

		/// <summary>
		/// Модель списка блюд для КДС.
		/// </summary>
		ICookedProductsModel CookedProducts { get; }

		#endregion

		#region Product Stocks

		/// <summary>
		/// Модель для отображения остатков.
		/// </summary>
		ProductStocks.IProductStocksModel GetProductStocks();

		/// <summary>
		/// Модель для операций с остатками продукта
		/// </summary>
		ProductStocks.IProductStockActionsModel GetProductStockActions(ProductStocks.IProductStockModel productStockModel);
		#endregion

		#region Client card binding

		/// <summary>
		/// Модель привязки клиентской карты к заказу.
		/// </summary>
		IClientCardBindingModel GetClientCardBinding( string cardTrack,  decimal? paymentsLimit);

		/// <summary>
		/// Модель ввода трека клиентской карты.
		/// </summary>
		IClientCardInputModel GetClientCardInput(string requiredCardTrack);

		/// <summary>
		/// Модель выбора заказа для привязки к карте клиента.
		/// </summary>
		IOpenOrderSelectModel GetOpenOrderSelect( IEnumerable<IOpenedOrderInfoModel> orders);

		#endregion

		#region Delivery problem data edit

		/// <summary>
		/// Модель редактирования данных о проблеме при доставке.
		/// </summary>
		IDeliveryProblemDataEditModel GetDeliveryProblemDataEdit(bool hasProblem, string problemComment, string rideStatusProblemComment);
		#endregion

		#region CustomersEditForm
		/// <summary>
		/// Модель для представления редактирования данных о клиенте.
		/// </summary>
		ICustomerEditModel GetCustomerEdit(ICustomerEntity customer, PersonalDataProcessingSettings settings);

		/// <summary>
		/// Модель для представления подтверждения клиента.
		/// </summary>
		ICustomerReadOnlyInfoModel GetCustomerReadOnlyInfo(ICustomerEntity customer, IOrderModel order, UserWalletsInfo walletsInfo, PersonalDataProcessingSettings settings);

		/// <summary>
		/// Модель представления счета-фактуры.
		/// </summary>
		IVatInvoiceViewModel GetVatInvoiceView(ICustomerEntity customer, string chequeNumber);

		/// <summary>
		/// Модель редактирования реквизитов организации.
		/// </summary>
		IOrganizationDetailsEditModel GetOrganizationDetailsView( ICustomerModel customerModel, bool canShowCustomersButton);

		/// <summary>
		/// Данные отправкии е-инвойса
		/// </summary>
		IEInvoiceEditModel GetEInvoiceEditModel( ICustomerModel customerModel, bool canShowCustomersButton, bool canShowCancelEinvoiceButton, bool defaultPrintReceiptCheque, bool isExistingCompany, bool isPrintReceiptChequeVisible = true, bool isSplitVat = false, bool isPaVisible = false, PaCompanyDetails paCompanyDetails = null, bool isSplitVatVisible = false);
		#endregion

		#region LocalAdminAuthentification

		/// <summary>
		/// Модель указания данных сервера локальной авторизации braratroOffice
		/// </summary>
		Settings.IServerConnectionSettingsModel GetServerConnectionSettings(
			string serverUrl, string userName, string userPassword, string code, string errorMessage);
		#endregion

		#region Product comment
		/// <summary>
		/// Модель представления редактирования комментария в блюде.
		/// </summary>
		IOrderItemProductCommentEditModel GetOrderItemProductCommentEdit(string comment, bool isReadonly);
		#endregion

		#region Open price
		/// <summary>
		/// Модель представления редактирования открытой цены в блюде.
		/// </summary>
		IOrderItemProductOpenPriceEditModel GetOrderItemProductOpenPriceEdit(IOrderItemProductModel product,
			string comment, bool isReadOnlyComment, bool isForPurchase, DateTime? orderPricingTime);
		#endregion

		#region Coupon processing
		/// <summary>
		/// Модель представления редактирования купона лояльности.
		/// </summary>
		ICouponEditModel GetCouponEditModel(IOrderModel order, LoyaltyActionsMenu.ILoyaltyModel loyalty);

		/// <summary>
		/// Модель представления редактирования кода привлечения в системе "Карта Клиента".
		/// </summary>
		ICustomerReferrerEditModel GetCustomerReferrerEditModel(LoyaltyActionsMenu.ILoyaltyModel loyalty, AuthorizationData customerAuthData);
		#endregion

		#region String Search

		/// <summary>
		/// Модель поиска по строке с отображением значений из sourceItems, соответствующих параметрам search, а также добавлением и удалением элементов
		/// </summary>
		/// <param name="sourceItems">Коллекция, из которой выполняется поиск</param>
		/// <param name="searchAlgoritm">Алгоритм поиска</param>
		/// <param name="displayMatches">Отображать ссылку с указанием на какие части искомой строки, совпала найденная строка</param>
		/// <param name="immediateClose">Закрыть диалог сразу при выборе варианта в списке</param>
		/// <param name="customButtonTitle">Дополнительная кнопка</param>
		/// <param name="searchButtonCancelText">Надпись на кнопке отмены, по умолчанию "Отмена"</param>
		/// <param name="isVisibleEditButton">Флаг отображения кнопки редактирования элемента</param>
		/// <param name="isVisibleSkipButton">Флаг отображения кнопки пропуска. Диалог закроется с сообщением "Пропустить"</param>
		/// <param name="isFullTextSearch">Флаг режима полнотекстового поиска. Если true - то при поиске в строке не будет выполняться 
		/// поиск по элементам строки, разделенным пробелом</param>
		/// <param name="isVisibleSimpleSearchButton">Флаг отображения кнопки поиска с полным совпадением</param>
		/// <param name="isManuallySearch">Флаг ручного запуска поиска(показывает кнопку поиска)</param>
		/// <param name="getSearchDetailedInfo">Метод предоставляющий дополнительную информацию о элементе. В результатах поиска показывается крошечным шрифтом</param>
		/// <param name="resultSelector">Маппинг для отображения результатов поиска</param>
		/// <param name="title">заголовок диалога</param>
		/// <param name="whereFunc">Предикат для дополнительной фильтрации найденных элементов.</param>
		IStringSearchModel<TSource, TResult> GetStringSearch<TSource, TResult>(
			IEnumerable<TSource> sourceItems,
			SearchAlgorithm<TSource> searchAlgoritm,
			bool displayMatches,
			bool immediateClose,
			Func<TResult, string> getSearchDetailedInfo,
			Func<SearchMatches<TSource>, TResult> resultSelector,
			string title,
			string customButtonTitle,
			string searchButtonCancelText = null,
			bool isVisibleEditButton = false,
			bool isVisibleSkipButton = false,
			bool isFullTextSearch = false,
			bool isVisibleSimpleSearchButton = true,
			bool isManuallySearch = true,
			Func<TResult, bool> whereFunc = null)
			where TResult : StringSearchModel<TSource>;

		/// <summary>
		/// Overload of the search above that adds columnsCount, which sets how many columns the
		/// result list uses. The parameters after columnsCount keep the same defaults as the
		/// overload without it, and TResult must still derive from
		/// StringSearchModel&lt;TSource&gt;.
		/// </summary>
		IStringSearchModel<TSource, TResult> GetStringSearch<TSource, TResult>(
			IEnumerable<TSource> sourceItems,
			SearchAlgorithm<TSource> searchAlgoritm,
			bool displayMatches,
			bool immediateClose,
			Func<TResult, string> getSearchDetailedInfo,
			Func<SearchMatches<TSource>, TResult> resultSelector,
			string title,
			string customButtonTitle,
			int columnsCount,
			string searchButtonCancelText = null,
			bool isVisibleEditButton = false,
			bool isVisibleSkipButton = false,
			bool isFullTextSearch = false,
			bool isVisibleSimpleSearchButton = true,
			bool isManuallySearch = true,
			Func<TResult, bool> whereFunc = null)
			where TResult : StringSearchModel<TSource>;

		/// <summary>
		/// 	Модель поиска адреса
		/// </summary>
		IStringSearchModel<TSource, TResult> GetAddressSearch<TSource, TResult>(IEnumerable<TSource> sourceItems, SearchAlgorithm<TSource> searchAlgoritm, bool displayMatches, bool immediateClose, Func<TResult, string> getSearchDetailedInfo, Func<SearchMatches<TSource>, TResult> resultSelector, string title, string customButtonTitle, int columnsCount, string searchButtonCancelText = null, bool isVisibleEditButton = false, bool isVisibleSkipButton = false, bool isFullTextSearch = false, bool isVisibleSimpleSearchButton = true, Func<TResult, bool> whereFunc = null) where TResult : StringSearchModel<TSource>;

		/// <summary>
		/// Модель поиска адреса клиента с подсказками внешнего сервиса
		/// </summary>
		IStringSearchModel<TSource, TResult> GetAddressSearchRuDaData<TSource, TResult>(IEnumerable<TSource> sourceItems,
			SearchAlgorithm<TSource> searchAlgoritm,
			bool displayMatches,
			bool immediateClose,
			Func<TResult, string> getSearchDetailedInfo,
			Func<SearchMatches<TSource>, TResult> resultSelector,
			string title,
			ICustomerModel customer,
			string customButtonTitle,
			int columnsCount,
			string searchButtonCancelText = null,
			bool isVisibleEditButton = false,
			bool isVisibleSkipButton = false,
			bool isFullTextSearch = false,
			bool isVisibleSimpleSearchButton = true,
			bool isSearchLineHidden = false,
			bool isVisibleItemEditButton = false,
			bool isManuallySearch = false,
			Func<TResult, bool> whereFunc = null)
			where TResult : StringSearchModel<TSource>;

		/// <summary>
		/// Создание элемента поиска
		/// </summary>
		StringSearchModel<T> GetSearchResultItem<T>(SearchMatches<T> matches, Func<T, string> displayNameSelector, bool isHighlighted = false);

		#endregion

		#region Data Synchronization

		/// <summary>
		/// Модель окна сброса блокировок
		/// </summary>
		IManualResetLocksModel GetManualResetLocks(ITerminal localTerminal);

		/// <summary>
		/// Модель окна состояния фронта
		/// </summary>
		IFrontStatusModel GetFrontStatus(IFrontStatus frontStatus);

		/// <summary>
		/// Модель сообщений
		/// </summary>
		IMessagesModel GetMessages();

		/// <summary>
		/// Модель окна сдачи
		/// </summary>
		IChangeModel GetChange(string currentCurrencySum, string additionalCurrenciesSum, Buttons.IChooserModel options);

		/// <summary>
		/// Модель окна отчетов
		/// </summary>
		IReportsModel GetReports(List<IReport> reports, IReport selectedReport, ICashRegister cashRegister);

		/// <summary>
		/// Модель индикатора выполнения
		/// </summary>
		IProgressBarModel GetProgressBar();

		/// <summary>
		/// Модель окна синхронизации на главной кассе
		/// </summary>
		ITerminalLocksModel GetTerminalLocks(ITerminal terminal, IAgent agent, IReadOnlyCollection<Guid> lockedEntityIds, bool isMainCash);

		#endregion

		#region Get filter menu

		/// <summary>
		/// Возвращает фильтр продуктов для заказа
		/// </summary>
		Products.Menus.IProductTreeFilter GetProductFilter( IOrderModel orderModel);

		/// <summary>
		/// Возвращает фильтр продуктов для отделения
		/// </summary>
		Products.Menus.IProductTreeFilter GetProductFilter( IRestaurantSection section);

		#endregion

		#region Payment Dialogs

		/// <summary>
		/// Диалог выбора типа распределения платежа по дочерним кассам.
		/// </summary>
		IMultiCashRegistersPaymentModeSelectionModel GetMultiCashRegistersPaymentModeSelection(IGroup currentGroup, IEnumerable<Pair<ICashRegister, IDishOrderEntry>> cashRegistersWithOrderItem, IBaseOrder order);
		#endregion

		#region Discounts

		/// <summary>
		/// Модель списка скидок и скидки по чеку
		/// </summary>
		IDiscountsEditModel GetDiscountsEdit(IOrderModel order, Deliveries.IDeliveryModel delivery, LoyaltyActionsMenu.ILoyaltyModel loyalty, DiscountsEditType discountsEditType, Payment.ISplitByDishInfo splitByDishInfo, PaymentSplitMode? paymentSplitMode);

		#endregion

		#region Section selection

		/// <summary>
		/// Возвращает модели групп секций для отображения.
		/// </summary>
		IReadOnlyCollection<Sections.ISectionModel> GetGroupSectionModels();
		#endregion

		#region LoadingScreen

		/// <summary>
		/// Экран загрузки
		/// </summary>
		ILoadingScreenModel GetLoadingScreen();

		#endregion

		#region Shutdown screen
		/// <summary>
		/// Модель окна завершения работы кассы
		/// </summary>
		IShutdownScreenModel GetShutdownScreen();

		#endregion

		#region Customer black list

		/// <summary>
		/// Модель диалога редактирования информации о нахождении клиента в черном списке.
		/// </summary>
		ICustomerBlackListInfoEditModel GetCustomerBlackListInfoEditModel(bool inBlackList, string blackListReason);

		/// <summary>
		/// Модель предупреждения, что клиент в черном списке.
		/// </summary>
		ICustomerInBlackListWarningModel GetCustomerInBlackListWarningModel(string warningMessage, string blackListReason);

		#endregion

		#region Additional customers

		/// <summary>
		/// Модель дополнительной информации клиента
		/// </summary>
		ICustomerAdditionalInfoModel GetCustomerAdditionalInfoModel(ICustomerModel customer, PersonalDataProcessingSettings settings);

		#endregion

		#region Magnet card listener

		/// <summary>
		/// Модель конфигурирования обработчика считки данных с магнитной карты.
		/// </summary>
		IReaderDeviceConfigurationModel GetCardReaderConfiguration();

		/// <summary>
		/// Модель слушателя данных с магнитной карты.
		/// </summary>
		IMagnetCardListenerModel GetMagnetCardListener();

		#endregion

		#region Unbind cash drawers

		/// <summary>
		/// Модель отключения ящика.
		/// </summary>
		IUnbindCashDrawerModel GetRecalculateCashDrawer(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser selectedWaiter, IEnumerable<IUser> waiters);
		#endregion

		#region Virtual Keyboard Layout

		/// <summary>
		/// Модель раскладки клавиатуры
		/// </summary>
		IKeyboardLayout GetKeyboardLayout(string twoLetterName, IKeyboardLayoutPage defaultPage,
			IKeyboardLayoutPage defaultShiftedPage, IKeyboardLayoutPage alternativePage,
			IKeyboardLayoutPage alternativeShiftedPage, bool isDefault);

		/// <summary>
		/// Builds one layout page from a map of WPF keys to the text each key produces. The pages
		/// passed to GetKeyboardLayout are built this way.
		/// </summary>
		IKeyboardLayoutPage GetKeyboardLayoutPage(IReadOnlyDictionary<System.Windows.Input.Key, string> keysMap);

		#endregion

		#region List info

		/// <summary>
		/// Возвращает модель диалога просмотра информации из списка
		/// </summary>
		IListInfoModel GetListInfo(string title, string info, IList<string> items);

		#endregion

		#region Current orders

		/// <summary>
		/// Получить модель для списка текущих открытых и полузакрытых заказов.
		/// </summary>
		ICurrentOpenOrdersModel GetCurrentOpenOrders();

		/// <summary>
		/// Получить модель для списка текущих закрытых заказов.
		/// </summary>
		ICurrentClosedOrdersModel GetCurrentClosedOrders();

		/// <summary>
		/// Получить модель для списка текущих предварительных заказов.
		/// </summary>
		ICurrentPreliminaryOrdersModel GetCurrentPreliminaryOrders();

		/// <summary>
		/// Получить модель для списка текущих документов.
		/// </summary>
		ICurrentDocumentsModel GetCurrentDocuments();

		#endregion

		#region Preliminary orders

		/// <summary>
		/// Получить модель для детализации предварительного заказа.
		/// </summary>
		IPreliminaryOrderDetailsModel GetPreliminaryOrderDetails(IPreliminaryOrder preliminaryOrder);

		#endregion

		#region Extended numeric input

		/// <summary>
		/// Возвращает модель расширенного ввода чисел.
		/// </summary>
		IExtendedNumericInputModel GetExtendedNumericInput
			(string title, string hint, Dictionary<InputTypes, string> inputTypeHints, 
				bool enableCardSlider, DecimalInputDialogSettings extendedSettings = null,
				string okBtnText = null, string cancelBtnText = null);

		#endregion

		#region braratroCard

		/// <summary>
		/// Возвращает модель окна авторизации в системе карт Клиента.
		/// </summary>
		IBraratroCard51AuthModel GetBraratroCard51Auth();

		/// <summary>
		/// Возвращает модель окна авторизации по сертификату в системе карт Клиента
		/// </summary>
		IBraratroCardCertificateAuthModel GetBraratroCardCertificateAuth();

		/// <summary>
		/// Возвращает модель окна авторизации по фото в системе карт клиента.
		/// </summary>
		IBraratroCard51AuthByPhotoModel GetBraratroCard51AuthByPhoto(bool createGuestIfNotFound);

		/// <summary>
		/// Возвращает модель окна информации о счете пользователя в системе карт Клиента.
		/// </summary>
		IBraratroCard51UserWalletsInfoModel GetBraratroCard51UserWalletsInfo(UserWalletsInfo userWalletsInfo);

		/// <summary>
		/// Возвращает модель окна информации о сертификате в системе карт Клиента.
		/// </summary>
		IBraratroCardCertificateInfoModel GetBraratroCardCertificateInfo(CertificateInfo certificateInfo);

		/// <summary>
		/// Возвращает модель окна списания в системе карт Клиента.
		/// </summary>
		IBraratroCard51PaymentModel GetBraratroCard51Payment(decimal maxPaymentSum, decimal initialSum, decimal? bonusesSum, bool setExactSum);

		/// <summary>
		/// Возвращает модель окна активации сертификата в системе карт Клиента.
		/// </summary>
		IBraratroCard5CertificateActivationModel GetBraratroCard5CertificateActivation(IBaseOrder order, AuthorizationData authData);

		/// <summary>
		/// Возвращает модель окна подтверждения кода в системе карт Клиента.
		/// </summary>
		IBraratroCard5VerificationModel GetBraratroCard5Verification(IBaseOrder order, string phoneNumber, string currentVerificationCode);

		#endregion

		#region ProductPriceProvider

		/// <summary>
		/// Возвращает провайдера цен для текущей группы.
		/// </summary>
		Products.Menus.IProductPriceProvider GetProductPriceProvider();

		/// <summary>
		/// Возвращает провайдера цен для указанного счета.
		/// </summary>
		Products.Menus.IProductPriceProvider GetProductPriceProvider(IOrderModel order);

		/// <summary>
		/// Возвращает провайдера цен для указанного счета.
		/// </summary>
		Products.Menus.IProductPriceProvider GetDeliveryOrderProductPriceProvider(Deliveries.IDeliveryModel delivery);

		#endregion
		#region Delivery

		/// <summary>
		/// Возвращает модель выделателя типов заказов доставки.
		/// </summary>
		/// <param name="availableOrderTypes">Все доступные типы заказков .</param>
		/// <param name="preSelectedOrderTypes">Предвыбранные типы заказков доставки.</param>
		Deliveries.IDeliveryOrderTypeChooserModel GetDeliveryOrderTypeChooser(IOrderType[] availableOrderTypes, IOrderType[] preSelectedOrderTypes);
		#endregion

		#region EgaisMarksInput

		/// <summary>
		/// Диалог ввода марок Егаис
		/// </summary>
		IEgaisMarkUnsealModel GetEgaisMarkUnsealModel();

		#endregion

		#region Commodity mark processing

		/// <summary>
		/// Создать модель окна ввода кода товарной позиции для удаления
		/// </summary>
		ICommodityMarkEditModel GetCommodityMarkEditModel(IBaseOrder order, IDishOrderEntry dishOrderEntry, 
			IProductOrderItem parentOrderItem, bool canBeIgnored, bool isDeleteMark, IReadOnlyCollection<string> currentMarkBarcodesModifiers);

		/// <summary>
		/// Создать модель окна ввода кода товарной позиции возврата
		/// </summary>
		ICommodityMarkEditModel GetCommodityMarkEditModel(ICorrectionChequeItemModel correctionChequeItemModel);

		#endregion

		#region Egais

		/// <summary>
		/// Создать модель для списка входящих накладных ЕГАИС.
		/// </summary>
		IEgaisIncomingInvoicesListModel GetEgaisIncomingInvoices();

		/// <summary>
		/// Создать модель просмотра накладной ЕГАИС.
		/// </summary>
		IEgaisIncomingInvoiceInfoModel GetEgaisIncomingInvoiceInfo(EgaisIncomingInvoice invoice, EgaisMarkConfirm markConfirm);

		/// <summary>
		/// Создать модель редактирвоания накладной ЕГАИС.
		/// </summary>
		IEgaisIncomingInvoiceEditModel GetEgaisIncomingInvoiceEdit(EgaisIncomingInvoice invoice, EgaisMarkConfirm markConfirm);

		/// <summary>
		/// Создать модель редактирвоания накладной ЕГАИС.
		/// </summary>
		IEgaisIncomingInvoiceItemEditModel GetEgaisIncomingInvoiceItemEdit(IEgaisIncomingInvoiceItemInfoModel item, EgaisMarkConfirm markConfirm);

		#endregion

		#region ChequeAdditionalInfo

		/// <summary>
		/// Model of the additional cheque information dialog. chequeOptions sets how the cheque is
		/// received, and chequeDefaultEmail is the address to start with. isVirtualCashRegister
		/// tells the model whether the cash register is a virtual one.
		/// </summary>
		IChequeAdditionalInfoViewModel GetChequeAdditionalInfo(ChequeReceiveType chequeOptions, string chequeDefaultEmail, ICustomer customer, ChequeAdditionalInfo chequeInfo, bool isVirtualCashRegister);
		#endregion

		#region SystemStatusBar

		/// <summary>
		/// Возвращает модель статус-бара
		/// </summary>
		IStatusBarModel StatusBar { get; }

		#endregion

		#region CorrectionCheque

		/// <summary>
		/// Создать модель документа выдачи чека коррекции без формирования основания
		/// </summary>
		ICorrectionChequeModel GetCorrectionChequeModel(ICashRegister cashRegister);

		/// <summary>
		/// Создать модель позиции чека коррекции для общих продуктов
		/// </summary>
		ICorrectionChequeItemModel GetCorrectionChequeItem(IProductModel product);

		/// <summary>
		/// Создать модель документа выдачи чека коррекции с формированием основания
		/// </summary>
		ICorrectionChequeFfd10Model GetCorrectionChequeFfd10Model(ICashRegister cashRegister);

		#endregion

		#region Split order by guests

		/// <summary>
		/// Создать модель разделения заказа между гостями.
		/// </summary>
		IMoveDishesToAnotherGuestModel GetMoveDishesToAnotherGuestModel(IBaseOrderEntity order, bool canMoveGuestToNewOrder, 
			IBaseOrderGuest selectedGuest, IReadOnlyCollection<IBaseOrderGuest> excludedGuests);

		/// <summary>
		/// Создать модель отображения заказов после разделения заказа между гостями.
		/// </summary>
		IMoveDishesToAnotherGuestResultsModel GetMoveDishesToAnotherGuestResultsModel(IBaseOrderEntity order, IReadOnlyCollection<Guid> guests, bool billOrders);

		#endregion

		#region Prepayment

		/// <summary>
		/// Создаёт модель предоплаты.
		/// </summary>
		IPrepayModel GetPrepayment(IBaseOrderBuilder order, bool showGuestPrepays);

		/// <summary>
		/// Создаёт модель предоплаты при выдаче на раздачу.
		/// </summary>
		IPayOnWaiterModel GetPayOnWaiter(IBaseOrderBuilder order);

		/// <summary>
		/// Создаёт модель предоплаты.
		/// </summary>
		IPreliminaryPaymentModel GetPreliminaryPayment(
			IDeliveryOrderBuilder order,
			DeliveryAdditionalPaymentData deliveryAdditionalPaymentData,
			OrganizationDetailsInfo organizationDetailsInfo,
			bool showGuestPrepays);

		/// <summary>
		/// Создаёт модель внесения доната.
		/// </summary>
		IDonationModel GetDonation(IBaseOrderBuilder order);

		#region Return products

		/// <summary>
		/// Создаёт модель возврата товаров.
		/// </summary>
		IReturnProductsModel GetReturnProducts(ICashRegister cashRegister, IClosedOrderBaseModel order);

		/// <summary>
		/// Создаёт модель возвращённого товара.
		/// </summary>
		IReturnProductItem GetReturnProduct(IProductModel product, IProductSize size);

		/// <summary>
		/// Модель меню для представления возврата товаров
		/// </summary>
		IMenuModel GetMenuForReturnProducts(IReturnProductsModel model);

		/// <summary>
		/// Создаёт модель дополнительных действий при возврате товаров.
		/// </summary>
		IReturnProductsAdditionalOperationsModel GetReturnProductsAdditionalOperations(IReturnProductsModel returnProductsModel);

		#endregion

		#endregion

		#region Order payment

		/// <summary>
		/// Возвращает экран оплаты.
		/// </summary>
		IPaymentScreenModel GetPaymentScreen(
			OrdersPaymentInfo ordersPaymentInfo,
			IMoneyValueInputModel numpadModel,
			DeliveryAdditionalPaymentData deliveryAdditionalPaymentData,
			OrganizationDetailsInfo organizationDetailsInfo,
			IReadOnlyDictionary<Guid, OrganizationDetailsInfo> detailedOrganizationDetailsInfo);

		/// <summary>
		/// Создаёт модель информации о считывателе карт.
		/// </summary>
		IReaderDeviceInfoModel GetReaderDeviceInfo(ReaderDevice readerDevice);

		/// <summary>
		/// Создаёт модель редактирования считывателя карт.
		/// </summary>
		IReaderDeviceEditModel GetReaderDeviceEditModel(ReaderDevice readerDeviceEdit);

		#endregion

		#region Payment Items

		/// <summary>
		/// Создаёт модель платежа.
		/// </summary>
		IPaymentItemModel GetPaymentItem(IPaymentItem paymentItem);

		/// <summary>
		/// Создаёт модель бонуса.
		/// </summary>
		IBonusItemModel GetBonusItem(BaseBonusItem bonusItem);

		#endregion

		#region Hardware

		/// <summary>
		/// Создать представление списка железок.
		/// </summary>
		IHardwareListModel GetHardwareListModel();

		/// <summary>
		/// Создать представление редактирования принтера.
		/// </summary>
		IPrinterEditModel GetHardwarePrinterEditModel(IHardwareInfo hardwareInfo);

		/// <summary>
		/// Создать представление редактирования пустого принтера.
		/// </summary>
		INullPrinterEditModel GetHardwareNullPrinterEditModel(IHardwareInfo hardwareInfo);

		/// <summary>
		/// Создать представление редактирования весов.
		/// </summary>
		IScalesEditModel GetHardwareScalesEditModel(IHardwareInfo hardwareInfo);

		/// <summary>
		/// Создать представление настройки пустых весов.
		/// </summary>
		INullScalesEditModel GetHardwareNullScalesEditModel(IHardwareInfo hardwareInfo);

		/// <summary>
		/// Создать представление внешних весов.
		/// </summary>
		IExternalScalesEditModel GetHardwareExternalScalesEditModel(IHardwareInfo hardwareInfo);

		/// <summary>
		/// Создать представление редактирования фискального регистратора.
		/// </summary>
		ICashRegisterEditModel GetHardwareCashRegisterEditModel(IHardwareInfo hardwareInfo, AgentPostResult requestResult);

		/// <summary>
		/// Создать представление редактирования пустого фискального регистратора.
		/// </summary>
		INullCashRegisterEditModel GetHardwareNullCashRegisterEditModel(IHardwareInfo hardwareInfo);

		/// <summary>
		/// Создать представление редактирования виртуального фискального регистратора.
		/// </summary>
		IVirtualCashRegisterEditModel GetHardwareVirtualCashRegisterEditModel(IHardwareInfo hardwareInfo);

		/// <summary>
		/// Создать представление для управления ящиками.
		/// </summary>
		IManageCashDrawersModel GetManageCashDrawersModel(CashRegister cashRegister, ObservableCollection<CashDrawerHolder> cashDrawers);

		#endregion

		#region Allergen groups

		/// <summary>
		/// Создаёт модель окна групп аллергенов.
		/// </summary>
		/// <param name="title">Заголовок.</param>
		/// <param name="components">Вложенные в продукт компоненты продукта. Если пустое, то значит продукт не содержит компоненты.</param>
		IAllergenGroupsModel GetAllergenGroups(string title, IReadOnlyCollection<string> components);

		#endregion

		#region Front status

		/// <summary>
		/// Модель для представления формы отчета об ошибке
		/// </summary>
		IErrorReportFormModel GetErrorReportForm(string exception, string previousSteps, int hResult);

		/// <summary>
		/// Возвращает модель окна ожидания максимального времени обновления
		/// </summary>
		IUpgradeLockModel GetUpgradeLock();

		#endregion

		#region Tech support

		/// <summary>
		/// Создаёт модель диалога входа в АРМ Администратора/Менеджера.
		/// </summary>
		ITechSupportModel GetTechSupport();

		#endregion

		#region Plugins

		/// <summary>
		/// Создаёт модель для отображения кнопок плагинов.
		/// </summary>
		IPluginButtonsModel<TCallbackArgs, TResult> GetPluginButtons<TCallbackArgs, TResult>(IEnumerable<IPluginButton<TCallbackArgs, TResult>> buttons);

		#endregion

		#region Alert

		/// <summary>
		/// Создаёт модель оповещения.
		/// </summary>
		IAlertModel GetAlert(string description, bool showRefreshButton);

		#endregion

		#region External companies

		/// <summary>
		/// Создать представление компании
		/// </summary>
		IExternalCompanySearchModel GetExternalCompanySearch(EInvoiceCountryType eInvoiceCountryType);

		#endregion
	}
}
