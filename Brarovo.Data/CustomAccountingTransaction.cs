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
    /// Пользовательская проводка
    /// </summary>
    [DataClass("CustomAccountingTransaction")]
    public partial class CustomAccountingTransaction : AccountingTransaction {
    
        /// <summary>
        /// Optional partial hook; only the deserializing constructor calls it.
        /// </summary>
        partial void InitFields();

    
        /// <summary>
        /// Конструктор вызывается из механизма десериализации
        /// (Framework.Data.Serialization.DtoDeserializer)
        /// </summary>
        protected CustomAccountingTransaction()
            : base()
        {
            // Protected, so only the deserializer or a subclass can create an empty instance; code
            // outside must use one of the data constructors.
            this.InitFields();
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, полностью заполняя все поля.
        /// </summary>
        public CustomAccountingTransaction(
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
            Guid? sessionId
        ) : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId) {
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, заполняя только обязательные поля.
        /// Необязательные поля устанавливаются в значения по умолчанию.
        /// </summary>
        public CustomAccountingTransaction(
            Guid id,
            DateTime date,
            TransactionType type,
            AccountingTransactionPart from,
            AccountingTransactionPart to
        ) : base(id, date, type, from, to) {
        }
    }
}
