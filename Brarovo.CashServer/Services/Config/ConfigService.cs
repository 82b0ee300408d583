using System;
using System.Configuration;
using System.IO;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Data;
using Brarovo.Framework.Common.CardProcessor;
using ActionAfterPaymentType = Brarovo.CashServer.Services.Core.ActionAfterPaymentType;
using ActionAfterPrintType = Brarovo.CashServer.Services.Core.ActionAfterPrintType;
using DishesSelectionMode = Brarovo.CashServer.Services.Data.Kitchen.DishesSelectionMode;
using DeliveryInvoiceFormat = Brarovo.CashServer.Services.Data.DeliveryInvoiceFormat;
using CourseDishesCookingMode = Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode;

namespace Brarovo.CashServer.Services.Config
{
    /// <summary>
    /// The cash server's settings as one view: the local config (through ISerializableConfigService),
    /// the restaurant's setup and the current group from the server entities, and the overrides
    /// plug-ins set on top of them.
    /// </summary>
    internal sealed class ConfigService : ServiceBase, IConfigService
    {
        /// <summary>
        /// The program config's appSettings key naming the back office's install folder (our choice of
        /// name; no file names one). With no path set, the back office counts as not installed.
        /// </summary>
        private const string BackOfficeInstallPathKey = "BackOfficeInstallPath";

        private readonly ISerializableConfigService serializableConfigService;
        private Brarovo.CashServer.Services.Config.ReaderDevicesConfig readerDevicesConfig;
        private Brarovo.CashServer.Services.Config.CashServerDebugConfig cashServerDebugConfig;
        private GroupSettingsService group;
        private CafeSetupService cafeSetup;
        private KitchenSettings kitchenSettings;
        private DocumentSettings documentSettings;

