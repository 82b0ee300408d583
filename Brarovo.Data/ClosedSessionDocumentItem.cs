using System;
using NodaTime;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;

namespace Brarovo.Data {
    /// <summary>
    /// Строка документа избыточности/недостачи по закрытой сессии.
    /// </summary>
    [DataClass("ClosedSessionDocumentItem")]
    public class ClosedSessionDocumentItem : Entity {
        /// <summary>
		/// Документ излишка/недостачи по закрытой сессии, с которым эта строка связана.
		/// </summary>
        [Obsolete("Deprecated in Java code")]
		[NotNullField]
		private ClosedSessionDocument document;

        /// <summary>
        /// id транзакции INVOICE_SHORTAGE/INVOICE_SURPLUS созданной для балансировки строки в рамках выполнения документа.
        /// </summary>
        private Guid? transactionId;

        /// <summary>
        /// Фактический итог по строке.
        /// </summary>
        private decimal? sumReal;

        /// <summary>
        /// Переопределенный счет. Используется значение из заголовка если null
        /// </summary>
        private Account accountOverride;

        /// <summary>
        /// Переопределенный контрагент. Используется значение из заголовка если null
        /// </summary>
        private User counteragentOverride;

        /// <summary>
        /// Переопределенная концепция. Используется значение из заголовка если Status==PROVIDED
        /// </summary>
        [NotNullField]
        private CachedSwitchable<Conception> conceptionOverride;

        /// <summary>
        /// Переопределенная категория формата представления. Если Status == PROVIDED, то если conceptionOverride.Value != null,
        /// то используется CashFlowCategoryOverride.Value, либо используется CashFlowCategoryOverride.Value собственной концепции.
        /// Если conceptionOverride.Value == null, то используется данный CashFlowCategoryOverride.Value
        /// (если он не null), либо CashFlowCategoryOverride.Value концепции feeding.session склада
        /// (если оно есть), либо feeding.session.default
        /// </summary>
        [NotNullField]
        private CachedSwitchable<CashFlowCategory> cashFlowCategoryOverride;

        /// <summary>
        /// Статус строки. null означает, что статус устанавливается на уровне шапки.
        /// </summary>
        private ClosedSessionStatus status;

        /// <summary>
        /// Необязательный комментарий
        /// </summary>
        private string comment;

        /// <summary>
        /// Parameterless constructor for the data framework; it skips the NotNull overrides, which
        /// then stay null until set.
        /// </summary>
        protected ClosedSessionDocumentItem() { }

        /// <summary>
		/// Создает экземпляр строки со всеми параметрами.
		/// </summary>
		/// <param name="id">uuid строки.</param>
		/// <param name="document">Одноименный документ.</param>
		/// <param name="transactionId">id транзакции INVOICE_SHORTAGE/INVOICE_SURPLUS созданной для балансировки строки в рамках выполнения документа.</param>
        /// <param name="sumReal">Фактический итог по строке.</param>
        /// <param name="accountOverride">Переопределенный счет.</param>
        /// <param name="counteragentOverride">Переопределенный контрагент.</param>
        /// <param name="conceptionOverride">Переопределенная концепция.</param>
        /// <param name="cashFlowCategoryOverride">Переопределенная категория формата представления.</param>
        /// <param name="status">Статус строки.</param>
        /// <param name="comment">Необязательный комментарий.</param>
        public ClosedSessionDocumentItem(Guid id, ClosedSessionDocument document,
                Guid? transactionId,
                decimal? sumReal,
                Account accountOverride,
                User counteragentOverride,
                CachedSwitchable<Conception> conceptionOverride,
                CachedSwitchable<CashFlowCategory> cashFlowCategoryOverride,
                ClosedSessionStatus status, string comment
        ) : base(id) {
            // The full constructor assigns document and both overrides without null checks,
            // although the setters reject null.
            this.document = document;
            // Null until the balancing transaction is created when the document is processed.
            this.transactionId = transactionId;
            this.sumReal = sumReal;
            this.accountOverride = accountOverride;
            this.counteragentOverride = counteragentOverride;
            this.conceptionOverride = conceptionOverride;
            this.cashFlowCategoryOverride = cashFlowCategoryOverride;
            // ClosedSessionStatus is a reference type here, so null leaves the status to the
            // document header.
            this.status = status;
            this.comment = comment;
        }

