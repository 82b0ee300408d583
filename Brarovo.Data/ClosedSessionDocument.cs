using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;

namespace Brarovo.Data
{
    /// <summary>
    /// Документ излишка/недостачи по закрытой кассовой сессии.
    /// </summary>
    [DataClass("ClosedSessionDocument")]
    public class ClosedSessionDocument : ProcessableDocument
    {
        /// <summary>
		/// Ссылка на закрывающуюся кассовую сессию.
		/// </summary>
		private CafeSessionProperties session;
		
		/// <summary>
		/// Недостающий счет.
		/// </summary>
		private Account accountShortage;

		/// <summary>
		/// Недостающий контрагент.
		/// </summary>
		private User counteragentShortage;
		
		/// <summary>
		/// Излишний счет.
		/// </summary>
		private Account accountSurplus;

		/// <summary>
		/// Излишний контрагент.
		/// </summary>
		private User counteragentSurplus;
        
        /// <summary>
		/// Подразделение.
		/// </summary>
		private DepartmentEntity department;

        /// <summary>
        /// Строки.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<ClosedSessionDocumentItem> items = new List<ClosedSessionDocumentItem>();

        /// <summary>
        /// Parameterless constructor for the data framework; Items starts empty, not null.
        /// </summary>
        protected ClosedSessionDocument() { }

        /// <summary>
		/// Создает экземпляр документа с основными параметрами.
		/// </summary>
		/// <param name="id">uuid документа.</param>
		/// <param name="dateIncoming">Дата документа.</param>
		/// <param name="documentNumber">Номер документа.</param>
		/// <param name="status">Статус документа</param>
		/// <param name="session">Кассовая сессия</param>
		/// <param name="accountShortage">Недостающий счет</param>
		/// <param name="counteragentShortage">Недостающий контрагент</param>
		/// <param name="accountSurplus">Излишний счет</param>
		public ClosedSessionDocument(Guid id, DateTime dateIncoming, string documentNumber,
                DocumentStatus status, CafeSessionProperties session,
                Account accountShortage, User counteragentShortage, Account accountSurplus
            )
            : base(id, dateIncoming, documentNumber, status) {
            // The constructor never sets counteragentSurplus or department; they stay null until
            // set.
            this.session = session;
            this.accountShortage = accountShortage;
            this.counteragentShortage = counteragentShortage;
            this.accountSurplus = accountSurplus;
        }

		/// <summary>
		/// Sets only the header fields; session, accounts and counteragents stay null.
		/// </summary>
		public ClosedSessionDocument(Guid id, DateTime dateIncoming, string documentNumber)
            : base(id, dateIncoming, documentNumber) { }

		/// <summary>
		/// Ссылка на закрывающуюся кассовую сессию.
		/// </summary>
		public CafeSessionProperties Session {
			get { return session; }
			set { session = value; }
		}

		/// <summary>
		/// Недостающий счет.
		/// </summary>
		public Account AccountShortage {
			get { return accountShortage; }
			set { accountShortage = value; }
		}

		/// <summary>
		/// Недостающий контрагент.
		/// </summary>
		public User CounteragentShortage {
			// The line's CounteragentOverride, when null, falls back to this value, as the item's
			// comment says.
			get { return counteragentShortage; }
			set { counteragentShortage = value; }
		}

		/// <summary>
		/// Избыточный счет.
		/// </summary>
		public Account AccountSurplus {
			get { return accountSurplus; }
			set { accountSurplus = value; }
		}

		/// <summary>
		/// Избыточный контрагент.
		/// </summary>
		public User CounteragentSurplus {
			get { return counteragentSurplus; }
			set { counteragentSurplus = value; }
		}
        
        /// <summary>
		/// Подразделение.
		/// </summary>
		public DepartmentEntity Department {
			// Only the setter fills this; no constructor assigns it.
			get { return department; }
			set { department = value; }
		}

        /// <summary>
        /// Строки.
        /// </summary>
        public List<ClosedSessionDocumentItem> Items { get { return items; } }
    }
}
