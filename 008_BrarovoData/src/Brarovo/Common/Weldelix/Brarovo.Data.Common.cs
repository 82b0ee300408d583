/*
 * Declares shared contracts for the Brarovo code: enums whose explicit numbers fix each member's
 * value, an ISynchronizer and IEndSynchronizer pair built around BeginInvoke, factory-style
 * interfaces in Brarovo.Configuration with one overload per device settings or device type class,
 * and delegates for asynchronous results, errors and warnings. No member here holds state or
 * logic; behavior lives in the implementers. Every DataClass attribute shown passes the type's own
 * name as a string literal, so renaming one of these types leaves that string to be changed by
 * hand.
 */
namespace Brarovo.Common.Weldelix {
    
    
    /// <summary>
    /// STATUS_CARD
    /// </summary>
    public enum WeldelixCustomerCardStatus {
        
        /// <summary>
        /// Customer card is suitable for registration
        /// </summary>
        NotRegistered = 0,
        
        /// <summary>
        /// Customer card is active
        /// </summary>
        Active = 1,
        
        /// <summary>
        /// Customer account is suspended
        /// </summary>
        Suspended = 2,
        
        /// <summary>
        /// Customer account is cancelled
        /// </summary>
        Cancelled = 3,
        
        /// <summary>
        /// Customer account was changed
        /// </summary>
        Changed = 4,
        
        /// <summary>
        /// Customer account is expired
        /// </summary>
        OutOfDate = 5,
        
        /// <summary>
        /// Customer account is locked (card securerity)
        /// </summary>
        Blocked = 6,
        
        /// <summary>
        /// Customer account is authorized
        /// </summary>
        Authorized = 7,
    }
    
    /// <summary>
    /// Numbering has gaps: 1 to 47 run in order, Generic and SvcUnhandled are negative, and
    /// Unknown, ConnectionError and InvalidUriProtocol form a separate block from 200. No member is
    /// 0, so default(WeldelixServiceError), which an unassigned field of this type holds, has no
    /// name, and Enum.IsDefined returns false for it.
    /// </summary>
    public enum WeldelixServiceError {
        
        /// <summary>
        /// Uninitialized is 1 rather than 0, so a zero-initialized value does not read as
        /// Uninitialized.
        /// </summary>
        Uninitialized = 1,
        
        AuthenticationError = 2,
        
        AuthorizationError = 3,
        
        GeneralError = 4,
        
        DatabaseError = 5,
        
        DatabaseConnectError = 6,
        
        ItemExists = 7,
        
        InvalidCard = 8,
        
        /// <summary>
        /// A cast such as (WeldelixServiceError)9 yields InvalidPin, so these numbers have to stay
        /// fixed for any code that converts integers to this enum.
        /// </summary>
        InvalidPin = 9,
        
        ExpiredCard = 10,
        
        ActiveCard = 11,
        
        InactiveCard = 12,
        
        StoppedCard = 13,
        
        CanceledCard = 14,
        
        InsufficientBalance = 15,
        
        InvalidMerchant = 16,
        
        MaxAmountError = 17,
        
        DataNotFound = 18,
        
        InvalidLocation = 19,
        
        InvalidTerminal = 20,
        
        InvalidUser = 21,
        
        InvalidPassword = 22,
        
        InvalidGroup = 23,
        
        InvalidOperation = 24,
        
        NonReloadableCard = 25,
        
        InvalidProgram = 26,
        
        TooMuchData = 27,
        
        InvalidParam = 28,
        
        MinAmountError = 29,
        
        CustomerLoginExists = 30,
        
        CustomerRegistered = 31,
        
        CustomerPassportRegistered = 32,
        
        CardNotRegistered = 33,
        
        CardRegistered = 34,
        
        CardRegisteredAnotherLogin = 35,
        
        CardAssigned = 36,
        
        OperationDelayed = 37,
        
        AmountStepError = 38,
        
        InvalidTraceNumber = 39,
        
        InvalidShift = 40,
        
        InvalidDistributor = 41,
        
        AuthorizedCard = 42,
        
        NotAuthorizedCard = 43,
        
        InvalidAuthorization = 44,
        
        InvalidAuthorizationAmount = 45,
        
        RedeemLimitError = 46,
        
        AuthDelayError = 47,
        
