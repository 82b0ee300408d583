/*
 * Holds the data for Pulsar terminal operations. PulsarTask adds nothing to AgentTask and only
 * forwards the success flag, id and device id, while each subclass stores the fields one operation
 * needs. Every property is a plain get/set over its backing field with no validation, so values
 * pass through unchanged, null included. Each class pairs a protected parameterless constructor,
 * which leaves fields at their defaults, with a full constructor that assigns its arguments
 * directly. Terminal settings, operation data and transaction codes recur across subclasses with
 * the same shape but are declared separately in each.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Common parent for the Pulsar tasks below, so they can be handled together as one type; the
    /// shared success, id and device id state lives in AgentTask.
    /// </summary>
    public class PulsarTask : AgentTask
    {
        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected PulsarTask() { }

        /// <summary>
        /// Passes all three values unchanged to AgentTask, and every Pulsar subclass reaches the
        /// base through this constructor.
        /// </summary>
        public PulsarTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId) { }
    }

    /// <summary>
    /// Отмена операции
    /// </summary>
    public class PulsarAbortOperationTask : PulsarTask
    {
        /// <summary>
        /// Stays null when the task is built through the parameterless constructor.
        /// </summary>
        private PulsarOperationData operationData;
        /// <summary>
        /// Параметры отмены
        /// </summary>
        public PulsarOperationData OperationData
        {
            get { return operationData; }
            set { operationData = value; }
        }

        // для сериализации
        protected PulsarAbortOperationTask() { }

        /// <summary>
        /// Abort takes only the operation data, with no transaction code or terminal settings,
        /// unlike PulsarVoidOperationTask.
        /// </summary>
        public PulsarAbortOperationTask(bool success, Guid? id, Guid? deviceId, PulsarOperationData operationData)
            : base(success, id, deviceId)
        {
            this.operationData = operationData;
        }

    }

    /// <summary>
    /// Выплата с карты
    /// </summary>
    public class PulsarPayOutTask : PulsarTask
    {
        /// <summary>
        /// Plain int, so it is 0 when the parameterless constructor is used and an unset code
        /// cannot be told apart from an explicit 0.
        /// </summary>
        private int transactionId;

        public int TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        private PulsarTerminalSettings terminalSettings;
        /// <summary>
        /// Настройки взаимодействия с терминалом
        /// </summary>
        public PulsarTerminalSettings TerminalSettings
        {
            get { return terminalSettings; }
            set { terminalSettings = value; }
        }

        /// <summary>
        /// The amount is kept as text, not a number, so its formatting, such as the decimal
        /// separator, is left to whoever builds the string; nothing here parses or checks it.
        /// </summary>
        private string sum;
        /// <summary>
        /// Сумма
        /// </summary>
        public string Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        // для сериализации
        protected PulsarPayOutTask() { }

        /// <summary>
        /// Assigns the transaction code, terminal settings and amount text as given, with no checks
        /// on null or empty values.
        /// </summary>
        public PulsarPayOutTask(bool success, Guid? id, Guid? deviceId, int transactionId, PulsarTerminalSettings terminalSettings, string sum)
            : base(success, id, deviceId) {
            this.transactionId = transactionId;
            this.terminalSettings = terminalSettings;
            this.sum = sum;
        }
    }

    /// <summary>
    /// Тест
    /// </summary>
    public class PulsarTestTask : PulsarTask
    {
        /// <summary>
        /// The test task carries only terminal settings, with no transaction code or amount.
        /// </summary>
        private PulsarTerminalSettings terminalSettings;
        /// <summary>
        /// Настройки взаимодействия с терминалом
        /// </summary>
        public PulsarTerminalSettings TerminalSettings
        {
            get { return terminalSettings; }
            set { terminalSettings = value; }
        }

        // для сериализации
        protected PulsarTestTask() { }

        public PulsarTestTask(bool success, Guid? id, Guid? deviceId, PulsarTerminalSettings terminalSettings)
            : base(success, id, deviceId) {
            this.terminalSettings = terminalSettings;
        }
    }

    /// <summary>
    /// Отправить информацию по операции
    /// </summary>
    public class PulsarUploadOperationTask : PulsarTask
    {
        /// <summary>
        /// Same field type as the abort task, but here it describes the operation being sent rather
        /// than one being cancelled.
        /// </summary>
        private PulsarOperationData operationData;
        /// <summary>
        /// Информация по операции
        /// </summary>
        public PulsarOperationData OperationData
        {
            get { return operationData; }
            set { operationData = value; }
        }

        // для сериализации
        protected PulsarUploadOperationTask() { }

        public PulsarUploadOperationTask(bool success, Guid? id, Guid? deviceId, PulsarOperationData operationData)
            : base(success, id, deviceId) {
            this.operationData = operationData;
        }
    }

    /// <summary>
    /// Запрос сумм по операциям
    /// </summary>
    public class PulsarVerifySummaryTask : PulsarTask
    {
        /// <summary>
        /// Zero when the parameterless constructor is used.
        /// </summary>
        private int transactionId;
        /// <summary>
        /// Код транзакции
        /// </summary>
        public int TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        private PulsarTerminalSettings terminalSettings;
        /// <summary>
        /// Настройки взаимодействия с терминалом
        /// </summary>
        public PulsarTerminalSettings TerminalSettings
        {
            get { return terminalSettings; }
            set { terminalSettings = value; }
        }

        /// <summary>
        /// Holds the verification parameters, which no other Pulsar task carries.
        /// </summary>
        private PulsarVerifyParameters parameters;
        /// <summary>
        /// Параметры сверки
        /// </summary>
        public PulsarVerifyParameters Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        // для сериализации
        protected PulsarVerifySummaryTask() { }

        /// <summary>
        /// Takes the same transaction code and terminal settings pair as PulsarVerifyTask, plus the
        /// verification parameters.
        /// </summary>
        public PulsarVerifySummaryTask(bool success, Guid? id, Guid? deviceId, int transactionId, PulsarTerminalSettings terminalSettings, PulsarVerifyParameters parameters)
            : base(success, id, deviceId) {

            this.transactionId = transactionId;
            this.terminalSettings = terminalSettings;
            this.parameters = parameters;
        }
    }

    /// <summary>
    /// Проверка ранее проведенной авторизации
    /// </summary>
    public class PulsarVerifyTask : PulsarTask
    {
        /// <summary>
        /// Identifies the earlier payment attempt whose authorization this task checks.
        /// </summary>
        private int transactionId;
        /// <summary>
        /// Код попытки платежа, ранее проведенной авторизации которой проверяется
        /// </summary>
        public int TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        private PulsarTerminalSettings terminalSettings;
        /// <summary>
        /// Настройки взаимодействия с терминалом
        /// </summary>
        public PulsarTerminalSettings TerminalSettings
        {
            get { return terminalSettings; }
            set { terminalSettings = value; }
        }

        // для сериализации
        protected PulsarVerifyTask() { }

        public PulsarVerifyTask(bool success, Guid? id, Guid? deviceId, int transactionId, PulsarTerminalSettings terminalSettings)
            : base(success, id, deviceId) {

            this.transactionId = transactionId;
            this.terminalSettings = terminalSettings;
        }
    }

    /// <summary>
    /// Отмена операции
    /// </summary>
    public class PulsarVoidOperationTask : PulsarTask
    {
        /// <summary>
        /// The void task carries all three inputs together: transaction code, terminal settings and
        /// operation data.
        /// </summary>
        private int transactionId;
        /// <summary>
        /// Код транзакции
        /// </summary>
        public int TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        private PulsarTerminalSettings terminalSettings;
        /// <summary>
        /// Настройки взаимодействия с терминалом
        /// </summary>
        public PulsarTerminalSettings TerminalSettings
        {
            get { return terminalSettings; }
            set { terminalSettings = value; }
        }

        private PulsarOperationData operationData;
        /// <summary>
        /// Параметры отмены
        /// </summary>
        public PulsarOperationData OperationData
        {
            get { return operationData; }
            set { operationData = value; }
        }

        // для сериализации
        protected PulsarVoidOperationTask() { }

        /// <summary>
        /// Assigns each argument directly; a null terminal settings or operation data object is
        /// stored as null.
        /// </summary>
        public PulsarVoidOperationTask(bool success, Guid? id, Guid? deviceId, int transactionId, PulsarTerminalSettings terminalSettings, PulsarOperationData operationData)
            : base(success, id, deviceId) {

            this.transactionId = transactionId;
            this.terminalSettings = terminalSettings;
            this.operationData = operationData;
        }
    }
}