		/// <summary>
		/// Short constructor: transactionId, sumReal, both account/counteragent overrides, status
		/// and comment stay null.
		/// </summary>
		public ClosedSessionDocumentItem(Guid id, ClosedSessionDocument document,
                CachedSwitchable<Conception> conceptionOverride,
                CachedSwitchable<CashFlowCategory> cashFlowCategoryOverride
        ) : base(id) {
            this.document = document;
            this.conceptionOverride = conceptionOverride;
            this.cashFlowCategoryOverride = cashFlowCategoryOverride;
        }

		/// <summary>
		/// Документ излишка/недостачи по закрытой сессии.
		/// </summary>
        [Obsolete("Deprecated in Java code")]
		public ClosedSessionDocument Document {
			// The getter can still return null, because the constructors store their argument
			// without a check.
			get { return document; }
			set {
				// Enforces the NotNullField rule only on later assignment; the constructors do not
				// check.
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				document = value;
			}
		}

        /// <summary>
        /// id транзакции INVOICE_SHORTAGE/INVOICE_SURPLUS созданной для балансировки строки в рамках выполнения документа.
        /// </summary>
        public Guid? TransactionId {
            get { return transactionId; }
            // Stays null until processing records the balancing transaction for this line.
            set { transactionId = value; }
        }

        /// <summary>
        /// Фактический итог по строке.
        /// </summary>
        public decimal? SumReal {
            get { return sumReal; }
            // Null means no actual amount has been recorded for the line.
            set { sumReal = value; }
        }

        /// <summary>
        /// Переопределенный счет. Используется значение из заголовка если null
        /// </summary>
        public Account AccountOverride {
            // Null falls back to the document header's account.
            get { return accountOverride; }
            set { accountOverride = value; }
        }

        /// <summary>
        /// Переопределенный контрагент. Используется значение из заголовка если null
        /// </summary>
        public User CounteragentOverride {
            get { return counteragentOverride; }
            set { counteragentOverride = value; }
        }

        /// <summary>
        /// Переопределенная концепция. Используется значение из заголовка если Status==PROVIDED
        /// </summary>
        public CachedSwitchable<Conception> ConceptionOverride {
            get { return conceptionOverride; }
            set {
                // The wrapper must not be null; an empty choice is its Value being null, not the
                // wrapper itself.
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                conceptionOverride = value;
            }
        }

        /// <summary>
        /// Переопределенная категория формата представления. Если Status == PROVIDED, то если conceptionOverride.Value != null,
        /// то используется CashFlowCategoryOverride.Value, либо используется CashFlowCategoryOverride.Value собственной концепции.
        /// Если conceptionOverride.Value == null, то используется данный CashFlowCategoryOverride.Value
        /// (если он не null), либо CashFlowCategoryOverride.Value концепции feeding.session склада
        /// (если оно есть), либо feeding.session.default
        /// </summary>
        public CachedSwitchable<CashFlowCategory> CashFlowCategoryOverride {
            // Resolution depends on ConceptionOverride.Value, as the comment above describes; the
            // wrapper itself is never null.
            get { return cashFlowCategoryOverride; }
            set {
                // Same NotNull rule as ConceptionOverride; it rejects null only on assignment.
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                cashFlowCategoryOverride = value;
            }
        }

        /// <summary>
        /// Статус строки. null означает, что статус устанавливается на уровне шапки.
        /// </summary>
        public ClosedSessionStatus Status {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Необязательный комментарий
        /// </summary>
        public string Comment {
            get { return comment; }
            set { comment = value; }
        }
    }
}