        /// <summary>
        /// Generic (-1) and SvcUnhandled (-2) are the only negative members; a check such as value
        /// &gt; 0 excludes them along with the unnamed 0.
        /// </summary>
        Generic = -1,
        
        SvcUnhandled = -2,
        
        /// <summary>
        /// Unknown, ConnectionError and InvalidUriProtocol sit at 200 to 202, apart from the 1 to
        /// 47 run, so a range test on 1..47 does not include them.
        /// </summary>
        Unknown = 200,
        
        ConnectionError = 201,
        
        InvalidUriProtocol = 202,
    }
}

namespace Brarovo.Common {
    
    
    /// <summary>
    /// This is the handle returned by both ISynchronizer.BeginInvoke overloads. WaitForEnd is its
    /// only member, so waiting on a begun call is all the handle offers.
    /// </summary>
    public interface IEndSynchronizer {
        
        void WaitForEnd();
    }
    
    /// <summary>
    /// Members are distinct bits that combine with |, so Bold | Underline is 5. Regular is 0, the
    /// empty set, so a test for Regular has to use equality rather than a bit mask.
    /// </summary>
    [System.Flags]
    public enum BrarovoFontStyle {
        
        Regular = 0,
        
        Bold = 1,
        
        Italic = 2,
        
        Underline = 4,
        
        Strikeout = 8,
    }
    
    /// <summary>
    /// Measurement unit for BrarovoFontStyle sizes and similar values; the numeric values are
    /// stored, so existing members keep their numbers.
    /// </summary>
    public enum BrarovoGraphicsUnit {
        
        World = 0,
        
        Display = 1,
        
        Pixel = 2,
        
        Point = 3,
        
        Inch = 4,
        
        Document = 5,
        
        Millimeter = 6,
    }
    
    /// <summary>
    /// InvokeRequired is read-only on the interface. The two BeginInvoke overloads differ only in
    /// the trailing params array, and each returns an IEndSynchronizer for the call it begins.
    /// </summary>
    public interface ISynchronizer {
        
        Brarovo.Common.IEndSynchronizer BeginInvoke(System.Delegate handler, object arg);
        
        /// <summary>
        /// A call that passes only handler and arg binds to the two-parameter overload above,
        /// because C# prefers a method applicable in normal form over one that is applicable only
        /// in expanded form. Passing one or more extra values selects this overload.
        /// </summary>
        Brarovo.Common.IEndSynchronizer BeginInvoke(System.Delegate handler, object arg, params object[] outArgs);
        
        bool InvokeRequired {
            get;
        }
    }
}

namespace Brarovo.Configuration {
    
    
    /// <summary>
    /// There is one Create overload per driver or device settings class, each also taking a
    /// PreviousDeviceSettings and returning an IValidator. C# picks the overload by the
    /// compile-time type of the settings argument, so a caller holding the value as object or as
    /// another type without a matching overload gets a compile error.
    /// </summary>
    public interface IConfigPageCreator {
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.PortWriterDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.OPOSPrinterDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.ShtrihDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.PrimFRDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.AzimuthPrimDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.AzimuthFnPrimDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.PilotFP410KDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.Maria301DriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.ArtSoftFiscalRegisterDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.SparkDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.SparkFnDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.DatecsDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.AtolDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.IcsDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.IksSpsDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.PosnetDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.HrsDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.PosnetThermalDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.PiritDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.PiritFnDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.BrioFisFm32DriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.AlposAf01DriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.EmpirijaDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.OPOSRegisterDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.UnisystemDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.CashServerDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.FV2029Settings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.OposCustomerDisplaySettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.WeldelixSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.VirtualWeldelixSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.PulsarSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.HoistSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.VirtualDeviceSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.MercuryDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.Mercury130DriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.ScaleDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.PowerDeviceDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.CashDrawerDriverSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
        
        /// <summary>
        /// Every implementer has to supply every overload in this list, so adding an overload for a
        /// new settings class means adding the method in each implementing class too.
        /// </summary>
        Brarovo.Framework.Common.IValidator Create(Brarovo.Data.ExternalDeviceSettings s, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings);
    }
    
