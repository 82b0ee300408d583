using System;
using System.Linq;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Schema;
using Brarovo.Common.Localization;
using Brarovo.ServerAPI;

using LinqDataContext=System.Data.Linq.DataContext;
using Brarovo.Data;


namespace Brarovo.Data {
    /// <summary>
    /// Проводка в рамках кассовой смены
    /// </summary>
    [DataClass("CafeSessionTransaction")]
    public abstract partial class CafeSessionTransaction : AccountingTransaction {
    
        /// <summary>
        /// Optional partial hook; only the deserializing constructor calls it here.
        /// </summary>
        partial void InitFields();

    
        /// <summary>
        /// Nullable, so null means no cause event was recorded for this posting.
        /// </summary>
        private Guid? causeEventId;


        private User cashier;


        private AuthData auth;


        /// <summary>
        /// Конструктор вызывается из механизма десериализации
        /// (Framework.Data.Serialization.DtoDeserializer)
        /// </summary>
        protected CafeSessionTransaction()
            : base()
        {
            // The full and short constructors below do not call InitFields; only the
            // deserialization path runs it.
            this.InitFields();
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, полностью заполняя все поля.
        /// </summary>
        protected CafeSessionTransaction(
            Guid id,
            DepartmentEntity department,
            DateTime date,
            ProductSize productSize,
            TransactionType type,
            AccountingTransactionPart from,
            AccountingTransactionPart to,
            Decimal? sum,
            String num,
            Guid? documentId,
            Guid? documentItemId,
            String comment,
            Guid? sessionId,
            Guid? causeEventId,
            User cashier,
            AuthData auth
        ) : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId) {
            // The three cash-session fields are assigned only after the base constructor has set
            // the common transaction fields.
            this.causeEventId = causeEventId;
            this.cashier = cashier;
            this.auth = auth;
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, заполняя только обязательные поля.
        /// Необязательные поля устанавливаются в значения по умолчанию.
        /// </summary>
        protected CafeSessionTransaction(
            Guid id,
            DateTime date,
            TransactionType type,
            AccountingTransactionPart from,
            AccountingTransactionPart to
        ) : base(id, date, type, from, to) {
        }


        /// <summary>
        /// ид события, которое позволило сделать эту проводку
        /// </summary>
        public Guid? CauseEventId{
            get{
                return this.causeEventId;
            }
            set{
                this.causeEventId = value;
            }
        }


        /// <summary>
        /// Кассир
        /// </summary>
        public User Cashier{
            get{
                return this.cashier;
            }
            set{
                this.cashier = value;
            }
        }


        /// <summary>
        /// Код авторизации, разрешивший данную проводку
        /// </summary>
        public AuthData Auth{
            get{
                return this.auth;
            }
            set{
                this.auth = value;
            }
        }
    }
}
