using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Тип внесения/изъятия.
    /// </summary>
    [RootEntity]
    [DataClass("PayInOutType")]
    public class PayInOutType : LocalizableNamePersistedEntity
    {
        private Account chiefAccount;
        private Account account;
        private CounteragentType counteragentType;

        /// <summary>
        /// Starts as an empty string rather than null, and the attribute marks that value as the
        /// field's default.
        /// </summary>
        [HasDefaultValue]
        private string comment = "";

        private TransactionType type;
        private CashFlowCategory cashFlowCategory;
        private Conception conception;
        /// <summary>
        /// Null means there is no limit; zero is a real limit.
        /// </summary>
        private decimal? limit;
        /// <summary>
        /// Three-valued: null is kept separate from false.
        /// </summary>
        private bool? mandatoryFrontComment;

        /// <summary>
        /// Defaults to true, so a newly created type stays hidden on the front until this flag is
        /// cleared.
        /// </summary>
        [HasDefaultValue]
        private bool hideInFront = true;

        protected PayInOutType()
        {
        }

        /// <summary>
        /// chiefAccount, cashFlowCategory and conception are not parameters here and stay null
        /// until their setters are called.
        /// </summary>
        public PayInOutType(System.Guid id,
                            LocalizableValue name,
                            Account account,
                            CounteragentType counteragentType,
                            TransactionType type,
                            decimal? limit,
                            bool? mandatoryFrontComment) : base(id, name)
        {
            this.account = account;
            this.counteragentType = counteragentType;
            this.type = type;
            this.limit = limit;
            this.mandatoryFrontComment = mandatoryFrontComment;
        }

        /// <summary>
        /// Only id and name are set here; the account, the type, the limit and the comment flag all
        /// stay null.
        /// </summary>
        public PayInOutType(System.Guid id, LocalizableValue name) : base(id, name)
        {
        }

        public Account ChiefAccount
        {
            get { return chiefAccount; }
            set { chiefAccount = value; }
        }

        public Account Account
        {
            get { return account; }
            set { account = value; }
        }

        public CounteragentType CounteragentType
        {
            get { return counteragentType; }
            set { counteragentType = value; }
        }

        /// <summary>
        /// Тип транзакций данного типа внесения/изъятия.
        /// </summary>
        public TransactionType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Категория движения средств. Актуально для данных, выгружаемых в ZIP*-файлах в discount.
        /// </summary>
        public CashFlowCategory CashFlowCategory
        {
            get { return cashFlowCategory; }
            set { cashFlowCategory = value; }
        }

        /// <summary>
        /// Концепция. Актуально для данных, выгружаемых в ZIP*-файлах в discount.
        /// </summary>
        public Conception Conception
        {
            get { return conception; }
            set { conception = value; }
        }

        /// <summary>
        /// Лимит, который должен быть на счёте, чтобы можно было проводить транзакции данного типа из кассы.
        /// Для транзакций этого типа сумма на счёте не должна быть меньше данного лимита.
        /// Если null, то лимита нет.
        /// Актуально для данных, выгружаемых в ZIP-файлах в discount.
        /// </summary>
        public decimal? Limit
        {
            get { return limit; }
            set { limit = value; }
        }

        /// <summary>
        /// Комментарий по умолчанию.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Требовать обязательное заполнение комментария при внесении/изъятии на фронте.
        /// </summary>
        public bool? MandatoryFrontComment
        {
            get { return mandatoryFrontComment; }
            set { mandatoryFrontComment = value; }
        }

        /// <summary>
        /// Флаг, определяющий, скрывать или нет данный тип внесения/изъятия на фронте.
        /// </summary>
        public bool HideInFront
        {
            get { return hideInFront; }
            set { hideInFront = value; }
        }

    }
}