        public ConfigService(ISerializableConfigService serializableConfigService)
            : base(null, null)
        {
            this.serializableConfigService = serializableConfigService;

            ActionAfterPrintOverride = new OverridableProperty<ActionAfterPrintType>(() => ToActionAfterPrint(CafeSetup.Instance.AfterPrintTack));
            ActionAfterBillOverride = new OverridableProperty<ActionAfterPrintType>(() => ToActionAfterPrint(CafeSetup.Instance.AfterPrecheckTack));
            ActionAfterPaymentOverride = new OverridableProperty<ActionAfterPaymentType>(() => ToActionAfterPayment(CafeSetup.Instance.AfterPaymentTack));
            AllowLoginWithInactiveApplicationOverride = new OverridableProperty<bool>(() => DebugMode);
            DisallowAutoLogoutOverride = new OverridableProperty<bool>(() => Config.LogoutTime <= 0);
            StopListIsStrictOverride = new OverridableProperty<bool>(() => CafeSetup.Instance.StopListIsStrict);
            RequirePrepayConfirmationOverride = new OverridableProperty<bool>(() => CafeSetup.Instance.RequirePrepayConfirmation);
            CloseWindowAfterPrepayOverride = new OverridableProperty<bool>(() => CafeSetup.Instance.CloseWindowAfterPrepay);
            ResetOrdersCounterAfterCafeSessionCloseOverride = new OverridableProperty<bool>(() => CafeSetup.Instance.ResetOrdersCounterAfterCafeSessionClose);
            NeverConfirmPermissionOverride = new OverridableProperty<bool>(() => CafeSetup.Instance.NeverConfirmPermission);
            ServicePrintOvaldeNexitOverride = new OverridableProperty<bool>(() => Group.Current.ServicePrintOvaldeNexit);
            IncludeNdsInDishPriceOverride = new OverridableProperty<bool>(() => CafeSetup.Instance.IncludeNdsInDishPrice);
            FractionalProductAmountModeOverride = new OverridableProperty<FractionalProductAmountMode>(() => CafeSetup.Instance.FractionalProductAmountMode);
            ServeDishesAsFastAsPossibleOverride = new OverridableProperty<bool>(() => Kitchen.ServeDishesAsFastAsPossible);
            CourseDishesCookingModeOverride = new OverridableProperty<CourseDishesCookingMode>(() => Kitchen.CourseDishesCookingMode);
            AutoServeCompletedDishesOverride = new OverridableProperty<bool>(() => Kitchen.AutoServeCompletedDishes);
            Course2PrintToCookingDelayOverride = new OverridableProperty<TimeSpan>(() => Kitchen.Course2PrintToCookingDelay);
            Course3PrintToCookingDelayOverride = new OverridableProperty<TimeSpan>(() => Kitchen.Course3PrintToCookingDelay);
            Course4PrintToCookingDelayOverride = new OverridableProperty<TimeSpan>(() => Kitchen.Course4PrintToCookingDelay);
            HighCourseDelayIntervalOverride = new OverridableProperty<TimeSpan>(() => Kitchen.HighCourseDelayInterval);
            DishesSelectionModeOverride = new OverridableProperty<DishesSelectionMode>(() => Kitchen.DishesSelectionMode);
            GroupKitchenProdutsByCookingPlaceOverride = new OverridableProperty<bool>(() => Kitchen.GroupKitchenProdutsByCookingPlace);
            ShowFullKitchenProductCommentOverride = new OverridableProperty<bool>(() => Kitchen.ShowFullKitchenProductComment);
            AllowChangeStatusSpecificDishByClickingNameOverride = new OverridableProperty<bool>(() => Kitchen.AllowChangeStatusSpecificDishByClickingName);
            OrderKitchenModifiersByFastCodeOverride = new OverridableProperty<bool>(() => Kitchen.OrderKitchenModifiersByFastCode);
            DishesOverdueIntervalOverride = new OverridableProperty<TimeSpan>(() => Kitchen.DishesOverdueInterval);
            NotifyWaitersOnCookingCompleteOverride = new OverridableProperty<bool>(() => Kitchen.NotifyWaitersOnCookingComplete);
            PackedStatusOnCookingEnabledOverride = new OverridableProperty<bool>(() => Kitchen.PackedStatusOnCookingEnabled);
            RoundCostForGuestsOverride = new OverridableProperty<bool>(() => CorporatedProps.RoundCostForGuests);
            RoundPricePerUnitForGuestsOverride = new OverridableProperty<bool>(() => CorporatedProps.RoundPricePerUnitForGuests);
            DeliveryPaymentTimeOptionOverride = new OverridableProperty<DeliveryPaymentTimeOption>(() => DeliverySettings.DeliveryPaymentTimeOption);
            HideZeroMutexModifiersOverride = new OverridableProperty<bool>(() => CafeSetup.Instance.HideZeroMutexModifiers);
            DoNotAuthorizeBillCancellationOverride = new OverridableProperty<bool>(() => CafeSetup.Instance.DoNotAuthorizeBillCancellation);
            UseForeignNameForMenuAndBillsOverride = new OverridableProperty<bool>(() => CafeSetup.Instance.UseForeignNameForMenuAndBills);
        }

        /// <summary>
        /// Runs after ISerializableConfigService.Init; the group and the setup start following the
        /// server entities when the cash server calls their own Init.
        /// </summary>
        public void Init()
        {
            readerDevicesConfig = Brarovo.CashServer.Services.Config.ReaderDevicesConfig.Load();
            cashServerDebugConfig = new Brarovo.CashServer.Services.Config.CashServerDebugConfig();
            group = new GroupSettingsService();
            cafeSetup = new CafeSetupService();
            kitchenSettings = new KitchenSettings(serializableConfigService);
            documentSettings = new DocumentSettings(serializableConfigService);
        }

        private ICashServerConfig Config => serializableConfigService.CashServerConfig;

        /// <summary>
        /// The setup's action after a print, as the front's screens name it.
        /// </summary>
        private static ActionAfterPrintType ToActionAfterPrint(Brarovo.Data.ActionAfterPrintType action)
        {
            if (action == Brarovo.Data.ActionAfterPrintType.PREVIOUSPAGE)
            {
                return ActionAfterPrintType.PreviosPage;
            }
            if (action == Brarovo.Data.ActionAfterPrintType.ORDERPAGE)
            {
                return ActionAfterPrintType.OrderPage;
            }
            if (action == Brarovo.Data.ActionAfterPrintType.CASHPAGE)
            {
                return ActionAfterPrintType.CashPage;
            }
            if (action == Brarovo.Data.ActionAfterPrintType.BLOCKPAGE)
            {
                return ActionAfterPrintType.BlockPage;
            }
            throw new ArgumentOutOfRangeException(nameof(action), action?._Value, "Unknown action after print");
        }

