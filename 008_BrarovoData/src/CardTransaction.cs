using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Транзакция с картой клиента.
    /// </summary>
    [DataClass("CardTransaction")]
    public abstract class CardTransaction : BrarovoEvent, WithAnonymized
    {
        /// <summary>
        /// Для внутреннего использования при сериализации/десериализации.
        /// </summary>
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE!!!
        protected CardTransaction() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected CardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type, decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId)
            : base(id, department, date)
        {
            // orderId, externalId and anonymized are not constructor arguments; they are set
            // afterwards through their properties.
            this.paymentSystem = paymentSystem;
            this.type = type;
            this.sum = sum;
            // The three flags are stored independently; nothing here makes verified imply accepted
            // or accepted imply executed.
            this.executed = executed;
            this.accepted = accepted;
            this.verified = verified;
            this.originalTransactionId = originalTransactionId;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected CardTransaction(Guid id, DateTime date)
            : base(id, date)
        {
        }

        /// <summary>
        /// Starts false with every constructor; only the Anonymized setter changes it.
        /// </summary>
        [HasDefaultValue]
        private bool anonymized;
        private PaymentSystem paymentSystem;
        private CardTransactionType type;
        /// <summary>
        /// Null means no sum was given, which is not the same as a zero sum.
        /// </summary>
        private decimal? sum;
        /// <summary>
        /// Была ли попытка совершить транзакцию. true - была, false - не была (в этом случае, например, причина неуспешности транзакции кроется в неправильной настройке отправителя)
        /// </summary>
        private bool? executed;
        /// <summary>
        /// Ответ платежки на запрос (торговый) совершения операции
        /// </summary>
        private bool? accepted;
        /// <summary>
        /// Транзакция подтверждена (выполнена)
        /// </summary>
        private bool? verified;
        /// <summary>
        /// Null when there is no source transaction; only its id is kept, not the transaction
        /// itself.
        /// </summary>
        private Guid? originalTransactionId;
        /// <summary>
        /// Идентификатор заказа (отдельно от основного для того, чтобы дисконтные карты можно было привязывать к транзакции)
        /// </summary>
        private Guid? orderId;
        /// <summary>
        /// Stored as given; no format or uniqueness is checked here.
        /// </summary>
        private string externalId;

        /// <summary>
        /// Транзакция анонимизирована.
        /// </summary>
        public bool Anonymized { get { return anonymized; } set { anonymized = value; } }

        public PaymentSystem /*!*/ PaymentSystem { get { return paymentSystem; } set { paymentSystem = value; } }

        /// <summary>
        /// Тип операции
        /// </summary>
        public CardTransactionType /*!*/ Type { get { return type; } set { type = value; } }

        /// <summary>
        /// Сумма транзакции.
        /// </summary>
        public decimal? Sum { get { return sum; } set { sum = value; } }

        /// <summary>
        /// Была ли попытка совершить транзакцию. true - была, false - не была (в этом случае, например, причина неуспешности транзакции кроется в неправильной настройке отправителя), null - запись создана старой версией бэка.
        /// </summary>
        public bool? Executed { get { return executed; } set { executed = value; } }

        /// <summary>
        /// Ответ платежки на запрос (торговый) совершения операции, null - запись создана старой версией бэка.
        /// </summary>
        public bool? Accepted { get { return accepted; } set { accepted = value; } }

        /// <summary>
        /// Транзакция подтверждена (выполнена), null - запись создана старой версией бэка.
        /// </summary>
        public bool? Verified { get { return verified; } set { verified = value; } }

        /// <summary>
        /// Идентификатор исходной транзакции.
        /// </summary>
        public Guid? OriginalTransactionId { get { return originalTransactionId; } set { originalTransactionId = value; } }

        /// <summary>
        /// Идентификатор заказа
        /// </summary>
        public Guid? OrderId { get { return orderId; } set { orderId = value; } }

        /// <summary>
        /// Внешний идентификатор транзакции.
        /// </summary>
        public String ExternalId { get { return externalId; } set { externalId = value;} }
    }
}
