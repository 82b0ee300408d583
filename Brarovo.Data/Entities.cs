using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Information about corporation settings.
    /// 
    /// Settings which will be changed but was no included will be ignored (old values saved). But not included collections will be deleted completely.
    /// </summary>
    [DataClass("CorporationSettingsDto")]
    public class CorporationSettingsDto
    {
        /// <summary>
        /// Outer key is a Guid that selects the jur. person; the inner map holds one image change
        /// per official employee role. A null map leaves all these images as they are.
        /// </summary>
        private Dictionary<Guid, Dictionary<OfficialEmployeeRole, ImageChangeDto>> jurPersonsImageChanges;
        private ImageChangeDto corporationIcon;
        private ImageChangeDto corporationBackgroundImage;
        private List<ByValue<CorporatedEntity>> entities;
        private List<StoreInfo> stores;
        private Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> cookingMap;
        private List<ByValue<CookingPlaceType>> cookingPlaceTypes;
        private List<ByValue<ReplicationConfig>> replicationsConfigs;
        /// <summary>
        /// PeriodCloseTasksToSchedule and PeriodCloseTasksToRemove are separate lists. Nothing here
        /// checks that a task Guid is not in both, or not listed twice.
        /// </summary>
        private ICollection<DepartmentPeriodCloseTask> periodCloseTasksToSchedule;
        private ICollection<Guid> periodCloseTasksToRemove;
        private ICollection<ByValue<DocumentNumberingSettings>> documentNumberingSettings;
        private ICollection<DocumentNumberingAutoincrementValues> documentNumberingAutoincrementValues;
        private ByValue<NotificationConfiguration> notificationConfiguration;
        private List<Guid> budgetAccountsToDisableId;
        private ByValue<SalarySettings> salarySettings;
        /// <summary>
        /// Nullable so that null can mean "leave the stored flag unchanged", as for the other
        /// single-value settings.
        /// </summary>
        private bool? incomingInvoiceIsInvoiceRequired;
        private Account defaultInvoiceRevenueAccount;
        private Account defaultInvoiceAccountTo;
        private DistributionAlgorithmType defaultDistributionAlgorithm;
        private VatAccounting vatAccounting;

        /// <summary>
        /// Corporation icon change.
        /// If null is provided, the corporation icon is not changed.
        /// </summary>
        [CanBeNull]
        public ImageChangeDto CorporationIcon
        {
            get
            {
                return corporationIcon;
            }
            set
            {
                corporationIcon = value;
            }
        }

        /// <summary>
        /// Corporation background image change.
        /// If null is provided, the corporation icon is not changed.
        /// </summary>
        [CanBeNull]
        public ImageChangeDto CorporationBackgroundImage
        {
            get
            {
                return corporationBackgroundImage;
            }
            set
            {
                corporationBackgroundImage = value;
            }
        }

        /// <summary>
        /// List of all shop rights.
        /// </summary>
        [CanBeNull]
        public List<ByValue<CorporatedEntity>> Entities
        {
            get
            {
                return entities;
            }
            set
            {
                entities = value;
            }
        }

        /// <summary>
        /// List of all stores.
        /// </summary>
        [CanBeNull]
        public List<StoreInfo> Stores
        {
            get
            {
                return stores;
            }
            set
            {
                stores = value;
            }
        }

        /// <summary>
        /// Cooking places map to department.
        /// </summary>
        [CanBeNull]
        public Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> CookingMap
        {
            get
            {
                return cookingMap;
            }
            set
            {
                cookingMap = value;
            }
        }

        /// <summary>
        /// List of all cooking place types.
        /// </summary>
        [CanBeNull]
        public List<ByValue<CookingPlaceType>> CookingPlaceTypes
        {
            get
            {
                return cookingPlaceTypes;
            }
            set
            {
                cookingPlaceTypes = value;
            }
        }

        /// <summary>
        /// List of replication configurations.
        /// </summary>
        [CanBeNull]
        public List<ByValue<ReplicationConfig>> ReplicationsConfigs
        {
            get
            {
                return replicationsConfigs;
            }
            set
            {
                replicationsConfigs = value;
            }
        }

        /// <summary>
        /// List of tasks planned.
        /// </summary>
        [CanBeNull]
        public ICollection<DepartmentPeriodCloseTask> PeriodCloseTasksToSchedule
        {
            get
            {
                return periodCloseTasksToSchedule;
            }
            set
            {
                periodCloseTasksToSchedule = value;
            }
        }

        /// <summary>
        /// List of tasks to be removed.
        /// </summary>
        [CanBeNull]
        public ICollection<Guid> PeriodCloseTasksToRemove
        {
            get
            {
                return periodCloseTasksToRemove;
            }
            set
            {
                periodCloseTasksToRemove = value;
            }
        }

        /// <summary>
        /// The list of department numbering settings.
        /// </summary>
        [CanBeNull]
        public ICollection<ByValue<DocumentNumberingSettings>> DocumentNumberingSettings
        {
            get
            {
                return documentNumberingSettings;
            }
            set
            {
                documentNumberingSettings = value;
            }
        }

        /// <summary>
        /// The list of department numbering settings.
        /// </summary>
        [CanBeNull]
        public ICollection<DocumentNumberingAutoincrementValues> DocumentNumberingAutoincrementValues
        {
            get
            {
                return documentNumberingAutoincrementValues;
            }
            set
            {
                documentNumberingAutoincrementValues = value;
            }
        }

        /// <summary>
        /// notification
        /// </summary>
        [CanBeNull]
        public ByValue<NotificationConfiguration> NotificationConfiguration
        {
            get
            {
                return notificationConfiguration;
            }
            set
            {
                notificationConfiguration = value;
            }
        }

        /// <summary>
        /// budget accounts for which analytics should be disabled
        /// </summary>
        public List<Guid> BudgetAccountsToDisableId
        {
            get
            {
                return budgetAccountsToDisableId;
            }
            set
            {
                budgetAccountsToDisableId = value;
            }
        }

        /// <summary>
        /// salary settings
        /// </summary>
        [CanBeNull]
        public ByValue<SalarySettings> SalarySettings
        {
            get
            {
                return salarySettings;
            }
            set
            {
                salarySettings = value;
            }
        }

        /// <summary>
        /// Invoice need to be approved.
        /// </summary>
        [CanBeNull]
        public bool? IncomingInvoiceIsInvoiceRequired
        {
            get
            {
                return incomingInvoiceIsInvoiceRequired;
            }
            set
            {
                incomingInvoiceIsInvoiceRequired = value;
            }
        }

        /// <summary>
        /// default account for revenue
        /// </summary>
        [CanBeNull]
        public Account DefaultInvoiceRevenueAccount
        {
            get
            {
                return defaultInvoiceRevenueAccount;
            }
            set
            {
                defaultInvoiceRevenueAccount = value;
            }
        }

        /// <summary>
        /// default account for incoming documents
        /// </summary>
        [CanBeNull]
        public Account DefaultInvoiceAccountTo
        {
            get
            {
                return defaultInvoiceAccountTo;
            }
            set
            {
                defaultInvoiceAccountTo = value;
            }
        }

        /// <summary>
        /// Default base documents distribution algorithm.
        /// </summary>
        [CanBeNull]
        public DistributionAlgorithmType DefaultDistributionAlgorithm
        {
            get
            {
                return defaultDistributionAlgorithm;
            }
            set
            {
                defaultDistributionAlgorithm = value;
            }
        }

        /// <summary>
        /// Modes of VAT accounting.
        /// </summary>
        [CanBeNull]
        public VatAccounting VatAccounting
        {
            get
            {
                return vatAccounting;
            }
            set
            {
                vatAccounting = value;
            }
        }

        #region doesn't changed in corp. settings editor

        /// <summary>
        /// Jur. persons official employees image changes map.
        /// </summary>
        [CanBeNull]
        public Dictionary<Guid, Dictionary<OfficialEmployeeRole, ImageChangeDto>> JurPersonsImageChanges
        {
            get
            {
                return jurPersonsImageChanges;
            }
            set
            {
                jurPersonsImageChanges = value;
            }
        }

        /// <summary>
        /// Parameterless constructor for the data layer. Every field starts at its type default, so
        /// all collections are null and DefaultDistributionAlgorithm and VatAccounting are null.
        /// </summary>
        protected CorporationSettingsDto()
        {
        }

        /// <summary>
        /// Only the scalar settings and single-object changes can be set here. Every collection and
        /// map stays null, and by the rule in the class summary an omitted collection is deleted
        /// rather than kept. Callers must set each collection they want to keep through its
        /// property after construction.
        /// </summary>
        public CorporationSettingsDto(
            [CanBeNull] ImageChangeDto corporationIcon,
            [CanBeNull] ImageChangeDto corporationBackgroundImage, 
            [CanBeNull] ByValue<NotificationConfiguration> notificationConfiguration,
            [CanBeNull] ByValue<SalarySettings> salarySettings, 
            [CanBeNull] bool? incomingInvoiceIsInvoiceRequired,
            [CanBeNull] Account defaultInvoiceRevenueAccount, 
            [CanBeNull] Account defaultInvoiceAccountTo, 
            [CanBeNull] DistributionAlgorithmType defaultDistributionAlgorithm, 
            [CanBeNull] VatAccounting vatAccounting)
        {
            this.corporationIcon = corporationIcon;
            this.corporationBackgroundImage = corporationBackgroundImage;
            this.notificationConfiguration = notificationConfiguration;
            this.salarySettings = salarySettings;
            this.incomingInvoiceIsInvoiceRequired = incomingInvoiceIsInvoiceRequired;
            this.defaultInvoiceRevenueAccount = defaultInvoiceRevenueAccount;
            this.defaultInvoiceAccountTo = defaultInvoiceAccountTo;
            this.defaultDistributionAlgorithm = defaultDistributionAlgorithm;
            this.vatAccounting = vatAccounting;
        }
        #endregion
    }

    [DataClass("ImageChangeDto")]
    public class ImageChangeDto
    {
        private bool isDeleted;
        private string newImage;

        /// <summary>
        /// If true - means that images needs to be deleted.
        /// In this case NewImage must be null.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return isDeleted;
            }
            set
            {
                isDeleted = value;
            }
        }

        /// <summary>
        /// Represents the base64 encoded image if IsDeleted is false, or null otherwise.
        /// </summary>
        [CanBeNull]
        public string NewImage
        {
            get
            {
                return newImage;
            }
            set
            {
                newImage = value;
            }
        }

        /// <summary>
        /// Parameterless constructor for the data layer. IsDeleted is false and NewImage is null, a
        /// combination that the property comments do not allow for a real change.
        /// </summary>
        protected ImageChangeDto()
        {
        }

        /// <summary>
        /// The two arguments are not checked against each other. Passing isDeleted true with a
        /// non-null image, or false with a null image, is accepted here even though the property
        /// comments forbid it.
        /// </summary>
        public ImageChangeDto(bool isDeleted, [CanBeNull] string newImage)
        {
            IsDeleted = isDeleted;
            NewImage = newImage;
        }
    }

    /// <summary>
    /// A data structure, describing cashier session
    /// </summary>
    [DataClass("CashierSession")]
    public class CashierSession : Entity
    {
        private DateTime? started;
        private DateTime? closed;
        private User cashier;

        /// <summary>
        /// Cashier session start time.
        /// </summary>
        [CanBeNull]
        public DateTime? Started
        {
            get
            {
                return started;
            }
            set
            {
                started = value;
            }
        }

        /// <summary>
        /// Cashier session end time.
        /// If null - cashier session is active.
        /// </summary>
        [CanBeNull]
        public DateTime? Closed
        {
            get
            {
                return closed;
            }
            set
            {
                closed = value;
            }
        }

        /// <summary>
        /// Cashier session owner.
        /// </summary>
        [CanBeNull]
        public User Cashier
        {
            get
            {
                return cashier;
            }
            set
            {
                cashier = value;
            }
        }

        /// <summary>
        /// Parameterless constructor for the data layer. All fields stay null, and by the Closed
        /// rule such a session reads as active.
        /// </summary>
        protected CashierSession()
        {
        }

        /// <summary>
        /// Creates a new cashier session
		/// This constructor is called at entity reading from DataSource
        /// </summary>
        /// <param name="id">cashier session id</param>
        /// <param name="started">cashier session start time</param>
        /// <param name="closed">cashier session end time</param>
        /// <param name="cashier">cashier session owner</param>
        public CashierSession(Guid id, DateTime? started, DateTime? closed, User cashier) : base(id)
        {
            Started = started;
            Closed = closed;
            Cashier = cashier;
        }

        /// <summary>
        /// Started, Closed and Cashier stay null. A session built this way counts as active,
        /// because Closed is null.
        /// </summary>
        public CashierSession(Guid id) : base(id)
        {
        }
    }

    // BillTask and BuildCashResultTask are built in Brarovo.CashServer/Services/Data/AgentTasks,
    // the namespace the cash server names them in (the newer, fuller BillTask).
