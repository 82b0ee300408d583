using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Schema;
using Brarovo.Common.Localization;
using Brarovo.ServerAPI;

using LinqDataContext=System.Data.Linq.DataContext;
using Brarovo.Data;


namespace Brarovo.Data {
    /// <summary>
    /// Операция по банковской выписке
    /// </summary>
    [DataClass("BankStatementTransaction")]
    public partial class BankStatementTransaction {
    
        /// <summary>
        /// Optional partial hook run after the fields are set; absent implementations cost nothing.
        /// </summary>
        partial void InitFields();

    
        private Account account;


        private AccountRegisterRecord record;


        /// <summary>
        /// Конструктор вызывается из механизма десериализации
        /// (Framework.Data.Serialization.DtoDeserializer)
        /// </summary>
        protected BankStatementTransaction()
            : base()
        {
            // Used by deserialization only; Account and Record remain null until the payload fills
            // them.
            this.InitFields();
        }


        /// <summary>
        /// Создает экземпляр класса с данными.
        /// </summary>
        public BankStatementTransaction(
            Account account,
            AccountRegisterRecord record
        ) : base() {
            this.account = account;
            this.record = record;
            this.InitFields();
        }


        /// <summary>
        /// Счет, с которого проводится транзакция
        /// </summary>
        public Account Account{
            get{
                return this.account;
            }
            set{
                this.account = value;
            }
        }


        /// <summary>
        /// Проводка, внесенная в b/y
        /// </summary>
        public AccountRegisterRecord Record{
            get{
                return this.record;
            }
            set{
                this.record = value;
            }
        }
    }
}
