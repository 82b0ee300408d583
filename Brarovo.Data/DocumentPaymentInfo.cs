using System;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Schema;
using Brarovo.Common.Localization;
using Brarovo.ServerAPI;

using LinqDataContext=System.Data.Linq.DataContext;
using Brarovo.Data;


namespace Brarovo.Data {
    /// <summary>
    /// Информация о расчетах по документу
    /// </summary>
    [DataClass("DocumentPaymentInfo")]
    public partial class DocumentPaymentInfo {
    
        /// <summary>
        /// Optional partial hook run at the end of every constructor.
        /// </summary>
        partial void InitFields();

    
        /// <summary>
        /// Starts at 0 when deserialization leaves it unset, so 0 can mean either nothing to pay or
        /// a missing value.
        /// </summary>
        [HasDefaultValue]
        private decimal sumToPay;


        /// <summary>
        /// Null means the document has no transactions, as the property summary states.
        /// </summary>
        private DateTime? lastTransactionDate;


        /// <summary>
        /// Конструктор вызывается из механизма десериализации
        /// (Framework.Data.Serialization.DtoDeserializer)
        /// </summary>
        protected DocumentPaymentInfo()
            : base()
        {
            this.InitFields();
        }


        /// <summary>
        /// Создает экземпляр класса с данными.
        /// </summary>
        public DocumentPaymentInfo(
            Decimal sumToPay,
            DateTime? lastTransactionDate
        ) : base() {
            this.sumToPay = sumToPay;
            this.lastTransactionDate = lastTransactionDate;
            this.InitFields();
        }


        /// <summary>
        /// Создает экземпляр класса с данными, заполняя только обязательные поля.
        /// Необязательные поля устанавливаются в значения по умолчанию.
        /// </summary>
        public DocumentPaymentInfo(
            Decimal sumToPay
        ) : base() {
            // LastTransactionDate stays null here, which reads as "no transactions yet".
            this.sumToPay = sumToPay;
            this.InitFields();
        }


        /// <summary>
        /// Сумма к оплате
        /// </summary>
        public Decimal SumToPay{
            get{
                return this.sumToPay;
            }
            set{
                this.sumToPay = value;
            }
        }


        /// <summary>
        /// Дата последней транзакции или null, если нет транзакций
        /// </summary>
        public DateTime? LastTransactionDate{
            get{
                return this.lastTransactionDate;
            }
            set{
                this.lastTransactionDate = value;
            }
        }
    }
}