        private static ActionAfterPaymentType ToActionAfterPayment(Brarovo.Data.ActionAfterPaymentType action)
        {
            if (action == Brarovo.Data.ActionAfterPaymentType.PREVIOUS_PAGE)
            {
                return ActionAfterPaymentType.PreviosPage;
            }
            if (action == Brarovo.Data.ActionAfterPaymentType.BLOCK_PAGE)
            {
                return ActionAfterPaymentType.BlockPage;
            }
            throw new ArgumentOutOfRangeException(nameof(action), action?._Value, "Unknown action after payment");
        }

        private IRestaurantKitchenSettings Kitchen => CafeSetup.GetRestaurantKitchenSettings();

        private static IServerEntitiesManager ServerEntities => ServiceFactory.Instance.ServerEntities;

        public ICashServerConfig CashServerConfig => serializableConfigService.CashServerConfig;
        public ICardReaderConfig CardReaderConfig => serializableConfigService.CardReaderConfig;
        public IReaderDevicesConfig ReaderDevicesConfig => readerDevicesConfig;
        public ICashServerDebugConfig CashServerDebugConfig => cashServerDebugConfig;
        public IGroupSettingsService Group => group;
        public ICafeSetupService CafeSetup => cafeSetup;
        // CashServer asks the composite update, which brings the corporated properties, once the first entities
        // update is in, and converting its users reads them: until then they are an empty set (no department).
        private static readonly Lazy<IFrontCorporatedProperties> NoCorporatedProps = new Lazy<IFrontCorporatedProperties>(
            () => (IFrontCorporatedProperties)Activator.CreateInstance(typeof(Brarovo.CashServer.Data.FrontCorporatedProperties), true));
        public IFrontCorporatedProperties CorporatedProps =>
            ServiceFactory.Instance.FrontEntities.TryGetSingleton<Brarovo.CashServer.Data.FrontCorporatedProperties>() ?? NoCorporatedProps.Value;
        public IDeliverySettings DeliverySettings => ServerEntities.TryGetSingleton<IDeliverySettings>();
        public IDeliveryRestrictions DeliveryRestrictions => ServerEntities.TryGetSingleton<IDeliveryRestrictions>();
        public ILogisticsSettings LogisticsSettings => ServerEntities.TryGetSingleton<ILogisticsSettings>();
        public ICorporation Corporation => ServerEntities.TryGetSingleton<ICorporation>();

