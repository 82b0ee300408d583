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
    /// Проводка комиссии агрегатора
    /// </summary>
    [DataClass("AggregatorCommissionTransaction")]
    public partial class AggregatorCommissionTransaction : AccountingTransaction {
    
        /// <summary>
        /// Only this class carries an order id; the base transaction fields are set through the
        /// base constructor, so this subclass adds this single value on top of them.
        /// </summary>
        private Guid? orderId;


        /// <summary>
        /// Обратите внимание, что хотя данный конструктор и является публичным, не рекомендуется
        /// его вызывать из программного кода C#, т.к. он предназначен для RPC-вызовов.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AggregatorCommissionTransaction()
            : base()
        {
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, полностью заполняя все поля.
        /// </summary>
        public AggregatorCommissionTransaction(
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
            Guid? orderId
        ) : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId) {
            // The order id is set only by the full constructor; the short constructor and the RPC
            // constructor leave it null until the setter is used.
            this.orderId = orderId;
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, заполняя только обязательные поля.
        /// Необязательные поля устанавливаются в значения по умолчанию.
        /// </summary>
        public AggregatorCommissionTransaction(
            Guid id,
            DateTime date,
            TransactionType type,
            AccountingTransactionPart from,
            AccountingTransactionPart to
        ) : base(id, date, type, from, to) {
        }


        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        public Guid? OrderId{
            get{
                return this.orderId;
            }
            set{
                this.orderId = value;
            }
        }
    }
}
