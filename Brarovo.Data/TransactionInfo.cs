/*
 * TransactionInfo is a plain data holder describing one transaction. It covers identity, dates,
 * accounts, counteragents, session, terminal, auth data and reporting categories. Its public
 * constructor fills six of the twenty-five fields, and the rest are set one by one through
 * property setters. No setter validates or derives anything, so every field can be null and no
 * field changes when another does.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Информация о транзакции.
    /// </summary>
    [DataClass("TransactionInfo")]
    public class TransactionInfo
    {
        /// <summary>
        /// Stays null when the constructor receives null or the protected constructor is used;
        /// nothing here generates an id.
        /// </summary>
        private System.Guid? id;
        private System.DateTime? date;
        private string number;
        private System.Guid? documentId;
        private TransactionType type;
        private DocumentType documentType;
        private PenaltyOrBonusType penaltyOrBonusType;
        private Account account;
        /// <summary>
        /// Two independent user slots; setting one never fills or clears the other.
        /// </summary>
        private User counterAgent;
        private User secondCounterAgent;
        /// <summary>
        /// Nullable, so "no sum" is kept distinct from a sum of zero.
        /// </summary>
        private decimal? sum;
        private string comment;
        /// <summary>
        /// The four dates (Date, DateSecondary, DateCreated, DateModified) are unrelated in code;
        /// none is computed from another.
        /// </summary>
        private System.DateTime? dateSecondary;
        private System.DateTime? dateCreated;
        private System.DateTime? dateModified;
        private User userModified;
        private CafeSessionProperties session;
        private AuthData auth;
        /// <summary>
        /// Held apart from auth: changing one does not rebuild or clear the other.
        /// </summary>
        private string authStr;
        private Terminal terminal;
        private System.Guid? causeEventId;
        private DepartmentEntity department;
        private Conception conception;
        private CashFlowCategory cashFlowCategory;
        private string cashOrderNumber;

        /// <summary>
        /// Protected: leaves all twenty-five fields null.
        /// </summary>
        protected TransactionInfo()
        {
        }
        /// <summary>
        /// Sets id, date, number, type, account and sum. The other nineteen fields, such as
        /// DocumentId, Comment and Department, stay null until assigned.
        /// </summary>
        public TransactionInfo(
                               System.Guid? id,
                               System.DateTime? date,
                               string number,
                               TransactionType type,
                               Account account,
                               decimal? sum)
        {
            // Values are stored as given, with no null or range checks; for example, a negative
            // sum is kept as is.
            this.id = id;
            this.date = date;
            this.number = number;
            this.type = type;
            this.account = account;
            this.sum = sum;
        }

        /// <summary>
        /// Идентификатор транзакции.
        /// </summary>
        public System.Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Primary transaction date; no property here keeps it in step with the other dates.
        /// </summary>
        public System.DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Номерная часть идентификатора транзакции (условный, бизнес-идентификатор транзакции).
        /// </summary>
        public string Number
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        /// Идентификатор документа.
        /// </summary>
        public System.Guid? DocumentId
        {
            get { return documentId; }
            // Not checked against DocumentType; the two can be set independently and may disagree.
            set { documentId = value; }
        }

        /// <summary>
        /// Тип транзакции.
        /// </summary>
        public TransactionType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Тип документа.
        /// </summary>
        public DocumentType DocumentType
        {
            get { return documentType; }
            set { documentType = value; }
        }

        /// <summary>
        /// Тип начисления штрафа или бонуса.
        /// </summary>
        public PenaltyOrBonusType PenaltyOrBonusType
        {
            get { return penaltyOrBonusType; }
            set { penaltyOrBonusType = value; }
        }

        /// <summary>
        /// Счёт, в котором проводится транзакция.
        /// </summary>
        public Account Account
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// Контрагент транзакции.
        /// </summary>
        public User CounterAgent
        {
            get { return counterAgent; }
            set { counterAgent = value; }
        }

        /// <summary>
        /// Второй контрагент транзакции.
        /// </summary>
        public User SecondCounterAgent
        {
            get { return secondCounterAgent; }
            set { secondCounterAgent = value; }
        }

        /// <summary>
        /// Сумма транзакции.
        /// </summary>
        public decimal? Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        /// <summary>
        /// Примечание.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Вторичная дата транзакции.
        /// </summary>
        public System.DateTime? DateSecondary
        {
            get { return dateSecondary; }
            set { dateSecondary = value; }
        }

        /// <summary>
        /// Дата создания транзакции.
        /// </summary>
        public System.DateTime? DateCreated
        {
            get { return dateCreated; }
            // Plain storage: creating or changing the object does not stamp this date.
            set { dateCreated = value; }
        }

        /// <summary>
        /// Дата последнего изменения транзакции.
        /// </summary>
        public System.DateTime? DateModified
        {
            get { return dateModified; }
            // Not updated automatically by any setter; callers must set it themselves along with
            // UserModified.
            set { dateModified = value; }
        }

        /// <summary>
        /// Пользователь, последним изменивший транзакцию.
        /// </summary>
        public User UserModified
        {
            get { return userModified; }
            set { userModified = value; }
        }

        /// <summary>
        /// Свойства кассовой смены.
        /// </summary>
        public CafeSessionProperties Session
        {
            get { return session; }
            set { session = value; }
        }

        /// <summary>
        /// Данные аутентификации.
        /// </summary>
        public AuthData Auth
        {
            get { return auth; }
            set { auth = value; }
        }

        /// <summary>
        /// Строковое представление данных аутентификации.
        /// </summary>
        public string AuthStr
        {
            get { return authStr; }
            // Accepts any string; it is not parsed into Auth.
            set { authStr = value; }
        }

        /// <summary>
        /// Терминал.
        /// </summary>
        public Terminal Terminal
        {
            get { return terminal; }
            set { terminal = value; }
        }

        /// <summary>
        /// Id причины транзакции - события, части события или заказа.
        /// </summary>
        public System.Guid? CauseEventId
        {
            get { return causeEventId; }
            // A single id used for an event, part of an event or an order; nothing here records
            // which kind it is.
            set { causeEventId = value; }
        }

        /// <summary>
        /// Подразделение.
        /// </summary>
        public DepartmentEntity Department
        {
            get { return department; }
            set { department = value; }
        }

        /// <summary>
        /// Концепция.
        /// </summary>
        public Conception Conception
        {
            get { return conception; }
            set { conception = value; }
        }

        /// <summary>
        /// Категория движения денежных средств.
        /// </summary>
        public CashFlowCategory CashFlowCategory
        {
            get { return cashFlowCategory; }
            set { cashFlowCategory = value; }
        }

        /// <summary>
        /// Номер кассового ордера.
        /// </summary>
        public string CashOrderNumber
        {
            get { return cashOrderNumber; }
            // Free-form string, kept separately from Number and DocumentId.
            set { cashOrderNumber = value; }
        }
    }
}