        public ActionAfterPrintType ActionAfterPrint => ActionAfterPrintOverride.Value;
        public OverridableProperty<ActionAfterPrintType> ActionAfterPrintOverride { get; }
        public ActionAfterPrintType ActionAfterBill => ActionAfterBillOverride.Value;
        public OverridableProperty<ActionAfterPrintType> ActionAfterBillOverride { get; }
        public OverridableProperty<ActionAfterPaymentType> ActionAfterPaymentOverride { get; }
        public ActionAfterPaymentType ActionAfterPayment => ActionAfterPaymentOverride.Value;
        public OverridableProperty<bool> AllowLoginWithInactiveApplicationOverride { get; }
        public bool AllowLoginWithInactiveApplication => AllowLoginWithInactiveApplicationOverride.Value;
        public bool DisallowAutoLogout => DisallowAutoLogoutOverride.Value;
        public OverridableProperty<bool> DisallowAutoLogoutOverride { get; }
        public bool StopListIsStrict => StopListIsStrictOverride.Value;
        public OverridableProperty<bool> StopListIsStrictOverride { get; }
        public bool RequirePrepayConfirmation => RequirePrepayConfirmationOverride.Value;
        public OverridableProperty<bool> RequirePrepayConfirmationOverride { get; }
        public bool CloseWindowAfterPrepay => CloseWindowAfterPrepayOverride.Value;
        public OverridableProperty<bool> CloseWindowAfterPrepayOverride { get; }
        public bool ResetOrdersCounterAfterCafeSessionClose => ResetOrdersCounterAfterCafeSessionCloseOverride.Value;
        public OverridableProperty<bool> ResetOrdersCounterAfterCafeSessionCloseOverride { get; }
        public bool NeverConfirmPermission => NeverConfirmPermissionOverride.Value;
        public OverridableProperty<bool> NeverConfirmPermissionOverride { get; }
        public bool ServicePrintOvaldeNexit => ServicePrintOvaldeNexitOverride.Value;
        public OverridableProperty<bool> ServicePrintOvaldeNexitOverride { get; }
        public bool IncludeNdsInDishPrice => IncludeNdsInDishPriceOverride.Value;
        public OverridableProperty<bool> IncludeNdsInDishPriceOverride { get; }
        public FractionalProductAmountMode FractionalProductAmountMode => FractionalProductAmountModeOverride.Value;
        public OverridableProperty<FractionalProductAmountMode> FractionalProductAmountModeOverride { get; }
        public bool ServeDishesAsFastAsPossible => ServeDishesAsFastAsPossibleOverride.Value;
        public OverridableProperty<bool> ServeDishesAsFastAsPossibleOverride { get; }
        public CourseDishesCookingMode CourseDishesCookingMode => CourseDishesCookingModeOverride.Value;
        public OverridableProperty<CourseDishesCookingMode> CourseDishesCookingModeOverride { get; }
        public bool AutoServeCompletedDishes => AutoServeCompletedDishesOverride.Value;
        public OverridableProperty<bool> AutoServeCompletedDishesOverride { get; }
        public TimeSpan Course2PrintToCookingDelay => Course2PrintToCookingDelayOverride.Value;
        public OverridableProperty<TimeSpan> Course2PrintToCookingDelayOverride { get; }
        public TimeSpan Course3PrintToCookingDelay => Course3PrintToCookingDelayOverride.Value;
        public OverridableProperty<TimeSpan> Course3PrintToCookingDelayOverride { get; }
        public TimeSpan Course4PrintToCookingDelay => Course4PrintToCookingDelayOverride.Value;
        public OverridableProperty<TimeSpan> Course4PrintToCookingDelayOverride { get; }
        public TimeSpan HighCourseDelayInterval => HighCourseDelayIntervalOverride.Value;
        public OverridableProperty<TimeSpan> HighCourseDelayIntervalOverride { get; }
        public DishesSelectionMode DishesSelectionMode => DishesSelectionModeOverride.Value;
        public OverridableProperty<DishesSelectionMode> DishesSelectionModeOverride { get; }
        public bool GroupKitchenProdutsByCookingPlace => GroupKitchenProdutsByCookingPlaceOverride.Value;
        public OverridableProperty<bool> GroupKitchenProdutsByCookingPlaceOverride { get; }
        public bool ShowFullKitchenProductComment => ShowFullKitchenProductCommentOverride.Value;
        public OverridableProperty<bool> ShowFullKitchenProductCommentOverride { get; }
        public bool AllowChangeStatusSpecificDishByClickingName => AllowChangeStatusSpecificDishByClickingNameOverride.Value;
        public OverridableProperty<bool> AllowChangeStatusSpecificDishByClickingNameOverride { get; }
        public bool OrderKitchenModifiersByFastCode => OrderKitchenModifiersByFastCodeOverride.Value;
        public OverridableProperty<bool> OrderKitchenModifiersByFastCodeOverride { get; }
        public TimeSpan DishesOverdueInterval => DishesOverdueIntervalOverride.Value;
        public OverridableProperty<TimeSpan> DishesOverdueIntervalOverride { get; }
        public bool NotifyWaitersOnCookingComplete => NotifyWaitersOnCookingCompleteOverride.Value;
        public OverridableProperty<bool> NotifyWaitersOnCookingCompleteOverride { get; }
        public bool PackedStatusOnCookingEnabled => PackedStatusOnCookingEnabledOverride.Value;
        public OverridableProperty<bool> PackedStatusOnCookingEnabledOverride { get; }
        public bool RoundCostForGuests => RoundCostForGuestsOverride.Value;
        public bool RoundPricePerUnitForGuests => RoundPricePerUnitForGuestsOverride.Value;
        public OverridableProperty<bool> RoundCostForGuestsOverride { get; }
        public OverridableProperty<bool> RoundPricePerUnitForGuestsOverride { get; }
        public DeliveryPaymentTimeOption DeliveryPaymentTimeOption => DeliveryPaymentTimeOptionOverride.Value;
        public OverridableProperty<DeliveryPaymentTimeOption> DeliveryPaymentTimeOptionOverride { get; }
        public bool HideZeroMutexModifiers => HideZeroMutexModifiersOverride.Value;
        public OverridableProperty<bool> HideZeroMutexModifiersOverride { get; }
        public bool DoNotAuthorizeBillCancellation => DoNotAuthorizeBillCancellationOverride.Value;
        public OverridableProperty<bool> DoNotAuthorizeBillCancellationOverride { get; }
        public bool UseForeignNameForMenuAndBills => UseForeignNameForMenuAndBillsOverride.Value;
        public OverridableProperty<bool> UseForeignNameForMenuAndBillsOverride { get; }