    /// <summary>
    /// There are seven Create overloads, one each for the printer, cash register, card processing,
    /// customer display, scale, power and cash drawer device-type classes. They return void, so any
    /// result stays inside the implementer. IEntityListenerSubscriber takes the same seven classes.
    /// </summary>
    public interface IDeviceListCreator {
        
        void Create(Brarovo.Data.PrinterDeviceType deviceType);
        
        void Create(Brarovo.Data.CashRegisterDeviceType deviceType);
        
        void Create(Brarovo.Data.CardProcessingDeviceType deviceType);
        
        void Create(Brarovo.Data.CustomerDisplayDeviceType deviceType);
        
        void Create(Brarovo.Data.ScaleDeviceType deviceType);
        
        void Create(Brarovo.Data.PowerDeviceType deviceType);
        
        void Create(Brarovo.Data.CashDrawerDeviceType deviceType);
    }
}

namespace Brarovo.Data {
    
    
    /// <summary>
    /// The enum has no Flags attribute, so BOTH is its own value 2, not a bit union of BANQUET and
    /// PLAIN.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("ChequeReportOrderType")]
    public enum ChequeReportOrderType {
        
        BANQUET = 0,
        
        PLAIN = 1,
        
        BOTH = 2,
    }
    
    /// <summary>
    /// Константа состояния превращения отказов в коррекции
    /// 0 - разрешает, 1 - запрещают, 2 - состояние неизвестно (не надо учитывать этот фактор), 3 - проверка отключена в конфиге
    /// </summary>
    [Brarovo.Framework.Data.DataClass("CheckExchange")]
    public enum CheckExchange {
        
        ALLOWED = 0,
        
        NOT_ALLOWED = 1,
        
        UNKNOWN = 2,
        
        CHECK_DISABLED = 3,
    }
    
    [Brarovo.Framework.Data.DataClass("BudgetPlanNodeType")]
    public enum BudgetPlanNodeType {
        
        GROUP = 0,
        
        ACCOUNT = 1,
        
        MONTHLY_INCOME = 2,
        
        MONTHLY_CHEQUES_NUM = 3,
        
        MONTHLY_AVERAGE_CHEQUE = 4,
    }
    
    [Brarovo.Framework.Data.DataClass("BudgetPlanItemValueType")]
    public enum BudgetPlanItemValueType {
        
        ABSOLUTE = 0,
        
        PERCENT = 1,
        
        AUTOMATIC = 2,
    }
    
    /// <summary>
    /// UNKNOWN is 0, so a zero-initialized BarcodeKind reads as UNKNOWN until it is assigned.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("BarcodeKind")]
    public enum BarcodeKind {
        
        UNKNOWN = 0,
        
        GTIN = 1,
        
        NTIN = 2,
    }
    
    [Brarovo.Framework.Data.DataClass("AssemblyChartVersionCompatibility")]
    public enum AssemblyChartVersionCompatibility {
        
        V_5_0 = 0,
        
        V_7_0 = 1,
    }
    
    /// <summary>
    /// OK is 0, and SELF_REFERENCE and CYCLIC_REFERENCE are separate nonzero results, so a test for
    /// status != OK covers both.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("AssemblyChartSaveStatus")]
    public enum AssemblyChartSaveStatus {
        
        OK = 0,
        
        SELF_REFERENCE = 1,
        
        CYCLIC_REFERENCE = 2,
    }
    
    [Brarovo.Framework.Data.DataClass("AccountingTransactionPartType")]
    public enum AccountingTransactionPartType {
        
        ACCOUNT = 0,
        
        STORE = 1,
        
        STORE_COST_AFFECTED = 2,
        
        COUNTERAGENT = 3,
        
        ANY = 4,
    }
    
    public delegate void AgentCallBack(Brarovo.Data.AgentPostResult agentResult);
    
    /// <summary>
    /// DriverType comes from a Flags enum, so a single driver can report more than one kind at once
    /// through this one property.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("AgentDriver")]
    public interface AgentDriver {
        
        string Name {
            get;
        }
        
        string Description {
            get;
        }
        
        string AgentModel {
            get;
        }
        
        Brarovo.Data.AgentDriverType DriverType {
            get;
        }
        
        bool IsObsolete {
            get;
        }
    }
    