#if REPEAT_OF_AGENTTASKS_BILLTASK
    /// <summary>
    /// Данные запроса отправки чека на ККМ.
    /// </summary>
    [DataClass("BillTask")]
    public class BillTask : CashRegisterTask
    {
        /// <summary>
        /// Readonly with a getter only. Sales are added to the list that the constructor creates,
        /// and the list is never replaced, which keeps the NotNullField rule.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<ChequeSale> sales;
        private bool storno;
        private bool isCancellation;
        /// <summary>
        /// CancellingSaleNumber is only used when IsCancellation is true. When it is false, the
        /// value stays at its default.
        /// </summary>
        [HasDefaultValue]
        private int cancellingSaleNumber;
        [HasDefaultValue]
        private decimal? discount;
        [HasDefaultValue]
        private decimal? increase;
        [HasDefaultValue]
        private decimal? discountSum;
        [HasDefaultValue]
        private decimal? increaseSum;
        /// <summary>
        /// TableNumber is the printable table number and may be null. TableNum is a separate
        /// internal int with a default, so a bill without a table still has a TableNum.
        /// </summary>
        private string tableNumber;
        [HasDefaultValue]
        private int orderNum;
        [HasDefaultValue]
        private int tableNum;
        [HasDefaultValue]
        private bool printNds;
        [HasDefaultValue]
        private bool printArticle;
        private string textAfterCheque;
        private string textBeforeCheque;

        /// <summary>
        /// Продажи в чеке.
        /// </summary>
        public List<ChequeSale> Sales
        {
            get
            {
                return sales;
            }
        }

        /// <summary>
        /// If true - чек аннулирования.
        /// </summary>
        public bool Storno
        {
            get
            {
                return storno;
            }
            set
            {
                storno = value;
            }
        }

        /// <summary>
        /// Если true - чек отмены последней продажи (при сторно).
        /// </summary>
        public bool IsCancellation
        {
            get
            {
                return isCancellation;
            }
            set
            {
                isCancellation = value;
            }
        }

        /// <summary>
        /// Если isCancellation - то тут порядковый номер отменяемой продажи.
        /// </summary>
        public int CancellingSaleNumber
        {
            get
            {
                return cancellingSaleNumber;
            }
            set
            {
                cancellingSaleNumber = value;
            }
        }

        /// <summary>
        /// Общая сумма процентной скидки.
        /// </summary>
        public decimal? Discount
        {
            get
            {
                return discount;
            }
            set
            {
                discount = value;
            }
        }

        /// <summary>
        /// Общая сумма процентной накрутки.
        /// </summary>
        public decimal? Increase
        {
            get
            {
                return increase;
            }
            set
            {
                increase = value;
            }
        }

        /// <summary>
        /// Общая сумма процентной скидки из-за выбрасывания.
        /// </summary>
        public decimal? DiscountSum
        {
            get
            {
                return discountSum;
            }
            set
            {
                discountSum = value;
            }
        }

        /// <summary>
        /// Общая сумма процентной накрутки.
        /// </summary>
        public decimal? IncreaseSum
        {
            get
            {
                return increaseSum;
            }
            set
            {
                increaseSum = value;
            }
        }

        /// <summary>
        /// Номер стола или null, если у заказа стола нет.
        /// </summary>
        [CanBeNull]
        public string TableNumber
        {
            get
            {
                return tableNumber;
            }
            set
            {
                tableNumber = value;
            }
        }

        /// <summary>
        /// Номер заказа.
        /// </summary>
        public int OrderNum
        {
            get
            {
                return orderNum;
            }
            set
            {
                orderNum = value;
            }
        }

        /// <summary>
        /// Внутренний номер стола
        /// </summary>
        public int TableNum
        {
            get
            {
                return tableNum;
            }
            set
            {
                tableNum = value;
            }
        }

        /// <summary>
        /// Печатать ли НДС в чеке. Может быть true только если в компании указан ИНН.
        /// </summary>
        public bool PrintNds
        {
            get
            {
                return printNds;
            }
            set
            {
                printNds = value;
            }
        }

        /// <summary>
        /// Печатать ли номер блюда в чеке (левая колонка)
        /// </summary>
        public bool PrintArticle
        {
            get
            {
                return printArticle;
            }
            set
            {
                printArticle = value;
            }
        }

        /// <summary>
        /// Текст, печатаемый в чеке после заказа.
        /// </summary>
        [CanBeNull]
        public string TextAfterCheque
        {
            get
            {
                return textAfterCheque;
            }
            set
            {
                textAfterCheque = value;
            }
        }

        /// <summary>
        /// Текст, печатаемый в чеке до блюд и сумм.
        /// </summary>
        [CanBeNull]
        public string TextBeforeCheque
        {
            get
            {
                return textBeforeCheque;
            }
            set
            {
                textBeforeCheque = value;
            }
        }

        protected BillTask()
        {
            // Both BillTask constructors must set these same defaults. Discount and increase
            // fields start at zero, not null, even though their type allows null.
            sales = new List<ChequeSale>();
            Discount = 0;
            Increase = 0;
            DiscountSum = 0;
            IncreaseSum = 0;
        }

        /// <summary>
        /// Storno and IsCancellation are the only flags set here. The rest of the bill (sales,
        /// discounts, table and print options) is filled in afterwards through the properties.
        /// </summary>
        public BillTask(bool success, Guid? id, Guid? deviceId, bool storno, bool isCancellation)
            : base(success, id, deviceId)
        {
            sales = new List<ChequeSale>();
            Discount = 0;
            Increase = 0;
            DiscountSum = 0;
            IncreaseSum = 0;
            Storno = storno;
            IsCancellation = isCancellation;
        }
    }

    /// <summary>
    /// Результат получения отчета о последней сформированной справке о полном денежном расчете.
    /// </summary>
    [DataClass("BuildCashResultTask")]
    public class BuildCashResultTask : CashRegisterTask
    {
        /// <summary>
        /// This task type carries no fields of its own; its meaning comes from the type alone.
        /// </summary>
        protected BuildCashResultTask()
        {
        }

        public BuildCashResultTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
#endif

    /// <summary>
    /// Тип отчета с ккм.
    /// </summary>
    [DataClass("CashRegisterReportType")]
    [EnumClass]
    public class CashRegisterReportType
    {
        /// <summary>
        /// Instances are only created by these static fields, so reference equality is enough to
        /// compare report types.
        /// </summary>
        public static readonly CashRegisterReportType OFD_REGISTRATION = new CashRegisterReportType("OFD_REGISTRATION", 0);

        public static readonly CashRegisterReportType OFD_STATUS = new CashRegisterReportType("OFD_STATUS", 1);


        private readonly string __value;

        /// <summary>
        /// reportType is assigned here even though its field is declared further down the class. C#
        /// field order does not matter, so both static instances get their numbers:
        /// OFD_REGISTRATION is 0 and OFD_STATUS is 1.
        /// </summary>
        private CashRegisterReportType(string __value, int reportType)
        {
            this.__value = __value;
            this.reportType = reportType;
        }

        /// <summary>
        /// Matching is exact and case-sensitive against the names passed to the constructor, so
        /// ToString() output always parses back to the same instance. Any other string, including
        /// null, throws ArgumentException. A null input produces the message with nothing after the
        /// colon.
        /// </summary>
        public static CashRegisterReportType Parse(string value)
        {
            switch (value)
            {
                case "OFD_REGISTRATION":
                    return OFD_REGISTRATION;
                case "OFD_STATUS":
                    return OFD_STATUS;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// The symbolic name, the same text as ToString(). ReportType carries the numeric code
        /// instead.
        /// </summary>
        public string _Value
        {
            get
            {
                return __value;
            }
        }

        public override string ToString()
        {
            return __value;
        }

        private readonly int reportType;

        public int ReportType
        {
            get
            {
                return reportType;
            }
        }

        /// <summary>
        /// Builds a new array on every call, so a caller that changes the returned array cannot
        /// affect other callers or the static instances. The order of the array is the same as the
        /// order of the ReportType numbers.
        /// </summary>
        public static CashRegisterReportType[] VALUES
        {
            get
            {
                return new[]
                           {
                               OFD_REGISTRATION,
                               OFD_STATUS,
                           };
            }
        }
    }

    /// <summary>
    /// Данные команды отправки чека на ККМ.
    /// </summary>
    [DataClass("ChequeTask")]

    public partial class ChequeTask : Brarovo.CashServer.Services.Data.AgentTasks.BillTask
    {
        /// <summary>
        /// Not nullable, unlike the discount fields. A cheque always carries a cash amount, zero by
        /// default.
        /// </summary>
        [HasDefaultValue]
        private decimal cashPayment;
        /// <summary>
        /// Readonly with a getter only. Callers add card payments to this list instead of replacing
        /// it.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<ChequeCardPayment> cardPayments;
        [HasDefaultValue]
        private decimal? roundSum;
        // OrderId is BillTask's.
#if REPEAT_OF_AGENTTASKS_BILLTASK
        private Guid? orderId;
#endif
        [HasDefaultValue]
        private int billNumber;
        [HasDefaultValue]
        private bool isOfdElectronicChequeOnly;
        [HasDefaultValue]
        private string ofdPhoneNumber;
        [HasDefaultValue]
        private string ofdEmail;

        /// <summary>
        /// Сумма наличных денег, уплаченная.
        /// </summary>
        public decimal CashPayment
        {
            get
            {
                return cashPayment;
            }
            set
            {
                cashPayment = value;
            }
        }

        /// <summary>
        /// Идентификатор реквизита с напечатанной суммой безналичных денег, уплаченной.
        /// </summary>
        public List<ChequeCardPayment> CardPayments
        {
            get
            {
                return cardPayments;
            }
        }

        /// <summary>
        /// Сумма округления поля RoundSum, коллекции RoundSum.
        /// Эта сумма должна быть равна округлению всех сумм в RoundSum до копеек.
        /// Например, суммы - 10, 5.01, 3.9, 1. 10+5.01+3.9+1 = 19.91. Округлением до копеек будет 19.90.
        /// </summary>
        public decimal? RoundSum
        {
            get
            {
                return roundSum;
            }
            set
            {
                roundSum = value;
            }
        }

        // OrderId is BillTask's.
#if REPEAT_OF_AGENTTASKS_BILLTASK
        /// <summary>
        /// Идентификатор ресторанного заказа.
        /// </summary>
        public Guid? OrderId
        {
            get
            {
                return orderId;
            }
            set
            {
                orderId = value;
            }
        }
#endif

        /// <summary>
        /// BillNumber property.
        /// </summary>
        public int BillNumber
        {
            get
            {
                return billNumber;
            }
            set
            {
                billNumber = value;
            }
        }

        /// <summary>
        /// Печатать только электронный чек.
        /// </summary>
        public bool IsOfdElectronicChequeOnly
        {
            get
            {
                return isOfdElectronicChequeOnly;
            }
            set
            {
                isOfdElectronicChequeOnly = value;
            }
        }

        /// <summary>
        /// Номер телефона для отправки электронного чека.
        /// </summary>
        public string OfdPhoneNumber
        {
            get
            {
                return ofdPhoneNumber;
            }
            set
            {
                ofdPhoneNumber = value;
            }
        }

        /// <summary>
        /// Эл. почта для отправки электронного чека.
        /// </summary>
        public string OfdEmail
        {
            get
            {
                return ofdEmail;
            }
            set
            {
                ofdEmail = value;
            }
        }

        /// <summary>
        /// Every constructor of this class repeats these defaults. A new constructor must also
        /// create cardPayments, because the field is readonly and has no setter, and it is marked
        /// NotNullField.
        /// </summary>
        protected ChequeTask()
        {
            cardPayments = new List<ChequeCardPayment>();
            // RoundSum starts at zero, not null, so a cheque without rounding still carries a
            // value.
            RoundSum = 0;
            // The OFD contact fields start as non-null strings, not null, and are marked
            // HasDefaultValue.
            OfdPhoneNumber = "";
            OfdEmail = "";
        }

        public ChequeTask(bool success, Guid? id, Guid? deviceId, bool storno, bool isCancellation,
            decimal cashPayment,
            Guid? orderId)
            : base(success, id, deviceId, storno, isCancellation)
        {
            cardPayments = new List<ChequeCardPayment>();
            RoundSum = 0;
            OfdPhoneNumber = "";
            OfdEmail = "";
            CashPayment = cashPayment;
            OrderId = orderId;
        }

        /// <summary>
        /// Does not pass success, id or deviceId, so it uses the protected BillTask and
        /// CashRegisterTask constructors. Storno and IsCancellation therefore stay false, and the
        /// base fields keep whatever the parameterless base constructors give.
        /// </summary>
        public ChequeTask(decimal cashPayment)
        {
            cardPayments = new List<ChequeCardPayment>();
            RoundSum = 0;
            OfdPhoneNumber = "";
            OfdEmail = "";
            CashPayment = cashPayment;
        }
    }

    /// <summary>
    /// Данные запроса переводa ККП в "экономичный" режим.
    /// </summary>
    [DataClass("CustomerDisplayIdleTask")]
    public class CustomerDisplayIdleTask : CashRegisterTask
    {
        private int timeToIdleMillis;

        /// <summary>
        /// Задержка перед переводом ККП в "экономичный" режим. Если = 0 - перевод осуществляется сразу. Отрицательные
        /// значения недопустимы, если будет задержка отрицательная - перевод будет произведён сразу
        /// </summary>
        public int TimeToIdleMillis
        {
            get
            {
                return timeToIdleMillis;
            }
            set
            {
                timeToIdleMillis = value;
            }
        }

        protected CustomerDisplayIdleTask()
        {
        }

        /// <summary>
        /// The value is stored as given. A negative delay is not rejected or clamped here.
        /// </summary>
        public CustomerDisplayIdleTask(bool success, Guid? id, Guid? deviceId, int timeToIdleMillis)
            : base(success, id, deviceId)
        {
            this.timeToIdleMillis = timeToIdleMillis;
        }
    }

    /// <summary>
    /// Данные запроса на вывод информационного сообщения на индикатор ККП.
    /// </summary>
    [DataClass("CustomerDisplayTextTask")]
    public class CustomerDisplayTextTask : CashRegisterTask
    {
        /// <summary>
        /// Максимальное время отображения сообщения на ККП, после которого его можно будет стереть новым сообщением.
        /// 0 - любое сообщение может очищать уже выведенное, отрицательные значения не поддерживаются, если будет передано
        /// отрицательное значение для времени - будет применено значение по умолчанию (0)
        /// </summary>
        private int maxShowTimeMillis;

        /// <summary>
        /// Текст отображаемый в верхней строке индикатора в левой части
        /// </summary>
        private string topLeft;

        /// <summary>
        /// Текст отображаемый в верхней строке индикатора в правой части
        /// </summary>
        private string topRight;

        /// <summary>
        /// Текст отображаемый в нижней строке индикатора в левой части
        /// </summary>
        private string bottomLeft;

        /// <summary>
        /// Текст отображаемый в нижней строке индикатора в правой части
        /// </summary>
        private string bottomRight;

        /// <summary>
        /// Максимальное время отображения сообщения на ККП, после которого его можно будет стереть новым сообщением.
        /// 0 - любое сообщение может очищать уже выведенное, отрицательные значения не поддерживаются, если будет передано
        /// отрицательное значение для времени - будет применено значение по умолчанию (0)
        /// Default value: 0
        /// </summary>
        public int MaxShowTimeMillis
        {
            get
            {
                return maxShowTimeMillis;
            }
            set
            {
                maxShowTimeMillis = value;
            }
        }

        /// <summary>
        /// Текст отображаемый в верхней строке индикатора в левой части
        /// </summary>
        [CanBeNull]
        public string TopLeft
        {
            get
            {
                return topLeft;
            }
            set
            {
                topLeft = value;
            }
        }

        /// <summary>
        /// Текст отображаемый в верхней строке индикатора в правой части
        /// </summary>
        [CanBeNull]
        public string TopRight
        {
            get
            {
                return topRight;
            }
            set
            {
                topRight = value;
            }
        }

        /// <summary>
        /// Текст отображаемый в нижней строке индикатора в левой части
        /// </summary>
        [CanBeNull]
        public string BottomLeft
        {
            get
            {
                return bottomLeft;
            }
            set
            {
                bottomLeft = value;
            }
        }

        /// <summary>
        /// Текст отображаемый в нижней строке индикатора в правой части
        /// </summary>
        [CanBeNull]
        public string BottomRight
        {
            get
            {
                return bottomRight;
            }
            set
            {
                bottomRight = value;
            }
        }

        protected CustomerDisplayTextTask()
        {
        }

        /// <summary>
        /// maxShowTimeMillis is stored as given, so a negative value reaches the device unchanged.
        /// Any of the four text parts may be null.
        /// </summary>
        public CustomerDisplayTextTask(bool success, Guid? id, Guid? deviceId, int maxShowTimeMillis, string topLeft,
            string topRight, string bottomLeft, string bottomRight)
            : base(success, id, deviceId)
        {
            this.maxShowTimeMillis = maxShowTimeMillis;
            this.topLeft = topLeft;
            this.topRight = topRight;
            this.bottomLeft = bottomLeft;
            this.bottomRight = bottomRight;
        }
    }

    /// <summary>
    /// Данные запроса открытия денежного ящика.
    /// </summary>
    [DataClass("OpenDrawerTask")]
    public class OpenDrawerTask : CashRegisterTask
    {
        protected OpenDrawerTask()
        {
        }

        /// <summary>
        /// Like BuildCashResultTask, this type carries no fields of its own; its meaning comes from
        /// the type alone.
        /// </summary>
        public OpenDrawerTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }

    /// <summary>
    /// Данные запроса внесения наличных в кассу.
    /// </summary>
    [DataClass("PayInTask")]
    public class PayInTask : CashRegisterTask
    {
        private decimal? sum;

        /// <summary>
        /// Сумма вносимых наличных.
        /// Если = null, то используется сумма из настроек ККМ.
        /// </summary>
        [CanBeNull]
        public decimal? Sum
        {
            get
            {
                return sum;
            }
            set
            {
                sum = value;
            }
        }

        protected PayInTask()
        {
        }

        /// <summary>
        /// A null sum is passed through unchanged. It means the amount from the cash register
        /// settings is used, not zero.
        /// </summary>
        public PayInTask(bool success, Guid? id, Guid? deviceId, decimal? sum)
            : base(success, id, deviceId)
        {
            Sum = sum;
        }
    }

    /// <summary>
    /// Данные запроса выемки наличных из кассы.
    /// </summary>
    [DataClass("PayOutTask")]
    public class PayOutTask : CashRegisterTask
    {
        private decimal? sum;

        /// <summary>
        /// Сумма выплачиваемых наличных.
        /// Если = null, то используется сумма из настроек ККМ.
        /// </summary>
        [CanBeNull]
        public decimal? Sum
        {
            get
            {
                return sum;
            }
            set
            {
                sum = value;
            }
        }

        protected PayOutTask()
        {
        }

        /// <summary>
        /// As with PayInTask, a null sum means the amount from the cash register settings is used.
        /// Zero is a different value.
        /// </summary>
        public PayOutTask(bool success, Guid? id, Guid? deviceId, decimal? sum)
            : base(success, id, deviceId)
        {
            Sum = sum;
        }
    }

    /// <summary>
    /// Данные запроса на печать фискального отчета.
    /// </summary>
    [DataClass("PrintReportTask")]
    public class PrintReportTask : CashRegisterTask
    {
        private CashRegisterReportType reportType;

        /// <summary>
        /// Тип отчета.
        /// </summary>
        public CashRegisterReportType ReportType
        {
            get
            {
                return reportType;
            }
            set
            {
                reportType = value;
            }
        }

        protected PrintReportTask()
        {
        }

        /// <summary>
        /// reportType is not checked for null here. A task built through the protected constructor
        /// also has a null ReportType until it is set.
        /// </summary>
        public PrintReportTask(bool success, Guid? id, Guid? deviceId, CashRegisterReportType reportType)
            : base(success, id, deviceId)
        {
            ReportType = reportType;
        }
    }

    /// <summary>
    /// Данные запроса печати Z-отчета и, при необходимости, печати ЭКЛЗ отчета.
    /// </summary>
    [DataClass("ZReportTask")]
    public class ZReportTask : CashRegisterTask
    {
        private bool printEklzReport;

        /// <summary>
        /// True - печатать С отчет и ЭКЛЗ, false - только С отчет.
        /// </summary>
        public bool PrintEklzReport
        {
            get
            {
                return printEklzReport;
            }
            set
            {
                printEklzReport = value;
            }
        }

        protected ZReportTask()
        {
        }

        /// <summary>
        /// The flag only chooses whether the EKLZ report is printed as well. The Z report itself is
        /// always requested.
        /// </summary>
        public ZReportTask(bool success, Guid? id, Guid? deviceId, bool printEklzReport)
            : base(success, id, deviceId)
        {
            PrintEklzReport = printEklzReport;
        }
    }
}
