/*
 * Declares the contract through which UI code obtains its model objects: read-only properties
 * expose long-lived models such as the current time, the active session, the section schemas, the
 * delivery lists and the status bar, and Get and Create methods build screen, dialog and editor
 * models from domain entities, other models or plain values. Many methods take models that other
 * members of this same interface return, so callers often chain calls, for example passing a
 * removal-type chooser into the write-off chooser or a money input into the payment screen. A few
 * void members (the Update methods, EnsurePrimaryModelsCreated, UpdateClosedOrder and Dispose) act
 * on state held inside the implementing factory rather than returning a model.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.MvcFramework.SessionState;
using IxteMex.Common.Settings;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;
using DayType = Brarovo.CashServer.Services.Data.ProductionCalendar.DayType;
using IControlButton = Brarovo.CashServer.Services.Api.Buttons.IControlButton;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VoIP;
using IxteMex.Common.MessageBox;
using Brarovo.Common.Ui;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;
using Data = Brarovo.Data;
using DeliveryZoneAddressBinding = Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryZoneAddressBinding;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Extends IModelFactoryForApi, so an implementing class must satisfy both contracts, and code
    /// holding an IModelFactory reaches the inherited members as well as those declared here.
    /// </summary>
    public interface IModelFactory : IModelFactoryForApi
    {
        /// <summary>
        /// These members are getter-only, so callers can read these models but cannot replace them
        /// through this interface. Whether a getter hands back the same instance on every read is
        /// up to the implementing class.
        /// </summary>
        ICurrentTimeModel CurrentTime { get; }
        IEnvironmentInfoModel EnvironmentInfo { get; }
        /// <summary>
        /// The partial name Keyboard.ILayoutModel is resolved relative to the enclosing
        /// ModelInterfaces namespace, so it names the layout model in the Keyboard sub-namespace.
        /// </summary>
        Keyboard.ILayoutModel Layout { get; }
        INewMessagesModel NewMessages { get; }
        ISessionModel ActiveSession { get; }
        ICafeSetupModel CafeSetup { get; }
        /// <summary>
        /// The Sections prefix is resolved the same way as Keyboard above, so both schema
        /// properties return types from the Sections sub-namespace.
        /// </summary>
        Sections.ISectionSchemaModel SectionSchema { get; }
        Sections.IReservesSectionSchemaModel ReservesSectionSchema { get; }
        IDiscountPeriodChangedNotifierModel DiscountsNotifier { get; }
        /// <summary>
        /// The VoIP prefix resolves to the VoIP sub-namespace, which the using directive at the top
        /// also imports.
        /// </summary>
        VoIP.IPbxModel PbxModel { get; }
        ITapiModel TapiModel { get; }

        /// <summary>
        /// This amount editor is tied to no product: the caller supplies the title, name, unit, all
        /// three amounts, the integral-only flag and the hint. The signature imposes no order on
        /// minAmount, initialAmount and maxAmount, so any check that initialAmount lies between the
        /// bounds belongs to the implementing class.
        /// </summary>
        IAmountEditModel GetSimpleAmountEdit(string title, string name, IMeasuringUnit measuringUnit,
                                             decimal initialAmount, decimal minAmount, decimal maxAmount,
                                             bool integralValuesOnly, string hint);

        /// <summary>
        /// This overload takes a product instead of a title, name and unit, but keeps the explicit
        /// initial value, bounds and integral-only flag.
        /// </summary>
        IAmountEditModel GetAmountEdit(IProduct dish, decimal initialAmount, decimal minAmount, decimal maxAmount,
                                      bool integralValuesOnly);

        /// <summary>
        /// These overloads are chosen at compile time by the static type of the argument. An
        /// argument whose static type implements two of IOrderItemComboModel,
        /// IOrderItemProductModel and IOrderItemCompoundModel would make the call ambiguous and
        /// fail to compile.
        /// </summary>
        IAmountEditModel GetAmountEdit(IOrderItemComboModel combo);
        IAmountEditModel GetAmountEdit(IOrderItemProductModel product);
        IAmountEditModel GetAmountEdit(IOrderItemCompoundModel compound);
        /// <summary>
        /// Unlike the product overload above, this one takes a single amount with no bounds and no
        /// integral-only flag, plus a flag named for the barcode-label option.
        /// </summary>
        IAmountEditModel GetAmountEdit(IProduct product, decimal amount, bool canDisablePrintBarcodeLabel);

        /// <summary>
        /// The result is the inventory variant of the amount editor, from the DocumentsCirculation
        /// sub-namespace. The container measurement info travels with the product.
        /// </summary>
        DocumentsCirculation.IInventoryItemAmountEditModel GetInventoryAmountEdit(
            IProduct product,
            ContainerMeasurementInfo measurementInfo);

        /// <summary>
        /// productChecker is called with a product tree node and returns a bool, so the caller
        /// decides per node. The order and the combo-group restrictions are passed alongside the
        /// item builder.
        /// </summary>
        CompoundOrderItems.ICompoundOrderItemEditModel GetCompoundOrderItemEdit(ICompoundOrderItemBuilder orderItem,
                                                                                Func<Products.IProductTreeNodeModel, bool> productChecker, 
                                                                                IBaseOrder order,
                                                                                ComboGroupResrictions comboGroupResrictions);
        
        /// <summary>
        /// All combo editor inputs arrive as one BaseComboInputParams object instead of separate
        /// arguments.
        /// </summary>
        Combos.IComboEditModel GetComboEdit(Combos.BaseComboInputParams args);
        ITimePayServiceTimeLimitEditModel GetTimePayServiceTimeLimitEdit(IOrderItemTimePayServiceModel timePayService);
        Sections.ISectionModel GetSection(IRestaurantSection section);
        /// <summary>
        /// Taking a Func&lt;bool&gt; rather than a bool lets the implementing class evaluate the
        /// condition when it needs the answer. It may do so later or more than once, so the result
        /// can differ between calls.
        /// </summary>
        IAdditionalOperationsModel GetAdditionalOperations(Func<bool> hasOldPluginsConfigPagesEvaluator);
        IWaiterDebtModel GetWaiterDebts();
        IAllWaitersModel AllWaiters { get; }
        /// <summary>
        /// The waiter parameter has the same IWaiterModel type that GetWaiterById and NullWaiter
        /// return, so either can be passed here.
        /// </summary>
        IAllWaiterOrdersModel GetAllWaiterOrders(IWaiterModel waiter);
        IWaiterSelectedSlotGroupOrdersModel GetWaiterSelectedSlotGroupOrders();
        ILoginModel GetLogin();
        /// <summary>
        /// Takes an integer position together with a waiter. The signature sets no range for
        /// position.
        /// </summary>
        IWaiterSlot GetPositionOrderWaiter(int position, IWaiterModel waiter);
        /// <summary>
        /// The slots argument is a read-only collection, so this member's signature offers no way
        /// to add or remove slots through it.
        /// </summary>
        ISlotGroup GetSlotGroup(IWaiterModel waiter, int number, IReadOnlyCollection<IWaiterSlot> slots);
        IAllOrdersModel AllOrders { get; }
        IAllProductsModel AllProducts { get; }
        /// <summary>
        /// customerId and guestSum are nullable, and guestSum defaults to null, so callers without
        /// a per-guest sum can omit it. The coupons are passed as a plain enumerable of
        /// ICard51CouponInfo.
        /// </summary>
        Discount.IDiscountItemModelBase GetDiscountItem(IAppliedDiscountItem appliedDiscountItem, 
                                               Guid? customerId, 
                                               decimal orderEntriesSum,
                                               string ownerInformation,
                                               bool isActive,
                                               bool isReadOnly,
                                               bool canDelete,
                                               IEnumerable<ICard51CouponInfo> coupons,
                                               decimal? guestSum = null);
        ITableModel GetTable(ITable table);
        IWaiterModel GetWaiterById(Guid id);
        /// <summary>
        /// mustLogoutOnBack is handed to the model together with the user, so the caller decides
        /// that behaviour when it asks for the model.
        /// </summary>
        PersonalInformation.IPersonalInformationModel GetPersonalInformation(IUser user, bool mustLogoutOnBack);
        /// <summary>
        /// The three flags are passed straight through. The result can then be handed to
        /// GetOrderItemsWriteoffTypeChoose, whose first parameter has this return type.
        /// </summary>
        IRemovalTypeChooseModel GetOrderItemsRemovalTypeChoose(bool anyItemsForPurchase, bool isFastCancel, bool isWriteOffAvailable);
        ICancelCauseChooseModel GetOrderCancelCauseChoose();
        /// <summary>
        /// Returns the interval model that GetAttendanceEdit expects as its second argument.
        /// </summary>
        TimeManagement.ITimeIntervalModel GetTimeInterval(DateTime timeStart, DateTime timeEnd);
        TimeManagement.IEmployeesAttendancesModel GetEmployeesAttendances();
        TimeManagement.IOperationalDayWizardModel GetOperationalDayWizard();
        /// <summary>
        /// The wizard for opening a session is built from a cash register and the session settings.
        /// The closing wizard below takes the same two values in the opposite order.
        /// </summary>
        CafeSession.IOpenCafeSessionWizardModel GetOpenCafeSession(ICashRegister cashRegister, ICafeSessionSettings cafeSessionSettings);

        /// <summary>
        /// Both parameters have the return types of GetCloseCafeSessionWizard and
        /// GetCafeSessionInfo, so a caller that lacks those models can obtain them from those
        /// members first.
        /// </summary>
        CafeSession.ICloseCafeSessionModel GetCloseCafeSession(CafeSession.ICloseCafeSessionWizardModel
                                                               closeCafeSessionWizardModel,
                                                               CafeSession.ICafeSessionInfoModel cafeSessionInfoModel);

        /// <summary>
        /// Parameter order here is settings first, then cash register, which is the reverse of
        /// GetOpenCafeSession. Both parameters have different types, so swapping them fails to
        /// compile rather than passing wrong values.
        /// </summary>
        CafeSession.ICloseCafeSessionWizardModel GetCloseCafeSessionWizard(ICafeSessionSettings cafeSessionSettings,
                                                                           ICashRegister cashRegister);

        /// <summary>
        /// Beyond the session and its settings, the info model receives the related entities and an
        /// ILockedObjectsToken, so the caller supplies the lock token.
        /// </summary>
        CafeSession.ICafeSessionInfoModel GetCafeSessionInfo(ICafeSession cafeSession,
            ICafeSessionSettings cafeSessionSettings,
            CafeSessionRelatedEntities relatedEntities, 
            ILockedObjectsToken token);

        CafeSession.IPreliminaryOrderDeleteInfoModel GetPreliminaryOrderDeleteInfo(IPreliminaryOrder preliminaryOrder);
        /// <summary>
        /// Takes an opened-order info model from the Orders sub-namespace, plus flags for whether
        /// the order is to be closed and whether it can be edited.
        /// </summary>
        CafeSession.IOrderOpenedCloseInfoModel GetOrderOpenedCloseInfo(Orders.IOpenedOrderInfoModel orderModel, bool isToClose, bool isEditable);
        CafeSession.IReportCloseInfoModel GetReportCloseInfo(IReport report, bool isChecked, bool isEnabled);
        IManualLinkCashDrawersModel GetManualLinkCashDrawers();
        /// <summary>
        /// The users come as an IList, so the list type itself permits changes to that collection.
        /// </summary>
        ICashDrawerLinkModel GetCashDrawerLink(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IList<IUser> users);
        CafeSession.IPersonalSessionCloseInfoModel GetPersonalSessionCloseInfo(IUser user);
        CafeSession.IReportCategoryCloseInfoModel GetReportCategoryCloseInfo(string name);

        /// <summary>
        /// The attendance model and the interval model are passed in, and the interval can come
        /// from GetTimeInterval above.
        /// </summary>
        TimeManagement.IAttendanceEditModel GetAttendanceEdit(TimeManagement.IAttendanceModel attendanceModel,
            TimeManagement.ITimeIntervalModel timeIntervalModel, IUser user);

        /// <summary>
        /// Button texts are optional and default to null, so callers that omit them leave the
        /// captions to the model.
        /// </summary>
        IDateNumpadModel GetDateNumpadEdit(DateTime defaultValue, string title, string okBtnText = null, string cancelBtnText = null);
        /// <summary>
        /// The overloads of GetDateTimeEdit differ only by parameter types and order. For example,
        /// GetDateTimeEdit(t, d, "x") binds to (time, minDate, errMsg), while GetDateTimeEdit(t,
        /// "x", d) binds to (time, additionalButtonCaption, minDate).
        /// </summary>
        TimeManagement.IDateTimeEditModel GetDateTimeEdit(DateTime time);
        TimeManagement.IDateTimeEditModel GetDateTimeEdit(DateTime time, DateTime minDate);
        TimeManagement.IDateTimeEditModel GetDateTimeEdit(DateTime time, DateTime minDate, string errMsg);
        TimeManagement.IDateTimeEditModel GetDateTimeEdit(DateTime time, string additionalButtonCaption, DateTime minDate);

        /// <summary>
        /// With three DateTime arguments and no strings, for example GetDateTimeEdit(t, min, max),
        /// the call binds here and the optional button texts default to null.
        /// </summary>
        TimeManagement.IDateTimeEditModel GetDateTimeEdit(DateTime time, DateTime minDate, DateTime maxDate,
                                                          string okBtnText = null, string cancelBtnText = null);

        /// <summary>
        /// The third argument is an Either, so the caller passes either a delivery model or a bool
        /// named for the default self-service case, not both.
        /// </summary>
        TimeManagement.IDeliveryIntervalsDateTimeEditModel GetDeliveryIntervalsDateTimeEdit(DateTime time, DateTime minDate, Either<Deliveries.IDeliveryModel, bool> deliveryModelOrIsDefaultSelfService);

        /// <summary>
        /// The validator delegate receives the edit model itself and returns a ValidationResult.
        /// This lets the check read the model's current value. The min and max spans and
        /// resetOption are fixed by the caller.
        /// </summary>
        TimeManagement.ITimeSpanEditModel GetTimeEdit(TimeSpan time, TimeSpan timeMin, TimeSpan timeMax, bool resetOption,
                                                      Func<TimeManagement.ITimeSpanEditModel, ValidationResult> validator,
                                                      string title);

        /// <summary>
        /// Chains from GetOrderItemsRemovalTypeChoose, whose result is passed in as the first
        /// argument, together with the items being removed as a read-only collection and the
        /// order's waiter name.
        /// </summary>
        IWriteoffTypeChooseModel GetOrderItemsWriteoffTypeChoose(IRemovalTypeChooseModel removalTypeChooseModel, 
            IReadOnlyCollection<IOrderItemModel> itemsForDelete,
            string orderWaiterName);

        ISubstitutionCardModel GetSubstitutionCard();

        /// <summary>
        /// The product amount, guest count and the two flags are plain values. The signature places
        /// no constraint on guestCount being positive.
        /// </summary>
        ISplitProductModel GetSplitProduct(decimal productAmount, int guestCount, bool displayGuests, bool fractionAmountForbidden);
        Reserves.ICurrentDateReservesModel CurrentDateReserves { get; }
        Reserves.ISelectedDateReservesModel SelectedDateReserves { get; }
        /// <summary>
        /// customer defaults to null, so a reserve model can be requested with the reserve entity
        /// alone.
        /// </summary>
        Reserves.IReserveModel CreateReserve(IReserveEntity reserve, ICustomerEntity customer = null);
        Deliveries.IDeliveriesListModel Deliveries { get; }

        Deliveries.IFutureDeliveriesListModel FutureDeliveries { get; }

        /// <summary>
        /// Looked up by session id, returning an IList of close-info models for that session.
        /// </summary>
        IList<CafeSession.IOrderDeliveryCloseInfoModel> GetDeliveriesForCloseCafeSession(Guid sessionId);
        Deliveries.IDeliveryAutoServicePrintModel GetDeliveryAutoServicePrint();
        Deliveries.IDeliveryBillAutoPrintModel GetDeliveryBillAutoPrint();
        Deliveries.IDeliveryAutoPayOutModel GetDeliveryAutoPayOut();
        Deliveries.IDeliveryLogisticsModel GetDeliveryLogistics();

        /// <summary>
        /// Builds a delivery model from both the order and the customer. AddOrUpdateDeliveryInfo
        /// below takes only the order.
        /// </summary>
        Deliveries.IDeliveryModel CreateDelivery(IDeliveryOrderEntity order, ICustomerEntity customer);
        
        Deliveries.IDeliveryInfoModel AddOrUpdateDeliveryInfo(IDeliveryOrderEntity order);

        /// <summary>
        /// additionalCostForSize is nullable and defaults to null. The single-argument overload
        /// below takes only the base size, with no product.
        /// </summary>
        Products.IProductSizeModel GetProductSizeModel(IProduct product, IProductSize baseSize, decimal? additionalCostForSize = null);
        Products.IProductSizeModel GetProductSizeModel(IProductSize baseSize);

        /// <summary>
        /// The personal-data processing settings are passed with the customer entity.
        /// GetCustomerEdit and GetCustomerAdditionalInfoModel take the same settings type.
        /// </summary>
        ICustomerModel CreateCustomerModel(ICustomerEntity customer, PersonalDataProcessingSettings settings);

        /// <summary>
        /// Возвращает модельку выбора из IEnumerable
        /// </summary>
        /// <typeparam name="TObj">Тип объекта выбора</typeparam>
        /// <param name="items">Коллекция для отображения выбора</param>
        /// <returns>Модель чузера, готового для показа</returns>
        IChooserModel<TObj> GetChooser<TObj>(IEnumerable<IButtonItemModel<TObj>> items = null);

        /// <summary>
        /// Возвращает модельку выбора из IEnumerable
        /// </summary>
        /// <typeparam name="TObj">Тип объекта выбора</typeparam>
        /// <param name="items">Коллекция для отображения выбора</param>
        /// <param name="stringReprSelector">Селектор строкового представления выбираемых объектов</param>
        /// <param name="maxColumns">Максимальное количество колонок в выборе. Пригодится, если текст выбора не будет помещаться в указанное количество колонок</param>
        /// <returns>Модель чузера, готового для показа</returns>
        IChooserModel<TObj> GetChooser<TObj>(IEnumerable<TObj> items, Func<TObj, string> stringReprSelector, int maxColumns = 3);

        /// <summary>
        /// Возвращает модельку выбора из IEnumerable
        /// </summary>
        /// <returns>Модель выбора кнопок, готового для показа</returns>
        IButtonsModel GetButtons(IEnumerable<System.Windows.Controls.Primitives.ButtonBase> buttons, int maxColumns = 3);

        /// <summary>
        /// Возвращает модельку выбора нескольких элементов из IEnumerable
        /// </summary>
        /// <typeparam name="TObj">Тип объекта выбора</typeparam>
        /// <param name="items">Коллекция для отображения выбора</param>
        /// <param name="stringReprSelector">Селектор строкового представления выбираемых объектов</param>
        /// <param name="maxColumns">Максимальное количество колонок в выборе. Пригодится, если текст выбора не будет помещаться в указанное количество колонок</param>
        /// <param name="minSelectedItemsCount">Минимальное количество выбранных объектов</param>
        /// <param name="maxSelectedItemsCount">Максимальное количество выбранных объектов</param>
        /// <returns>Модель чузера, готового для показа</returns>
        IMultipleChooserModel<TObj> GetMultipleChooser<TObj>(IEnumerable<TObj> items, Func<TObj, string> stringReprSelector, 
            int maxColumns = 3, int minSelectedItemsCount = 1, int maxSelectedItemsCount = int.MaxValue);
        
        /// <summary>
        /// Возвращает модельку выбора количества предметов, указанных в items
        /// </summary>
        /// <param name="name">Название выбора - будет отображаться в его заголовке</param>
        /// <param name="text">Текст, указываемый под именем выбора в самом выборе</param>
        /// <param name="minimalQuantity">Минимальное количество, которое можно выбрать суммарно по всем вариантам выбора</param>
        /// <param name="maximalQuantity">Максимальное количество, которое можно выбрать суммарно по всем вариантам выбора</param>
        /// <param name="items">Коллекция выбираемых вариантов. 
        /// В строках-кортежах первый элемент - это текст, который следует отобразить для этого варианта выбора; 
        /// второй элемент - минимальное значение для этого варианта; 
        /// третий элемент - максимальное значение для этого варианта; 
        /// четвертый элемент - значение по умолчанию для этого варианта. 
        /// Вторые - четвертые значения строк-кортежей обязаны быть внутри диапазона, 
        /// заданного параметрами minimalQuantity и maximalQuantity.</param>
        /// <param name="okBtnText">Текст на кнопке ОК</param>
        /// <param name="cancelBtnText">Текст на кнопке Отмены</param>
        /// <returns>Модель выбора количества предметов, указанных в items, готового для показа</returns>
        QuantityChanger.IQuantityChangerModel GetQuantityChanger(string name, string text, int minimalQuantity, int maximalQuantity, 
            IReadOnlyCollection<(string Name, int Quantity, int Min, int Max)> items, string okBtnText = null, string cancelBtnText = null);
        
        /// <summary>
        /// Typed as IWaiterModel, so it can be passed anywhere a waiter model is expected, such as
        /// GetAllWaiterOrders or GetSlotGroup.
        /// </summary>
        IWaiterModel NullWaiter { get; }
        /// <summary>
        /// These refresh members take no arguments and return nothing, so whatever they refresh
        /// comes from state held by the implementing factory.
        /// </summary>
        void UpdateAllWaiters();
        void UpdateOrders();
        void UpdateNearestReserves();
        void UpdateDeliveries();
        /// <summary>
        /// A void, argument-free member. Its effect is confined to the factory's own state, as far
        /// as this signature shows.
        /// </summary>
        void EnsurePrimaryModelsCreated();
        /// <summary>
        /// Declared here as an ordinary member, so it can be called through an IModelFactory
        /// reference directly.
        /// </summary>
        void Dispose();
        ITimeIntervalSettingsStepModel GetTimeIntervalSettingsStep(bool needMinutes);
        /// <summary>
        /// steps is a List, a mutable type, handed over together with whether cancelling the
        /// settings is allowed.
        /// </summary>
        ISettingsWizardModel GetSettingsWizard(List<ISettingsStepState> steps, bool canCancelSettings);
        ISettingsStepModelBase GetEmployeeAttendancesSettingsStep();
        /// <summary>
        /// The report settings object is passed with a title and two flags that control cancelling
        /// and period selection.
        /// </summary>
        ICustomReportSettingsWizardModel GetCustomReportSettingsWizard(string title, CustomReportSettings settings, bool canCancelSettings, bool canSelectPeriod);
        INumberReportSettingsPropertyEditModel GetNumberReportSettingsPropertyEdit(INumberReportSettingsPropertyModel property);

        /// <summary>
        /// The attendance-interval members all return the same interface. Next and Previous take an
        /// interval and return another, so a caller can step repeatedly by feeding each result back
        /// in.
        /// </summary>
        TimeManagement.IAttendancesTimeIntervalModel GetOperationalDayAttendancesTimeInterval();

        TimeManagement.IAttendancesTimeIntervalModel GetCurrentAttendancesTimeInterval();

        TimeManagement.IAttendancesTimeIntervalModel GetAttendancesTimeIntervalFor(DateTime date);

        TimeManagement.IAttendancesTimeIntervalModel GetNextAttendancesTimeInterval(
            TimeManagement.IAttendancesTimeIntervalModel attendancesTimeInterval);

        TimeManagement.IAttendancesTimeIntervalModel GetPreviousAttendancesTimeInterval(
            TimeManagement.IAttendancesTimeIntervalModel attendancesTimeInterval);

        /// <summary>
        /// Builds an interval from explicit begin and end times. The signature does not require
        /// begin to precede end.
        /// </summary>
        TimeManagement.IAttendancesTimeIntervalModel GetArbitraryAttendancesTimeInterval(
            DateTime begin, DateTime end);

        /// <summary>
        /// The new document is described by the available payment types, one product and an amount.
        /// </summary>
        INewDocumentCreationModel GetNewDocumentCreation(IEnumerable<IConfigurablePaymentType> paymentTypes, IProduct product, decimal amount);

        DocumentsCirculation.IDocumentModel GetDocument(IDocumentEntity document);

        DocumentsCirculation.IDocumentInfoModel GetDocumentInfo(IDocumentEntity document);

        /// <summary>
        /// Two overloads build the same item model type from either a finished IDocumentItem or an
        /// IDocumentItemBuilder. The argument's static type picks which one runs.
        /// </summary>
        DocumentsCirculation.IDocumentItemModel GetDocumentItem(IDocumentItem documentItem);
        DocumentsCirculation.IDocumentItemModel GetDocumentItem(IDocumentItemBuilder documentItem);

        /// <summary>
        /// Receives the sessions that are not yet closed as an enumerable, and returns the model
        /// from the IEmergencyCloseCafeSessionModel family.
        /// </summary>
        IEmergencyCloseCafeSessionModel GetEmergencyOperations(IEnumerable<ICafeSession> notClosedCafeSessions);

        /// <summary>
        /// needCounteragentApprove and exactSum are supplied by the caller along with the
        /// pay-in/out type, session, counteragent and info text.
        /// </summary>
        IPayInOutModel GetPayInOut(IPayInOutType payInOutType, ICafeSession cafeSession, IUser counteragent, bool needCounteragentApprove, decimal exactSum, string infoText);

        /// <summary>
        /// showWholeList defaults to false and selectProductFunc to null. The price provider can
        /// come from any of the GetProductPriceProvider members below.
        /// </summary>
        IProductSearchModel GetProductSearch(IReadOnlyCollection<IProductModel> products, Products.Menus.IProductPriceProvider productPriceProvider, bool showWholeList = false, Func<IProductModel, bool> selectProductFunc = null);

        IGroupSettingsModel GroupSettings { get; }

        IBarcodeModel GetBarcode(ISectionModel section);

        /// <summary>
        /// allClosedOrders is a read-only observable collection, so the details view can observe
        /// the list but cannot change it through this type.
        /// </summary>
        IClosedOrderDetailsViewModel GetClosedOrderDetailsView(IClosedOrderBaseModel closedOrder, IReadOnlyObservableCollection<IClosedOrderBaseModel> allClosedOrders);

        ValueInput.IDigitStringValueInputModel GetDigitStringValueInput();

        /// <summary>
        /// The parameterless overload above takes no length; this one sets maxLength, and
        /// isMaskNeeded defaults to true.
        /// </summary>
        ValueInput.IDigitStringValueInputModel GetDigitStringValueInput(int maxLength, bool isMaskNeeded = true);

        ValueInput.INumberValueInputModel GetNumberValueInput(ValueInput.NumberValueInputModelMode mode, decimal maxValue);

        /// <summary>
        /// Compared with the two-argument overload, this one adds minValue and defaultValue, plus
        /// allowZeroValue (default false) and an optional Permission (default null).
        /// </summary>
        ValueInput.INumberValueInputModel GetNumberValueInput(ValueInput.NumberValueInputModelMode mode, decimal maxValue, decimal minValue, decimal defaultValue, bool allowZeroValue = false, Permission permission = null);

        /// <summary>
        /// minValue and defaultValue both default to 0 and showCurrency to false, so
        /// GetMoneyValueInput(500) gives a 0..500 range starting at 0. The result type is what
        /// GetPaymentScreen and GetEditClosedOrderPaymentsModel take as their numpad.
        /// </summary>
        ValueInput.IMoneyValueInputModel GetMoneyValueInput(decimal maxValue, decimal minValue = 0, decimal defaultValue = 0, bool showCurrency = false);

        /// <summary>
        /// Each GetMenuFor member takes the editor or model the menu belongs to and returns the
        /// same IMenuModel type.
        /// </summary>
        IMenuModel GetMenuForDocumentEditor(DocumentsCirculation.IDocumentEditModel documentEdit);

        IMenuModel GetMenuForBarcodeEditor(IBarcodeModel barcodeModel);

        IDynamicRegionModel GetDynamicRegion(IProductTreeFilter filter, IProductPriceProvider productPriceProvider);

        IMenuModel GetMenuForOrderEdit(IOrderModel order);

        IMenuModel GetMenuForDeliveryOrderEdit(Deliveries.IDeliveryModel delivery);

        IDeliveryWithOpenedOrderEditModel GetDeliveryWithOpenedOrderEdit(Deliveries.IDeliveryModel delivery);

        IOrderEditViewModel GetOrderEditView(IOrderModel order);

        IOrderEditFastFoodViewModel GetOrderEditFastFoodView(IOrderModel order);

        DocumentsCirculation.IDocumentEditModel GetDocumentEdit(DocumentsCirculation.IDocumentModel document);

        IStopListEditModel GetStopListEdit();

        IStopListSettingsModel GetStopListSettings();

        /// <summary>
        /// The permission list, check mode, user type, allowed user and the text arguments are all
        /// passed in. Only cancelBtnText is optional.
        /// </summary>
        IPermissionsModel GetPermissions(IEnumerable<Permission> permissions, PermissionsCheckMode checkMode, string description, UserType userType, IUser allowedUser, string action, string title, string cancelBtnText = null);

        /// <summary>
        /// Every option except the two button texts must be given, including the password, card
        /// slider and barcode flags.
        /// </summary>
        IKeyboardModel GetKeyboard(string text, bool acceptsReturn, int maxLength, bool capitalize, bool isPassword, string title, bool enableCardSlider, bool enableBarcode, string okBtnText = null, string cancelBtnText = null);

        /// <summary>
        /// isCanSaveWithoutChanges defaults to true, so callers that omit it get the permissive
        /// setting.
        /// </summary>
        IPhoneKeyboardModel GetPhoneKeyboard(string title, string phone, string countyPhoneCode, string cityPhoneCode, int maxLength, bool isCanSaveWithoutChanges = true);

        /// <summary>
        /// TResult appears only in the return type, so the compiler cannot infer it, and callers
        /// must write it explicitly, as in MessageBox&lt;bool&gt;().
        /// </summary>
        IMessageBoxModel<TResult> MessageBox<TResult>();

        IBarcodeMessageBoxModel BarcodeMessageBox();

        Deliveries.IWaitingForCourierDeliveriesListModel GetWaitingToCourierDeliveriesList();

        IPastOrderModel GetPastOrder(PastOrder order);

        /// <summary>
        /// Takes a fiscal cheque number plus both closed-order info models and past-order models,
        /// and selectionMode is a plain flag.
        /// </summary>
        IPastOrdersModel GetPastOrders(int fiscalChequeNumber, IEnumerable<IClosedOrderInfoModel> closedOrders, IEnumerable<IPastOrderModel> pastOrders, bool selectionMode);

        IClosedOrderTextInfoItemModel GetClosedOrderTextInfoItemModel(string text);

        IClosedOrderHeaderInfoItemModel GetClosedOrderHeaderInfoItemModel(string text);

        /// <summary>
        /// Besides the text, this header item carries three separate flags for printed, emailed and
        /// SMS-sent receipts.
        /// </summary>
        IClosedOrderPaymentHeaderInfoItemModel GetClosedOrderPaymentHeaderInfoItemModel(string text, bool receiptWasPrinted, bool receiptWasSentToEmail, bool receiptWasSentBySms);

        IClosedOrderSubHeaderInfoItemModel GetClosedOrderSubHeaderInfoItemModel(string text);

        IClosedOrderBoldTextInfoItemModel GetClosedOrderBoldTextInfoItemModel(string text);

        PriceCategories.IAllPriceCategoriesModel AllPriceCategories { get; }

        /// <summary>
        /// minValue and maxValue are nullable ints, so either bound may be left out. The two
        /// template strings are passed together with those bounds.
        /// </summary>
        IGenericNumpadModel GetGenericNumpad(int? minValue, int? maxValue, string minValueValidationContentTemplate, string maxValueValidationContentTemplate, string title, bool allowZeroValue = false, string okBtnText = null, string cancelBtnText = null);

        IStopListProductAmountEditModel GetStopListProductAmountEdit(IProduct product);

        IPrintDeliveryStickersForRegularOrderModel GetPrintDeliveryStickersForRegularOrder(string productName);

        /// <summary>
        /// Each entry is a Pair of a string and a bool. The selected item, maximum item length,
        /// edit permission, keyboard style and reset flag are set by the caller.
        /// </summary>
        MultiProps.IStringListEditModel GetStringListEdit(IEnumerable<Pair<string, bool>> enumerable, string selectedItem, int itemMaxLength, bool canEditRecords, KeyboardStyle keyboardStyle, bool isHasResetValue);

        /// <summary>
        /// Phone and email models each take the value and an isMain flag.
        /// </summary>
        IPhoneModel GetPhone(string number, bool isMain);

        IEmailModel GetEmail(string email, bool isMain);

        IAddressModel GetAddress();

        /// <summary>
        /// Takes the binding entity, imported here under the DeliveryZoneAddressBinding alias,
        /// together with a street.
        /// </summary>
        Deliveries.IDeliveryZoneAddressBindingModel GetZoneAddressBindingModel(DeliveryZoneAddressBinding source, IStreet street);

        IStreetModel GetStreetModel(string streetName, ICity city, bool canChangeCity);

        /// <summary>
        /// The result has the same IAddressModel type as the address argument, with a title added.
        /// </summary>
        IAddressModel GetAddressModel(IAddressModel address, string title);

        Deliveries.IDeliveryWithClosedOrder GetDeliveryWithClosedOrder(Deliveries.IDeliveryModel delivery, bool canStornoOrder);

        IProductTreeFilter GetAssemblyChartProductFilter();

        /// <summary>
        /// The photo arrives as an already encoded string alongside the product, size and assembly
        /// chart.
        /// </summary>
        ProductAssemblyChart.IProductAssemblyChartModel GetProductAssemblyChart(IProduct product, IProductSize size, AssemblyChart assemblyChart, string encodedPhoto);

        /// <summary>
        /// Takes a sequence of models of the type GetProductAssemblyChart returns.
        /// </summary>
        ProductAssemblyChart.IContainingProductAssemblyChartsModel GetContainingProductAssemblyCharts(IEnumerable<ProductAssemblyChart.IProductAssemblyChartModel> assemblyChartModels);

        /// <summary>
        /// The kitchen view members below take the same IAllKitchenProductsModel, so one shared
        /// kitchen-products model can feed several views. GetAllKitchenProductsWrapper returns a
        /// wrapper type for it.
        /// </summary>
        Kitchen.IKitchenProductsFilterEditModel GetKitchenProductsFilterEdit(Kitchen.IAllKitchenProductsModel allKitchenProducts);

        /// <summary>
        /// GetKitchenProductsByOrder and GetKitchenProductsByServe return the same column-layout
        /// interface from the same input.
        /// </summary>
        Kitchen.IKitchenProductsByColumnsModel GetKitchenProductsByOrder(Kitchen.IAllKitchenProductsModel allKitchenProducts);

        Kitchen.IKitchenProductsByColumnsModel GetKitchenProductsByServe(Kitchen.IAllKitchenProductsModel allKitchenProducts);

        Kitchen.IKitchenProductsByProductsModel GetKitchenProductsByProducts(Kitchen.IAllKitchenProductsModel allKitchenProducts);

        Kitchen.IKitchenProductsByStatusModel GetKitchenProductsByStatus(Kitchen.IAllKitchenProductsModel allKitchenProducts);

        Kitchen.IKitchenFutureOrdersItemsModel GetKitchenFutureOrdersItems();

        Kitchen.IAllKitchenProductsModelWrapper GetAllKitchenProductsWrapper();

        /// <summary>
        /// The two GetProductAction overloads differ by the second argument: a single kitchen order
        /// item or an items group.
        /// </summary>
        Kitchen.IKitchenProductActionModel GetProductAction(Kitchen.IAllKitchenProductsModel allKitchenProductsModel, Kitchen.IKitchenOrderItemModel productModel);

        Kitchen.IKitchenProductActionModel GetProductAction(Kitchen.IAllKitchenProductsModel allKitchenProductsModel, Kitchen.IKitchenItemsGroupModel serveModel);

        /// <summary>
        /// The deleted-item notifications receive the item's previous cooking status as oldStatus.
        /// The added-modifier notification below has no such parameter.
        /// </summary>
        Kitchen.IKitchenItemNotificationModel GetDeletedKitchenModifierNotification(Kitchen.IKitchenOrderItemModifierModel modifier, KitchenProductCookingStatus oldStatus);

        Kitchen.IKitchenItemNotificationModel GetAddedKitchenModifierNotification(Kitchen.IKitchenOrderItemModifierModel modifier);

        /// <summary>
        /// A deleted product notification carries the product together with its modifiers, its
        /// comment and the previous status.
        /// </summary>
        Kitchen.IKitchenItemNotificationModel GetDeletedKitchenProductNotification(Kitchen.IKitchenOrderItemCookingModel product, IEnumerable<Kitchen.IKitchenOrderItemModifierModel> modifiers, Kitchen.IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus);

        Kitchen.IKitchenItemNotificationModel GetUpdatedKitchenCommentNotification(Kitchen.IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus);

        Kitchen.IKitchenItemNotificationModel GetDeletedKitchenCommentNotification(Kitchen.IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus);

        Kitchen.ICookingTimeModeNotificationModel GetCookingTimeModeNotification();

        ICookedProductsModel CookedProducts { get; }

        ProductStocks.IProductStocksModel GetProductStocks();

        /// <summary>
        /// Takes a product stock model of the kind the stocks model works with.
        /// </summary>
        ProductStocks.IProductStockActionsModel GetProductStockActions(ProductStocks.IProductStockModel productStockModel);

        /// <summary>
        /// paymentsLimit is nullable, so a binding can be requested without a limit.
        /// </summary>
        IClientCardBindingModel GetClientCardBinding(string cardTrack, decimal? paymentsLimit);

        /// <summary>
        /// Takes the track the entered card must match as requiredCardTrack.
        /// </summary>
        IClientCardInputModel GetClientCardInput(string requiredCardTrack);

        IOpenOrderSelectModel GetOpenOrderSelect(IEnumerable<Orders.IOpenedOrderInfoModel> orders);

        Deliveries.IDeliveryProblemDataEditModel GetDeliveryProblemDataEdit(bool hasProblem, string problemComment, string rideStatusProblemComment);

        ICustomerEditModel GetCustomerEdit(ICustomerEntity customer, PersonalDataProcessingSettings settings);

        /// <summary>
        /// The read-only customer info receives the order builder, the unbind flag, the wallets
        /// info and the personal-data settings.
        /// </summary>
        ICustomerReadOnlyInfoModel GetCustomerReadOnlyInfo(ICustomerEntity customer, IBaseOrderBuilder orderBuilder, bool canUnbindCustomer, UserWalletsInfo walletsInfo, PersonalDataProcessingSettings settings);

        IVatInvoiceViewModel GetVatInvoiceView(ICustomerEntity customer, string chequeNumber);

        IOrganizationDetailsEditModel GetOrganizationDetailsView(ICustomerModel customerModel, bool canShowCustomersButton);

        /// <summary>
        /// Only the first five arguments are required. The rest are optional flags plus a
        /// PaCompanyDetails that defaults to null, so callers usually pass them by name.
        /// </summary>
        IEInvoiceEditModel GetEInvoiceEditModel(ICustomerModel customerModel, bool canShowCustomersButton, bool canShowCancelEinvoiceButton, bool defaultPrintReceiptCheque, bool isExistingCompany, bool isPrintReceiptChequeVisible = true, bool isSplitVat = false, bool isPaVisible = false, PaCompanyDetails paCompanyDetails = null, bool isSplitVatVisible = false);

        /// <summary>
        /// The URL, user name, password, code and error message are passed as five separate
        /// strings, so argument order matters here.
        /// </summary>
        Settings.IServerConnectionSettingsModel GetServerConnectionSettings(string serverUrl, string userName, string userPassword, string code,
                                                                            string errorMessage);

       IOrderItemProductCommentEditModel GetOrderItemProductCommentEdit(string comment,bool isReadonly);

        /// <summary>
        /// orderPricingTime is nullable. The comment's read-only state and the purchase flag are
        /// set independently.
        /// </summary>
        IOrderItemProductOpenPriceEditModel GetOrderItemProductOpenPriceEdit(IOrderItemProductModel product, string comment, bool isReadOnlyComment, bool isForPurchase, DateTime? orderPricingTime);

        ICouponEditModel GetCouponEditModel(IOrderModel order, ILoyaltyModel loyalty);

        ICustomerReferrerEditModel GetCustomerReferrerEditModel(ILoyaltyModel loyalty, AuthorizationData customerAuthData);

        /// <summary>
        /// The constraint requires TResult to derive from StringSearchModel&lt;TSource&gt;.
        /// resultSelector maps each SearchMatches&lt;TSource&gt; to a TResult,
        /// getSearchDetailedInfo maps a TResult to text, whereFunc filters results, and
        /// selectItemFunc tests source items.
        /// </summary>
        IStringSearchModel<TSource, TResult> GetStringSearch<TSource, TResult>(IEnumerable<TSource> sourceItems,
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
                                             Func<TResult, bool> whereFunc = null,
                                             Func<TSource, bool> selectItemFunc = null,
                                             object additionalData = null)
                                             where TResult : StringSearchModel<TSource>;

        /// <summary>
        /// Adds columnsCount right after customButtonTitle. A call whose ninth argument is an int
        /// binds here; a string there binds to the overload above as searchButtonCancelText.
        /// </summary>
        IStringSearchModel<TSource, TResult> GetStringSearch<TSource, TResult>(IEnumerable<TSource> sourceItems,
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
                                             Func<TResult, bool> whereFunc = null,
                                             Func<TSource, bool> selectItemFunc = null,
                                             object additionalData = null)
                                             where TResult : StringSearchModel<TSource>;

        /// <summary>
        /// Same leading parameters as the columnsCount overload of GetStringSearch, but this member
        /// has no isManuallySearch, selectItemFunc or additionalData.
        /// </summary>
        IStringSearchModel<TSource, TResult> GetAddressSearch<TSource, TResult>(IEnumerable<TSource> sourceItems,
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
                                             Func<TResult, bool> whereFunc = null)
                                             where TResult : StringSearchModel<TSource>;

        /// <summary>
        /// Inserts an ICustomerModel between title and customButtonTitle, adds isSearchLineHidden
        /// and isVisibleItemEditButton, and isManuallySearch defaults to false here instead of true
        /// as in GetStringSearch.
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
        /// Returns the concrete StringSearchModel&lt;T&gt; that the search constraints require. A
        /// resultSelector such as m =&gt; GetSearchResultItem(m, x =&gt; x.Name) therefore
        /// satisfies TResult = StringSearchModel&lt;T&gt;.
        /// </summary>
        StringSearchModel<T> GetSearchResultItem<T>(SearchMatches<T> matches, Func<T, string> displayNameSelector, bool isHighlighted = false);

        IManualResetLocksModel GetManualResetLocks(ITerminal localTerminal);

        FrontStatus.IFrontStatusModel GetFrontStatus(IFrontStatus frontStatus);

        IMessagesModel GetMessages();

        /// <summary>
        /// Both sums arrive as preformatted strings, and the options chooser is the non-generic
        /// IChooserModel.
        /// </summary>
        IChangeModel GetChange(string currentCurrencySum, string additionalCurrenciesSum, IChooserModel options);

        /// <summary>
        /// reports is a List, and selectedReport is passed separately.
        /// </summary>
        IReportsModel GetReports(List<IReport> reports, IReport selectedReport, ICashRegister cashRegister);

        IProgressBarModel GetProgressBar();

        /// <summary>
        /// The locked entity ids are a read-only collection of Guids, passed with the terminal,
        /// agent and a main-cash flag.
        /// </summary>
        ITerminalLocksModel GetTerminalLocks(ITerminal terminal, IAgent agent, IReadOnlyCollection<Guid> lockedEntityIds, bool isMainCash);

        /// <summary>
        /// Two overloads build the same filter type from either an order model or a restaurant
        /// section.
        /// </summary>
        IProductTreeFilter GetProductFilter(IOrderModel orderModel);

        IProductTreeFilter GetProductFilter(IRestaurantSection section);

        /// <summary>
        /// Each pair links a cash register to a dish order entry, passed with the current group and
        /// the order.
        /// </summary>
        IMultiCashRegistersPaymentModeSelectionModel GetMultiCashRegistersPaymentModeSelection(
            IGroup currentGroup, 
            IEnumerable<Pair<ICashRegister, IDishOrderEntry>> cashRegistersWithOrderItem,
            IBaseOrder order);

        /// <summary>
        /// guestId and paymentSplitMode are nullable. The delivery, loyalty and split-by-dish info
        /// are passed next to the order.
        /// </summary>
        IDiscountsEditModel GetDiscountsEdit(IOrderModel order, Deliveries.IDeliveryModel delivery, ILoyaltyModel loyalty, Discount.DiscountsEditType discountsEditType, Payment.ISplitByDishInfo splitByDishInfo, Guid? guestId, PaymentSplitMode? paymentSplitMode);
        
        IReadOnlyCollection<ISectionModel> GetGroupSectionModels();

        ILoadingScreenModel GetLoadingScreen();

        IShutdownScreenModel GetShutdownScreen();

        ICustomerBlackListInfoEditModel GetCustomerBlackListInfoEditModel(bool inBlackList, string blackListReason);

        ICustomerInBlackListWarningModel GetCustomerInBlackListWarningModel(string warningMessage, string blackListReason);

        ICustomerAdditionalInfoModel GetCustomerAdditionalInfoModel(ICustomerModel customer, PersonalDataProcessingSettings settings);

        IReaderDeviceConfigurationModel GetCardReaderConfiguration();

        IMagnetCardListenerModel GetMagnetCardListener();

        /// <summary>
        /// Takes the selected waiter and the full waiter set as separate arguments.
        /// </summary>
        IUnbindCashDrawerModel GetRecalculateCashDrawer(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser selectedWaiter, IEnumerable<IUser> waiters);

        /// <summary>
        /// Takes four pages and a two-letter name. The pages can be built first with
        /// GetKeyboardLayoutPage from a key-to-text map.
        /// </summary>
        IKeyboardLayout GetKeyboardLayout(string twoLetterName, IKeyboardLayoutPage defaultPage, IKeyboardLayoutPage defaultShiftedPage, IKeyboardLayoutPage alternativePage, IKeyboardLayoutPage alternativeShiftedPage, bool isDefault);

        /// <summary>
        /// Maps each WPF Key to the string it produces on this page.
        /// </summary>
        IKeyboardLayoutPage GetKeyboardLayoutPage(System.Collections.Generic.IReadOnlyDictionary<System.Windows.Input.Key, string> keysMap);

        IListInfoModel GetListInfo(string title, string info, IList<string> items);

        ICurrentOpenOrdersModel GetCurrentOpenOrders();

        ICurrentClosedOrdersModel GetCurrentClosedOrders();

        ICurrentPreliminaryOrdersModel GetCurrentPreliminaryOrders();

        ICurrentDocumentsModel GetCurrentDocuments();

        ICurrentCafeSessionOrdersScreenModel GetCurrentCafeSessionOrders();
        /// <summary>
        /// Unlike the screen model above, the details model is requested for a single order by its
        /// id.
        /// </summary>
        ICurrentCafeSessionOrderDetailsModel GetCurrentCafeSessionOrderDetailsModel(Guid orderId);

        PreliminaryOrders.IPreliminaryOrderDetailsModel GetPreliminaryOrderDetails(IPreliminaryOrder preliminaryOrder);
        /// <summary>
        /// inputTypeHints gives a hint text per InputTypes value. extendedSettings and both button
        /// texts are optional and default to null.
        /// </summary>
        IExtendedNumericInputModel GetExtendedNumericInput(string title, string hint, 
            Dictionary<InputTypes, string> inputTypeHints, bool enableCardSlider, DecimalInputDialogSettings extendedSettings = null, 
            string okBtnText = null, string cancelBtnText = null);
        BraratroCard51.IBraratroCard51AuthModel GetBraratroCard51Auth();
        BraratroCard51.IBraratroCardCertificateAuthModel GetBraratroCardCertificateAuth();
        BraratroCard51.IBraratroCard51AuthByPhotoModel GetBraratroCard51AuthByPhoto(bool createGuestIfNotFound);
        BraratroCard51.IBraratroCard51UserWalletsInfoModel GetBraratroCard51UserWalletsInfo(UserWalletsInfo userWalletsInfo);
        BraratroCard51.IBraratroCardCertificateInfoModel GetBraratroCardCertificateInfo(CertificateInfo certificateInfo);
        /// <summary>
        /// bonusesSum is nullable, while maxPaymentSum and initialSum are required. setExactSum is
        /// a separate flag.
        /// </summary>
        BraratroCard51.IBraratroCard51PaymentModel GetBraratroCard51Payment(decimal maxPaymentSum, decimal initialSum, decimal? bonusesSum, bool setExactSum);
        BraratroCard51.IBraratroCard5CertificateActivationModel GetBraratroCard5CertificateActivation(IBaseOrder order,
            AuthorizationData authData);
        /// <summary>
        /// initialTimeoutSec is an int, and the current verification code is passed in with the
        /// phone number.
        /// </summary>
        BraratroCard51.IBraratroCard5VerificationModel GetBraratroCard5Verification(IBaseOrder order, string phoneNumber, string currentVerificationCode, int initialTimeoutSec);

        /// <summary>
        /// Three providers are available: one with no context, one for an order and one for a
        /// delivery. All return IProductPriceProvider, which GetProductSearch and GetDynamicRegion
        /// accept.
        /// </summary>
        IProductPriceProvider GetProductPriceProvider();
        IProductPriceProvider GetProductPriceProvider(IOrderModel order);
        IProductPriceProvider GetDeliveryOrderProductPriceProvider(Deliveries.IDeliveryModel delivery);

        /// <summary>
        /// Both the available and the preselected order types are arrays.
        /// </summary>
        Deliveries.IDeliveryOrderTypeChooserModel GetDeliveryOrderTypeChooser(IOrderType[] availableOrderTypes,  IOrderType[] preSelectedOrderTypes);

        IEgaisMarkUnsealModel GetEgaisMarkUnsealModel();
        /// <summary>
        /// isSingleScanMode defaults to true, and minMarksCount and maxMarksCount both default to
        /// 0. The current mark barcode modifiers arrive as a read-only collection.
        /// </summary>
        ICommodityMarkEditModel GetCommodityMarkEditModel(IBaseOrder order, IDishOrderEntry dishOrderEntry, IProductOrderItem parentOrderItem, bool canBeIgnored, bool isDeleteMark, IReadOnlyCollection<string> currentMarkBarcodesModifiers, bool isSingleScanMode = true, int minMarksCount = 0, int maxMarksCount = 0);

        /// <summary>
        /// This overload works on a correction-cheque item and the full list of such items. It has
        /// the same optional delete flag and mark-count bounds, all defaulting to false or 0.
        /// </summary>
        ICommodityMarkEditModel GetCommodityMarkEditModel(Hardware.CashRegisters.ICorrectionChequeItemModel correctionChequeItemModel, IReadOnlyList<Hardware.CashRegisters.ICorrectionChequeItemModel> correctionChequeItems, bool isDeleteMark = false, int minMarksCount = 0, int maxMarksCount = 0);

        /// <summary>
        /// This overload takes a closed order and the product being returned, with no optional
        /// parameters.
        /// </summary>
        ICommodityMarkEditModel GetCommodityMarkEditModel(IClosedOrderBaseModel order, IProduct returnProduct);
        Egais.IEgaisIncomingInvoicesListModel GetEgaisIncomingInvoices();
        /// <summary>
        /// The invoice info and invoice edit models take the same pair: an incoming invoice and a
        /// mark confirmation.
        /// </summary>
        Egais.IEgaisIncomingInvoiceInfoModel GetEgaisIncomingInvoiceInfo(Brarovo.Data.EgaisIncomingInvoice invoice, Brarovo.Data.EgaisMarkConfirm markConfirm);
        Egais.IEgaisIncomingInvoiceEditModel GetEgaisIncomingInvoiceEdit(Brarovo.Data.EgaisIncomingInvoice invoice, Brarovo.Data.EgaisMarkConfirm markConfirm);
        Egais.IEgaisIncomingInvoiceItemEditModel GetEgaisIncomingInvoiceItemEdit(Egais.IEgaisIncomingInvoiceItemInfoModel item, Brarovo.Data.EgaisMarkConfirm markConfirm);
        /// <summary>
        /// The receive options, default email, existing info and two flags are all passed in
        /// explicitly.
        /// </summary>
        IChequeAdditionalInfoViewModel GetChequeAdditionalInfo(ChequeReceiveType chequeOptions, string chequeDefaultEmail, ChequeAdditionalInfo chequeInfo, bool isVirtualCashRegister, bool needPrintReceipt);
        IStatusBarModel StatusBar { get; }
        /// <summary>
        /// Two correction cheque models are built from a cash register, one through
        /// GetCorrectionChequeModel and one through GetCorrectionChequeFfd10Model. The item model
        /// is built from a product model.
        /// </summary>
        Hardware.CashRegisters.ICorrectionChequeModel GetCorrectionChequeModel(ICashRegister cashRegister);
        Hardware.CashRegisters.ICorrectionChequeItemModel GetCorrectionChequeItem(Products.IProductModel product);
        Hardware.CashRegisters.ICorrectionChequeFfd10Model GetCorrectionChequeFfd10Model(ICashRegister cashRegister);
        IUpdateProgressModel GetUpdateProgressModel();
        /// <summary>
        /// The selected guest and the excluded guests are passed with a flag that allows moving the
        /// guest into a new order.
        /// </summary>
        MoveDishesToAnotherGuest.IMoveDishesToAnotherGuestModel GetMoveDishesToAnotherGuestModel(IBaseOrderEntity order, bool canMoveGuestToNewOrder, IBaseOrderGuest selectedGuest, IReadOnlyCollection<IBaseOrderGuest> excludedGuests);
        /// <summary>
        /// lastGuestIdWithTransferredItems is optional; callers that omit it get the Guid type's
        /// default value.
        /// </summary>
        MoveDishesToAnotherGuest.IMoveDishesToAnotherGuestResultsModel GetMoveDishesToAnotherGuestResultsModel(
            IBaseOrderEntity order, 
            IReadOnlyCollection<Guid> guests, 
            bool billOrders, 
            Guid lastGuestIdWithTransferredItems = default);
        IPrepayModel GetPrepayment(IBaseOrderBuilder order, bool showGuestPrepays);
        IPayOnWaiterModel GetPayOnWaiter(IBaseOrderBuilder order);
        /// <summary>
        /// The numpad argument has the type GetMoneyValueInput returns.
        /// </summary>
        Payment.IEditClosedOrderPaymentsModel GetEditClosedOrderPaymentsModel(IBaseOrder order, ValueInput.IMoneyValueInputModel numpadModel);
        /// <summary>
        /// The delivery payment data and the organization details are passed with the delivery
        /// order builder.
        /// </summary>
        IPreliminaryPaymentModel GetPreliminaryPayment(IDeliveryOrderBuilder order, Deliveries.DeliveryAdditionalPaymentData deliveryAdditionalPaymentData, OrganizationDetailsInfo organizationDetailsInfo, bool showGuestPrepays);
        IDonationModel GetDonation(IBaseOrderBuilder order);
        /// <summary>
        /// isBuyChequeMode defaults to false.
        /// </summary>
        IReturnProductsModel GetReturnProducts(ICashRegister cashRegister, IClosedOrderBaseModel order, bool isBuyChequeMode = false);
        /// <summary>
        /// Identifies the returned item by item id and sale event id, with the product, size and
        /// amount already returned.
        /// </summary>
        IReturnProductItem GetReturnProduct(Guid itemId, Products.IProductModel product, IProductSize size, Guid itemSaleEventId, decimal amountReturned);
        IMenuModel GetMenuForReturnProducts(IReturnProductsModel model);
        IReturnProductsAdditionalOperationsModel GetReturnProductsAdditionalOperations(IReturnProductsModel returnProductsModel);
        /// <summary>
        /// Receives both a single OrganizationDetailsInfo and a dictionary of them keyed by Guid,
        /// besides the payment info, the numpad and the delivery payment data.
        /// </summary>
        Payment.IPaymentScreenModel GetPaymentScreen(
            OrdersPaymentInfo ordersPaymentInfo, ValueInput.IMoneyValueInputModel numpadModel, 
            Deliveries.DeliveryAdditionalPaymentData deliveryAdditionalPaymentData,
            OrganizationDetailsInfo organizationDetailsInfo,
            IReadOnlyDictionary<Guid, OrganizationDetailsInfo> detailedOrganizationDetailsInfo);

        IReaderDeviceInfoModel GetReaderDeviceInfo(ReaderDevice readerDevice);

        IReaderDeviceEditModel GetReaderDeviceEditModel(ReaderDevice readerDeviceEdit);

        Payment.IPaymentItemModel GetPaymentItem(IPaymentItem paymentItem);

        Payment.IBonusItemModel GetBonusItem(BaseBonusItem bonusItem);

        /// <summary>
        /// The GetHardware edit members each take an IHardwareInfo. Only the cash register variant
        /// also takes an AgentPostResult.
        /// </summary>
        Hardware.IHardwareListModel GetHardwareListModel();

        Hardware.IPrinterEditModel GetHardwarePrinterEditModel(IHardwareInfo hardwareInfo);

        Hardware.INullPrinterEditModel GetHardwareNullPrinterEditModel(IHardwareInfo hardwareInfo);

        Hardware.IScalesEditModel GetHardwareScalesEditModel(IHardwareInfo hardwareInfo);

        Hardware.INullScalesEditModel GetHardwareNullScalesEditModel(IHardwareInfo hardwareInfo);

        Hardware.IExternalScalesEditModel GetHardwareExternalScalesEditModel(IHardwareInfo hardwareInfo);

        Hardware.CashRegisters.ICashRegisterEditModel GetHardwareCashRegisterEditModel(IHardwareInfo hardwareInfo,
            AgentPostResult requestResult);

        Hardware.INullCashRegisterEditModel GetHardwareNullCashRegisterEditModel(IHardwareInfo hardwareInfo);

        Hardware.IVirtualCashRegisterEditModel GetHardwareVirtualCashRegisterEditModel(IHardwareInfo hardwareInfo);

        /// <summary>
        /// Unlike the other hardware members, this one takes the concrete CashRegister type and an
        /// ObservableCollection of CashDrawerHolder.
        /// </summary>
        Hardware.IManageCashDrawersModel GetManageCashDrawersModel(CashRegister cashRegister, System.Collections.ObjectModel.ObservableCollection<CashDrawerHolder> cashDrawers);

        /// <summary>
        /// The assembly chart and its photo arrive as one nullable tuple, so both are given or the
        /// whole tuple is null. selectedProductSize defaults to null.
        /// </summary>
        IProductFullInfoModel GetProductFullInfoModel(IProduct product, (AssemblyChart assemblyChart, string assemblyChartPhoto)? assemblyChart, IProductSize selectedProductSize = null);
        IProductFullInfoModel GetProductFullInfoModel(IOrderItemModel orderItemModel);

        /// <summary>
        /// The exception and the previous steps arrive as strings, and hResult is an int.
        /// </summary>
        FrontStatus.IErrorReportFormModel GetErrorReportForm(string exception, string previousSteps, int hResult);

        FrontStatus.IUpgradeLockModel GetUpgradeLock();

        ITechSupportModel GetTechSupport();

        /// <summary>
        /// Both type parameters can be inferred from the IPluginButton sequence passed in.
        /// </summary>
        Plugins.IPluginButtonsModel<TCallbackArgs, TResult> GetPluginButtons<TCallbackArgs, TResult>(IEnumerable<IPluginButton<TCallbackArgs, TResult>> buttons);

        IAlertModel GetAlert(string description, bool showRefreshButton);

        IExternalCompanySearchModel GetExternalCompanySearch(EInvoiceCountryType eInvoiceCountryType);

        /// <summary>
        /// Takes the WPF element the tooltip belongs to along with its message.
        /// </summary>
        ITooltipModel GetMessageTooltipModel(System.Windows.FrameworkElement sender, string message);

        IKzRefundChequeInfoModel GetKzRefundChequeInfoModel();

        /// <summary>
        /// A void member that takes an order entity, so its effect is on models the factory already
        /// holds.
        /// </summary>
        void UpdateClosedOrder(IBaseOrderEntity baseOrderEntity);

        /// <summary>
        /// Gets the current order type and a dictionary of filter options keyed by
        /// OrderServiceTypes.
        /// </summary>
        IClosedOrdersFilterModel GetClosedOrdersFilterModel(bool isCurrentGroup, OrderServiceTypes orderType, Dictionary<OrderServiceTypes, string> orderTypesFilterOptions);

        /// <summary>
        /// Combines an address model with an OrderLocation.
        /// </summary>
        Deliveries.IDeliveryAddressLocationInfoModel GetDeliveryAddressLocationInfo(IAddressModel address, OrderLocation location);

        Deliveries.IDeliverySettingsModel GetDeliverySettings();
    }
}
