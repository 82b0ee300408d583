/*
 * Builds and hands out the view models of the front-end UI. Most requests construct a fresh model
 * straight from their arguments. A set of long-lived primary models is built once by
 * EnsurePrimaryModelsCreated: time, session, products, orders, waiters, sections, reserves,
 * deliveries and the delivery watchers. Those models are then reached only through getters that
 * pass through GetPrimaryModelSafe, which throws before that creation has run and after Dispose.
 * Some other shared models are created lazily on first request and cached in fields. Every model
 * handed to AddDisposable is pushed onto one StackDisposable, which Dispose releases in a single
 * call, and server data and configuration are read through the static ServiceFactory.Instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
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
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Settings;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.FrontStatus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuantityChanger;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VoIP;
using IxteMex.Localization.Resources;
using IxteMex.Model.Buttons;
using IxteMex.Model.CafeSession;
using IxteMex.Model.ClientCardBinding;
using IxteMex.Model.Combos;
using IxteMex.Model.CompoundOrderItems;
using IxteMex.Model.CurrentCafeSessionOrders;
using IxteMex.Model.CurrentOrders;
using IxteMex.Model.Deliveries;
using IxteMex.Model.DiscountItem;
using IxteMex.Model.DocumentsCirculation;
using IxteMex.Model.Egais;
using IxteMex.Model.FrontStatus;
using IxteMex.Model.Hardware.CashRegisters;
using IxteMex.Model.BraratroCard51;
using IxteMex.Model.Keyboard;
using IxteMex.Model.Kitchen;
using IxteMex.Model.Maintenance;
using IxteMex.Model.MoveDishesToAnotherGuest;
using IxteMex.Model.MultiProps;
using IxteMex.Model.Null;
using IxteMex.Model.Payment;
using IxteMex.Model.PersonalInformation;
using IxteMex.Model.Plugins;
using IxteMex.Model.PreliminaryOrders;
using IxteMex.Model.Prepay;
using IxteMex.Model.PriceCategories;
using IxteMex.Model.ProductAssemblyChart;
using IxteMex.Model.Products;
using IxteMex.Model.Products.Menus.ProductPriceProviders;
using IxteMex.Model.Products.Menus.ProductTreeFilters;
using IxteMex.Model.ProductStocks;
using IxteMex.Model.QuantityChanger;
using IxteMex.Model.Reserves;
using IxteMex.Model.Search;
using IxteMex.Model.Sections;
using IxteMex.Model.Settings;
using IxteMex.Model.Settings.CustomReports;
using IxteMex.Model.TimeManagement;
using IxteMex.Model.ValueInput;
using IxteMex.Model.VoIP;
using PermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;
using IAddressModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IAddressModel;
using IEmailModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IEmailModel;
using IPhoneModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IPhoneModel;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;
using DeliveryZoneAddressBinding = Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryZoneAddressBinding;

namespace IxteMex.Model
{
/// <summary>
/// Serves both the full UI factory interface and the API-facing one. The ...ForApi members return
/// the same objects as their UI counterparts, typed by narrower interfaces, so both kinds of caller
/// share one set of primary models.
/// </summary>
internal sealed class ModelFactory : IModelFactory, IModelFactoryForApi, IDisposable
{
    /// <summary>
    /// Used only for the service-mode notice during primary model creation and for the warning
    /// logged when disposal meets an already disposed resource.
    /// </summary>
    private readonly ILogger<ModelFactory> loggerExt;
    /// <summary>
    /// Column count that the shorter GetStringSearch overload passes on for the result grid; the
    /// other search builders take the count from their caller.
    /// </summary>
    private const int SearchColumnsCount = 4;
    /// <summary>
    /// Collects every model registered through AddDisposable, whether primary or lazily created, so
    /// one Dispose call releases them all together.
    /// </summary>
    private readonly StackDisposable resources;
    private EmployeesAttendancesModel employeesAttendances;
    private Model.Keyboard.LayoutModel layoutModel;
    /// <summary>
    /// Set at the very start of EnsurePrimaryModelsCreated, before any model is built. Together
    /// with primaryModelsCreated it tells a finished creation apart from one still running, so a
    /// re-entrant call throws instead of building a second set.
    /// </summary>
    private bool primaryModelsCreationCalled;
    /// <summary>
    /// Set only after the last step of EnsurePrimaryModelsCreated has succeeded; from then on
    /// further calls return immediately.
    /// </summary>
    private bool primaryModelsCreated;
    /// <summary>
    /// Built around the orders model during primary creation and released together with the other
    /// registered resources.
    /// </summary>
    private OrdersUpdater ordersUpdater;
    /// <summary>
    /// Primary model fields such as this one are assigned once by EnsurePrimaryModelsCreated and
    /// read through GetPrimaryModelSafe, so they are null until that call.
    /// </summary>
    private CurrentTimeModel currentTimeModel;
    private IEnvironmentInfoModel environmentInfoModel;
    private Model.Products.AllProductsModel allProductsModel;
    private AllOrdersModel allOrdersModel;
    private AllWaitersModel allWaitersModel;
    private Model.Deliveries.DeliveriesListModel deliveriesListModel;
    /// <summary>
    /// Holds the DeliveryAutoServicePrintModel returned by GetDeliveryAutoServicePrint. Like the
    /// bill print and logistics models, it is created only when the terminal is the main cash and
    /// stays null otherwise.
    /// </summary>
    private Model.Deliveries.DeliveryAutoServicePrintModel deliveriesAutoCookWatcherModel;
    private Model.Deliveries.DeliveryBillAutoPrintModel deliveryBillAutoPrintModel;
    private Model.Deliveries.DeliveryLogisticsModel deliveryLogisticsModel;
    private Model.Deliveries.DeliveryAutoPayOutModel deliveryAutoPayOutModel;
    private SessionModel sessionModel;
    private LoadedReserveModels loadedReserves;
    /// <summary>
    /// Created lazily by GetSubstitutionCard rather than during primary creation.
    /// </summary>
    private ISubstitutionCardModel substitutionCardModel;
    private AllSectionsGroupsModel allSectionsGroupsModel;
    /// <summary>
    /// Placeholder waiter model built during primary creation and exposed through NullWaiter.
    /// </summary>
    private IWaiterModel nullWaiter;
    private IGroupSettingsModel groupSettings;
    private DiscountPeriodChangedNotifierModel discountsNotifier;
    /// <summary>
    /// Created on first read of PbxModel, independent of primary creation.
    /// </summary>
    private Model.VoIP.PbxModel pbxModel;
    private TapiModel tapiModel;
    /// <summary>
    /// Created on first read of NewMessages; primary creation reads that property to initialise it.
    /// </summary>
    private NewMessagesModel newMessagesModel;
    private ICafeSetupModel cafeSetup;
    /// <summary>
    /// Once true, every primary-model getter throws ObjectDisposedException and further Dispose
    /// calls return at once.
    /// </summary>
    private bool disposed;
    private IFutureDeliveriesListModel futureDeliveries;
    /// <summary>
    /// Created on first call to GetWaitingToCourierDeliveriesList from the deliveries list model's
    /// collection.
    /// </summary>
    private WaitingForCourierDeliveriesListModel waitingForCourierDeliveriesListModel;
    /// <summary>
    /// This field and the kitchen wrapper below are built on first request and then reused for
    /// every later call.
    /// </summary>
    private IAllPriceCategoriesModel allPriceCategoriesModel;
    private AllKitchenProductsModelWrapper allKitchenProductsModelWrapper;
    private CookedProductsModel cookedProducts;
    private StatusBarModel statusBarModel;

    /// <summary>
    /// Only stores the logger and prepares the disposal stack. No model is built here, so every
    /// primary getter throws until EnsurePrimaryModelsCreated has run.
    /// </summary>
    public ModelFactory(ILogger<ModelFactory> logger)
    {
        loggerExt = logger;
        resources = new StackDisposable ();
    }

	/// <summary>
	/// Shortcut to the process-wide service locator; each read fetches ServiceFactory.Instance
	/// again rather than holding a reference.
	/// </summary>
	private static IServiceFactory Services
	{
        get { return ServiceFactory.Instance; }
    }

    /// <summary>
    /// Like the other primary getters, returns the field only inside the window between primary
    /// creation and disposal, and otherwise throws from GetPrimaryModelSafe.
    /// </summary>
    public ICurrentTimeModel CurrentTime{
        get { return GetPrimaryModelSafe(currentTimeModel); }
    }

    public IEnvironmentInfoModel EnvironmentInfo { get
        {
            return GetPrimaryModelSafe(environmentInfoModel);
        }}

    /// <summary>
    /// The private getters give the factory's own code the concrete model types, while the public
    /// properties expose only interfaces. All of them throw outside the created window.
    /// </summary>
    private Model.Products.AllProductsModel AllProductsModel { get
        {
            return GetPrimaryModelSafe(allProductsModel);
        }}

    private AllOrdersModel AllOrdersModel{ get
        {
            return GetPrimaryModelSafe(allOrdersModel);
        }}

    private AllWaitersModel AllWaitersModel{ get
        {
            return GetPrimaryModelSafe(allWaitersModel);
        }}

    private Model.Deliveries.DeliveriesListModel DeliveriesListModel{ get
        {
            return GetPrimaryModelSafe(deliveriesListModel);
        }}

    private SessionModel SessionModel{ get
        {
            return GetPrimaryModelSafe(sessionModel);
        }}

    /// <summary>
    /// Created on first read and registered for disposal. Unlike the primary models it needs no
    /// prior EnsurePrimaryModelsCreated call, and this getter does no disposal check.
    /// </summary>
    public ILayoutModel Layout
    {
        get { return layoutModel ?? ( layoutModel = AddDisposable ( new Model.Keyboard.LayoutModel())); }
    }

    private LoadedReserveModels LoadedReserves{
        get {
            return GetPrimaryModelSafe(loadedReserves);
        }
    }

    public IPayInOutModel GetPayInOut(IPayInOutType payInOutType, ICafeSession cafeSession, IUser counteragent, bool needCounteragentApprove, decimal exactSum, string infoText)
    {
        return new PayInOutModel(payInOutType, cafeSession, counteragent, needCounteragentApprove, exactSum, infoText);
    }

    private AllSectionsGroupsModel AllSectionsGroupsModel
    {
        get
        {
            return GetPrimaryModelSafe(allSectionsGroupsModel);
        }
    }

    /// <summary>
    /// Looks up the current group in the sections model and copies its sections into a new list, so
    /// later additions or removals in the group do not change the returned collection.
    /// </summary>
    public IReadOnlyCollection<ISectionModel> GetGroupSectionModels()
    {
        return AllSectionsGroupsModel[Services.Config.Group.Current].Sections.ToList();
    }

    public IWaiterModel NullWaiter {
        get { return GetPrimaryModelSafe(nullWaiter); }
    }

    /// <summary>
    /// Read through AllSectionsGroupsModel, so it throws before primary creation; each read returns
    /// whatever schema the sections model currently holds for the current day.
    /// </summary>
    public ISectionSchemaModel SectionSchema {
        get { return AllSectionsGroupsModel.SectionSchemaModelForCurrentDay; }
    }

    public IGroupSettingsModel GroupSettings
    {
        get { return GetPrimaryModelSafe(groupSettings); }
    }

    public IDiscountPeriodChangedNotifierModel DiscountsNotifier
    {
        get { return GetPrimaryModelSafe(discountsNotifier); }
    }

    public IPbxModel PbxModel
    {
        // Built on first read and pushed onto the disposal stack; no primary creation is required.
        get { return pbxModel ?? (pbxModel = AddDisposable(new Model.VoIP.PbxModel())); }
    }

    public ITapiModel TapiModel
    {
        get { return GetPrimaryModelSafe(tapiModel); }
    }

    public IBarcodeModel GetBarcode(ISectionModel section)
    {
        return new BarcodeModel(section);
    }

    public IReservesSectionSchemaModel ReservesSectionSchema {
        get { return AllSectionsGroupsModel.ReservesSectionSchemaModel; }
    }

    public IAmountEditModel GetSimpleAmountEdit(string title, string name, IMeasuringUnit measuringUnit, decimal initialAmount, decimal minAmount, decimal maxAmount, bool integralValuesOnly, string hint)
    {
        // Builds a free-standing amount editor with no product behind it. Both product flags are
        // passed as false and the container list is empty, so only the unit, bounds, initial
        // value, integral-only rule and hint shape the input.
        return new AmountEditModel(title, name, false, false, measuringUnit, new List<IContainer>(), minAmount, maxAmount, initialAmount, integralValuesOnly, hint);
    }

    public IAmountEditModel GetAmountEdit(IProduct dish, decimal initialAmount, decimal minAmount, decimal maxAmount, bool integralValuesOnly)
    {
        // Titles the editor with the localized quantity caption and names it after the product's
        // localized name. Barcode and balance flags, unit and containers come from the product,
        // and no hint is passed.
        return new AmountEditModel(OrderScreenLocalResources.QuantityViewTitle, dish.GetLocalizedName(), dish.IsValidForBarcode, dish.UseBalanceForSell, dish.MeasuringUnit, dish.Containers, minAmount, maxAmount, initialAmount,integralValuesOnly, null);
    }

    public IAmountEditModel GetAmountEdit(IOrderItemComboModel combo)
    {
        // The order-item overloads reject null up front with ArgumentNullException; the editor
        // then takes all its data from the given item.
        if (combo == null) throw new ArgumentNullException (nameof(combo));
        return new AmountEditModel(combo);
    }

    public IAmountEditModel GetAmountEdit(IOrderItemProductModel product)
    {
        if (product == null) throw new ArgumentNullException (nameof(product));
        return new AmountEditModel(product);
    }

    public IAmountEditModel GetAmountEdit(IOrderItemCompoundModel compound)
    {
        if (compound == null) throw new ArgumentNullException (nameof(compound));
        return new AmountEditModel (compound);
    }

    public IAmountEditModel GetAmountEdit(IProduct product, decimal amount, bool canDisablePrintBarcodeLabel)
    {
        // This overload passes the raw product name, whereas the earlier product overload uses the
        // localized one.
        return new AmountEditModel(product.Name, product.IsValidForBarcode, product.UseBalanceForSell, product.MeasuringUnit, product.Containers, amount, canDisablePrintBarcodeLabel);
    }

    public IInventoryItemAmountEditModel GetInventoryAmountEdit(IProduct product, ContainerMeasurementInfo measurementInfo)
    {
        return new InventoryItemAmountEditModel(product, measurementInfo);
    }

    public ICompoundOrderItemEditModel GetCompoundOrderItemEdit(ICompoundOrderItemBuilder orderItem, Func<IProductTreeNodeModel, bool> productChecker, IBaseOrder order, ComboGroupResrictions comboGroupResrictions)
    {
        return new CompoundOrderItemEditModel (orderItem, productChecker, order, comboGroupResrictions);
    }

    public IComboEditModel GetComboEdit(BaseComboInputParams args)
    {
        return new ComboEditModel(args);
    }

    public ITimePayServiceTimeLimitEditModel GetTimePayServiceTimeLimitEdit(IOrderItemTimePayServiceModel timePayService)
    {
        // Both checks run before anything is built. Null throws ArgumentNullException, and an item
        // whose IsTimePayService is false throws ArgumentException. Every call supplies the editor
        // with a fresh time span input model.
        if (timePayService == null) throw new ArgumentNullException ("timePayService");
        if (!timePayService.IsTimePayService) throw new ArgumentException ("parameter value is not time pay service order item", "timePayService");
        return new TimePayServiceTimeLimitEditModel (timePayService, new TimeSpanValueInputModel());
    }

    public IAdditionalOperationsModel GetAdditionalOperations(Func<bool> hasOldPluginsConfigPagesEvaluator)
    {
        return new AdditionalOperationsModel(hasOldPluginsConfigPagesEvaluator);
    }

    public IWaiterDebtModel GetWaiterDebts()
    {
        return new WaiterDebtModel();
    }

    public ISectionModel GetSection(IRestaurantSection section)
    {
        // A null section falls back to the section of the orders service's default table, so
        // callers may pass null to get the default section's model.
        return GetSectionInternal(section ?? DefaultSection);
    }

    private ISectionModel GetSectionInternal(IRestaurantSection section)
    {
        // Picks the group by the section's Group and asks that group for the section model. This
        // needs primary creation because it reads AllSectionsGroupsModel, and an unknown group
        // fails in the indexer.
        return AllSectionsGroupsModel[section.Group].GetSection(section);
    }

    private static IRestaurantSection DefaultSection
    {
        get
        {
            // Resolved on every read through the orders service's default table; the result is not
            // cached.
            return ServiceFactory.Instance.Orders.GetDefaultTable().GetSection();
        }
    }

    public IPersonalInformationModel GetPersonalInformation(IUser user, bool mustLogoutOnBack)
    {
        // The period runs from midnight on the first day of the current month up to the moment of
        // the call. For example, a call on the 17th at 14:30 covers the 1st at 00:00 through the
        // 17th at 14:30.
        var now = DateTime.Now;

        var personalInformationModel = new PersonalInformationModel(user, new DateTime(now.Year, now.Month, 1), now, mustLogoutOnBack)
                                            {
                                                IsPersonalSessionOpened = Services.Users.HasPersonalSession(user)
                                            };

        // Session start, role-change availability and current role are queried only while a
        // personal session is open; otherwise those properties keep the model's defaults.
        if (personalInformationModel.IsPersonalSessionOpened)
        {
            personalInformationModel.PersonalSessionOpenTime = Services.Users.GetPersonalSessionStartDate(user);
            personalInformationModel.CanChangeRole = Services.Users.RoleChangeAvailableFor(user);
            personalInformationModel.Role = Services.Users.TryGetCurrentRole(user);
        }

        return personalInformationModel;
    }

    public IRemovalTypeChooseModel GetOrderItemsRemovalTypeChoose(bool anyItemsForPurchase, bool isFastCancel, bool isWriteOffAvailable)
    {
        // Offers only non-deleted removal types marked available for manual use on the front, each
        // wrapped with the same write-off flag. Where and Select are deferred, so the service
        // query runs when the chooser enumerates the sequence, not here.
        return
            new RemovalTypeChooseModel(
                Services.ServerEntities.GetAllNotDeleted<IRemovalType>().Where(removalType => removalType.IsAvailableForManualInFront)
                    .Select(removalType => GetRemovalTypeModel(removalType, isWriteOffAvailable)),
                anyItemsForPurchase,
                isFastCancel);
    }

    public IRemovalTypeModel GetRemovalTypeModel(IRemovalType removalType, bool isWriteOffAvailable)
    {
        return new RemovalTypeModel(removalType, isWriteOffAvailable);
    }

    public ICancelCauseChooseModel GetOrderCancelCauseChoose()
    {
        // Reserved cancel causes are left out and the rest are sorted by name before the chooser
        // receives them.
        return
            new CancelCauseChooseModel(
                Services.ServerEntities.GetAllNotDeleted<IDeliveryCancelCause>(c => !c.Reserved).OrderBy(c => c.Name));
    }

    public ITimeIntervalModel GetTimeInterval(DateTime timeStart, DateTime timeEnd)
    {
        return new TimeIntervalModel(timeStart, timeEnd);
    }

    public IAttendanceEditModel GetAttendanceEdit(IAttendanceModel attendanceModel, ITimeIntervalModel timeIntervalModel, IUser user)
    {
        return new AttendanceEditModel(attendanceModel, timeIntervalModel, user);
    }

    public IDateNumpadModel GetDateNumpadEdit(DateTime defaultValue, string title, string okBtnText = null,
        string cancelBtnText = null)
    {
        return new DateNumpadModel(defaultValue, title, okBtnText, cancelBtnText);
    }

    public IDateTimeEditModel GetDateTimeEdit(DateTime time)
    {
        // DateTime.MinValue as the lower bound leaves the editor effectively unbounded below.
        return GetDateTimeEdit(time, DateTime.MinValue);
    }

    public IDateTimeEditModel GetDateTimeEdit(DateTime time, DateTime minDate)
    {
        return new DateTimeEditModel(time, minDate);
    }

    public IDateTimeEditModel GetDateTimeEdit(DateTime time, string additionalButtonCaption, DateTime minDate)
    {
        return new DateTimeEditModel(time, additionalButtonCaption, minDate);
    }

    public IDateTimeEditModel GetDateTimeEdit(DateTime time, DateTime minDate, string errMsg)
    {
        return new DateTimeEditModel(time, minDate, errMsg);
    }

    public IDateTimeEditModel GetDateTimeEdit(DateTime time, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null)
    {
        return new DateTimeEditModel(time, minDate, maxDate, okBtnText, cancelBtnText);
    }

    /// <summary>
    /// The Either carries either the delivery model or a flag for default self-service, and is
    /// passed on unchanged.
    /// </summary>
    public IDeliveryIntervalsDateTimeEditModel GetDeliveryIntervalsDateTimeEdit(DateTime time, DateTime minDate,
        Either<IDeliveryModel, bool> deliveryModelOrIsDefaultSelfService)
    {
        return new DeliveryIntervalsDateTimeEditModel(time, minDate, deliveryModelOrIsDefaultSelfService);
    }

    public ITimeSpanEditModel GetTimeEdit(TimeSpan time, TimeSpan timeMin, TimeSpan timeMax, bool resetOption,
        Func<ITimeSpanEditModel, ValidationResult> validator, string title)
    {
        return new TimeEditModel(time, timeMin, timeMax, resetOption, validator, title);
    }

    public IWriteoffTypeChooseModel GetOrderItemsWriteoffTypeChoose(IRemovalTypeChooseModel removalTypeChooseModel, IReadOnlyCollection<IOrderItemModel> itemsForDelete, string orderWaiterName)
    {
        return new WriteoffTypeChooseModel(removalTypeChooseModel, itemsForDelete, orderWaiterName);
    }

    public ISplitProductModel GetSplitProduct(decimal productAmount, int guestCount, bool displayGuests, bool fractionAmountForbidden)
    {
        return new SplitProductModel(productAmount, guestCount, displayGuests, fractionAmountForbidden);
    }

    public IAllWaitersModel AllWaiters
    {
        get { return AllWaitersModel; }
    }

    public IAllWaiterOrdersModel GetAllWaiterOrders(IWaiterModel waiter)
    {
        return new AllWaiterOrdersModel(waiter);
    }

    public IWaiterSelectedSlotGroupOrdersModel GetWaiterSelectedSlotGroupOrders()
    {
        return new WaiterSelectedSlotGroupOrdersModel();
    }

    public IEmployeesAttendancesModel GetEmployeesAttendances()
    {
        // Cached after the first call. That first call reads the first non-deleted front sessions
        // properties entry, and null is passed to the model when there is none.
        var getEmployeesAttendances = employeesAttendances;
        if (getEmployeesAttendances != null) return getEmployeesAttendances;
        employeesAttendances =
            new EmployeesAttendancesModel(
                Services.ServerEntities.GetAllNotDeleted<IFrontSessionsProperties>().FirstOrDefault());
        return employeesAttendances;
    }

    public IOpenCafeSessionWizardModel GetOpenCafeSession(ICashRegister cashRegister, ICafeSessionSettings cafeSessionSettings)
    {
        return new OpenCafeSessionWizardModel(cashRegister, cafeSessionSettings);
    }

    public ICloseCafeSessionModel GetCloseCafeSession(ICloseCafeSessionWizardModel closeCafeSessionWizardModel, ICafeSessionInfoModel cafeSessionInfoModel)
    {
        return new CloseCafeSessionModel(closeCafeSessionWizardModel, cafeSessionInfoModel);
    }

    public ICloseCafeSessionWizardModel GetCloseCafeSessionWizard(ICafeSessionSettings cafeSessionSettings, ICashRegister cashRegister)
    {
        return new CloseCafeSessionWizardModel(cafeSessionSettings,cashRegister);
    }

    public ICafeSessionInfoModel GetCafeSessionInfo(ICafeSession cafeSession, ICafeSessionSettings cafeSessionSettings,
        CafeSessionRelatedEntities relatedEntities, ILockedObjectsToken token)
    {
        return new CafeSessionInfoModel(cafeSession, relatedEntities, cafeSessionSettings, token);
    }

    public IPreliminaryOrderDeleteInfoModel GetPreliminaryOrderDeleteInfo(IPreliminaryOrder preliminaryOrder)
    {
        return new PreliminaryOrderDeleteInfoModel(preliminaryOrder);
    }

    public IOrderOpenedCloseInfoModel GetOrderOpenedCloseInfo(IOpenedOrderInfoModel orderModel, bool isToClose, bool isEditable)
    {
        return new OrderOpenedCloseInfoModel(orderModel, isToClose, isEditable);
    }

    private IOrderPaidDeliveryCloseInfoModel GetOrderPaidDeliveryCloseInfo(IDeliveryInfoModel delivery)
    {
        return new OrderPaidDeliveryCloseInfoModel(delivery);
    }

    private IOrderUnpaidDeliveryCloseInfoModel GetOrderUnpaidDeliveryCloseInfo(IDeliveryInfoModel delivery, OrderDeliveryCloseInfoStatus status)
    {
        return new OrderUnpaidDeliveryCloseInfoModel(delivery, status);
    }

    public IReportCloseInfoModel GetReportCloseInfo(IReport report, bool isChecked, bool isEnabled)
    {
        return new ReportCloseInfoModel(report, isChecked, isEnabled);
    }

    public IManualLinkCashDrawersModel GetManualLinkCashDrawers()
    {
        return new ManualLinkCashDrawersModel();
    }

    public ICashDrawerLinkModel GetCashDrawerLink(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IList<IUser> users)
    {
        return new CashDrawerLinkModel(cafeSession, cashDrawerHolder, users);
    }

    public IPersonalSessionCloseInfoModel GetPersonalSessionCloseInfo(IUser user)
    {
        return new PersonalSessionCloseInfoModel(user);
    }

    public IReportCategoryCloseInfoModel GetReportCategoryCloseInfo(string name)
    {
        return new ReportCategoryCloseInfoModel(name);
    }

    public IOperationalDayWizardModel GetOperationalDayWizard()
    {
        // Refuses with InvalidOperationException unless the operational day is explicit. The
        // wizard receives the first non-deleted front sessions properties entry, or null.
        if (!Services.CafeSessions.IsOperationalDayExplicit()) throw new InvalidOperationException("Operational day is not explicit");
        return new OperationalDayWizardModel(Services.ServerEntities.GetAllNotDeleted<IFrontSessionsProperties>().FirstOrDefault());
    }

    public ISubstitutionCardModel GetSubstitutionCard()
    {
        // Built on first call and returned again on every later call.
        return substitutionCardModel ?? (substitutionCardModel = new SubstitutionCardModel());
    }

    /// <summary>
    /// Both reserve properties read through LoadedReserves, so they throw before primary creation
    /// and after disposal.
    /// </summary>
    public ICurrentDateReservesModel CurrentDateReserves {
        get { return LoadedReserves.CurrentDateReserves; }
    }

    public ISelectedDateReservesModel SelectedDateReserves {
        get { return LoadedReserves.SelectedDateReserves; }
    }

    public IWaiterSlot GetPositionOrderWaiter(int position, IWaiterModel waiter)
    {
        return new WaiterSlot (position, waiter);
    }

    public ISlotGroup GetSlotGroup(IWaiterModel waiter, int number, IReadOnlyCollection<IWaiterSlot> slots)
    {
        return new SlotGroup (waiter, number, slots);
    }

    /// <summary>
    /// Lookup is delegated to the waiters model, and what an unknown id yields is decided there.
    /// </summary>
    public IWaiterModel GetWaiterById(Guid id)
    {
        return AllWaitersModel.GetById (id);
    }

    /// <summary>
    /// The update methods forward to primary models and therefore throw before
    /// EnsurePrimaryModelsCreated or after Dispose.
    /// </summary>
    public void UpdateOrders()
    {
        AllOrdersModel.Update();
    }

    /// <summary>
    /// Forces a refresh for the one given closed order instead of running the general Update.
    /// </summary>
    public void UpdateClosedOrder(IBaseOrderEntity closedOrder)
    {
        AllOrdersModel.ForceUpdateClosedOrder(closedOrder);
    }

    public void UpdateNearestReserves()
    {
        AllSectionsGroupsModel.UpdateNearestReserves();
    }

    public void UpdateAllWaiters()
    {
        AllWaitersModel.Update();
    }

    public IAllOrdersModel AllOrders
    {
        get { return AllOrdersModel; }
    }

    public IAllProductsModel AllProducts{ get
        {
            return AllProductsModel;
        }}

    public IDiscountItemModelBase GetDiscountItem(IAppliedDiscountItem appliedDiscountItem, Guid? customerId, decimal orderEntriesSum, string ownerInformation, bool isActive, bool isReadOnly, bool canDelete, IEnumerable<ICard51CouponInfo> coupons, decimal? guestSum)
    {
        // The coupons argument is required even for plain discounts, where it is not used.
        if (coupons == null) throw new ArgumentNullException(nameof(coupons));

        // When the applied discount implements the card discount interface, the coupons are copied
        // into an array, so that model holds a fixed snapshot; every other discount gets the plain
        // item model.
        if (appliedDiscountItem.Discount is IBraratroCardDiscountItem)
            return new BraratroCardItemModel(appliedDiscountItem, customerId, orderEntriesSum, ownerInformation, isActive,
                isReadOnly, canDelete, guestSum, coupons.ToArray());
        else
            return new DiscountItemModel(appliedDiscountItem, customerId , orderEntriesSum, ownerInformation, isActive, isReadOnly, canDelete, guestSum);
    }

    public ILoginModel GetLogin()
    {
        return new LoginModel();
    }

    public ITableModel GetTable(ITable table)
    {
        if (table is null) throw new ArgumentNullException(nameof(table));

        // Walks every section of every group and returns the first existing table model that the
        // section reports for this table.
        foreach (var groupSection in AllSectionsGroupsModel.Groups.SelectMany(group => group.Sections))
        {
            if (groupSection.TryGetTable(table, out var tableModel))
                return tableModel;
        }

        // When no section knows the table, a new TableModel bound to the default section is made.
        // It is not cached, so repeated calls for such a table return different objects.
        return new TableModel(table, GetSectionInternal(DefaultSection));
    }

    public INewMessagesModel NewMessages
    {
        // Created and registered on first read. EnsurePrimaryModelsCreated reads it to call Init,
        // so it normally exists once primary creation has finished.
        get { return newMessagesModel ?? (newMessagesModel = AddDisposable(new NewMessagesModel())); }
    }

    public IMessagesModel GetMessages()
    {
        return new MessagesModel();
    }

    public IChangeModel GetChange(string currentCurrencySum, string additionalCurrenciesSum, IChooserModel options)
    {
        return new ChangeModel(currentCurrencySum, additionalCurrenciesSum, options);
    }

    public IReportsModel GetReports(List<IReport> reports, IReport selectedReport, ICashRegister cashRegister)
    {
        return new ReportsModel (reports, selectedReport, cashRegister);
    }

    public IProgressBarModel GetProgressBar()
    {
        return new ProgressBarModel ();
    }

    /// <summary>
    /// Both session properties return the same SessionModel instance through GetPrimaryModelSafe.
    /// </summary>
    public ISessionModel ActiveSession { get { return SessionModel; } }

    public ISessionModelBase ActiveSessionForApi
    {
        get { return SessionModel; }
    }

    public ICafeSetupModel CafeSetup{
        get
        {
            return GetPrimaryModelSafe(cafeSetup);
        }}

    public void EnsurePrimaryModelsCreated()
    {
        // Repeated calls after a successful creation are harmless no-ops.
        if (primaryModelsCreated) { return; }
        // Reaching here with the flag already set means creation is still running further up the
        // call stack, typically because a model under construction has reached back into this
        // method.
        if (primaryModelsCreationCalled)
        {
            throw new InvalidOperationException ("Primary models have already been created. Is there cyclic dependency?");
        }
        // Creation continues whether or not the caller is on the UI dispatcher thread; the only
        // difference is the informational log entry below.
        primaryModelsCreationCalled = true;

        if (!UiDispatcher.CheckAccess())
        {
            loggerExt.LogInformation("ModelFactory initing in Service Mode.");
        }

        // Every primary field is assigned before any getter reads it. The getters used further
        // down (LoadedReserves, AllWaitersModel, AllProductsModel, AllOrdersModel) go through
        // GetPrimaryModelSafe and would throw if their field were still null.
        currentTimeModel = AddDisposable(new CurrentTimeModel());

        // Wraps the cafe setup instance from configuration as it stands at this moment.
        cafeSetup = AddDisposable(new CafeSetupModel(Services.Config.CafeSetup.Instance));

        groupSettings = AddDisposable(new GroupSettingsModel());
        environmentInfoModel = AddDisposable(new EnvironmentInfoModel());
        discountsNotifier = new DiscountPeriodChangedNotifierModel();
        sessionModel = AddDisposable(new SessionModel());
        allProductsModel = AddDisposable(new Model.Products.AllProductsModel());

        allOrdersModel = AddDisposable(new AllOrdersModel());

        allWaitersModel = AddDisposable(new AllWaitersModel());
        loadedReserves = AddDisposable(new LoadedReserveModels());

        deliveriesListModel = AddDisposable(new Model.Deliveries.DeliveriesListModel ());

        tapiModel = AddDisposable(new TapiModel());

        nullWaiter = AddDisposable (new NullWaiterModel ());

        // The sections model is built from the current-date and selected-date reserve models, so
        // loadedReserves must already be assigned. Its sections are loaded first, and the reserve
        // models are initialised afterwards.
        allSectionsGroupsModel = AddDisposable(new AllSectionsGroupsModel (LoadedReserves.CurrentDateReserves, LoadedReserves.SelectedDateReserves));
        allSectionsGroupsModel.Update();
        LoadedReserves.Init();

        // Waiters and products are filled only after the sections are in place.
        AllWaitersModel.Update ();

        AllProductsModel.Update();

        // The orders updater is created around the orders model before the first orders Update
        // call.
        ordersUpdater = AddDisposable(new OrdersUpdater (AllOrdersModel));

        AllOrdersModel.Update();

        // Deliveries are loaded before any delivery watcher is built, and every watcher below
        // receives this list model's same AllDeliveryInfos collection.
        deliveriesListModel.Update();

        //delivery models

        if (Services.MainCash.IsMainCash)
        {
            // Auto service print, auto bill print and logistics are built only on the main cash.
            // On other terminals these fields stay null, and their Get methods throw
            // InvalidOperationException from GetPrimaryModelSafe.
            deliveriesAutoCookWatcherModel = AddDisposable(new Model.Deliveries.DeliveryAutoServicePrintModel(deliveriesListModel.AllDeliveryInfos));
            deliveryBillAutoPrintModel = AddDisposable(new Model.Deliveries.DeliveryBillAutoPrintModel(deliveriesListModel.AllDeliveryInfos));
            deliveryLogisticsModel = AddDisposable(new Model.Deliveries.DeliveryLogisticsModel(deliveriesListModel.AllDeliveryInfos));
        }

        // Future deliveries and the auto pay-out model are built on every terminal.
        futureDeliveries = AddDisposable(new Model.Deliveries.FutureDeliveriesListModel(deliveriesListModel.AllDeliveryInfos));
        deliveryAutoPayOutModel = AddDisposable(new Model.Deliveries.DeliveryAutoPayOutModel(deliveriesListModel.AllDeliveryInfos));
        // No field refers to the notification model; it is held only by the disposal stack and
        // released with it.
        AddDisposable(new Model.Deliveries.DeliveriesNotificationModel(deliveriesListModel.AllDeliveryInfos));

        // Reading NewMessages creates and registers the model if needed, and Init is then called
        // exactly once here.
        NewMessages.Init();

        cookedProducts = AddDisposable(new CookedProductsModel ());

        // Runs only when deliveries are licensed and the fast-transition flag is off. The flag
        // becomes true if any delivery order entity exists, and the config is saved either way.
        // With zero delivery orders it is saved as false and checked again on the next creation;
        // once true, this block is skipped.
        if(Services.License.IsDeliveryEnabled && !Services.Config.CashServerConfig.FastTransitionToDeliveriesEnabled)
        {
            Services.Config.CashServerConfig.FastTransitionToDeliveriesEnabled = Services.EntitiesManager.FrontEntities.GetAll<IDeliveryOrderEntity>().Any ();
            Services.Config.CashServerConfig.Save();
        }

        // Set last, so a failure in any earlier step leaves creation unfinished. Because
        // primaryModelsCreationCalled is already true, a later call then throws the
        // cyclic-dependency error instead of retrying.
        primaryModelsCreated = true;
    }

    public void Dispose()
    {
        // Repeated calls return at once.
        if (disposed) { return; }
        // An ObjectDisposedException from the stack is logged as a warning rather than rethrown,
        // and the factory is then marked disposed. Any other exception propagates and leaves
        // disposed false.
        try { resources.Dispose (); }
        catch (ObjectDisposedException) { loggerExt.LogWarning("ModelFactory was not disposed correctly"); }
        disposed = true;
    }

    private T GetPrimaryModelSafe<T>(T fieldValue) where T : class
    {
        // Disposal is checked first, so after Dispose the caller gets ObjectDisposedException even
        // for a field that was set.
        if (disposed) { throw new ObjectDisposedException ("ModelFactory"); }
        // A null field means primary creation has not run, or, for a main-cash-only watcher, that
        // the terminal is not the main cash. The message names the requested type.
        if (fieldValue == null) {throw new InvalidOperationException (String.Format ("Primary model of type {0} hasn't been created yet. “EnsurePrimaryModelsCreated” must be called prior to using it.", typeof (T)));}
        return fieldValue;
    }

    public IReserveModel CreateReserve(IReserveEntity reserve, ICustomerEntity customer = null)
    {
        // A null reserve throws. A supplied customer must carry the reserve's CustomerId,
        // otherwise ArgumentException is thrown.
        if (reserve == null) throw new ArgumentNullException (nameof(reserve));
        if (customer != null && reserve.CustomerId != customer.Id)
        {
            throw new ArgumentException("Unexpected customer id");
        }

        // When no customer is supplied, it is loaded from common entities by the reserve's
        // CustomerId.
        if (customer == null)
            customer = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(reserve.CustomerId);

        var result = new ReserveModel(reserve.Id, customer);
        // The model starts from the reserve id and the customer, and Update then fills it from the
        // reserve entity.
        result.Update (reserve);
        // IsNew is true when the front entity store does not yet contain the reserve id.
        result.IsNew = !ServiceFactory.Instance.FrontEntities.Contains(reserve.Id);
        return result;
    }

    public IChooserModel<T> GetChooser<T>(IEnumerable<IButtonItemModel<T>> items = null)
    {
        // A null item list gives an empty chooser rather than an exception.
        return new ChooserModel<T>(items ?? Enumerable.Empty<IButtonItemModel<T>>());
    }

    public IChooserModel<T> GetChooser<T>(IEnumerable<T> items, Func<T, string> stringReprSelector, int maxColumns = 3)
    {
        if (items == null) throw new ArgumentNullException(nameof(items));
        if (stringReprSelector == null) throw new ArgumentNullException(nameof(stringReprSelector));

        // Each item becomes an unchecked entry captioned by the selector, which runs once per item
        // in source order; columns default to three.
        var chooser = new ChooserModel<T>(Enumerable.Empty<IButtonItemModel<T>>()) {ColumnsCount = maxColumns};
        foreach (var item in items)
            chooser.AddItem(item, name: stringReprSelector(item), isChecked: false);
        return chooser;
    }

    public IButtonsModel GetButtons(IEnumerable<ButtonBase> buttons, int maxColumns = 3)
    {
        if (buttons == null) throw new ArgumentNullException(nameof(buttons));

        // Each button is bound into the model in source order, with three columns by default.
        var btns = new ButtonsModel() {ColumnsCount = maxColumns};
        buttons.ForEach(btns.AddBoundButton);

        return btns;
    }

    public IMultipleChooserModel<T> GetMultipleChooser<T>(IEnumerable<T> items, Func<T, string> stringReprSelector, int maxColumns = 3, int minSelectedItemsCount = 1, int maxSelectedItemsCount = int.MaxValue) 
    {
        if (items == null) throw new ArgumentNullException(nameof(items));
        if (stringReprSelector == null) throw new ArgumentNullException(nameof(stringReprSelector));

        // The defaults require at least one selection and set int.MaxValue as the upper bound,
        // which in practice means no limit.
        var chooser = new MultipleChooserModel<T>(minSelectedItemsCount, maxSelectedItemsCount) { ColumnsCount = maxColumns };
        foreach (var item in items)
            chooser.AddItem(item, name: stringReprSelector(item), isChecked: false);
        return chooser;
    }

    public IQuantityChangerModel GetQuantityChanger(string title, string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string Name, int Quantity, int Min, int Max)> items, string okBtnText = null, string cancelBtnText = null)
    {
        // Null items throw; an empty collection is passed through to the model.
        if (items == null) throw new ArgumentNullException(nameof(items));
        return new QuantityChangerModel(title, text, minimalQuantity, maximalQuantity, items, okBtnText, cancelBtnText);
    }

    #region Deliveries

    public void UpdateDeliveries()
    {
        DeliveriesListModel.Update();
    }

    public IDeliveryModel CreateDelivery(IDeliveryOrderEntity order, ICustomerEntity customer)
    {
        // The model starts from the order id, the customer and the personal data settings taken
        // from configuration, and Update then fills it from the order and the customer.
        var result = new Model.Deliveries.DeliveryModel(order.Id, customer, Services.Config.CorporatedProps.PersonalDataProcessingSettings);
        result.Update(order, customer);
        return result;
    }

    public IDeliveryInfoModel AddOrUpdateDeliveryInfo(IDeliveryOrderEntity order)
    {
        // Delegates to the list model's GetDeliveryInfo, which returns the info model for the
        // order.
        return DeliveriesListModel.GetDeliveryInfo(order);
    }

    public IProductSizeModel GetProductSizeModel(IProduct product, IProductSize baseSize, decimal? additionalCostForSize = null)
    {
        return new Model.Products.ProductSizeModel(product, baseSize, additionalCostForSize);
    }

    public IProductSizeModel GetProductSizeModel(IProductSize baseSize)
    {
        return new Model.Products.ProductSizeModel(baseSize);
    }

    public IDeliveryWithClosedOrder GetDeliveryWithClosedOrder(IDeliveryModel delivery, bool canStornoOrder)
    {
        return new DeliveryWithClosedOrder(delivery, canStornoOrder);
    }

    public ICustomerModel CreateCustomerModel(ICustomerEntity customer, PersonalDataProcessingSettings settings)
    {
        if (customer == null) throw new ArgumentNullException("customer");
        return new CustomerModel(customer, settings);
    }

    #endregion

    public IDeliveriesListModel Deliveries{
        get
        {
            return DeliveriesListModel;
        }}

    public IFutureDeliveriesListModel FutureDeliveries
    {
        get
        {
            return GetPrimaryModelSafe(futureDeliveries);
        }
    }

    public IList<IOrderDeliveryCloseInfoModelBase> GetDeliveriesForCloseCafeSessionForApi(Guid sessionId)
    {
        // Returns the same entries as GetDeliveriesForCloseCafeSession, copied into a list typed
        // by the base interface.
        return GetDeliveriesForCloseCafeSession(sessionId).Cast<IOrderDeliveryCloseInfoModelBase>().ToList();
    }

    public IList<IOrderDeliveryCloseInfoModel> GetDeliveriesForCloseCafeSession(Guid sessionId)
    {
        // The time is captured once, so every promised-time comparison in this call uses the same
        // cut-off.
        var now = DateTime.Now;
        // Each stage after the first skips deliveries already listed, comparing by each entry's
        // Delivery. A delivery therefore appears once, with the status of the first stage that
        // matched, and the stage order sets the priority.
        var unclosedDeliveries = new List<IOrderDeliveryCloseInfoModel>();
        
        // Stage one takes waiting or on-the-way deliveries whose locked order belongs to the given
        // session and is already closed. Only this stage filters by sessionId.
        var unclosedPaidDeliveries =
            DeliveriesListModel.GetWaitingAndOnWayDeliveries()
                .Where(
                    d =>
                        d.LockedOrderInfo != null && d.LockedOrderInfo.BaseOrder.SessionId == sessionId &&
                        d.LockedOrderInfo.IsClosedOrder).ToList();
        // These closed-order deliveries are reported as paid.
        unclosedDeliveries.AddRange(unclosedPaidDeliveries.Select(GetOrderPaidDeliveryCloseInfo));

        // Stage two runs only when closing with prepaid fiscal deliveries is disabled. It takes
        // every delivery with an order that has processed fiscal payments, or an external payment
        // that was processed externally and is not preliminary, and reports it as unpaid with
        // fiscal payments.
        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.DisableCloseCafeSessionWithPrepaidFiscalDeliveries)
        {
            var unclosedDeliveriesWithReceiptPurchasesAndExternalPayments =
                DeliveriesListModel.AllDeliveryInfos.Where(d => d.OrderInfo != null)
                    .Where(
                        d =>
                            d.OrderInfo.HasProcessedFiscalPayments ||
                            d.BaseOrder.Payments.Any(
                                p => p.IsProcessedExternally && p.IsExternal && !p.IsPreliminary))
                    .Where(d => !unclosedDeliveries.Select(u => u.Delivery).Contains(d))
                    .ToList();
            unclosedDeliveries.AddRange(
                unclosedDeliveriesWithReceiptPurchasesAndExternalPayments.Select(
                    d => GetOrderUnpaidDeliveryCloseInfo(d, OrderDeliveryCloseInfoStatus.UnpaidWithFiscalPayments)));
        }

        // Stage three runs unless the setting is DONT_CHECK. A delivery is caught when its
        // DateTime is at or before the close time from GetCurrentOrPreviousBusinessDayCloseTime.
        // The flag passed to that helper is true only for CHECK_CURRENT_OPER_DAY.
        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.PromisedDeliveryTimeSetup != CafeSessionClosePromisedDeliveryTimeSetup.DONT_CHECK)
        {
            var unclosedDeliveriesWithPromisedTimeInSpecifiedTimeRange =
                DeliveriesListModel.AllDeliveryInfos.Where(d => d.OrderInfo != null)
                    .Where(
                        d =>
                            d.DateTime <= now.GetCurrentOrPreviousBusinessDayCloseTime(
                                TimeSpan.FromMinutes(Services.Config.RestarauntDepartment.OperationalDaySettings.DayCloseTime.Minutes),
                                Services.Config.CafeSetup.Instance.CafeSessionSettings.PromisedDeliveryTimeSetup ==
                                CafeSessionClosePromisedDeliveryTimeSetup.CHECK_CURRENT_OPER_DAY))
                    .Where(d => !unclosedDeliveries.Select(u => u.Delivery).Contains(d))
                    .ToList();
            unclosedDeliveries.AddRange(
                unclosedDeliveriesWithPromisedTimeInSpecifiedTimeRange.Select(
                    d => GetOrderUnpaidDeliveryCloseInfo(d, OrderDeliveryCloseInfoStatus.UnpaidWithPromisedTime)));
        }

        // Final stage: any remaining delivery with an order whose status is at or above
        // Unconfirmed in the enum's order is reported as unpaid. For example, with both checks on,
        // a delivery that has fiscal payments and a promised time in range appears once, as
        // UnpaidWithFiscalPayments.
        var unpaidDeliveries = DeliveriesListModel.AllDeliveryInfos.Where(d => d.OrderInfo != null)
            .Where(d => d.DeliveryOrderStatus >= DeliveryOrderStatus.Unconfirmed)
            .Where(d => !unclosedDeliveries.Select(u => u.Delivery).Contains(d)).ToList();
        unclosedDeliveries.AddRange(
            unpaidDeliveries.Select(
                d => GetOrderUnpaidDeliveryCloseInfo(d, OrderDeliveryCloseInfoStatus.Unpaid)));

        // The list is ordered by stage: paid first, then fiscal, then promised time, then plain
        // unpaid.
        return unclosedDeliveries;

    }

    /// <summary>
    /// These getters return watchers made during primary creation. The service print, bill print
    /// and logistics ones exist only on the main cash, so elsewhere they throw
    /// InvalidOperationException.
    /// </summary>
    public IDeliveryAutoServicePrintModel GetDeliveryAutoServicePrint()
    {
        return GetPrimaryModelSafe(deliveriesAutoCookWatcherModel);
    }

    public IDeliveryBillAutoPrintModel GetDeliveryBillAutoPrint()
    {
        return GetPrimaryModelSafe(deliveryBillAutoPrintModel);
    }

    public IDeliveryAutoPayOutModel GetDeliveryAutoPayOut()
    {
        return GetPrimaryModelSafe(deliveryAutoPayOutModel);
    }

    public IDeliveryLogisticsModel GetDeliveryLogistics()
    {
        return GetPrimaryModelSafe(deliveryLogisticsModel);
    }

    public IWaitingForCourierDeliveriesListModel GetWaitingToCourierDeliveriesList()
    {
        // Built on first call from the deliveries list collection, registered for disposal, and
        // reused afterwards.
        if (waitingForCourierDeliveriesListModel != null) return waitingForCourierDeliveriesListModel;
        waitingForCourierDeliveriesListModel =
            AddDisposable(new WaitingForCourierDeliveriesListModel(DeliveriesListModel.AllDeliveryInfos));
        return waitingForCourierDeliveriesListModel;
    }

    public IAttendancesTimeIntervalModel GetOperationalDayAttendancesTimeInterval()
    {
        var cafeSessionService = Services.CafeSessions;
        // Requires an explicit operational day and otherwise throws InvalidOperationException.
        // While the day is open, the interval starts at the current cafe session's open date; once
        // it is closed, it is anchored to the current time.
        if (!cafeSessionService.IsOperationalDayExplicit()) throw new InvalidOperationException();

        return cafeSessionService.IsOperationalDayOpen()
            ? new OpenOperationalDayAttendancesTimeIntervalModel(Services.CashServer.ServerInfo.CurrentCafeSessionOpenDate)
            : new CloseOperationalDayAttendancesTimeIntervalModel(DateTime.Now);
    }

    public IAttendancesTimeIntervalModel GetCurrentAttendancesTimeInterval()
    {
        return GetAttendancesTimeIntervalFor(DateTime.Now);
    }

    public IAttendancesTimeIntervalModel GetAttendancesTimeIntervalFor(DateTime date)
    {
        // Only the date part of the argument is used. The accounting day beginning for that date
        // and whether the operational day is explicit are handed to the model.
        return new DayAttendancesTimeIntervalModel(Services.CafeSessions.GetAccountingDayBeginForDate(date.Date), Services.CafeSessions.IsOperationalDayExplicit());
    }

    public IAttendancesTimeIntervalModel GetNextAttendancesTimeInterval(IAttendancesTimeIntervalModel attendancesTimeInterval)
    {
        if (attendancesTimeInterval == null) throw new ArgumentNullException(nameof(attendancesTimeInterval));
        // Steps by the model's Day, so moving forward and then back yields an interval for the
        // original day again.
        return GetAttendancesTimeIntervalFor(attendancesTimeInterval.Day.AddDays(1));
    }

    public IAttendancesTimeIntervalModel GetPreviousAttendancesTimeInterval(IAttendancesTimeIntervalModel attendancesTimeInterval)
    {
        if (attendancesTimeInterval == null) throw new ArgumentNullException(nameof(attendancesTimeInterval));
        return GetAttendancesTimeIntervalFor(attendancesTimeInterval.Day.AddDays(-1));
    }

    /// <summary>
    /// Begin and end are passed through exactly as given, without truncating them to dates.
    /// </summary>
    public IAttendancesTimeIntervalModel GetArbitraryAttendancesTimeInterval(DateTime begin, DateTime end)
    {
        return new ArbitraryAttendancesTimeIntervalModel(begin, end, Services.CafeSessions.IsOperationalDayExplicit());
    }

    public INewDocumentCreationModel GetNewDocumentCreation(IEnumerable<IConfigurablePaymentType> paymentTypes, IProduct product, decimal amount)
    {
        return new NewDocumentCreationModel(paymentTypes, product, amount);
    }

    public IDocumentModel GetDocument(IDocumentEntity document)
    {
        return new Model.DocumentsCirculation.DocumentModel(document);
    }

    public IDocumentInfoModel GetDocumentInfo(IDocumentEntity document)
    {
        return new DocumentInfoModel(document);
    }

    public IDocumentItemModel GetDocumentItem(IDocumentItem documentItem)
    {
        return new DocumentItemModel(documentItem);
    }

    public IDocumentItemModel GetDocumentItem(IDocumentItemBuilder documentItem)
    {
        return new DocumentItemModel(documentItem);
    }

    public IEmergencyCloseCafeSessionModel GetEmergencyOperations(
        IEnumerable<ICafeSession> notClosedCafeSessions)
    {
        // The attendance-sending flag is taken from configuration first; the model is then filled
        // from the unclosed sessions.
        var model = new EmergencyCloseCafeSessionModel
        {
            SendAttendancesInfoToServer = ServiceFactory.Instance.Config.SendAttendancesInfoToServer,
        };
        model.Update(notClosedCafeSessions);
        return model;
    }

    public IClosedOrderDetailsViewModel GetClosedOrderDetailsView(IClosedOrderBaseModel closedOrder,
        IReadOnlyObservableCollection<IClosedOrderBaseModel> allClosedOrders)
    {
        return new ClosedOrderDetailsViewModel(closedOrder, allClosedOrders);
    }

    public IMenuModel GetMenuForDocumentEditor(IDocumentEditModel documentEdit)
    {
        // The menu builders are delegated to the products model, so they require primary creation.
        return AllProductsModel.CreateMenuForDocumentEditor(documentEdit);
    }

    public IMenuModel GetMenuForBarcodeEditor(IBarcodeModel barcodeModel)
    {
        return AllProductsModel.CreateMenuForBarcodeEditor(barcodeModel);
    }

    public IDynamicRegionModel GetDynamicRegion(IProductTreeFilter filter, IProductPriceProvider productPriceProvider)
    {
        return AllProductsModel.CreateDynamicRegionModel(filter, productPriceProvider);
    }

    public IMenuModel GetMenuForOrderEdit(IOrderModel order)
    {
        return AllProductsModel.CreateMenuForOrderEdit(order);
    }

    public IMenuModel GetMenuForDeliveryOrderEdit(IDeliveryModel delivery)
    {
        return AllProductsModel.CreateMenuForDeliveryOrderEdit(delivery);
    }

    public IDeliveryWithOpenedOrderEditModel GetDeliveryWithOpenedOrderEdit(IDeliveryModel delivery)
    {
        return new DeliveryWithOpenedOrderEditModel(delivery);
    }

    public IOrderEditViewModel GetOrderEditView(IOrderModel order)
    {
        return new OrderEditViewModel(order);
    }

    public IOrderEditFastFoodViewModel GetOrderEditFastFoodView(IOrderModel order)
    {
        return new OrderEditFastFoodViewModel(order);
    }

    public IDocumentEditModel GetDocumentEdit(IDocumentModel document)
    {
        return new DocumentEditModel(document);
    }

    public IProductTreeFilter GetProductFilter(IOrderModel orderModel)
    {
        return new OrderProductTreeFilter(orderModel);
    }

    public IProductTreeFilter GetProductFilter(IRestaurantSection section)
    {
        return new SectionProductTreeFilter(section);
    }

    public IStopListEditModel GetStopListEdit()
    {
        return new StopListEditModel();
    }

    public IStopListSettingsModel GetStopListSettings()
    {
        return new StopListSettingsModel();
    }

    public IPermissionsModel GetPermissions(IEnumerable<Permission> permissions, PermissionsCheckMode checkMode, string description,
        UserType userType, IUser allowedUser, string action, string title, string cancelBtnText = null)
    {
        return new PermissionsModel(permissions, checkMode, description, userType, allowedUser, action, title, cancelBtnText);
    }

    public IKeyboardModel GetKeyboard(string text, bool acceptsReturn, int maxLength, bool capitalize, bool isPassword, string title, bool enableCardSlider, bool enableBarcode, string okBtnText = null, string cancelBtnText = null)
    {
        return new KeyboardModel(text, acceptsReturn, maxLength, capitalize, isPassword, title, enableCardSlider, enableBarcode, okBtnText, cancelBtnText);
    }

    public IPhoneKeyboardModel GetPhoneKeyboard(string title, string phone, string countryPhoneCode, string cityPhoneCode, int maxLenght, bool isCanSaveWithoutChanges = true)
    {
        return new PhoneKeyboardModel(title, phone, countryPhoneCode, cityPhoneCode, maxLenght, isCanSaveWithoutChanges);
    }

    //Message box
    public IMessageBoxModel<TResult> MessageBox<TResult>()
    {
        return new MessageBoxModel<TResult>();
    }

    public IBarcodeMessageBoxModel BarcodeMessageBox()
    {
        return new BarcodeMessageBoxModel();
    }

    public IPastOrderModel GetPastOrder(PastOrder order)
    {
        return new PastOrderModel(order);
    }

    public IPastOrdersModel GetPastOrders(int fiscalChequeNumber, IEnumerable<IClosedOrderInfoModel> closedOrders, IEnumerable<IPastOrderModel> pastOrders, bool selectionMode)
    {
        return new PastOrdersModel(fiscalChequeNumber, closedOrders, pastOrders, selectionMode);
    }

    public IClosedOrderTextInfoItemModel GetClosedOrderTextInfoItemModel(string text)
    {
        return new ClosedOrderTextInfoItemModel(text);
    }

    public IClosedOrderHeaderInfoItemModel GetClosedOrderHeaderInfoItemModel(string text)
    {
        return new ClosedOrderHeaderInfoItemModel(text);
    }

    public IClosedOrderPaymentHeaderInfoItemModel GetClosedOrderPaymentHeaderInfoItemModel(string text, bool receiptWasPrinted, bool receiptWasSentToEmail, bool receiptWasSentBySms)
    {
        return new ClosedOrderPaymentHeaderInfoItemModel(text, receiptWasPrinted, receiptWasSentToEmail, receiptWasSentBySms);
    }

    public IClosedOrderSubHeaderInfoItemModel GetClosedOrderSubHeaderInfoItemModel(string text)
    {
        return new ClosedOrderSubHeaderInfoItemModel(text);
    }

    public IClosedOrderBoldTextInfoItemModel GetClosedOrderBoldTextInfoItemModel(string text)
    {
        return new ClosedOrderBoldTextInfoItemModel(text);
    }

    public IAllPriceCategoriesModel AllPriceCategories
    {
        // Built on first read and reused for every later read.
        get { return allPriceCategoriesModel ?? (allPriceCategoriesModel = new AllPriceCategoriesModel()); }
    }

    public IGenericNumpadModel GetGenericNumpad(int? minValue, int? maxValue, string minValueValidationContentTemplate, string maxValueValidationContentTemplate, string title, bool allowZeroValue = false, string okBtnText = null, string cancelBtnText = null)
    {
        return new GenericNumpadModel(minValue, maxValue, minValueValidationContentTemplate,
            maxValueValidationContentTemplate, title, allowZeroValue, okBtnText, cancelBtnText);
    }

    public IProductSearchModel GetProductSearch(
        IReadOnlyCollection<IProductModel> products,
        IProductPriceProvider productPriceProvider,
        bool showWholeList = false,
        Func<IProductModel, bool> selectProductFunc = null)
    {
        return new ProductSearchModel(products, productPriceProvider, showWholeList, selectProductFunc);
    }

    public IStopListProductAmountEditModel GetStopListProductAmountEdit(IProduct product)
    {
        return new StopListProductAmountEditModel(product);
    }

    public IPrintDeliveryStickersForRegularOrderModel GetPrintDeliveryStickersForRegularOrder(string productName)
    {
        return new PrintDeliveryStickersForRegularOrderModel(productName);
    }

    public IStringListEditModel GetStringListEdit(IEnumerable<Pair<string, bool>> values, string selectedValue, int itemMaxLength, bool canEditRecords, KeyboardStyle keyboardStyle, bool isHasResetValue)
    {
        return new StringListEditModel(values, selectedValue, itemMaxLength, canEditRecords, keyboardStyle, isHasResetValue);
    }

    public IPhoneModel GetPhone(string number, bool isMain)
    {
        // New phone and email entries start with a null comment.
        return new PhoneModel {Number = number, IsMain = isMain, Comment = null};
    }

    public IEmailModel GetEmail(string email, bool isMain)
    {
        return new EmailModel {Email = email, IsMain = isMain, Comment = null};
    }

    public Common.Ui.MvcFramework.ModelInterfaces.IAddressModel GetAddress()
    {
        return new AddressModel();
    }

    public IDeliveryZoneAddressBindingModel GetZoneAddressBindingModel(
        DeliveryZoneAddressBinding source, IStreet street)
    {
        return new DeliveryZoneAddressBindingModel(source, street);
    }

    public IStreetModel GetStreetModel(string streetName, ICity city, bool canChangeCity)
    {
        // canChangeCity goes to the constructor, while city and street name are set afterwards.
        return new StreetModel(canChangeCity)
        {
            City = city,
            Name = streetName
        };
    }

    public Common.Ui.MvcFramework.ModelInterfaces.IAddressModel GetAddressModel(Common.Ui.MvcFramework.ModelInterfaces.IAddressModel address, string title)
    {
        var isNewAddress = false;
        bool useAddressCity;

        // A null address starts a new entry: an empty model serves as the source, IsNewAddress is
        // set, and only the settings decide whether the address city is used.
        if (address == null)
        {
            address = new AddressModel();
            isNewAddress = true;
            useAddressCity = DeliveryAddressHelper.IsAddressSettingsCity();
        }
        else
        {
            // For an existing address, the city is also used when its street id is empty or the
            // default one.
            useAddressCity = DeliveryAddressHelper.IsAddressSettingsCity() ||
                             DeliveryAddressHelper.IsEmptyOrDefaultStreetId(address.Street.Id);
        }

        // Always returns a new model holding copies of the source's text fields plus the title and
        // the two flags, so the passed address object is left unmodified.
        return new AddressModel
        {
            Line1 = address.Line1,
            Line2 = address.Line2,
            House = address.House,
            Building = address.Building,
            Doorphone = address.Doorphone,
            Index = address.Index,
            Entrance = address.Entrance,
            Flat = address.Flat,
            Floor = address.Floor,
            Title = title,
            UseAddressCity = useAddressCity,
            IsNewAddress = isNewAddress
        };
    }
    
    public IDeliveryProblemDataEditModel GetDeliveryProblemDataEdit (bool hasProblem, string problemComment, string rideStatusProblemComment)
    {
        return new DeliveryProblemDataEditModel
        {
            HasProblem = hasProblem,
            ProblemComment = problemComment,
            RideStatusProblemComment = rideStatusProblemComment
        };
    }

    public ICustomerBlackListInfoEditModel GetCustomerBlackListInfoEditModel(bool inBlackList, string blackListReason)
    {
        return new CustomerBlackListInfoEditModel
        {
            InBlackList = inBlackList,
            BlackListReason = blackListReason
        };
    }

    public ICustomerInBlackListWarningModel GetCustomerInBlackListWarningModel(string warningMessage, string blackListReason)
    {
        return new CustomerInBlackListWarningModel
        {
            WarningMessage = warningMessage,
            BlackListReason = blackListReason
        };
    }

    public ICustomerAdditionalInfoModel GetCustomerAdditionalInfoModel(
        ICustomerModel customer, PersonalDataProcessingSettings settings)
    {
        // Emails, consent status and consent editability go through the constructor, and the
        // remaining scalar customer fields are copied onto the new model.
        return new CustomerAdditionalInfoModel(customer.Emails, customer.PersonalDataStatus, customer.CanEditConsent, settings)
        {
            Birthdate = customer.BirthDate,
            Gender = customer.Gender,
            ReceivesOrderStatusNotifications = customer.ReceivesOrderStatusNotifications,
            ReceivesLoyaltySystemNotifications = customer.ReceivesLoyaltySystemNotifications,
            ReceivesPromotionalNotifications = customer.ReceivesPromotionalNotifications,
            PersonalDataConsent = customer.PersonalDataConsent,
            ConsentDateFrom = customer.ConsentDateFrom,
            ConsentDateTo = customer.ConsentDateTo,
            ProcessingDateFrom = customer.ProcessingDateFrom,
            ProcessingDateTo = customer.ProcessingDateTo,
            EmailEditValue = customer.EmailEditValue,
            CreationDate = customer.DateCreated,
            LastOrderDate = customer.LastOrderDate
        };
    }

    public ICustomerEditModel GetCustomerEdit(ICustomerEntity customer, PersonalDataProcessingSettings settings)
    {
        return new CustomerEditModel(customer, settings);
    }

    public ICustomerReadOnlyInfoModel GetCustomerReadOnlyInfo(ICustomerEntity customer,
        IBaseOrderBuilder orderBuilder, bool canUnbindCustomer, UserWalletsInfo walletsInfo, PersonalDataProcessingSettings settings)
    {
        // Customer and order builder are both mandatory. Wallet info and the settings are passed
        // on without checks.
        if (customer == null) throw new ArgumentNullException(nameof(customer));
        if (orderBuilder == null) throw new ArgumentNullException (nameof(orderBuilder));
        return new CustomerReadOnlyInfoModel(customer, orderBuilder, canUnbindCustomer, walletsInfo, settings);
    }

    public IVatInvoiceViewModel GetVatInvoiceView(ICustomerEntity customer, string chequeNumber)
    {
        return new VatInvoiceViewModel(customer, chequeNumber);
    }

    public IOrganizationDetailsEditModel GetOrganizationDetailsView(ICustomerModel customerModel, bool canShowCustomersButton)
    {
        if (customerModel == null) throw new ArgumentNullException(nameof(customerModel));
        return new OrganizationDetailsEditModel(customerModel, canShowCustomersButton);
    }
    
    public IEInvoiceEditModel GetEInvoiceEditModel(ICustomerModel customerModel,
                                                   bool canShowCustomersButton,
                                                   bool canShowCancelEinvoiceButton,
                                                   bool defaultPrintReceiptCheque,
                                                   bool isExistingCompany,
                                                   bool isPrintReceiptChequeVisible,
                                                   bool isSplitVat,
                                                   bool isPaVisible,
                                                   PaCompanyDetails paCompanyDetails,
                                                   bool isSplitVatVisible)
    {
        if (customerModel == null) throw new ArgumentNullException (nameof(customerModel));
        return new EInvoiceEditModel (customerModel, canShowCustomersButton, canShowCancelEinvoiceButton, defaultPrintReceiptCheque, isExistingCompany, isPrintReceiptChequeVisible, isSplitVat, isPaVisible, paCompanyDetails, isSplitVatVisible);
    }

    public IServerConnectionSettingsModel GetServerConnectionSettings(string serverUrl, string userName, string userPassword, string code, string errorMessage)
    {
        return new ServerConnectionSettingsModel (serverUrl, userName, userPassword, code, errorMessage);
    }

    #region Product assembly charts

    public IProductTreeFilter GetAssemblyChartProductFilter()
    {
        return AssemblyChartProductTreeFilter.Instance;
    }

    public IProductAssemblyChartModel GetProductAssemblyChart(IProduct product, IProductSize size, AssemblyChart assemblyChart, string encodedPhoto)
    {
        return new ProductAssemblyChartModel (product, size, assemblyChart, encodedPhoto);
    }

    public IContainingProductAssemblyChartsModel GetContainingProductAssemblyCharts(IEnumerable<IProductAssemblyChartModel> assemblyChartModels)
    {
        // Charts are ordered by product name with output comment and copied into an array before
        // the model receives them.
        return new ContainingProductAssemblyChartsModel(assemblyChartModels.OrderBy(model => model.ProductNameWithOutputComment).ToArray());
    }

    #endregion Product assembly charts

    #region Kitchen

    public IKitchenProductsFilterEditModel GetKitchenProductsFilterEdit(
        IAllKitchenProductsModel allKitchenProducts)
    {
        // All kitchens are the non-deleted sections flagged as kitchens, turned into models
        // through GetSection.
        var allKitchens = Services.ServerEntities.GetAllNotDeleted<IRestaurantSection>()
            .Where(restaurantSection => restaurantSection.IsKitchen).Select(GetSection).ToList();
        // The filtered set keeps the kitchens whose section appears in the kitchen settings list.
        // It is evaluated lazily when the edit model enumerates it, and the other filters and the
        // sort mode come from the same settings.
        var selectedKitchens = Services.Config.KitchenSettings.Sections;
        var filteredKitchens = allKitchens.Where(kitchen => selectedKitchens.Contains(kitchen.RestaurantSection));
        return new KitchenProductsFilterEditModel(allKitchenProducts, allKitchens, 
            filteredKitchens, Services.Config.KitchenSettings.ProductRegularStatusesFilter, 
            Services.Config.KitchenSettings.ProductRecallStatusesFilter,
            Services.Config.KitchenSettings.ServiceTypesFilter, 
            Services.Config.KitchenSettings.OrderDataFilter, 
            Services.Config.KitchenSettings.ProductSortMode);
    }

    public IKitchenProductsByColumnsModel GetKitchenProductsByOrder(IAllKitchenProductsModel allKitchenProducts)
    {
        return new KitchenProductsByOrderModel(allKitchenProducts);
    }

    public IKitchenProductsByColumnsModel GetKitchenProductsByServe(IAllKitchenProductsModel allKitchenProducts)
    {
        return new KitchenProductsByServeModel(allKitchenProducts);
    }

    public IKitchenProductsByProductsModel GetKitchenProductsByProducts(IAllKitchenProductsModel allKitchenProducts)
    {
        return new KitchenProductsByProductsModel(allKitchenProducts);
    }

    public IKitchenProductsByStatusModel GetKitchenProductsByStatus(IAllKitchenProductsModel allKitchenProducts)
    {
        return new KitchenProductsByStatusModel(allKitchenProducts);
    }

    public IKitchenFutureOrdersItemsModel GetKitchenFutureOrdersItems()
    {
        return new KitchenFutureOrdersItemsModel();
    }

    public IAllKitchenProductsModelWrapper GetAllKitchenProductsWrapper()
    {
        // Built on first call and reused afterwards.
        return allKitchenProductsModelWrapper ?? (allKitchenProductsModelWrapper = new AllKitchenProductsModelWrapper());
    }
    
    public IKitchenProductActionModel GetProductAction(IAllKitchenProductsModel allKitchenProductsModel, IKitchenOrderItemModel productModel)
    {
        return new KitchenProductActionModel (allKitchenProductsModel, productModel);
    }

    public IKitchenProductActionModel GetProductAction(IAllKitchenProductsModel allKitchenProductsModel, IKitchenItemsGroupModel serveModel)
    {
        return new KitchenProductActionModel(allKitchenProductsModel, serveModel);
    }

    public IKitchenItemNotificationModel GetDeletedKitchenModifierNotification(IKitchenOrderItemModifierModel modifier, KitchenProductCookingStatus oldStatus)
    {
        return new DeletedModifierNotificationModel(modifier, oldStatus);
    }

    public IKitchenItemNotificationModel GetAddedKitchenModifierNotification(IKitchenOrderItemModifierModel modifier)
    {
        return new AddedModifierNotificationModel(modifier);
    }

    public IKitchenItemNotificationModel GetDeletedKitchenProductNotification(IKitchenOrderItemCookingModel product, IEnumerable<IKitchenOrderItemModifierModel> modifiers, IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus)
    {
        return new DeletedProductNotificationModel(product, modifiers, comment, oldStatus);
    }

    public IKitchenItemNotificationModel GetUpdatedKitchenCommentNotification(IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus)
    {
        return new UpdatedCommentNotificationModel(comment, oldStatus);
    }

    public IKitchenItemNotificationModel GetDeletedKitchenCommentNotification(IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus)
    {
        return new DeletedCommentNotificationModel(comment, oldStatus);
    }

    public ICookingTimeModeNotificationModel GetCookingTimeModeNotification()
    {
        return new CookingTimeModeNotificationModel();
    }

    #endregion

    public IClientCardBindingModel GetClientCardBinding(string cardTrack, decimal? paymentsLimit)
    {
        return new ClientCardBindingModel (cardTrack, paymentsLimit);
    }

    public IClientCardInputModel GetClientCardInput(string requiredCardTrack)
    {
        return new ClientCardInputModel (requiredCardTrack);
    }

    public IOpenOrderSelectModel GetOpenOrderSelect(IEnumerable<IOpenedOrderInfoModel> orders)
    {
        return new OpenOrderSelectModel(orders);
    }

    public ICookedProductsModel CookedProducts
    {
        get
        {
            return GetPrimaryModelSafe(cookedProducts);
        }
    }

    #region Продуктовые остатки

    public IProductStocksModel GetProductStocks()
    {
        return new ProductStocksModel();
    }

    public IProductStockActionsModel GetProductStockActions(IProductStockModel productStockModel)
    {
        return new ProductStockActionsModel(productStockModel);
    }

    #endregion

    public IClosedOrdersFilterModel GetClosedOrdersFilterModel(bool isCurrentGroup, OrderServiceTypes orderType,
        Dictionary<OrderServiceTypes, string> orderTypesFilterOptions)
    {
        return new ClosedOrdersFilterModel(isCurrentGroup, orderType, orderTypesFilterOptions);
    }

    public IOrderItemProductCommentEditModel GetOrderItemProductCommentEdit(string comment, bool isReadonly)
    {
        return new OrderItemProductCommentEditModel(comment, isReadonly);
    }

    public IOrderItemProductOpenPriceEditModel GetOrderItemProductOpenPriceEdit(IOrderItemProductModel product, string comment, bool isReadOnlyComment, bool isForPurchase, DateTime? orderPricingTime)
    {
        // The comment is checked before the product, so when both are null the exception names the
        // comment.
        if (comment == null) throw new ArgumentNullException("comment");
        if (product == null) throw new ArgumentNullException("product");
        return new OrderItemProductOpenPriceEditModel(product, comment, isReadOnlyComment, isForPurchase, orderPricingTime);
    }

    public ICouponEditModel GetCouponEditModel(IOrderModel order, ILoyaltyModel loyalty)
    {
        if (order == null) throw new ArgumentNullException("order");
        return new CouponEditModel(order, loyalty);
    }

    public ICustomerReferrerEditModel GetCustomerReferrerEditModel(ILoyaltyModel loyalty, AuthorizationData customerAuthData)
    {
        if (loyalty == null) throw new ArgumentNullException ("loyalty");
        return new CustomerReferrerEditModel (loyalty, customerAuthData);
    }

    public IStringSearchModel<TSource, TResult> GetStringSearch<TSource, TResult>(IEnumerable<TSource> sourceItems, SearchAlgorithm<TSource> searchAlgoritm, bool displayMatches, bool immediateClose, Func<TResult, string> getSearchDetailedInfo, Func<SearchMatches<TSource>, TResult> resultSelector, string title, string customButtonTitle, string searchButtonCancelText = null, bool isVisibleEditButton = false, bool isVisibleSkipButton = false, bool isFullTextSearch = false, bool isVisibleSimpleSearchButton = true, bool isManuallySearch = false, Func<TResult, bool> whereFunc = null, Func<TSource, bool> selectItemFunc = null, object additionalData = null)
        where TResult : StringSearchModel<TSource>
    {
        // Delegates to the full overload with SearchColumnsCount, so searches built this way show
        // four columns.
        return GetStringSearch(sourceItems, searchAlgoritm, displayMatches, immediateClose, getSearchDetailedInfo,
            resultSelector, title, customButtonTitle, SearchColumnsCount, searchButtonCancelText,
            isVisibleEditButton, isVisibleSkipButton, isFullTextSearch, isVisibleSimpleSearchButton, isManuallySearch,
            whereFunc,
            selectItemFunc, additionalData);
    }

    public IStringSearchModel<TSource, TResult> GetStringSearch<TSource, TResult>(IEnumerable<TSource> sourceItems,
        SearchAlgorithm<TSource> searchAlgoritm, bool displayMatches, bool immediateClose,
        Func<TResult, string> getSearchDetailedInfo, Func<SearchMatches<TSource>, TResult> resultSelector,
        string title, string customButtonTitle, int columnsCount, string searchButtonCancelText = null,
        bool isVisibleEditButton = false, bool isVisibleSkipButton = false, bool isFullTextSearch = false,
        bool isVisibleSimpleSearchButton = true, bool isManuallySearch = false, Func<TResult, bool> whereFunc = null,
        Func<TSource, bool> selectItemFunc = null, object additionalData = null)
        where TResult : StringSearchModel<TSource>
    {
        // This overload always shows the search line, hides per-item edit buttons and passes no
        // customer.
        const bool isSearchLineHidden = false;
        const bool isVisibleItemEditButton = false;

        return new  StringSearchModel<TSource, TResult>(sourceItems, searchAlgoritm, displayMatches, immediateClose, getSearchDetailedInfo,
            resultSelector, title, null, customButtonTitle, columnsCount, searchButtonCancelText, isVisibleEditButton,
            isVisibleSkipButton, isFullTextSearch, isVisibleSimpleSearchButton, isSearchLineHidden,
            isVisibleItemEditButton,
            isManuallySearch, whereFunc, selectItemFunc, additionalData);
    }

    public IStringSearchModel<TSource, TResult> GetAddressSearch<TSource, TResult>(IEnumerable<TSource> sourceItems,
        SearchAlgorithm<TSource> searchAlgoritm, bool displayMatches, bool immediateClose,
        Func<TResult, string> getSearchDetailedInfo, Func<SearchMatches<TSource>, TResult> resultSelector,
        string title, string customButtonTitle, int columnsCount, string searchButtonCancelText = null,
        bool isVisibleEditButton = false, bool isVisibleSkipButton = false, bool isFullTextSearch = false,
        bool isVisibleSimpleSearchButton = true,
        Func<TResult, bool> whereFunc = null) where TResult : StringSearchModel<TSource>
    {
        // Same as the general search, except that manual search is also fixed off and no item
        // selector or additional data is passed.
        const bool isSearchLineHidden = false;
        const bool isVisibleItemEditButton = false;
        const bool isManuallySearch = false;

        return new StringSearchModel<TSource, TResult>(sourceItems, searchAlgoritm, displayMatches, immediateClose,
            getSearchDetailedInfo, resultSelector, title, null, customButtonTitle, columnsCount, searchButtonCancelText,
            isVisibleEditButton, isVisibleSkipButton, isFullTextSearch, isVisibleSimpleSearchButton, isSearchLineHidden,
            isVisibleItemEditButton, isManuallySearch, whereFunc);
    }

    public IStringSearchModel<TSource, TResult> GetAddressSearchRuDaData<TSource, TResult>(IEnumerable<TSource> sourceItems, SearchAlgorithm<TSource> searchAlgoritm, bool displayMatches, bool immediateClose, Func<TResult, string> getSearchDetailedInfo, Func<SearchMatches<TSource>, TResult> resultSelector, string title, ICustomerModel customer, string customButtonTitle, int columnsCount, string searchButtonCancelText = null, bool isVisibleEditButton = false, bool isVisibleSkipButton = false, bool isFullTextSearch = false, bool isVisibleSimpleSearchButton = true, bool isSearchLineHidden = false, bool isVisibleItemEditButton = false, bool isManuallySearch = false, Func<TResult, bool> whereFunc = null) where TResult : StringSearchModel<TSource>
    {
        // The only search builder that passes a customer and lets the caller set search-line and
        // item-edit-button visibility.
        return new StringSearchModel<TSource, TResult>(sourceItems, searchAlgoritm, displayMatches, immediateClose,
            getSearchDetailedInfo, resultSelector, title, customer, customButtonTitle, columnsCount, searchButtonCancelText,
            isVisibleEditButton, isVisibleSkipButton, isFullTextSearch, isVisibleSimpleSearchButton, isSearchLineHidden,
            isVisibleItemEditButton, isManuallySearch, whereFunc);
    }

    public StringSearchModel<T> GetSearchResultItem<T>(SearchMatches<T> matches, Func<T, string> displayNameSelector, bool isHighlighted = false)
    {
        return new SimpleStringSearchModel<T>(matches, displayNameSelector, isHighlighted);
    }

    public IManualResetLocksModel GetManualResetLocks(ITerminal localTerminal)
    {
        return new ManualResetLocksModel(localTerminal);
    }

    public IFrontStatusModel GetFrontStatus(Brarovo.CashServer.Services.IFrontStatus frontStatus)
    {
        return new FrontStatusModel(frontStatus);
    }

    public ITerminalLocksModel GetTerminalLocks(ITerminal terminal, IAgent agent,
        IReadOnlyCollection<Guid> lockedEntityIds, bool isMainCash)
    {
        return new TerminalLocksModel(terminal, agent, lockedEntityIds, isMainCash);
    }

    #region Multiple cash registers

    public IMultiCashRegistersPaymentModeSelectionModel GetMultiCashRegistersPaymentModeSelection(IGroup currentGroup, IEnumerable<Pair<ICashRegister, IDishOrderEntry>> cashRegistersWithOrderItem, IBaseOrder order)
    {
        return new MultiCashRegistersPaymentModeSelectionModel(currentGroup, cashRegistersWithOrderItem, order);
    }

    public IMultiCashRegistersPaymentModeSelectionModelBase GetMultiCashRegistersPaymentModeSelectionForApi(IGroup currentGroup, IEnumerable<Pair<ICashRegister, IDishOrderEntry>> cashRegistersWithOrderItem, IBaseOrder order)
    {
        // Returns the UI selection model typed by its base interface.
        return GetMultiCashRegistersPaymentModeSelection(currentGroup, cashRegistersWithOrderItem, order);
    }

    #endregion Multiple cash registers

    #region Скидки
    public IDiscountsEditModel GetDiscountsEdit(IOrderModel order, IDeliveryModel delivery, ILoyaltyModel loyalty,
        DiscountsEditType discountsEditType, ISplitByDishInfo splitByDishInfo, Guid? guestId, PaymentSplitMode? paymentSplitMode)
    {
        return new DiscountsEditModel(order, delivery, loyalty, discountsEditType, splitByDishInfo, guestId, paymentSplitMode);
    }

    #endregion

    public ILoadingScreenModel GetLoadingScreen()
    {
        return new LoadingScreenModel();
    }
    public IShutdownScreenModel GetShutdownScreen()
    {
        return new ShutdownScreenModel();
    }

    public IMagnetCardListenerModel GetMagnetCardListener()
    {
        return new MagnetCardListenerModel();
    }

    public IUnbindCashDrawerModel GetRecalculateCashDrawer(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser selectedWaiter, IEnumerable<IUser> waiters)
    {
        return new UnbindCashDrawerModel(cafeSession, cashDrawerHolder, selectedWaiter, waiters);
    }

    public IKeyboardLayout GetKeyboardLayout(string twoLetterName, IKeyboardLayoutPage defaultPage, IKeyboardLayoutPage defaultShiftedPage,
        IKeyboardLayoutPage alternativePage, IKeyboardLayoutPage alternativeShiftedPage, bool isDefault)
    {
        return new KeyboardLayout(twoLetterName, defaultPage, defaultShiftedPage, alternativePage, alternativeShiftedPage, isDefault);
    }

    public IKeyboardLayoutPage GetKeyboardLayoutPage(IReadOnlyDictionary<Key, string> keysMap)
    {
        return new KeyboardLayoutPage(keysMap);
    }

    public IListInfoModel GetListInfo(string title, string info, IList<string> items)
    {
        return new ListInfoModel(title, info, items);
    }

    public ICurrentOpenOrdersModel GetCurrentOpenOrders()
    {
        return new CurrentOpenOrdersModel();
    }

    public ICurrentClosedOrdersModel GetCurrentClosedOrders()
    {
        return new CurrentClosedOrdersModel();
    }

    public ICurrentPreliminaryOrdersModel GetCurrentPreliminaryOrders()
    {
        return new CurrentPreliminaryOrdersModel ();
    }

    public ICurrentDocumentsModel GetCurrentDocuments()
    {
        return new CurrentDocumentsModel();
    }

    public ICurrentCafeSessionOrdersScreenModel GetCurrentCafeSessionOrders()
    {
        return new CurrentCafeSessionOrdersScreenModel();
    }

    public ICurrentCafeSessionOrderDetailsModel GetCurrentCafeSessionOrderDetailsModel(Guid orderId)
    {
        return new CurrentCafeSessionOrderDetailsModel(orderId);
    }
    
    public IPreliminaryOrderDetailsModel GetPreliminaryOrderDetails(IPreliminaryOrder preliminaryOrder)
    {
        return new PreliminaryOrderDetailsModel(preliminaryOrder);
    }

    public IExtendedNumericInputModel GetExtendedNumericInput(string title, string hint, Dictionary<InputTypes,string> inputTypeHints, bool enableCardSlider, DecimalInputDialogSettings decimalSettings = null, string okBtnText = null, string cancelBtnText = null)
    {
        return new ExtendedNumericInputModel(title, hint, inputTypeHints,enableCardSlider, decimalSettings, okBtnText, cancelBtnText);
    }

    #region BraratroCard5

    public IBraratroCard51AuthModel GetBraratroCard51Auth()
    {
        return new BraratroCard51AuthModel();
    }

    public IBraratroCardCertificateAuthModel GetBraratroCardCertificateAuth()
    {
        return new BraratroCardCertificateAuthModel();
    }

    public IBraratroCard51AuthByPhotoModel GetBraratroCard51AuthByPhoto(bool createGuestIfNotFound)
    {
        return new BraratroCard51AuthByPhotoModel(createGuestIfNotFound);
    }

    public IBraratroCard51UserWalletsInfoModel GetBraratroCard51UserWalletsInfo(
        UserWalletsInfo userWalletsInfo)
    {
        // Wallet info must be present, and the same goes for certificate info below; null throws
        // ArgumentNullException.
        if (userWalletsInfo == null) throw new ArgumentNullException(nameof(userWalletsInfo));
        return new BraratroCard51UserWalletsInfoModel(userWalletsInfo);
    }

    public IBraratroCardCertificateInfoModel GetBraratroCardCertificateInfo(CertificateInfo certificateInfo)
    {
        if (certificateInfo == null) throw new ArgumentNullException(nameof(certificateInfo));
        return new BraratroCardCertificateInfoModel(certificateInfo);
    }

    public IBraratroCard51PaymentModel GetBraratroCard51Payment(decimal maxPaymentSum, decimal initialSum,
        decimal? bonusesSum, bool setExactSum)
    {
        return new BraratroCard51PaymentModel(maxPaymentSum, initialSum, bonusesSum, setExactSum);
    }

    public IBraratroCard5CertificateActivationModel GetBraratroCard5CertificateActivation(IBaseOrder order,
        AuthorizationData authData)
    {
        return new BraratroCard5CertificateActivationModel(order, authData);
    }

    public IBraratroCard5VerificationModel GetBraratroCard5Verification(IBaseOrder order, string phoneNumber,
        string currentVerificationCode,
        int initialTimeoutSec)
    {
        return new BraratroCard5VerificationModel(order, phoneNumber, currentVerificationCode, initialTimeoutSec);
    }

    #endregion BraratroCard5

    #region Menu product price providers

    public IProductPriceProvider GetProductPriceProvider()
    {
        return new ProductPriceProvider();
    }

    public IProductPriceProvider GetProductPriceProvider(IOrderModel order)
    {
        // A reserve order whose reserve is found gets a provider that also receives the reserve
        // model. Any other order, including a reserve order without a reserve, gets the plain
        // order provider.
        if (order.IsReserveOrder)
        {
            using (var reserveModel = order.GetReserve())
            {
                if (reserveModel != null)
                    return new ReserveOrderProductPriceProvider(reserveModel, order);
            }
        }
        return new OrderProductPriceProvider(order);
    }

    public IProductPriceProvider GetDeliveryOrderProductPriceProvider(IDeliveryModel delivery)
    {
        return new DeliveryOrderProductPriceProvider(delivery);
    }

    #endregion Menu product price providers

    public IDeliveryOrderTypeChooserModel GetDeliveryOrderTypeChooser(IOrderType[] availableOrderTypes, IOrderType[] preSelectedOrderTypes)
    {
        return new DeliveryOrderTypeChooserModel(availableOrderTypes, preSelectedOrderTypes);
    }

    public ICommodityMarkEditModel GetCommodityMarkEditModel(IBaseOrder order, IDishOrderEntry dishOrderEntry,
        IProductOrderItem parentOrderItem, bool canBeIgnored, bool isDeleteMark, IReadOnlyCollection<string> currentMarkBarcodesModifiers,
        bool isSingleScanMode = true, int minMarksCount = 0, int maxMarksCount = 0)
    {
        // The defaults select single-scan mode with both mark-count limits at zero; how zero
        // limits are read is decided by the edit model.
        return new CommodityMarkEditModel(order, dishOrderEntry, parentOrderItem, canBeIgnored, isDeleteMark, currentMarkBarcodesModifiers, 
            isSingleScanMode, minMarksCount, maxMarksCount);
    }
    
    public ICommodityMarkEditModel GetCommodityMarkEditModel(ICorrectionChequeItemModel correctionChequeItemModel,
        IReadOnlyList<ICorrectionChequeItemModel> correctionChequeItems, bool isDeleteMark = false,
        int minMarksCount = 0, int maxMarksCount = 0)
    {
        return new CommodityMarkEditModel(correctionChequeItemModel, correctionChequeItems, isDeleteMark, minMarksCount, maxMarksCount);
    }

    public ICommodityMarkEditModel GetCommodityMarkEditModel(IClosedOrderBaseModel order, IProduct returnProduct)
    {
        return new CommodityMarkEditModel(order, returnProduct);
    }

    public IEgaisMarkUnsealModel GetEgaisMarkUnsealModel()
    {
        return new EgaisMarkUnsealModel();
    }

    public IEgaisIncomingInvoicesListModel GetEgaisIncomingInvoices()
    {
        return new EgaisIncomingInvoicesListModel();
    }

    public IEgaisIncomingInvoiceInfoModel GetEgaisIncomingInvoiceInfo(EgaisIncomingInvoice invoice,
        EgaisMarkConfirm markConfirm)
    {
        return new EgaisIncomingInvoiceInfoModel(invoice, markConfirm);
    }

    public IEgaisIncomingInvoiceEditModel GetEgaisIncomingInvoiceEdit(EgaisIncomingInvoice invoice,
        EgaisMarkConfirm markConfirm)
    {
        return new EgaisIncomingInvoiceEditModel(invoice, markConfirm);
    }

    public IEgaisIncomingInvoiceItemEditModel GetEgaisIncomingInvoiceItemEdit(IEgaisIncomingInvoiceItemInfoModel item,
        EgaisMarkConfirm markConfirm)
    {
        return new EgaisIncomingInvoiceItemEditModel(item, markConfirm);
    }

    public IChequeAdditionalInfoViewModel GetChequeAdditionalInfo(ChequeReceiveType chequeOptions, string chequeDefaultEmail, ChequeAdditionalInfo chequeInfo, bool isVirtualCashRegister, bool needPrintReceipt)
    {
        return new ChequeAdditionalInfoViewModel(chequeOptions, chequeDefaultEmail, chequeInfo, isVirtualCashRegister, needPrintReceipt);
    }

    public IMoveDishesToAnotherGuestModel GetMoveDishesToAnotherGuestModel(IBaseOrderEntity order, bool canMoveGuestToNewOrder, IBaseOrderGuest selectedGuest, IReadOnlyCollection<IBaseOrderGuest> excludedGuests)
    {
        return new MoveDishesToAnotherGuestModel(order, canMoveGuestToNewOrder, selectedGuest, excludedGuests);
    }

    public IMoveDishesToAnotherGuestResultsModel GetMoveDishesToAnotherGuestResultsModel(IBaseOrderEntity order, IReadOnlyCollection<Guid> guests, bool billOrders, Guid lastGuestIdWithTransferredItems = default)
    {
        // The last-guest id defaults to Guid.Empty when no items were transferred.
        return new MoveDishesToAnotherGuestResultsModel(order, guests, billOrders, lastGuestIdWithTransferredItems);
    }

    public IPrepayModel GetPrepayment(IBaseOrderBuilder order, bool showGuestPrepays)
    {
        return new PrepayModel (order, showGuestPrepays);
    }

    public IEditClosedOrderPaymentsModel GetEditClosedOrderPaymentsModel(IBaseOrder order,
        IMoneyValueInputModel numpadModel)
    {
        return new EditClosedOrderPaymentsModel(order, numpadModel);
    }

    public IPayOnWaiterModel GetPayOnWaiter(IBaseOrderBuilder order)
    {
        return new PayOnWaiterModel(order);
    }

    public IPreliminaryPaymentModel GetPreliminaryPayment(IDeliveryOrderBuilder order,
        Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData
            deliveryAdditionalPaymentData, OrganizationDetailsInfo organizationDetailsInfo, bool showGuestPrepays)
    {
        return new PreliminaryPaymentModel(order, deliveryAdditionalPaymentData, organizationDetailsInfo, showGuestPrepays);
    }

    public IDonationModel GetDonation(IBaseOrderBuilder order)
    {
        return new DonationModel(order);
    }

    public IReturnProductsModel GetReturnProducts(ICashRegister cashRegister, IClosedOrderBaseModel order, bool isBuyChequeMode = false)
    {
        // Buy-cheque mode is off unless requested.
        return new ReturnProductsModel(cashRegister, order, isBuyChequeMode);
    }

    public IReturnProductItem GetReturnProduct(Guid itemId,
                                               IProductModel product,
                                               IProductSize size,
                                               Guid itemSaleEventId,
                                               decimal amountReturned)
    {
        return new ReturnProductItem(itemId, product, size, itemSaleEventId, amountReturned);
    }

    public IMenuModel GetMenuForReturnProducts(IReturnProductsModel model)
    {
        // Built by the products model, so primary creation must have run.
        return AllProductsModel.CreateMenuReturnProducts(model);
    }

    public IReturnProductsAdditionalOperationsModel GetReturnProductsAdditionalOperations(IReturnProductsModel returnProductsModel)
    {
        return new ReturnProductsAdditionalOperationsModel(returnProductsModel);
    }

    public IPaymentScreenModel GetPaymentScreen(
        OrdersPaymentInfo ordersPaymentInfo,
        IMoneyValueInputModel numpadModel,
        Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData
            deliveryAdditionalPaymentData, OrganizationDetailsInfo organizationDetailsInfo,
        IReadOnlyDictionary<Guid, OrganizationDetailsInfo> detailedOrganizationDetailsInfo)
    {
        return new PaymentScreenModel(ordersPaymentInfo, numpadModel, deliveryAdditionalPaymentData, organizationDetailsInfo, detailedOrganizationDetailsInfo);
    }

    public IReaderDeviceInfoModel GetReaderDeviceInfo(ReaderDevice readerDevice)
    {
        return new ReaderDeviceInfoModel(readerDevice);
    }

    public IReaderDeviceEditModel GetReaderDeviceEditModel(ReaderDevice readerDevice)
    {
        return new ReaderDeviceEditModel(readerDevice);
    }

    public IPaymentItemModel GetPaymentItem(IPaymentItem paymentItem)
    {
        return new PaymentItemModel(paymentItem);
    }

    public IBonusItemModel GetBonusItem(BaseBonusItem bonusItem)
    {
        return new BonusItemModel(bonusItem);
    }

    #region Hardware

    public IHardwareListModel GetHardwareListModel()
    {
        return new HardwareListModel();
    }

    public IPrinterEditModel GetHardwarePrinterEditModel(IHardwareInfo hardwareInfo)
    {
        if (hardwareInfo == null) throw new ArgumentNullException(nameof(hardwareInfo));
        // Accepts only devices whose settings are port-writer or OPOS printer settings; anything
        // else throws ArgumentException.
        var settings = hardwareInfo.Device.Settings;
        if (!(settings is PortWriterDriverSettings || settings is OPOSPrinterDriverSettings))
        {
            throw new ArgumentException("Device should be printer");
        }
        return new PrinterEditModel(hardwareInfo.Device, hardwareInfo.IsNewDevice);
    }

    public INullPrinterEditModel GetHardwareNullPrinterEditModel(IHardwareInfo hardwareInfo)
    {
        if (hardwareInfo == null) throw new ArgumentNullException(nameof(hardwareInfo));
        return new NullPrinterEditModel(hardwareInfo.Device, hardwareInfo.IsNewDevice);
    }

    public IScalesEditModel GetHardwareScalesEditModel(IHardwareInfo hardwareInfo)
    {
        if (hardwareInfo == null) throw new ArgumentNullException(nameof(hardwareInfo));
        // The settings must be scale driver settings. The device is then cast to ScaleDevice,
        // which throws InvalidCastException if it has another type.
        var settings = hardwareInfo.Device.Settings as ScaleDriverSettings;
        if (settings == null)
        {
            throw new ArgumentException("Device should be scale");
        }
        return new ScalesEditModel((ScaleDevice)hardwareInfo.Device, settings, hardwareInfo.IsNewDevice);
    }

    public INullScalesEditModel GetHardwareNullScalesEditModel(IHardwareInfo hardwareInfo)
    {
        if (hardwareInfo == null) throw new ArgumentNullException(nameof(hardwareInfo));
        // The null and external scale editors skip the settings check and cast directly, so a
        // device that is not a ScaleDevice throws InvalidCastException.
        return new NullScalesEditModel((ScaleDevice)hardwareInfo.Device, hardwareInfo.IsNewDevice);
    }

    public IExternalScalesEditModel GetHardwareExternalScalesEditModel(IHardwareInfo hardwareInfo)
    {
        if (hardwareInfo == null) throw new ArgumentNullException(nameof(hardwareInfo));
        return new ExternalScalesEditModel((ScaleDevice) hardwareInfo.Device, hardwareInfo.IsNewDevice);
    }

    public ICashRegisterEditModel GetHardwareCashRegisterEditModel(IHardwareInfo hardwareInfo, AgentPostResult requestResult = null)
    {
        if (hardwareInfo == null) throw new ArgumentNullException(nameof(hardwareInfo));
        // Here the check is on the device itself, via an as-cast to CashRegister, rather than on
        // its settings.
        var settings = hardwareInfo.Device as CashRegister;
        if (settings == null)
        {
            throw new ArgumentException("Device should be cash register");
        }
        return new CashRegisterEditModel(settings, hardwareInfo.IsNewDevice, requestResult);
    }

    public INullCashRegisterEditModel GetHardwareNullCashRegisterEditModel(IHardwareInfo hardwareInfo)
    {
        if (hardwareInfo == null) throw new ArgumentNullException(nameof(hardwareInfo));
        // The null and virtual register editors cast the device directly, so a device of another
        // type throws InvalidCastException.
        return new NullCashRegisterEditModel((CashRegister)hardwareInfo.Device, hardwareInfo.IsNewDevice);
    }

    public IVirtualCashRegisterEditModel GetHardwareVirtualCashRegisterEditModel(IHardwareInfo hardwareInfo)
    {
        if (hardwareInfo == null) throw new ArgumentNullException(nameof(hardwareInfo));
        return new VirtualCashRegisterEditModel((CashRegister)hardwareInfo.Device, hardwareInfo.IsNewDevice);
    }

    public IManageCashDrawersModel GetManageCashDrawersModel(CashRegister cashRegister, ObservableCollection<CashDrawerHolder> cashDrawers)
    {
        return new ManageCashDrawersModel(cashRegister, cashDrawers);
    }

    #endregion

    #region Setup

    #region Errors

    public IErrorReportFormModel GetErrorReportForm(string exception, string previousSteps, int hResult)
    {
        // The report form is filled through the initializer with the exception text, previous
        // steps and HResult.
        return new ErrorReportFormModel { UnhandledException = exception, PreviousSteps = previousSteps, HResult = hResult };
    }

    #endregion

    public IUpgradeLockModel GetUpgradeLock()
    {
        return new UpgradeLockModel();
    }

    #endregion

    private T AddDisposable<T>(T resource) where T : class, IDisposable
    {
        // Null is rejected, so the stack never holds an empty entry. The argument is returned
        // unchanged, which lets callers register and assign in one expression.
        if (resource == null) throw new ArgumentNullException(nameof(resource));
        resources.Push(resource);

        return resource;
    }

    public IStatusBarModel StatusBar {
        get {
            // Created and registered for disposal on first read.
            return statusBarModel ?? (statusBarModel = AddDisposable (new StatusBarModel ()));
        }
    }

    public ICorrectionChequeModel GetCorrectionChequeModel(ICashRegister cashRegister)
    {
        return new CorrectionChequeModel(cashRegister);
    }

    public ICorrectionChequeFfd10Model GetCorrectionChequeFfd10Model(ICashRegister cashRegister)
    {
        return new CorrectionChequeFfd10Model(cashRegister);
    }

    public IUpdateProgressModel GetUpdateProgressModel()
    {
        return new UpdateProgressModel();
    }

    #region IProductFullInfoModel

    public IProductFullInfoModel GetProductFullInfoModel(IProduct product, (AssemblyChart assemblyChart, string assemblyChartPhoto)? assemblyChart, IProductSize selectedProductSize = null)
    {
        return new ProductFullInfoModel(product, assemblyChart, selectedProductSize);
    }

    public IProductFullInfoModel GetProductFullInfoModel(IOrderItemModel orderItemModel)
    {
        return new ProductFullInfoModel(orderItemModel);
    }

    #endregion IProductFullInfoModel

    #region Техподдержка

    public ITechSupportModel GetTechSupport()
    {
        return new TechSupportModel();
    }

    #endregion

    #region Plugin buttons
    public IPluginButtonsModel<TCallbackArgs, TResult> GetPluginButtons<TCallbackArgs, TResult>(IEnumerable<IPluginButton<TCallbackArgs, TResult>> buttons)
    {
        return new PluginButtonsModel<TCallbackArgs, TResult>(buttons);
    }
    #endregion

    public IAlertModel GetAlert(string description, bool showRefreshButton)
    {
        return new AlertModel(description, showRefreshButton);
    }

    public ICorrectionChequeItemModel GetCorrectionChequeItem(IProductModel product)
    {
        return new CorrectionChequeItemModel(product);
    }

    public IExternalCompanySearchModel GetExternalCompanySearch(EInvoiceCountryType eInvoiceCountryType)
    {
        return new ExternalCompanySearchModel(eInvoiceCountryType);
    }

    public ITooltipModel GetMessageTooltipModel(System.Windows.FrameworkElement sender, string message)
    {
        return new MessageTooltipModel(sender, message);
    }

    #region KZ

    public IKzRefundChequeInfoModel GetKzRefundChequeInfoModel()
    {
        return new KzRefundChequeInfoModel();
    }

    #endregion

    #region Deliveries

    public IDeliveryAddressLocationInfoModel GetDeliveryAddressLocationInfo(IAddressModel address, OrderLocation location)
    {
        return new DeliveryAddressLocationInfoModel(address, location);
    }

    public IDeliverySettingsModel GetDeliverySettings()
    {
        return new DeliverySettingsModel();
    }

    #endregion

    #region Ввод значений

    public IDigitStringValueInputModel GetDigitStringValueInput()
    {
        return new DigitStringValueInputModel();
    }


    public IDigitStringValueInputModel GetDigitStringValueInput(int maxLength, bool isMaskNeeded = true)
    {
        // The mask is on unless the caller turns it off.
        return new DigitStringValueInputModel {MaxLength = maxLength, IsMaskNeeded = isMaskNeeded};
    }

    public INumberValueInputModel GetNumberValueInput(NumberValueInputModelMode mode, decimal maxValue)
    {
        return new NumberValueInputModel { Mode = mode, MaxValue = maxValue };
    }

    public INumberValueInputModel GetNumberValueInput(NumberValueInputModelMode mode, decimal maxValue, decimal minValue, decimal defaultValue,
        bool allowZeroValue = false, Permission permission = null)
    {
        // Zero is disallowed by default, and no permission is attached unless one is passed.
        return new NumberValueInputModel { Mode = mode, MaxValue = maxValue, MinValue = minValue, DefaultValue = defaultValue, AllowZeroValue = allowZeroValue, 
            Permission = permission};
    }

    public IMoneyValueInputModel GetMoneyValueInput(decimal maxValue, decimal minValue,
        decimal defaultValue, bool showCurrency)
    {
        // Currency display goes to the constructor, while bounds and the default value are set
        // afterwards.
        return new MoneyValueInputModel(showCurrency) { MaxValue = maxValue, MinValue = minValue, DefaultValue = defaultValue };
    }

    #endregion

    #region Мастер настроек

    public ITimeIntervalSettingsStepModel GetTimeIntervalSettingsStep(bool needMinutes)
    {
        return new TimeIntervalSettingsStepModel(needMinutes);
    }

    public ISettingsWizardModel GetSettingsWizard(List<ISettingsStepState> steps, bool canCancelSettings)
    {
        // The first step becomes the current one, so an empty list throws
        // ArgumentOutOfRangeException from the list indexer.
        return new SettingsWizardModel(steps, canCancelSettings) { CurrentStep = steps[0] };
    }

    public ISettingsStepModelBase GetEmployeeAttendancesSettingsStep()
    {
        return new EmployeeAttendancesSettingsStepModel();
    }

    #endregion
    #region Отчеты конструктора

    public ICustomReportSettingsWizardModel GetCustomReportSettingsWizard(string title,
        CustomReportSettings settings, bool canCancelSettings, bool canSelectPeriod)
    {
        return new CustomReportSettingsWizardModel(title, settings, canCancelSettings, canSelectPeriod);
    }

    public INumberReportSettingsPropertyEditModel GetNumberReportSettingsPropertyEdit(INumberReportSettingsPropertyModel property)
    {
        return new NumberReportSettingsPropertyEditModel(property);
    }

    #endregion

    public IReaderDeviceConfigurationModel GetCardReaderConfiguration()
    {
        return new ReaderDevicesConfigurationModel();
    }
}
}
