/*
 * Holds one persisted set of cafe-wide configuration values as a single root entity: references to
 * other settings objects, accounts, users and categories, plus flags, money limits, delays and
 * barcode prefixes. Field initializers supply the starting values, and they run before the body of
 * any of the three constructors, so every construction path starts from the same defaults. Fields
 * marked NotNullField are protected by property setters that throw ArgumentNullException, but the
 * constructors write fields directly without that check. The two NotNullField collections have no
 * setter, so they can only be changed in place through the object their getter returns.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// These framework attributes carry the class's data-layer metadata. The class itself holds
    /// only fields and accessors, and it passes the identity Guid to PersistedEntity through
    /// base(id) in the two non-empty constructors.
    /// </summary>
    [PureDataObject]
    [RootEntity]
    [DataClass("CafeSetup")]
    public class CafeSetup: PersistedEntity
    {
        /// <summary>
        /// Shared by every null-guarded setter below, each of which passes it together with the
        /// parameter name "value". Editing this text changes the message of all those exceptions at
        /// once.
        /// </summary>
        private const string NotNullMessage = "Unable to assign null to property marked as NotNull";

        /// <summary>
        /// Reference fields without NotNullField, such as this one, may hold null: their setters
        /// accept null, and the short constructor never assigns them.
        /// </summary>
        private ChartOfAccounts chartOfAccounts;
        /// <summary>
        /// A NotNullField member pairs with a setter that rejects null. The constructors assign
        /// these fields without checking, and the parameterless constructor leaves them null. A
        /// non-null value is therefore certain only after a setter call, or after a constructor
        /// that was given a non-null argument.
        /// </summary>
        [NotNullField]
        private CleanEventsSettings cleanEventsSettings;
        private TerminalsSettings terminalsSettings;
		/// <summary>
		/// Neither constructor takes this value, unlike the deletion penalty on the next line. It
		/// keeps its type's default until the InventoryShortagePenaltyType setter runs.
		/// </summary>
		private PenaltyOrBonusType inventoryShortagePenaltyType;
        private PenaltyOrBonusType deletionOfPrintedItemsPenaltyType;
        [NotNullField]
        private ChequePrintSettings chequePrintSettings;
        private Export1CMapping export1CMapping;
        private User administrator;
        private Role adminRole;
        /// <summary>
        /// The period is made of an optional start date and an optional length in days. Either one
        /// can be null on its own, and this class does not check that both are set together or that
        /// the length is positive.
        /// </summary>
        private DateTime? periodStartDate;
        private int? periodLengthDays;
        [NotNullField]
        private ReservesSettings reservesSettings;
        private SavedImageInfo brarovoImage;
        /// <summary>
        /// This field has no initializer and is not marked HasDefaultValue. It is 0 unless the full
        /// constructor or the setter assigns it, and the setter accepts any int, including negative
        /// values.
        /// </summary>
        private int minimalPinLength;
        [NotNullField]
        private ReportOfQualitySettings reportOfQualitySettings;
        /// <summary>
        /// The two after-print actions share the ActionAfterPrintType type, while the after-payment
        /// action uses its own type. None of the three has an initializer, so each starts at its
        /// type's default unless the full constructor supplies it.
        /// </summary>
        private ActionAfterPrintType afterPrecheckTack;
        private ActionAfterPrintType afterPrintTack;
        private ActionAfterPaymentType afterPaymentTack;
        /// <summary>
        /// The three barcode prefixes are plain ints with no range check and no check that they
        /// differ, so two of them can hold the same number. The short constructor and the
        /// parameterless constructor leave all three at 0.
        /// </summary>
        private int prefixBarcodeWeightGoods;
        private int prefixBarcodePieceGoods;
        private int prefixBarcodeServiceCheques;
        [NotNullField]
        private DocumentSettings docSettings;
        /// <summary>
        /// HasDefaultValue covers fields that start from an initializer and also fields that rely
        /// on the type default. For example, stopListIsStrict starts false because bool defaults to
        /// false, while warnOnNegativeBalances starts true from its initializer.
        /// </summary>
        [HasDefaultValue] private bool warnOnNegativeBalances = true;
        [HasDefaultValue] private bool stopListIsStrict;
        [HasDefaultValue] private bool useStopListForGroup;
        [HasDefaultValue] private bool preventOrderEditAfterBill = true;
        [HasDefaultValue] private bool allowChangePaymentTypeForPartialRefund;
        [HasDefaultValue] private bool doNotAuthorizeBillCancellation;
        [HasDefaultValue] private bool useForeignNameForMenuAndBills;
        /// <summary>
        /// The two cheque-sum bounds start differently: the maximum starts null, while the minimum
        /// on the next line starts at 0m. The class never compares them, so a minimum above the
        /// maximum is stored without complaint.
        /// </summary>
        private decimal? maximalChequeSum;
        [HasDefaultValue] private decimal? minimalChequeSum = 0m;
        private decimal? encashmentWarningSum;
        /// <summary>
        /// Starts at 50. The setter accepts any int, so 0 and negative values are stored unchanged.
        /// </summary>
        [HasDefaultValue] private int maxInitialRealGuestCount = 50;
        private BlockPageType blockPageType;
        private BackupSettings backupSettings;
        [HasDefaultValue] private bool compatibilityWithRKeeper;
        /// <summary>
        /// Of the two compatibility flags, only this one starts true. The flag on the line above
        /// starts false.
        /// </summary>
        [HasDefaultValue] private bool compatibilityWith1C = true;
        private TaxCategory prepayTaxCategory;
        private ProductItemCategory prepayItemCategory;
        private ProductItemCategory paymentItemCategory;
        [HasDefaultValue] private bool closeWindowAfterPrepay;
        [HasDefaultValue] private bool resetOrdersCounterAfterCafeSessionClose;
        [HasDefaultValue] private bool throughInputEnabled;
        [HasDefaultValue] private bool serveDishesAsFastAsPossible = true;
        private CourseDishesCookingMode courseDishesCookingMode;
        [HasDefaultValue] private bool autoServeCompletedDishes = true;
        [HasDefaultValue] private bool groupKitchenProdutsByCookingPlace;
        [HasDefaultValue] private bool showFullKitchenProductComment;
        [HasDefaultValue] private bool orderKitchenModifiersByFastCode;
        /// <summary>
        /// Course delays default to 20, 40 and 60 minutes for courses 2, 3 and 4, rising by 20
        /// minutes per course. The high-course interval also starts at 20 minutes, but the dish
        /// overdue interval is measured in seconds (90, which is one and a half minutes), so check
        /// the units before comparing these values.
        /// </summary>
        [HasDefaultValue] private int course2PrintToCookingDelayMinutes = 20;
        [HasDefaultValue] private int course3PrintToCookingDelayMinutes = 40;
        [HasDefaultValue] private int course4PrintToCookingDelayMinutes = 60;
        [HasDefaultValue] private int highCourseDelayIntervalMinutes = 20;
        [HasDefaultValue] private int dishesOverdueIntervalSeconds = 90;
        [HasDefaultValue] private bool notifyWaitersOnCookingComplete = true;
        [HasDefaultValue] private bool packedStatusOnCookingEnabled;
        /// <summary>
        /// Both telephony settings objects are NotNullField, and their setters throw on null.
        /// </summary>
        [NotNullField] private PbxSettings pbxSettings;
        [NotNullField] private TapiSettings tapiSettings;
        private DishesSelectionMode dishesSelectionMode;
        [HasDefaultValue] private bool allowChangeStatusSpecificDishByClickingName = true;
        [NotNullField] private OrdermanSettings ordermanSettings;
        [NotNullField] private WaiterDebtSettings waiterDebtSettings;
        [HasDefaultValue] private bool includeNdsInDishPrice = true;
        [HasDefaultValue] private bool incomingInvoiceIsInvoiceRequired;
        private User systemUser;
        /// <summary>
        /// The field is typed CafeSessionSettings even though its name ends in Setup. Neither
        /// constructor assigns it, so it stays null until its setter runs.
        /// </summary>
        private CafeSessionSettings cafeSessionSetup;
        private CafeSessionOperationalDayAdjustmentSetup cafeSessionOperationalDayAdjustmentSetup;
        [HasDefaultValue] private bool allowProcessSalesDocumentsThatBringsToNegativeBalances = true;
        [HasDefaultValue] private bool requirePrepayConfirmation = true;
        /// <summary>
        /// No constructor sets delivery settings, so the field is null until the DeliverySettings
        /// setter assigns it.
        /// </summary>
        private DeliverySettings deliverySettings;
        /// <summary>
        /// The initializer makes this a non-null string on every new instance. The setter, however,
        /// does accept null.
        /// </summary>
        [HasDefaultValue] private string loginScreenCustomerDisplayText = "";
        [HasDefaultValue] private bool shouldPrintServiceChequeOnOrderStorno;
        [HasDefaultValue] private bool shouldPrintServiceChequeOnPayInPayOut;
        /// <summary>
        /// Stored as a string, not a number, and starts as "7". The setter performs no format or
        /// length check.
        /// </summary>
        [HasDefaultValue] private string countryPhoneCode = "7";
        /// <summary>
        /// Readonly and created by its initializer, so the same list object exists after every
        /// constructor and is never replaced. Its contents change only through the reference that
        /// TimePeakIntervals returns, so anyone holding that reference sees later additions and
        /// removals.
        /// </summary>
        [NotNullField, HasDefaultValue] private readonly List<TimePeakInterval> timePeakIntervals = new List<TimePeakInterval>();
        /// <summary>
        /// 900 seconds, which is 15 minutes.
        /// </summary>
        [HasDefaultValue]
        private int beforeTimePeakModeChangeIntervalSeconds = 900;
        /// <summary>
        /// This field and kitchenPrintDelaySeconds below have no initializer, so both print delays
        /// start at 0 seconds.
        /// </summary>
        [HasDefaultValue]
        private int autoServicePrintDelaySeconds;
        [HasDefaultValue]
        private int kitchenPrintDelaySeconds;
        /// <summary>
        /// Because this is a HashSet, adding an OverrideTaxCategory that compares equal to an
        /// existing member leaves the set unchanged. Which items count as equal depends on how
        /// OverrideTaxCategory defines equality. Like the list above, this set is readonly and is
        /// created once per instance.
        /// </summary>
        [NotNullField, HasDefaultValue] private readonly HashSet<OverrideTaxCategory> overrideTaxes = new HashSet<OverrideTaxCategory>();
        private OrderTypeFillRequirements orderTypeFillRequirements;
        private InputRequisitesType inputRequisitesType;
        private VatInvoiceNumberCounterResetPeriodType vatInvoiceNumberCounterResetPeriodType;
        [HasDefaultValue] private bool useCashDrawersMapping;
        /// <summary>
        /// Starts true, unlike most of the neighboring flags, which start false.
        /// </summary>
        [HasDefaultValue] private bool neverConfirmPermission = true;
        private CashFlowCategory defaultCashFlowCategory;
        private CashFlowCategory prepayCashFlowCategory;
        /// <summary>
        /// The three Account fields are NotNullField. Their setters test for null with
        /// ReferenceEquals, not with the == operator used by the other guarded setters.
        /// </summary>
        [NotNullField]
        private Account prepayReturnAccount;
        [NotNullField]
        private Account defaultInvoiceRevenueAccount;
        [NotNullField]
        private Account defaultInvoiceAccountTo;
        /// <summary>
        /// Starts true.
        /// </summary>
        [HasDefaultValue] private bool prepayReturnInAnotherCafeSession = true;
        [HasDefaultValue] private bool displayWaiterRevenueByDishes;
        [HasDefaultValue] private bool employeeSalaryDepartmentsEnabled = true;
        private FractionalProductAmountMode fractionalProductAmountMode;
        [HasDefaultValue] private bool closePersonalSessionWithOrdersForbidden;
        [HasDefaultValue] private bool shouldPrintServiceChequeOnOrderChangeTableOrItems;
        [HasDefaultValue] private bool editOrderIfFullPrepay;
        [HasDefaultValue] private bool hideZeroMutexModifiers;
        [HasDefaultValue]
        private bool displayRelativeNumberOfModifiers;
        [HasDefaultValue]
        private bool printVatInvoice;
        /// <summary>
        /// The maximum open price is nullable and starts null. The minimum on the next line is a
        /// non-nullable decimal that starts at 0, so it can never hold null.
        /// </summary>
        private decimal? maxOpenPriceLimit;
        [HasDefaultValue] private decimal minOpenPriceLimit;
        [HasDefaultValue] private bool useEan128 = true;
        /// <summary>
        /// Has no initializer, and neither constructor takes it, so it holds its type's default
        /// until the PluginValidationPolicyLevel setter runs.
        /// </summary>
        private PluginValidationPolicyType pluginValidationPolicyLevel;

        /// <summary>
        /// Field initializers still run for this constructor, so the default values and both
        /// collections exist. Every other reference field, including the NotNullField ones, stays
        /// null until it is assigned later. The Obsolete attribute makes the compiler warn at any
        /// C# call site, which is why the attribute's text advises against calling it.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CafeSetup()
        {
        }

        /// <summary>
        /// Assigns each listed field directly, skipping the null checks that the setters perform.
        /// Members not in the parameter list keep their initializer value or their type default.
        /// These include inventoryShortagePenaltyType, cafeSessionSetup, deliverySettings, both
        /// cash flow categories, maximalChequeSum, encashmentWarningSum, maxOpenPriceLimit,
        /// pluginValidationPolicyLevel and every HasDefaultValue field. Set any of these afterwards
        /// through their properties.
        /// </summary>
        public CafeSetup(Guid id, ChartOfAccounts chartOfAccounts, CleanEventsSettings cleanEventsSettings, TerminalsSettings terminalsSettings,
            PenaltyOrBonusType deletionOfPrintedItemsPenaltyType, ChequePrintSettings chequePrintSettings, Export1CMapping export1CMapping,
            User administrator, Role adminRole, DateTime? periodStartDate, int? periodLengthDays, ReservesSettings reservesSettings,
            SavedImageInfo brarovoImage, int minimalPinLength, ReportOfQualitySettings reportOfQualitySettings, ActionAfterPrintType afterPrecheckTack,
            ActionAfterPrintType afterPrintTack, ActionAfterPaymentType afterPaymentTack, int prefixBarcodeWeightGoods, int prefixBarcodePieceGoods,
            int prefixBarcodeServiceCheques, DocumentSettings docSettings, BlockPageType blockPageType, BackupSettings backupSettings,
            TaxCategory prepayTaxCategory, ProductItemCategory prepayItemCategory, ProductItemCategory paymentItemCategory,
            CourseDishesCookingMode courseDishesCookingMode, PbxSettings pbxSettings, TapiSettings tapiSettings, DishesSelectionMode dishesSelectionMode,
            OrdermanSettings ordermanSettings, WaiterDebtSettings waiterDebtSettings, User systemUser,
            CafeSessionOperationalDayAdjustmentSetup cafeSessionOperationalDayAdjustmentSetup, OrderTypeFillRequirements orderTypeFillRequirements,
            InputRequisitesType inputRequisitesType, VatInvoiceNumberCounterResetPeriodType vatInvoiceNumberCounterResetPeriodType,
            Account prepayReturnAccount, Account defaultInvoiceRevenueAccount, Account defaultInvoiceAccountTo,
            FractionalProductAmountMode fractionalProductAmountMode)
            : base(id)
        {
            // Each assignment writes a different field, so the order of these statements does not
            // affect the resulting object.
            this.chartOfAccounts = chartOfAccounts;
            this.cleanEventsSettings = cleanEventsSettings;
            this.terminalsSettings = terminalsSettings;
            this.deletionOfPrintedItemsPenaltyType = deletionOfPrintedItemsPenaltyType;
            this.chequePrintSettings = chequePrintSettings;
            this.export1CMapping = export1CMapping;
            this.administrator = administrator;
            this.adminRole = adminRole;
            this.periodStartDate = periodStartDate;
            this.periodLengthDays = periodLengthDays;
            this.reservesSettings = reservesSettings;
            this.brarovoImage = brarovoImage;
            this.minimalPinLength = minimalPinLength;
            this.reportOfQualitySettings = reportOfQualitySettings;
            this.afterPrecheckTack = afterPrecheckTack;
            this.afterPrintTack = afterPrintTack;
            this.afterPaymentTack = afterPaymentTack;
            this.prefixBarcodeWeightGoods = prefixBarcodeWeightGoods;
            this.prefixBarcodePieceGoods = prefixBarcodePieceGoods;
            this.prefixBarcodeServiceCheques = prefixBarcodeServiceCheques;
            this.docSettings = docSettings;
            this.blockPageType = blockPageType;
            this.backupSettings = backupSettings;
            this.prepayTaxCategory = prepayTaxCategory;
            this.prepayItemCategory = prepayItemCategory;
            this.paymentItemCategory = paymentItemCategory;
            this.courseDishesCookingMode = courseDishesCookingMode;
            this.pbxSettings = pbxSettings;
            this.tapiSettings = tapiSettings;
            this.dishesSelectionMode = dishesSelectionMode;
            this.ordermanSettings = ordermanSettings;
            this.waiterDebtSettings = waiterDebtSettings;
            this.systemUser = systemUser;
            this.cafeSessionOperationalDayAdjustmentSetup = cafeSessionOperationalDayAdjustmentSetup;
            this.orderTypeFillRequirements = orderTypeFillRequirements;
            this.inputRequisitesType = inputRequisitesType;
            this.vatInvoiceNumberCounterResetPeriodType = vatInvoiceNumberCounterResetPeriodType;
            this.prepayReturnAccount = prepayReturnAccount;
            this.defaultInvoiceRevenueAccount = defaultInvoiceRevenueAccount;
            this.defaultInvoiceAccountTo = defaultInvoiceAccountTo;
            this.fractionalProductAmountMode = fractionalProductAmountMode;
        }

        /// <summary>
        /// Takes only the identity and the twelve NotNullField references. The two NotNullField
        /// collections come from their initializers instead. Every other member keeps its
        /// initializer value or type default. References such as chartOfAccounts, administrator and
        /// systemUser therefore stay null, and the barcode prefixes and minimalPinLength stay 0.
        /// </summary>
        public CafeSetup(Guid id, CleanEventsSettings cleanEventsSettings, ChequePrintSettings chequePrintSettings, ReservesSettings reservesSettings,
            ReportOfQualitySettings reportOfQualitySettings, DocumentSettings docSettings, PbxSettings pbxSettings, TapiSettings tapiSettings,
            OrdermanSettings ordermanSettings, WaiterDebtSettings waiterDebtSettings, Account prepayReturnAccount,
            Account defaultInvoiceRevenueAccount, Account defaultInvoiceAccountTo)
            : base(id)
        {
            // Written directly, so a null argument is stored here even though the matching setter
            // would throw for the same value.
            this.cleanEventsSettings = cleanEventsSettings;
            this.chequePrintSettings = chequePrintSettings;
            this.reservesSettings = reservesSettings;
            this.reportOfQualitySettings = reportOfQualitySettings;
            this.docSettings = docSettings;
            this.pbxSettings = pbxSettings;
            this.tapiSettings = tapiSettings;
            this.ordermanSettings = ordermanSettings;
            this.waiterDebtSettings = waiterDebtSettings;
            this.prepayReturnAccount = prepayReturnAccount;
            this.defaultInvoiceRevenueAccount = defaultInvoiceRevenueAccount;
            this.defaultInvoiceAccountTo = defaultInvoiceAccountTo;
        }

        /// <summary>
        /// Unguarded: the setter stores null as readily as any object, and the getter returns
        /// whatever was last stored.
        /// </summary>
        public ChartOfAccounts ChartOfAccounts
        {
            get { return chartOfAccounts; }
            set { chartOfAccounts = value; }
        }

        /// <summary>
        /// Guarded: a null value throws before the assignment runs, so the previously stored
        /// settings object stays in place.
        /// </summary>
        public CleanEventsSettings CleanEventsSettings
        {
            get { return cleanEventsSettings; }
            set
            {
                // If CleanEventsSettings declared its own == operator, this check would use it.
                // The Account setters further down avoid that possibility by using
                // ReferenceEquals.
                if (value == null)
                    throw new ArgumentNullException("value", NotNullMessage);
                cleanEventsSettings = value;
            }
        }

        public TerminalsSettings TerminalsSettings
        {
            get { return terminalsSettings; }
            set { terminalsSettings = value; }
        }

        /// <summary>
        /// Because no constructor takes this value, this setter is the only way to assign it.
        /// </summary>
        public PenaltyOrBonusType InventoryShortagePenaltyType
        {
            get { return inventoryShortagePenaltyType; }
            set { inventoryShortagePenaltyType = value; }
        }

        public PenaltyOrBonusType DeletionOfPrintedItemsPenaltyType
        {
            get { return deletionOfPrintedItemsPenaltyType; }
            set { deletionOfPrintedItemsPenaltyType = value; }
        }

        /// <summary>
        /// Guarded in the same way as CleanEventsSettings: a null value throws and the old value is
        /// kept.
        /// </summary>
        public ChequePrintSettings ChequePrintSettings
        {
            get { return chequePrintSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", NotNullMessage);
                chequePrintSettings = value;
            }
        }

        public Export1CMapping Export1CMapping
        {
            get { return export1CMapping; }
            set { export1CMapping = value; }
        }

        public User Administrator
        {
            get { return administrator; }
            set { administrator = value; }
        }

        public Role AdminRole
        {
            get { return adminRole; }
            set { adminRole = value; }
        }

        /// <summary>
        /// Returns null until a value is stored. The short constructor and the parameterless
        /// constructor never set it.
        /// </summary>
        public DateTime? PeriodStartDate
        {
            get { return periodStartDate; }
            set { periodStartDate = value; }
        }

        public int? PeriodLengthDays
        {
            get { return periodLengthDays; }
            set { periodLengthDays = value; }
        }

        /// <summary>
        /// Throws on null, leaving the current reserves settings unchanged.
        /// </summary>
        public ReservesSettings ReservesSettings
        {
            get { return reservesSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", NotNullMessage);
                reservesSettings = value;
            }
        }

        public SavedImageInfo BrarovoImage
        {
            get { return brarovoImage; }
            set { brarovoImage = value; }
        }

        public int MinimalPinLength
        {
            get { return minimalPinLength; }
            set { minimalPinLength = value; }
        }

        /// <summary>
        /// Throws on null, leaving the current settings unchanged.
        /// </summary>
        public ReportOfQualitySettings ReportOfQualitySettings
        {
            get { return reportOfQualitySettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", NotNullMessage);
                reportOfQualitySettings = value;
            }
        }

        public ActionAfterPrintType AfterPrecheckTack
        {
            get { return afterPrecheckTack; }
            set { afterPrecheckTack = value; }
        }

        public ActionAfterPrintType AfterPrintTack
        {
            get { return afterPrintTack; }
            set { afterPrintTack = value; }
        }

        public ActionAfterPaymentType AfterPaymentTack
        {
            get { return afterPaymentTack; }
            set { afterPaymentTack = value; }
        }

        /// <summary>
        /// No validation is done, so any int, including a value another prefix already uses, is
        /// stored as given.
        /// </summary>
        public int PrefixBarcodeWeightGoods
        {
            get { return prefixBarcodeWeightGoods; }
            set { prefixBarcodeWeightGoods = value; }
        }

        public int PrefixBarcodePieceGoods
        {
            get { return prefixBarcodePieceGoods; }
            set { prefixBarcodePieceGoods = value; }
        }

        public int PrefixBarcodeServiceCheques
        {
            get { return prefixBarcodeServiceCheques; }
            set { prefixBarcodeServiceCheques = value; }
        }

        /// <summary>
        /// The property name differs from the DocumentSettings type it exposes. It rejects null in
        /// the same way as the other guarded setters.
        /// </summary>
        public DocumentSettings DocSettings
        {
            get { return docSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", NotNullMessage);
                docSettings = value;
            }
        }

        public bool WarnOnNegativeBalances
        {
            get { return warnOnNegativeBalances; }
            set { warnOnNegativeBalances = value; }
        }

        public bool StopListIsStrict
        {
            get { return stopListIsStrict; }
            set { stopListIsStrict = value; }
        }

        public bool UseStopListForGroup
        {
            get { return useStopListForGroup; }
            set { useStopListForGroup = value; }
        }

        public bool PreventOrderEditAfterBill
        {
            get { return preventOrderEditAfterBill; }
            set { preventOrderEditAfterBill = value; }
        }

        public bool AllowChangePaymentTypeForPartialRefund
        {
            get { return allowChangePaymentTypeForPartialRefund; }
            set { allowChangePaymentTypeForPartialRefund = value; }
        }

        public bool DoNotAuthorizeBillCancellation
        {
            get { return doNotAuthorizeBillCancellation; }
            set { doNotAuthorizeBillCancellation = value; }
        }

        public bool UseForeignNameForMenuAndBills
        {
            get { return useForeignNameForMenuAndBills; }
            set { useForeignNameForMenuAndBills = value; }
        }

        /// <summary>
        /// Reads null on any instance where the setter has not run, because no constructor assigns
        /// this field.
        /// </summary>
        public decimal? MaximalChequeSum
        {
            get { return maximalChequeSum; }
            set { maximalChequeSum = value; }
        }

        /// <summary>
        /// Starts at 0m, but the setter accepts null. After a null is stored, the getter returns
        /// null rather than 0.
        /// </summary>
        public decimal? MinimalChequeSum
        {
            get { return minimalChequeSum; }
            set { minimalChequeSum = value; }
        }

        public decimal? EncashmentWarningSum
        {
            get { return encashmentWarningSum; }
            set { encashmentWarningSum = value; }
        }

        /// <summary>
        /// Returns 50 on a new instance, or whatever int the setter last stored.
        /// </summary>
        public int MaxInitialRealGuestCount
        {
            get { return maxInitialRealGuestCount; }
            set { maxInitialRealGuestCount = value; }
        }

        public BlockPageType BlockPageType
        {
            get { return blockPageType; }
            set { blockPageType = value; }
        }

        public BackupSettings BackupSettings
        {
            get { return backupSettings; }
            set { backupSettings = value; }
        }

        public bool CompatibilityWithRKeeper
        {
            get { return compatibilityWithRKeeper; }
            set { compatibilityWithRKeeper = value; }
        }

        public bool CompatibilityWith1C
        {
            get { return compatibilityWith1C; }
            set { compatibilityWith1C = value; }
        }

        public TaxCategory PrepayTaxCategory
        {
            get { return prepayTaxCategory; }
            set { prepayTaxCategory = value; }
        }

        public ProductItemCategory PrepayItemCategory
        {
            get { return prepayItemCategory; }
            set { prepayItemCategory = value; }
        }

        public ProductItemCategory PaymentItemCategory
        {
            get { return paymentItemCategory; }
            set { paymentItemCategory = value; }
        }

        public bool CloseWindowAfterPrepay
        {
            get { return closeWindowAfterPrepay; }
            set { closeWindowAfterPrepay = value; }
        }

        public bool ResetOrdersCounterAfterCafeSessionClose
        {
            get { return resetOrdersCounterAfterCafeSessionClose; }
            set { resetOrdersCounterAfterCafeSessionClose = value; }
        }

        public bool ThroughInputEnabled
        {
            get { return throughInputEnabled; }
            set { throughInputEnabled = value; }
        }

        public bool ServeDishesAsFastAsPossible
        {
            get { return serveDishesAsFastAsPossible; }
            set { serveDishesAsFastAsPossible = value; }
        }

        public CourseDishesCookingMode CourseDishesCookingMode
        {
            get { return courseDishesCookingMode; }
            set { courseDishesCookingMode = value; }
        }

        public bool AutoServeCompletedDishes
        {
            get { return autoServeCompletedDishes; }
            set { autoServeCompletedDishes = value; }
        }

        public bool GroupKitchenProdutsByCookingPlace
        {
            get { return groupKitchenProdutsByCookingPlace; }
            set { groupKitchenProdutsByCookingPlace = value; }
        }

        public bool ShowFullKitchenProductComment
        {
            get { return showFullKitchenProductComment; }
            set { showFullKitchenProductComment = value; }
        }

        public bool OrderKitchenModifiersByFastCode
        {
            get { return orderKitchenModifiersByFastCode; }
            set { orderKitchenModifiersByFastCode = value; }
        }

        /// <summary>
        /// This value and the two course delays after it are in minutes, while
        /// DishesOverdueIntervalSeconds below is in seconds. None of the setters checks the range.
        /// </summary>
        public int Course2PrintToCookingDelayMinutes
        {
            get { return course2PrintToCookingDelayMinutes; }
            set { course2PrintToCookingDelayMinutes = value; }
        }

        public int Course3PrintToCookingDelayMinutes
        {
            get { return course3PrintToCookingDelayMinutes; }
            set { course3PrintToCookingDelayMinutes = value; }
        }

        public int Course4PrintToCookingDelayMinutes
        {
            get { return course4PrintToCookingDelayMinutes; }
            set { course4PrintToCookingDelayMinutes = value; }
        }

        public int HighCourseDelayIntervalMinutes
        {
            get { return highCourseDelayIntervalMinutes; }
            set { highCourseDelayIntervalMinutes = value; }
        }

        /// <summary>
        /// Measured in seconds and starts at 90. The setter stores any int unchanged.
        /// </summary>
        public int DishesOverdueIntervalSeconds
        {
            get { return dishesOverdueIntervalSeconds; }
            set { dishesOverdueIntervalSeconds = value; }
        }

        public bool NotifyWaitersOnCookingComplete
        {
            get { return notifyWaitersOnCookingComplete; }
            set { notifyWaitersOnCookingComplete = value; }
        }

        public bool PackedStatusOnCookingEnabled
        {
            get { return packedStatusOnCookingEnabled; }
            set { packedStatusOnCookingEnabled = value; }
        }

        /// <summary>
        /// Throws on null before assigning, so the previous PbxSettings stays in place.
        /// </summary>
        public PbxSettings PbxSettings
        {
            get { return pbxSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", NotNullMessage);
                pbxSettings = value;
            }
        }

        /// <summary>
        /// Throws on null before assigning, so the previous TapiSettings stays in place.
        /// </summary>
        public TapiSettings TapiSettings
        {
            get { return tapiSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", NotNullMessage);
                tapiSettings = value;
            }
        }

        public DishesSelectionMode DishesSelectionMode
        {
            get { return dishesSelectionMode; }
            set { dishesSelectionMode = value; }
        }

        public bool AllowChangeStatusSpecificDishByClickingName
        {
            get { return allowChangeStatusSpecificDishByClickingName; }
            set { allowChangeStatusSpecificDishByClickingName = value; }
        }

        /// <summary>
        /// Guarded: a null value throws ArgumentNullException with the shared message.
        /// </summary>
        public OrdermanSettings OrdermanSettings
        {
            get { return ordermanSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", NotNullMessage);
                ordermanSettings = value;
            }
        }

        /// <summary>
        /// Guarded: a null value throws ArgumentNullException with the shared message.
        /// </summary>
        public WaiterDebtSettings WaiterDebtSettings
        {
            get { return waiterDebtSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", NotNullMessage);
                waiterDebtSettings = value;
            }
        }

        public bool IncludeNdsInDishPrice
        {
            get { return includeNdsInDishPrice; }
            set { includeNdsInDishPrice = value; }
        }

        public bool IncomingInvoiceIsInvoiceRequired
        {
            get { return incomingInvoiceIsInvoiceRequired; }
            set { incomingInvoiceIsInvoiceRequired = value; }
        }

        public User SystemUser
        {
            get { return systemUser; }
            set { systemUser = value; }
        }

        /// <summary>
        /// The name ends in Setup, but the value returned is the CafeSessionSettings field. It is
        /// null until it is set here.
        /// </summary>
        public CafeSessionSettings CafeSessionSetup
        {
            get { return cafeSessionSetup; }
            set { cafeSessionSetup = value; }
        }

        public CafeSessionOperationalDayAdjustmentSetup CafeSessionOperationalDayAdjustmentSetup
        {
            get { return cafeSessionOperationalDayAdjustmentSetup; }
            set { cafeSessionOperationalDayAdjustmentSetup = value; }
        }

        public bool AllowProcessSalesDocumentsThatBringsToNegativeBalances
        {
            get { return allowProcessSalesDocumentsThatBringsToNegativeBalances; }
            set { allowProcessSalesDocumentsThatBringsToNegativeBalances = value; }
        }

        public bool RequirePrepayConfirmation
        {
            get { return requirePrepayConfirmation; }
            set { requirePrepayConfirmation = value; }
        }

        public DeliverySettings DeliverySettings
        {
            get { return deliverySettings; }
            set { deliverySettings = value; }
        }

        /// <summary>
        /// Non-null on a new instance because of its initializer. It becomes null only if null is
        /// assigned here.
        /// </summary>
        public string LoginScreenCustomerDisplayText
        {
            get { return loginScreenCustomerDisplayText; }
            set { loginScreenCustomerDisplayText = value; }
        }

        public bool ShouldPrintServiceChequeOnOrderStorno
        {
            get { return shouldPrintServiceChequeOnOrderStorno; }
            set { shouldPrintServiceChequeOnOrderStorno = value; }
        }

        public bool ShouldPrintServiceChequeOnPayInPayOut
        {
            get { return shouldPrintServiceChequeOnPayInPayOut; }
            set { shouldPrintServiceChequeOnPayInPayOut = value; }
        }

        /// <summary>
        /// The value is stored as text, so leading zeros or a plus sign would be kept exactly as
        /// written.
        /// </summary>
        public string CountryPhoneCode
        {
            get { return countryPhoneCode; }
            set { countryPhoneCode = value; }
        }

        /// <summary>
        /// There is no setter, so a replacement list cannot be assigned. To change the intervals,
        /// modify the returned list itself, for example with Clear and Add.
        /// </summary>
        public List<TimePeakInterval> TimePeakIntervals
        {
            get { return timePeakIntervals; }
        }

        public int BeforeTimePeakModeChangeIntervalSeconds
        {
            get { return beforeTimePeakModeChangeIntervalSeconds; }
            set { beforeTimePeakModeChangeIntervalSeconds = value; }
        }

        public int AutoServicePrintDelaySeconds
        {
            get { return autoServicePrintDelaySeconds; }
            set { autoServicePrintDelaySeconds = value; }
        }

        public int KitchenPrintDelaySeconds
        {
            get { return kitchenPrintDelaySeconds; }
            set { kitchenPrintDelaySeconds = value; }
        }

        /// <summary>
        /// There is no setter. Callers change the set through the returned reference, and duplicate
        /// adds are ignored by HashSet semantics.
        /// </summary>
        public HashSet<OverrideTaxCategory> OverrideTaxes
        {
            get { return overrideTaxes; }
        }

        public OrderTypeFillRequirements OrderTypeFillRequirements
        {
            get { return orderTypeFillRequirements; }
            set { orderTypeFillRequirements = value; }
        }

        public InputRequisitesType InputRequisitesType
        {
            get { return inputRequisitesType; }
            set { inputRequisitesType = value; }
        }

        public VatInvoiceNumberCounterResetPeriodType VatInvoiceNumberCounterResetPeriodType
        {
            get { return vatInvoiceNumberCounterResetPeriodType; }
            set { vatInvoiceNumberCounterResetPeriodType = value; }
        }

        public bool UseCashDrawersMapping
        {
            get { return useCashDrawersMapping; }
            set { useCashDrawersMapping = value; }
        }

        public bool NeverConfirmPermission
        {
            get { return neverConfirmPermission; }
            set { neverConfirmPermission = value; }
        }

        public CashFlowCategory DefaultCashFlowCategory
        {
            get { return defaultCashFlowCategory; }
            set { defaultCashFlowCategory = value; }
        }

        public CashFlowCategory PrepayCashFlowCategory
        {
            get { return prepayCashFlowCategory; }
            set { prepayCashFlowCategory = value; }
        }

        /// <summary>
        /// ReferenceEquals tests the reference itself, so an overloaded == or Equals on Account
        /// cannot affect whether null is detected. A null value throws and the current account is
        /// kept.
        /// </summary>
        public Account PrepayReturnAccount
        {
            get { return prepayReturnAccount; }
            set
            {
                if (ReferenceEquals(value, null))
                    throw new ArgumentNullException("value", NotNullMessage);
                prepayReturnAccount = value;
            }
        }

        /// <summary>
        /// Same ReferenceEquals guard as PrepayReturnAccount.
        /// </summary>
        public Account DefaultInvoiceRevenueAccount
        {
            get { return defaultInvoiceRevenueAccount; }
            set
            {
                if (ReferenceEquals(value, null))
                    throw new ArgumentNullException("value", NotNullMessage);
                defaultInvoiceRevenueAccount = value;
            }
        }

        /// <summary>
        /// Same ReferenceEquals guard: a null value throws before the field is written.
        /// </summary>
        public Account DefaultInvoiceAccountTo
        {
            get { return defaultInvoiceAccountTo; }
            set
            {
                if (ReferenceEquals(value, null))
                    throw new ArgumentNullException("value", NotNullMessage);
                defaultInvoiceAccountTo = value;
            }
        }

        public bool PrepayReturnInAnotherCafeSession
        {
            get { return prepayReturnInAnotherCafeSession; }
            set { prepayReturnInAnotherCafeSession = value; }
        }

        public bool DisplayWaiterRevenueByDishes
        {
            get { return displayWaiterRevenueByDishes; }
            set { displayWaiterRevenueByDishes = value; }
        }

        public bool EmployeeSalaryDepartmentsEnabled
        {
            get { return employeeSalaryDepartmentsEnabled; }
            set { employeeSalaryDepartmentsEnabled = value; }
        }

        public FractionalProductAmountMode FractionalProductAmountMode
        {
            get { return fractionalProductAmountMode; }
            set { fractionalProductAmountMode = value; }
        }

        public bool ClosePersonalSessionWithOrdersForbidden
        {
            get { return closePersonalSessionWithOrdersForbidden; }
            set { closePersonalSessionWithOrdersForbidden = value; }
        }

        public bool ShouldPrintServiceChequeOnOrderChangeTableOrItems
        {
            get { return shouldPrintServiceChequeOnOrderChangeTableOrItems; }
            set { shouldPrintServiceChequeOnOrderChangeTableOrItems = value; }
        }

        public bool EditOrderIfFullPrepay
        {
            get { return editOrderIfFullPrepay; }
            set { editOrderIfFullPrepay = value; }
        }

        public bool HideZeroMutexModifiers
        {
            get { return hideZeroMutexModifiers; }
            set { hideZeroMutexModifiers = value; }
        }

        public bool DisplayRelativeNumberOfModifiers
        {
            get { return displayRelativeNumberOfModifiers; }
            set { displayRelativeNumberOfModifiers = value; }
        }

        public bool PrintVatInvoice
        {
            get { return printVatInvoice; }
            set { printVatInvoice = value; }
        }

        /// <summary>
        /// Starts null, and no constructor assigns it.
        /// </summary>
        public decimal? MaxOpenPriceLimit
        {
            get { return maxOpenPriceLimit; }
            set { maxOpenPriceLimit = value; }
        }

        /// <summary>
        /// Non-nullable, unlike MaxOpenPriceLimit, so this setter cannot store null. Nothing here
        /// keeps it below the maximum.
        /// </summary>
        public decimal MinOpenPriceLimit
        {
            get { return minOpenPriceLimit; }
            set { minOpenPriceLimit = value; }
        }

        public bool UseEan128
        {
            get { return useEan128; }
            set { useEan128 = value; }
        }

        /// <summary>
        /// Set only through this property, because no constructor takes the value.
        /// </summary>
        public PluginValidationPolicyType PluginValidationPolicyLevel
        {
            get { return pluginValidationPolicyLevel; }
            set { pluginValidationPolicyLevel = value; }
        }
    }
}