        /// <summary>
        /// The service mode of the current group; fast food while no group is known (before the
        /// first entities from the office server, whose requests already name a mode).
        /// </summary>
        public CashServerRoutine Routine => Group.IsValid ? Group.Current.ServiceMode : CashServerRoutine.FastFood;

        /// <summary>
        /// Null while the current group is undetermined or no longer matches the terminal.
        /// </summary>
        public CashServerRoutine? ActualRoutine => Group.IsValid ? Group.Current.ServiceMode : null;

        public bool DebugMode => CashServerDebugConfig.DebugMode;

        public bool IsBackOfficeInstalled => !string.IsNullOrEmpty(BackOfficeInstallPath) && Directory.Exists(BackOfficeInstallPath);

        public string BackOfficeInstallPath => ConfigurationManager.AppSettings[BackOfficeInstallPathKey];

        public bool SendErrorReportDefault
        {
            get => Config.SendErrorReportDefault;
            set
            {
                Config.SendErrorReportDefault = value;
                Config.Save();
            }
        }

        public bool UseHardwareKeyboard
        {
            get => Config.UseHardwareKeyboard;
            set
            {
                if (Config.UseHardwareKeyboard == value)
                {
                    return;
                }

                Config.UseHardwareKeyboard = value;
                Config.Save();
                UseHardwareKeyboardChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler UseHardwareKeyboardChanged;

        public bool PrintBarcodeLabelOnWeighting
        {
            get => Config.PrintBarcodeLabelOnWeighting;
            set
            {
                Config.PrintBarcodeLabelOnWeighting = value;
                Config.Save();
            }
        }

        public int MaxInitialRealGuestCount => CafeSetup.Instance.MaxInitialRealGuestCount;

        public bool HidePrintedDeletedProducts => Group.Current.HidePrintedDeletedProducts;

        /// <summary>
        /// True when the current group sells through more than one cash register.
        /// </summary>
        public bool NeedSplitOrderBetweenCashRegisters =>
            Group.Current.PointsOfSale.Select(pos => pos.CashRegister).Where(cashRegister => cashRegister != null).Distinct().Count() > 1;

        public IKitchenSettings KitchenSettings => kitchenSettings;
        public IDocumentSettings DocumentSettings => documentSettings;

        /// <summary>
        /// Set by the service program at its start; not kept in the config.
        /// </summary>
        public bool RunInServiceMode { get; set; }

        /// <summary>
        /// Set by the program from its start arguments; not kept in the config.
        /// </summary>
        public bool HideWindowOnStart { get; set; }

        public bool SendAttendancesInfoToServer
        {
            get => !Config.DontSendAttendancesInfoToServer;
            set
            {
                Config.DontSendAttendancesInfoToServer = !value;
                Config.Save();
            }
        }

        public bool ShowAllProductsInBarcodeEditor
        {
            get => Config.ShowAllProductsInBarcodeEditor;
            set
            {
                Config.ShowAllProductsInBarcodeEditor = value;
                Config.Save();
            }
        }

        public bool ShowProductSearchView
        {
            get => Config.ShowProductSearchView;
            set
            {
                Config.ShowProductSearchView = value;
                Config.Save();
            }
        }

        public DeliveryInvoiceFormat DeliveryInvoiceFormat => Config.DeliveryInvoiceFormat;

        public ProductSearchScopes ProductSearchFilter
        {
            get => Config.ProductSearchFilter;
            set
            {
                Config.ProductSearchFilter = value;
                Config.Save();
            }
        }

        public TimeSpan DeliveryProcessingTimeout => Config.DeliveryProcessingTimeout;
        public TimeSpan DeliveryConfirmingTimeout => Config.DeliveryConfirmingTimeout;
        public bool CanPrepayAndCloseDeliveryOrderOnDifferentTerminals => Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
        public bool ValidateEmptyDeliveryAddress => Config.ValidateEmptyDeliveryAddress;

        public DeliveryEditMode NewDeliveryInitialEditMode
        {
            get => Config.NewDeliveryInitialEditMode;
            set
            {
                Config.NewDeliveryInitialEditMode = value;
                Config.Save();
            }
        }

        public bool CanSelectPeriodInServerReports => Config.CanSelectPeriodInServerReports;

        public bool UseAdvancedProductSearchDialog
        {
            get => Config.UseAdvancedProductSearchDialog;
            set
            {
                Config.UseAdvancedProductSearchDialog = value;
                Config.Save();
            }
        }

        public bool UseDeliveryIntervalsDateTimeDialog
        {
            get => Config.UseDeliveryIntervalsDateTimeDialog;
            set
            {
                Config.UseDeliveryIntervalsDateTimeDialog = value;
                Config.Save();
            }
        }

        /// <summary>
        /// The department the restaurant's corporate properties name.
        /// </summary>
        public IDepartment RestarauntDepartment => ServerEntities.TryGet<IDepartment>(CorporatedProps.DepartmentId);

        public bool AllowPrepayPreliminaryPayments => Config.AllowPrepayPreliminaryPayments;

        /// <summary>
        /// Unset in the config, storno on the cash register stays on (callers hide payment types
        /// only when it is off).
        /// </summary>
        public bool CanStornoOnCashRegister => Config.CanStornoOnCashRegister ?? true;

        /// <summary>
        /// Unset in the config, preview data is kept in debug mode only.
        /// </summary>
        public bool SaveChequePreviewData => Config.SaveChequePreviewData ?? DebugMode;

        public TimeSpan AudioDevicesDetectionTimeout => Config.AudioDevicesDetectionTimeout;
        public bool EnableOzekiLog => Config.EnableOzekiLog;
        public string PhoneExtensionSymbolOnCall => Config.PhoneExtensionSymbolOnCall;
        public bool CalculateInternalAndBraratroCard51DiscountsIndependent => Config.CalculateInternalAndBraratroCard51DiscountsIndependent;

        /// <summary>
        /// Switched by the emergency operations for the running session; not kept in the config.
        /// </summary>
        public bool CanEditOrderWithFiscalizationError { get; set; }

        public bool CurrentClosedOrdersViewIsAllGroupsFilterSelected
        {
            get => Config.CurrentClosedOrdersViewIsAllGroupsFilterSelected;
            set
            {
                Config.CurrentClosedOrdersViewIsAllGroupsFilterSelected = value;
                Config.Save();
            }
        }

        public OrderServiceTypes CurrentClosedOrdersViewOrderTypeFilterSelected
        {
            get => Config.CurrentClosedOrdersViewOrderTypeFilterSelected;
            set
            {
                Config.CurrentClosedOrdersViewOrderTypeFilterSelected = value;
                Config.Save();
            }
        }

        public bool EnableKDSSingleRowScroll => Config.EnableKDSSingleRowScroll;
        public bool EnableCourseBlink => Config.EnableCourseBlink;
    }
}
