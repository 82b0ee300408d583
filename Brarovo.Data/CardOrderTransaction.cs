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
    /// Транзакция по безналичной карте оплаты
    /// </summary>
    [DataClass("CardOrderTransaction")]
    public partial class CardOrderTransaction : OrderPaymentTransaction {
    
        /// <summary>
        /// Optional partial hook; only the RPC constructor calls it, the data constructors do not.
        /// </summary>
        partial void InitFields();

    
        private string cardNumber;


        private string cardTypeName;


        private string approvalCode;


        /// <summary>
        /// No constructor parameter sets this field, so it is populated only through the
        /// CardOwnerCompany setter or by deserialization.
        /// </summary>
        private string cardOwnerCompany;


        /// <summary>
        /// Обратите внимание, что хотя данный конструктор и является публичным, не рекомендуется
        /// его вызывать из программного кода C#, т.к. он предназначен для RPC-вызовов.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CardOrderTransaction()
            : base()
        {
            // Leaves all card fields null until they are deserialized or set.
            this.InitFields();
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, полностью заполняя все поля.
        /// </summary>
        public CardOrderTransaction(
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
            Boolean? isFiscal,
            String cardNumber,
            String cardTypeName,
            String approvalCode
        ) : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth, paymentType, orderId, chequeNumber, isFiscal) {
            // Card fields are stored after the base chain has set the order payment and
            // cash-session fields; cardOwnerCompany is not among them.
            this.cardNumber = cardNumber;
            this.cardTypeName = cardTypeName;
            this.approvalCode = approvalCode;
        }


        /// <summary>
        /// Создает представление таблицы проводок с данными, заполняя только обязательные поля.
        /// Необязательные поля устанавливаются в значения по умолчанию.
        /// </summary>
        public CardOrderTransaction(
            Guid id,
            DateTime date,
            TransactionType type,
            AccountingTransactionPart from,
            AccountingTransactionPart to
        ) : base(id, date, type, from, to) {
        }


        /// <summary>
        /// Номер безналичной карты
        /// </summary>
        public string CardNumber{
            get{
                return this.cardNumber;
            }
            set{
                this.cardNumber = value;
            }
        }


        /// <summary>
        /// Тип карты
        /// </summary>
        public string CardTypeName{
            get{
                return this.cardTypeName;
            }
            set{
                this.cardTypeName = value;
            }
        }


        /// <summary>
        /// Код авторизации
        /// </summary>
        public string ApprovalCode{
            get{
                return this.approvalCode;
            }
            set{
                this.approvalCode = value;
            }
        }


        /// <summary>
        /// Компания-держатель пластиковой карты
        /// </summary>
        public string CardOwnerCompany{
            get{
                return this.cardOwnerCompany;
            }
            set{
                this.cardOwnerCompany = value;
            }
        }
    }
}
