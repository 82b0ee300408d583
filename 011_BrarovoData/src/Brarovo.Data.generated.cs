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
}