    /// <summary>
    /// Agent (1) and Front (2) are bits, so Agent | Front is 3. Virtual is 0, the no-bits value,
    /// and HasFlag(Virtual) returns true for every value, so Virtual has to be tested with
    /// equality.
    /// </summary>
    [System.Flags]
    public enum AgentDriverType {
        
        Virtual = 0,
        
        Agent = 1,
        
        Front = 2,
    }
    
    /// <summary>
    /// Each Visit overload takes one request or result kind and returns a ServerResponse. C#
    /// chooses among them by the argument's compile-time type, and a new kind needs a new overload
    /// here and in every implementer.
    /// </summary>
    public interface AgentRequestVisitor {
        
        ServerResponse Visit(AgentGetTask request);
        
        ServerResponse Visit(AgentOkResult result);
        
        ServerResponse Visit(AgentErrorResult result);
        
        ServerResponse Visit(AgentDeviceMessage result);
    }
    
    [Brarovo.Framework.Data.DataClass("BackupMode")]
    public enum BackupMode {
        
        MANUAL = 0,
        
        AUTOMATIC = 1,
    }
    
    [Brarovo.Framework.Data.DataClass("BackupTimerSchedule")]
    public enum BackupTimerSchedule {
        
        ONE_PER_DAY = 0,
        
        ONE_PER_WEEK = 1,
        
        NEVER = 2,
    }
    
    public delegate void AsyncErrorHandler(bool error, System.Exception exception);
    
    /// <summary>
    /// Callers can pass values one by one, as handler(a, b), or as a single object[]. A lone null
    /// argument arrives as a null array, not as an array holding null.
    /// </summary>
    public delegate void AsyncResultHandler(params object[] values);
    
    /// <summary>
    /// The in modifier makes T contravariant, so an AsyncResultHandler&lt;object&gt; can be
    /// assigned where an AsyncResultHandler&lt;string&gt; is expected.
    /// </summary>
    public delegate void AsyncResultHandler<in T>(T result);
    
    public delegate bool AsyncWarningHandler(Brarovo.Data.BrarovoServiceException exception);
    
    [Brarovo.Framework.Data.DataClass("CalcStrategy")]
    public enum CalcStrategy {
        
        PERCENT = 0,
        
        ABSOLUTE = 1,
        
        RATE = 2,
        
        BASE = 3,
    }
    
    [Brarovo.Framework.Data.DataClass("CardTransactionType")]
    public enum CardTransactionType {
        
        ACTIVATION = 0,
        
        WRITEOFF = 1,
        
        BLOCK = 2,
        
        UNBLOCK = 3,
        
        CANCEL = 4,
        
        REPLENISHMENT = 5,
        
        STORNO = 6,
        
        AUTH = 7,
        
        CANCELAUTH = 8,
    }
    
    [Brarovo.Framework.Data.DataClass("CashRegisterConnectingStatus")]
    public enum CashRegisterConnectingStatus {
        
        CONNECTED = 0,
        
        WAIT_CONNECTING = 1,
        
        DISCONNECTED = 2,
        
        WAIT_DISCONNECTION = 3,
    }
    
    [Brarovo.Framework.Data.DataClass("ClosedSessionStatus")]
    public enum ClosedSessionStatus {
        
        UNACCEPTED = 0,
        
        ACCEPTED = 1,
        
        HASWARNINGS = 2,
    }
    
    [Brarovo.Framework.Data.DataClass("ClosedSessionTransactionGroup")]
    public enum ClosedSessionTransactionGroup {
        
        CARD = 0,
        
        CREDIT = 1,
        
        PAYOUT = 2,
        
        PAYIN = 3,
    }
    
    /// <summary>
    /// Every member carries an explicit number, 0 through 14 with no gaps, so reordering these
    /// lines changes no stored value.
    /// </summary>
    [Brarovo.Framework.Data.DataClass("ColumnType")]
    public enum ColumnType {
        
        STRING = 0,
        
        ENUM = 1,
        
        ID = 2,
        
        ID_STRING = 3,
        
        MONEY = 4,
        
        AMOUNT = 5,
        
        PERCENT = 6,
        
        INTEGER = 7,
        
        DATETIME = 8,
        
        DATE = 9,
        
        DATE_WITH_DAY = 10,
        
        MONTH = 11,
        
        OBJECT = 12,
        
        YEAR = 13,
        
        DURATION_IN_SECONDS = 14,
    }
}
