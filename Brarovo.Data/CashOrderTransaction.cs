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
    /// Транзакция по наличному расчету
    /// </summary>
    [DataClass("CashOrderTransaction")]
    public partial class CashOrderTransaction : OrderPaymentTransaction {
    
        partial void InitFields();

    
        /// <summary>
        /// Обратите внимание, что хотя данный конструктор и является публичным, не рекомендуется
        /// его вызывать из программного кода C#, т.к. он предназначен для RPC-вызовов.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CashOrderTransaction()
            : base()
        {
            this.InitFields();
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, полностью заполняя все поля.
        /// </summary>
        public CashOrderTransaction(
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
            AuthData auth,
            PaymentType paymentType,
            Guid? orderId,
            Int32? chequeNumber,
            Boolean? isFiscal
        ) : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth, paymentType, orderId, chequeNumber, isFiscal) {
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, заполняя только обязательные поля.
        /// Необязательные поля устанавливаются в значения по умолчанию.
        /// </summary>
        public CashOrderTransaction(
            Guid id,
            DateTime date,
            TransactionType type,
            AccountingTransactionPart from,
            AccountingTransactionPart to
        ) : base(id, date, type, from, to) {
        }
    }
}
