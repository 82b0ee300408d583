namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("PulsarOperationData")]        
    public partial class PulsarOperationData
    {
        /// <summary>
        /// All amounts and timestamps in this record are kept as strings exactly as they are
        /// carried. Nothing here parses them, so format and precision depend on whoever fills them,
        /// and no arithmetic should be done on them without parsing first.
        /// </summary>
        private string sum;
    
        private string currencyCode;
    
        private string cardNumber;
    
        private string cardExpiryDate;
    
        private string authorizationCode;
    
        private string hostDateTime;
    
        private string hostResponseCode;
    
        /// <summary>
        /// The identifiers and codes below are nullable ints, so a missing value stays distinct
        /// from 0.
        /// </summary>
        private System.Nullable<int> hostTransactionId;
    
        private string referenceNumber;
    
        private string terminalDateTime;
    
        private string terminalId;
    
        private System.Nullable<int> terminalTransactionId;
    
        private System.Nullable<int> transactionId;
    
        private System.Nullable<int> operationCode;
    
        private System.Nullable<int> originalOperationCode;
    
        private System.Nullable<int> status;
    
        private string textResponse;
    
        private System.Nullable<int> pinCodingMode;
    
        private string receiptData;
    
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
            "because it is intended for RPC purposes only.")]        
        public PulsarOperationData()
        {
        }
        
        /// <summary>
        /// Arguments are stored in the order listed, with no checks. Null strings and null ints
        /// pass through unchanged.
        /// </summary>
        public PulsarOperationData(string sum, string currencyCode, string cardNumber, string cardExpiryDate, string authorizationCode, string hostDateTime, string hostResponseCode, System.Nullable<int> hostTransactionId, string referenceNumber, string terminalDateTime, string terminalId, System.Nullable<int> terminalTransactionId, System.Nullable<int> transactionId, System.Nullable<int> operationCode, System.Nullable<int> originalOperationCode, System.Nullable<int> status, string textResponse, System.Nullable<int> pinCodingMode, string receiptData)
        {
            this.sum = sum;
            this.currencyCode = currencyCode;
            this.cardNumber = cardNumber;
            this.cardExpiryDate = cardExpiryDate;
            this.authorizationCode = authorizationCode;
            this.hostDateTime = hostDateTime;
            this.hostResponseCode = hostResponseCode;
            this.hostTransactionId = hostTransactionId;
            this.referenceNumber = referenceNumber;
            this.terminalDateTime = terminalDateTime;
            this.terminalId = terminalId;
            this.terminalTransactionId = terminalTransactionId;
            this.transactionId = transactionId;
            this.operationCode = operationCode;
            this.originalOperationCode = originalOperationCode;
            this.status = status;
            this.textResponse = textResponse;
            this.pinCodingMode = pinCodingMode;
            this.receiptData = receiptData;
        }
        
        public string Sum
        {
            get
            {
                return this.sum;
            }
            set
            {
                this.sum = value;
            }
        }
        
        public string CurrencyCode
        {
            get
            {
                return this.currencyCode;
            }
            set
            {
                this.currencyCode = value;
            }
        }
        
        public string CardNumber
        {
            get
            {
                return this.cardNumber;
            }
            set
            {
                this.cardNumber = value;
            }
        }
        
        public string CardExpiryDate
        {
            get
            {
                return this.cardExpiryDate;
            }
            set
            {
                this.cardExpiryDate = value;
            }
        }
        
        public string AuthorizationCode
        {
            get
            {
                return this.authorizationCode;
            }
            set
            {
                this.authorizationCode = value;
            }
        }
        
        public string HostDateTime
        {
            get
            {
                return this.hostDateTime;
            }
            set
            {
                this.hostDateTime = value;
            }
        }
        
        public string HostResponseCode
        {
            get
            {
                return this.hostResponseCode;
            }
            set
            {
                this.hostResponseCode = value;
            }
        }
        
        public System.Nullable<int> HostTransactionId
        {
            get
            {
                return this.hostTransactionId;
            }
            set
            {
                this.hostTransactionId = value;
            }
        }
        
        public string ReferenceNumber
        {
            get
            {
                return this.referenceNumber;
            }
            set
            {
                this.referenceNumber = value;
            }
        }
        
        public string TerminalDateTime
        {
            get
            {
                return this.terminalDateTime;
            }
            set
            {
                this.terminalDateTime = value;
            }
        }
        
        public string TerminalId
        {
            get
            {
                return this.terminalId;
            }
            set
            {
                this.terminalId = value;
            }
        }
        
        public System.Nullable<int> TerminalTransactionId
        {
            get
            {
                return this.terminalTransactionId;
            }
            set
            {
                this.terminalTransactionId = value;
            }
        }
        
        public System.Nullable<int> TransactionId
        {
            get
            {
                return this.transactionId;
            }
            set
            {
                this.transactionId = value;
            }
        }
        
        public System.Nullable<int> OperationCode
        {
            get
            {
                return this.operationCode;
            }
            set
            {
                this.operationCode = value;
            }
        }
        
        public System.Nullable<int> OriginalOperationCode
        {
            get
            {
                return this.originalOperationCode;
            }
            set
            {
                this.originalOperationCode = value;
            }
        }
        
        public System.Nullable<int> Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }
        
        public string TextResponse
        {
            get
            {
                return this.textResponse;
            }
            set
            {
                this.textResponse = value;
            }
        }
        
        public System.Nullable<int> PinCodingMode
        {
            get
            {
                return this.pinCodingMode;
            }
            set
            {
                this.pinCodingMode = value;
            }
        }
        
        public string ReceiptData
        {
            get
            {
                return this.receiptData;
            }
            set
            {
                this.receiptData = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarOperationResult")]        
    public partial class PulsarOperationResult : AgentOkDeviceResult
    {
        private PulsarOperationData operationData;
    
        /// <summary>
        /// Protected parameterless constructor: outside code must build the result through the full
        /// constructor, while derived and framework code can still create an empty instance.
        /// </summary>
        protected PulsarOperationResult()
        {
        }
        
        /// <summary>
        /// The first eight arguments go straight to the base result. Only OperationData belongs to
        /// this class, and it may be null.
        /// </summary>
        public PulsarOperationResult(System.Nullable<System.Guid> agentId, long localTime, string name, System.Nullable<System.Guid> taskId, bool success, string message, bool warnings, System.Nullable<System.Guid> deviceId, PulsarOperationData operationData) : 
                base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.operationData = operationData;
        }
        
        public PulsarOperationData OperationData
        {
            get
            {
                return this.operationData;
            }
            set
            {
                this.operationData = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarPayOutTask")]        
    public partial class PulsarPayOutTask : PulsarTask
    {
        /// <summary>
        /// This transaction id is a non-nullable int, while the matching ids in PulsarOperationData
        /// are nullable. A task therefore always carries a number, with 0 when it is not set.
        /// </summary>
        private int transactionId;
    
        private PulsarTerminalSettings terminalSettings;
    
        /// <summary>
        /// The amount is a string, the same as Sum in PulsarOperationData, and it is passed on
        /// without parsing.
        /// </summary>
        private string sum;
    
        protected PulsarPayOutTask()
        {
        }
        
        public PulsarPayOutTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, int transactionId, PulsarTerminalSettings terminalSettings, string sum) : 
                base(success, id, deviceId)
        {
            this.transactionId = transactionId;
            this.terminalSettings = terminalSettings;
            this.sum = sum;
        }
        
        public int TransactionId
        {
            get
            {
                return this.transactionId;
            }
            set
            {
                this.transactionId = value;
            }
        }
        
        public PulsarTerminalSettings TerminalSettings
        {
            get
            {
                return this.terminalSettings;
            }
            set
            {
                this.terminalSettings = value;
            }
        }
        
        public string Sum
        {
            get
            {
                return this.sum;
            }
            set
            {
                this.sum = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarPaymentItem")]        
    public partial class PulsarPaymentItem : CardPaymentItem
    {
        /// <summary>
        /// Adds no fields of its own. It exists so that the payment item has its own data class
        /// name, and it relies on the base class for all state.
        /// </summary>
        protected PulsarPaymentItem()
        {
        }
        
        public PulsarPaymentItem(System.Guid id, PaymentItemStatus status, PaymentType type, bool prepay, System.Nullable<decimal> amount, bool rollBackOnFinish, System.Nullable<System.Guid> counteragentId, AuthCardInfo cardInfo, CardTransaction transaction, Cheque cheque) : 
                base(id, status, type, prepay, amount, rollBackOnFinish, counteragentId, cardInfo, transaction, cheque)
        {
        }
        
        public PulsarPaymentItem(System.Guid id) : 
                base(id)
        {
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarSettings")]        
    public partial class PulsarSettings : DeviceSettings
    {
        private string currencyCode;
    
        /// <summary>
        /// The timeouts are ints with no unit stated here. A value of 0 is simply stored, with no
        /// check and no default.
        /// </summary>
        private int operationTimeout;
    
        private int verifyTimeout;
    
        private string serverAddress;
    
        private int serverPort;
    
        protected PulsarSettings()
        {
        }
        
        /// <summary>
        /// The first argument is handed to the base settings. The rest are stored as given, without
        /// range checks on the port or the timeouts.
        /// </summary>
        public PulsarSettings(string javaDevice, string currencyCode, int operationTimeout, int verifyTimeout, string serverAddress, int serverPort) : 
                base(javaDevice)
        {
            this.currencyCode = currencyCode;
            this.operationTimeout = operationTimeout;
            this.verifyTimeout = verifyTimeout;
            this.serverAddress = serverAddress;
            this.serverPort = serverPort;
        }
        
        public string CurrencyCode
        {
            get
            {
                return this.currencyCode;
            }
            set
            {
                this.currencyCode = value;
            }
        }
        
        public int OperationTimeout
        {
            get
            {
                return this.operationTimeout;
            }
            set
            {
                this.operationTimeout = value;
            }
        }
        
        public int VerifyTimeout
        {
            get
            {
                return this.verifyTimeout;
            }
            set
            {
                this.verifyTimeout = value;
            }
        }
        
        public string ServerAddress
        {
            get
            {
                return this.serverAddress;
            }
            set
            {
                this.serverAddress = value;
            }
        }
        
        public int ServerPort
        {
            get
            {
                return this.serverPort;
            }
            set
            {
                this.serverPort = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarTask")]        
    public partial class PulsarTask : AgentTask
    {
        protected PulsarTask()
        {
        }
        
        /// <summary>
        /// Base for all terminal tasks. It only forwards to AgentTask and adds no state.
        /// </summary>
        public PulsarTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId) : 
                base(success, id, deviceId)
        {
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarTerminalSettings")]        
    public partial class PulsarTerminalSettings
    {
        private string controlAddress;
    
        private int controlPort;
    
        private int controlTimeout;
    
        private string terminalId;
    
        /// <summary>
        /// The serial port number and baud rate are stored as plain ints with no validation. 0 is a
        /// possible stored value.
        /// </summary>
        private int comPort;
    
        private int baudRate;
    
        /// <summary>
        /// The parameterless constructor is protected, so callers must supply all six values
        /// through the public constructor.
        /// </summary>
        protected PulsarTerminalSettings()
        {
        }
        
        public PulsarTerminalSettings(string controlAddress, int controlPort, int controlTimeout, string terminalId, int comPort, int baudRate)
        {
            this.controlAddress = controlAddress;
            this.controlPort = controlPort;
            this.controlTimeout = controlTimeout;
            this.terminalId = terminalId;
            this.comPort = comPort;
            this.baudRate = baudRate;
        }
        
        public string ControlAddress
        {
            get
            {
                return this.controlAddress;
            }
            set
            {
                this.controlAddress = value;
            }
        }
        
        public int ControlPort
        {
            get
            {
                return this.controlPort;
            }
            set
            {
                this.controlPort = value;
            }
        }
        
        public int ControlTimeout
        {
            get
            {
                return this.controlTimeout;
            }
            set
            {
                this.controlTimeout = value;
            }
        }
        
        public string TerminalId
        {
            get
            {
                return this.terminalId;
            }
            set
            {
                this.terminalId = value;
            }
        }
        
        public int ComPort
        {
            get
            {
                return this.comPort;
            }
            set
            {
                this.comPort = value;
            }
        }
        
        public int BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarTestTask")]        
    public partial class PulsarTestTask : PulsarTask
    {
        private PulsarTerminalSettings terminalSettings;
    
        protected PulsarTestTask()
        {
        }
        
        /// <summary>
        /// A test task carries only terminal settings, and they may be null.
        /// </summary>
        public PulsarTestTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, PulsarTerminalSettings terminalSettings) : 
                base(success, id, deviceId)
        {
            this.terminalSettings = terminalSettings;
        }
        
        public PulsarTerminalSettings TerminalSettings
        {
            get
            {
                return this.terminalSettings;
            }
            set
            {
                this.terminalSettings = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarUploadOperationTask")]        
    public partial class PulsarUploadOperationTask : PulsarTask
    {
        private PulsarOperationData operationData;
    
        protected PulsarUploadOperationTask()
        {
        }
        
        /// <summary>
        /// The upload task carries the operation data and no terminal settings or transaction id of
        /// its own.
        /// </summary>
        public PulsarUploadOperationTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, PulsarOperationData operationData) : 
                base(success, id, deviceId)
        {
            this.operationData = operationData;
        }
        
        public PulsarOperationData OperationData
        {
            get
            {
                return this.operationData;
            }
            set
            {
                this.operationData = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarVerifyCheque")]        
    public partial class PulsarVerifyCheque : Cheque
    {
        /// <summary>
        /// Reconciliation cheque. Parameters and HostParameters use the same shape, so the two sets
        /// of totals can be compared field by field.
        /// </summary>
        private string terminalName;
    
        private string bankBillHeader;
    
        private string userName;
    
        private PulsarVerifyParameters parameters;
    
        private PulsarVerifyParameters hostParameters;
    
        private string errorMessage;
    
        protected PulsarVerifyCheque()
        {
        }
        
        /// <summary>
        /// Stores the arguments without checks. Either parameter set may be null.
        /// </summary>
        public PulsarVerifyCheque(string terminalName, string bankBillHeader, string userName, PulsarVerifyParameters parameters, PulsarVerifyParameters hostParameters, string errorMessage)
        {
            this.terminalName = terminalName;
            this.bankBillHeader = bankBillHeader;
            this.userName = userName;
            this.parameters = parameters;
            this.hostParameters = hostParameters;
            this.errorMessage = errorMessage;
        }
        
        public string TerminalName
        {
            get
            {
                return this.terminalName;
            }
            set
            {
                this.terminalName = value;
            }
        }
        
        public string BankBillHeader
        {
            get
            {
                return this.bankBillHeader;
            }
            set
            {
                this.bankBillHeader = value;
            }
        }
        
        public string UserName
        {
            get
            {
                return this.userName;
            }
            set
            {
                this.userName = value;
            }
        }
        
        public PulsarVerifyParameters Parameters
        {
            get
            {
                return this.parameters;
            }
            set
            {
                this.parameters = value;
            }
        }
        
        public PulsarVerifyParameters HostParameters
        {
            get
            {
                return this.hostParameters;
            }
            set
            {
                this.hostParameters = value;
            }
        }
        
        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
            set
            {
                this.errorMessage = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarVerifyParameters")]        
    public partial class PulsarVerifyParameters
    {
        /// <summary>
        /// Every total and count is a string. Counts are not ints here, so summing or comparing
        /// them needs parsing first.
        /// </summary>
        private string debitSum;
    
        private string debitCount;
    
        private string creditSum;
    
        private string creditCount;
    
        private string voidDebitSum;
    
        private string voidDebitCount;
    
        private string voidCreditSum;
    
        private string voidCreditCount;
    
        protected PulsarVerifyParameters()
        {
        }
        
        public PulsarVerifyParameters(string debitSum, string debitCount, string creditSum, string creditCount, string voidDebitSum, string voidDebitCount, string voidCreditSum, string voidCreditCount)
        {
            this.debitSum = debitSum;
            this.debitCount = debitCount;
            this.creditSum = creditSum;
            this.creditCount = creditCount;
            this.voidDebitSum = voidDebitSum;
            this.voidDebitCount = voidDebitCount;
            this.voidCreditSum = voidCreditSum;
            this.voidCreditCount = voidCreditCount;
        }
        
        public string DebitSum
        {
            get
            {
                return this.debitSum;
            }
            set
            {
                this.debitSum = value;
            }
        }
        
        public string DebitCount
        {
            get
            {
                return this.debitCount;
            }
            set
            {
                this.debitCount = value;
            }
        }
        
        public string CreditSum
        {
            get
            {
                return this.creditSum;
            }
            set
            {
                this.creditSum = value;
            }
        }
        
        public string CreditCount
        {
            get
            {
                return this.creditCount;
            }
            set
            {
                this.creditCount = value;
            }
        }
        
        public string VoidDebitSum
        {
            get
            {
                return this.voidDebitSum;
            }
            set
            {
                this.voidDebitSum = value;
            }
        }
        
        public string VoidDebitCount
        {
            get
            {
                return this.voidDebitCount;
            }
            set
            {
                this.voidDebitCount = value;
            }
        }
        
        public string VoidCreditSum
        {
            get
            {
                return this.voidCreditSum;
            }
            set
            {
                this.voidCreditSum = value;
            }
        }
        
        public string VoidCreditCount
        {
            get
            {
                return this.voidCreditCount;
            }
            set
            {
                this.voidCreditCount = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarVerifySummaryResult")]        
    public partial class PulsarVerifySummaryResult : AgentOkDeviceResult
    {
        /// <summary>
        /// Status is a non-nullable int in this result, while PulsarOperationData uses a nullable
        /// Status.
        /// </summary>
        private int status;
    
        private PulsarVerifyParameters parameters;
    
        protected PulsarVerifySummaryResult()
        {
        }
        
        public PulsarVerifySummaryResult(System.Nullable<System.Guid> agentId, long localTime, string name, System.Nullable<System.Guid> taskId, bool success, string message, bool warnings, System.Nullable<System.Guid> deviceId, int status, PulsarVerifyParameters parameters) : 
                base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.status = status;
            this.parameters = parameters;
        }
        
        public int Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }
        
        public PulsarVerifyParameters Parameters
        {
            get
            {
                return this.parameters;
            }
            set
            {
                this.parameters = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarVerifySummaryTask")]        
    public partial class PulsarVerifySummaryTask : PulsarTask
    {
        private int transactionId;
    
        private PulsarTerminalSettings terminalSettings;
    
        private PulsarVerifyParameters parameters;
    
        protected PulsarVerifySummaryTask()
        {
        }
        
        /// <summary>
        /// Carries the totals to compare, along with the terminal settings, and passes the first
        /// three arguments to PulsarTask.
        /// </summary>
        public PulsarVerifySummaryTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, int transactionId, PulsarTerminalSettings terminalSettings, PulsarVerifyParameters parameters) : 
                base(success, id, deviceId)
        {
            this.transactionId = transactionId;
            this.terminalSettings = terminalSettings;
            this.parameters = parameters;
        }
        
        public int TransactionId
        {
            get
            {
                return this.transactionId;
            }
            set
            {
                this.transactionId = value;
            }
        }
        
        public PulsarTerminalSettings TerminalSettings
        {
            get
            {
                return this.terminalSettings;
            }
            set
            {
                this.terminalSettings = value;
            }
        }
        
        public PulsarVerifyParameters Parameters
        {
            get
            {
                return this.parameters;
            }
            set
            {
                this.parameters = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarVerifyTask")]        
    public partial class PulsarVerifyTask : PulsarTask
    {
        private int transactionId;
    
        private PulsarTerminalSettings terminalSettings;
    
        protected PulsarVerifyTask()
        {
        }
        
        /// <summary>
        /// Same shape as PulsarPayOutTask without the amount.
        /// </summary>
        public PulsarVerifyTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, int transactionId, PulsarTerminalSettings terminalSettings) : 
                base(success, id, deviceId)
        {
            this.transactionId = transactionId;
            this.terminalSettings = terminalSettings;
        }
        
        public int TransactionId
        {
            get
            {
                return this.transactionId;
            }
            set
            {
                this.transactionId = value;
            }
        }
        
        public PulsarTerminalSettings TerminalSettings
        {
            get
            {
                return this.terminalSettings;
            }
            set
            {
                this.terminalSettings = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("PulsarVoidOperationTask")]        
    public partial class PulsarVoidOperationTask : PulsarTask
    {
        private int transactionId;
    
        private PulsarTerminalSettings terminalSettings;
    
        private PulsarOperationData operationData;
    
        protected PulsarVoidOperationTask()
        {
        }
        
        /// <summary>
        /// A void carries the earlier operation's data together with a new transaction id, and both
        /// are stored as given.
        /// </summary>
        public PulsarVoidOperationTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, int transactionId, PulsarTerminalSettings terminalSettings, PulsarOperationData operationData) : 
                base(success, id, deviceId)
        {
            this.transactionId = transactionId;
            this.terminalSettings = terminalSettings;
            this.operationData = operationData;
        }
        
        public int TransactionId
        {
            get
            {
                return this.transactionId;
            }
            set
            {
                this.transactionId = value;
            }
        }
        
        public PulsarTerminalSettings TerminalSettings
        {
            get
            {
                return this.terminalSettings;
            }
            set
            {
                this.terminalSettings = value;
            }
        }
        
        public PulsarOperationData OperationData
        {
            get
            {
                return this.operationData;
            }
            set
            {
                this.operationData = value;
            }
        }
    }
    // The classes below are built from 008's single-type files (same members; for the drivers, 008's versions with the AgentDriver members): this copy stays out of the build.
#if REPEAT_OF_008_SINGLE_TYPE_FILES
    
    [Brarovo.Framework.Data.DataClassAttribute("SbrfCardTransaction")]        
    public partial class SbrfCardTransaction : CardTransaction
    {
        /// <summary>
        /// Date and time are kept as two separate strings, exactly as received, and are not
        /// combined into a DateTime.
        /// </summary>
        private string trxDate;
    
        private string trxTime;
    
        private string termNum;
    
        private string authCode;
    
        private string rrn;
    
        private string cardName;
    
        private System.Nullable<int> cardType;
    
        private string clientCard;
    
        /// <summary>
        /// The constructor is obsolete and intended for RPC only. Fields left unset by it stay
        /// null.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
            "because it is intended for RPC purposes only.")]        
        public SbrfCardTransaction()
        {
        }
        
        /// <summary>
        /// This constructor forwards only the base transaction fields. The Sbrf-specific strings
        /// and CardType start as null and must be set through their properties.
        /// </summary>
        public SbrfCardTransaction(System.Guid id, DepartmentEntity department, System.DateTime date, PaymentSystem paymentSystem, CardTransactionType type, System.Nullable<decimal> sum, System.Nullable<bool> executed, System.Nullable<bool> accepted, System.Nullable<bool> verified, System.Nullable<System.Guid> originalTransactionId) : 
                base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
        {
        }
        
        /// <summary>
        /// The minimal form needs only an id and a date. Everything else, base and derived, is left
        /// at its default.
        /// </summary>
        public SbrfCardTransaction(System.Guid id, System.DateTime date) : 
                base(id, date)
        {
        }
        
        public string TrxDate
        {
            get
            {
                return this.trxDate;
            }
            set
            {
                this.trxDate = value;
            }
        }
        
        public string TrxTime
        {
            get
            {
                return this.trxTime;
            }
            set
            {
                this.trxTime = value;
            }
        }
        
        public string TermNum
        {
            get
            {
                return this.termNum;
            }
            set
            {
                this.termNum = value;
            }
        }
        
        public string AuthCode
        {
            get
            {
                return this.authCode;
            }
            set
            {
                this.authCode = value;
            }
        }
        
        public string Rrn
        {
            get
            {
                return this.rrn;
            }
            set
            {
                this.rrn = value;
            }
        }
        
        public string CardName
        {
            get
            {
                return this.cardName;
            }
            set
            {
                this.cardName = value;
            }
        }
        
        public System.Nullable<int> CardType
        {
            get
            {
                return this.cardType;
            }
            set
            {
                this.cardType = value;
            }
        }
        
        public string ClientCard
        {
            get
            {
                return this.clientCard;
            }
            set
            {
                this.clientCard = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("SmartSaleDriver")]        
    public partial class SmartSaleDriver : CardProcessingDriver
    {
        private PulsarSettings settings;
    
        private PulsarTerminalSettings terminalSettings;
    
        private PointOfSale pointOfSale;
    
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
            "because it is intended for RPC purposes only.")]        
        public SmartSaleDriver()
        {
        }
        
        /// <summary>
        /// The device goes to the base driver. The two settings objects and the point of sale are
        /// kept as separate references and are not copied.
        /// </summary>
        public SmartSaleDriver(CardProcessingDevice device, PulsarSettings settings, PulsarTerminalSettings terminalSettings, PointOfSale pointOfSale) : 
                base(device)
        {
            this.settings = settings;
            this.terminalSettings = terminalSettings;
            this.pointOfSale = pointOfSale;
        }
        
        public PulsarSettings Settings
        {
            get
            {
                return this.settings;
            }
            set
            {
                this.settings = value;
            }
        }
        
        public PulsarTerminalSettings TerminalSettings
        {
            get
            {
                return this.terminalSettings;
            }
            set
            {
                this.terminalSettings = value;
            }
        }
        
        public PointOfSale PointOfSale
        {
            get
            {
                return this.pointOfSale;
            }
            set
            {
                this.pointOfSale = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("TrposCardTransaction")]        
    public partial class TrposCardTransaction : CardTransaction
    {
        /// <summary>
        /// These are nullable ints, so a missing number stays distinct from 0.
        /// </summary>
        private System.Nullable<int> ecrNumber;
    
        private System.Nullable<int> ecrReceiptNumber;
    
        private System.Nullable<int> invoiceNumber;
    
        private string rrn;
    
        private string issuerName;
    
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
            "because it is intended for RPC purposes only.")]        
        public TrposCardTransaction()
        {
        }
        
        /// <summary>
        /// As with SbrfCardTransaction, the Trpos-specific fields are not constructor arguments and
        /// start as null.
        /// </summary>
        public TrposCardTransaction(System.Guid id, DepartmentEntity department, System.DateTime date, PaymentSystem paymentSystem, CardTransactionType type, System.Nullable<decimal> sum, System.Nullable<bool> executed, System.Nullable<bool> accepted, System.Nullable<bool> verified, System.Nullable<System.Guid> originalTransactionId) : 
                base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
        {
        }
        
        public TrposCardTransaction(System.Guid id, System.DateTime date) : 
                base(id, date)
        {
        }
        
        public System.Nullable<int> EcrNumber
        {
            get
            {
                return this.ecrNumber;
            }
            set
            {
                this.ecrNumber = value;
            }
        }
        
        public System.Nullable<int> EcrReceiptNumber
        {
            get
            {
                return this.ecrReceiptNumber;
            }
            set
            {
                this.ecrReceiptNumber = value;
            }
        }
        
        public System.Nullable<int> InvoiceNumber
        {
            get
            {
                return this.invoiceNumber;
            }
            set
            {
                this.invoiceNumber = value;
            }
        }
        
        public string Rrn
        {
            get
            {
                return this.rrn;
            }
            set
            {
                this.rrn = value;
            }
        }
        
        public string IssuerName
        {
            get
            {
                return this.issuerName;
            }
            set
            {
                this.issuerName = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("TrposDriver")]        
    public partial class TrposDriver : CardProcessingDriver
    {
        private CardSystemMapping cardSystemMapping;
    
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
            "because it is intended for RPC purposes only.")]        
        public TrposDriver()
        {
        }
        
        /// <summary>
        /// The device goes to the base driver, and the mapping is stored by reference.
        /// </summary>
        public TrposDriver(CardProcessingDevice device, CardSystemMapping cardSystemMapping) : 
                base(device)
        {
            this.cardSystemMapping = cardSystemMapping;
        }
        
        public CardSystemMapping CardSystemMapping
        {
            get
            {
                return this.cardSystemMapping;
            }
            set
            {
                this.cardSystemMapping = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.RootEntityAttribute()]        
    [Brarovo.Framework.Data.DataClassAttribute("CashDrawerDevice")]        
    public partial class CashDrawerDevice : AgentDevice, ICashDrawerCommonTask
    {
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, " +
            "because it is intended for RPC purposes only.")]        
        public CashDrawerDevice()
        {
        }
        
        /// <summary>
        /// The full form binds the device to an agent and a driver. agentId may be null.
        /// </summary>
        public CashDrawerDevice(System.Guid id, LocalizableValue name, System.Nullable<System.Guid> agentId, AgentDriver driver) : 
                base(id, name, agentId, driver)
        {
        }
        
        /// <summary>
        /// The short form leaves the agent and driver unset.
        /// </summary>
        public CashDrawerDevice(System.Guid id, LocalizableValue name) : 
                base(id, name)
        {
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("CashDrawerDeviceDriver")]        
    public abstract partial class CashDrawerDeviceDriver : AgentDriver
    {
        protected CashDrawerDeviceDriver()
        {
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("CashDrawerHolder")]        
    public partial class CashDrawerHolder
    {
        /// <summary>
        /// No constructor is declared, so the compiler supplies a public parameterless one, and
        /// both fields start at their defaults: a null device and rank 0.
        /// </summary>
        private CashDrawerDevice cashDrawerDevice;
    
        /// <summary>
        /// The rank defaults to 0, so holders that are never ranked all share the same value.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]        
        private int rank;
        
        public CashDrawerDevice CashDrawerDevice
        {
            get
            {
                return this.cashDrawerDevice;
            }
            set
            {
                this.cashDrawerDevice = value;
            }
        }
        
        public int Rank
        {
            get
            {
                return this.rank;
            }
            set
            {
                this.rank = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("CashDrawerRegisterTask")]        
    public partial class CashDrawerRegisterTask : AgentTask
    {
        protected CashDrawerRegisterTask()
        {
        }
        
        public CashDrawerRegisterTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId) : 
                base(success, id, deviceId)
        {
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("CashDrawerResult")]        
    public partial class CashDrawerResult : AgentOkDeviceResult
    {
        /// <summary>
        /// Health and IsOpened are independent flags. A drawer can be reported open while it is
        /// unhealthy.
        /// </summary>
        private bool health;
    
        private bool isOpened;
    
        protected CashDrawerResult()
        {
        }
        
        public CashDrawerResult(System.Nullable<System.Guid> agentId, long localTime, string name, System.Nullable<System.Guid> taskId, bool success, string message, bool warnings, System.Nullable<System.Guid> deviceId, bool health, bool isOpened) : 
                base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.health = health;
            this.isOpened = isOpened;
        }
        
        public bool Health
        {
            get
            {
                return this.health;
            }
            set
            {
                this.health = value;
            }
        }
        
        public bool IsOpened
        {
            get
            {
                return this.isOpened;
            }
            set
            {
                this.isOpened = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("CheckCashDrawerTask")]        
    public partial class CheckCashDrawerTask : CashDrawerRegisterTask
    {
        protected CheckCashDrawerTask()
        {
        }
        
        public CheckCashDrawerTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId) : 
                base(success, id, deviceId)
        {
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("OpenCashDrawerTask")]        
    public partial class OpenCashDrawerTask : CashDrawerRegisterTask
    {
        protected OpenCashDrawerTask()
        {
        }
        
        public OpenCashDrawerTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId) : 
                base(success, id, deviceId)
        {
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("OpenDrawerResult")]        
    public partial class OpenDrawerResult : AgentOkDeviceResult
    {
        /// <summary>
        /// This flag is separate from the base success flag passed in the constructor, and the two
        /// are stored independently.
        /// </summary>
        private bool result;
    
        protected OpenDrawerResult()
        {
        }
        
        public OpenDrawerResult(System.Nullable<System.Guid> agentId, long localTime, string name, System.Nullable<System.Guid> taskId, bool success, string message, bool warnings, System.Nullable<System.Guid> deviceId, bool result) : 
                base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.result = result;
        }
        
        public bool Result
        {
            get
            {
                return this.result;
            }
            set
            {
                this.result = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("OPOSCashDrawerDriver")]        
    public partial class OPOSCashDrawerDriver : CashDrawerDeviceDriver
    {
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("SessionCloseInfo")]        
    public partial class SessionCloseInfo
    {
        private SessionCloseParameters closeParameters;
    
        /// <summary>
        /// Nullable, so an unknown book cash amount stays distinct from 0.
        /// </summary>
        private System.Nullable<decimal> bookCash;
    
        private System.Nullable<System.DateTime> date;
    
        /// <summary>
        /// The list is created here and is readonly, so PenaltyOrBonuses is never null. With no
        /// entries it reads as an empty list, and callers add or remove items in place.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]        
        private readonly System.Collections.Generic.List<Brarovo.Data.CounteragentTransaction> penaltyOrBonuses = new System.Collections.Generic.List<Brarovo.Data.CounteragentTransaction>();
    
        protected SessionCloseInfo()
        {
        }
        
        /// <summary>
        /// The penalty and bonus list is not a constructor argument. It always starts empty and is
        /// filled afterwards.
        /// </summary>
        public SessionCloseInfo(SessionCloseParameters closeParameters, System.Nullable<decimal> bookCash, System.Nullable<System.DateTime> date)
        {
            this.closeParameters = closeParameters;
            this.bookCash = bookCash;
            this.date = date;
        }
        
        public SessionCloseParameters CloseParameters
        {
            get
            {
                return this.closeParameters;
            }
            set
            {
                this.closeParameters = value;
            }
        }
        
        public System.Nullable<decimal> BookCash
        {
            get
            {
                return this.bookCash;
            }
            set
            {
                this.bookCash = value;
            }
        }
        
        /// <summary>
        /// Getter only: the list identity is fixed for the lifetime of the object, and only its
        /// contents change.
        /// </summary>
        public System.Collections.Generic.List<Brarovo.Data.CounteragentTransaction> PenaltyOrBonuses
        {
            get
            {
                return this.penaltyOrBonuses;
            }
        }
        
        public System.Nullable<System.DateTime> Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("SessionCloseParameters")]        
    public partial class SessionCloseParameters
    {
        /// <summary>
        /// Nullable, so "not entered" stays distinct from a taking of 0.
        /// </summary>
        private System.Nullable<decimal> cashTaking;
    
        /// <summary>
        /// Unlike the neighbouring amounts, this one is not nullable. An unset value is 0, not
        /// "unknown", and that cannot be told apart from a real zero rest.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]        
        private decimal cashRest;
    
        private System.Nullable<decimal> cashRestPrior;
    
        private AuthData auth;
    
        private User loggedUser;
    
        protected SessionCloseParameters()
        {
        }
        
        /// <summary>
        /// Stores all five values as given. Null amounts remain null and are not treated as 0.
        /// </summary>
        public SessionCloseParameters(System.Nullable<decimal> cashTaking, decimal cashRest, System.Nullable<decimal> cashRestPrior, AuthData auth, User loggedUser)
        {
            this.cashTaking = cashTaking;
            this.cashRest = cashRest;
            this.cashRestPrior = cashRestPrior;
            this.auth = auth;
            this.loggedUser = loggedUser;
        }
        
        /// <summary>
        /// This shorter constructor sets only the rest amount. CashTaking, CashRestPrior, Auth and
        /// LoggedUser stay null, so readers must handle their absence.
        /// </summary>
        public SessionCloseParameters(decimal cashRest)
        {
            this.cashRest = cashRest;
        }
        
        public System.Nullable<decimal> CashTaking
        {
            get
            {
                return this.cashTaking;
            }
            set
            {
                this.cashTaking = value;
            }
        }
        
        public decimal CashRest
        {
            get
            {
                return this.cashRest;
            }
            set
            {
                this.cashRest = value;
            }
        }
        
        public System.Nullable<decimal> CashRestPrior
        {
            get
            {
                return this.cashRestPrior;
            }
            set
            {
                this.cashRestPrior = value;
            }
        }
        
        public AuthData Auth
        {
            get
            {
                return this.auth;
            }
            set
            {
                this.auth = value;
            }
        }
        
        public User LoggedUser
        {
            get
            {
                return this.loggedUser;
            }
            set
            {
                this.loggedUser = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.DataClassAttribute("SessionRotation")]        
    public partial class SessionRotation
    {
        private User cashier;
    
        private User prevCashier;
    
        private System.Nullable<System.DateTime> date;
    
        protected SessionRotation()
        {
        }
        
        public SessionRotation(User cashier, User prevCashier, System.Nullable<System.DateTime> date)
        {
            this.cashier = cashier;
            this.prevCashier = prevCashier;
            this.date = date;
        }
        
        public User Cashier
        {
            get
            {
                return this.cashier;
            }
            set
            {
                this.cashier = value;
            }
        }
        
        public User PrevCashier
        {
            get
            {
                return this.prevCashier;
            }
            set
            {
                this.prevCashier = value;
            }
        }
        
        public System.Nullable<System.DateTime> Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
            }
        }
    }
    
    [Brarovo.Framework.Data.RootEntityAttribute()]        
    [Brarovo.Framework.Data.DataClassAttribute("OrderCustomerPersistentBuffer")]        
    public partial class OrderCustomerPersistentBuffer : Brarovo.Framework.Data.PersistedEntity
    {
        /// <summary>
        /// The buffer's map is created once, here, and is readonly with a getter only. It is
        /// therefore never null, and callers change its contents rather than replace it. Keys are
        /// unique, so calling Add with a key that is already present throws ArgumentException. Use
        /// the indexer when an entry should be overwritten.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]        
        private readonly System.Collections.Generic.Dictionary<System.Guid, System.Guid> customerIds = new System.Collections.Generic.Dictionary<System.Guid, System.Guid>();
    
        protected OrderCustomerPersistentBuffer()
        {
        }
        
        /// <summary>
        /// The id goes to PersistedEntity, and the map starts empty.
        /// </summary>
        public OrderCustomerPersistentBuffer(System.Guid id) : 
                base(id)
        {
        }
        
        /// <summary>
        /// There is no setter, so code that wants a fresh map must call Clear on this instance
        /// instead of assigning a new dictionary.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, System.Guid> CustomerIds
        {
            get
            {
                return this.customerIds;
            }
        }
    }
#endif
}
