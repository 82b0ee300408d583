using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Транзакция с картой клиента - Эпитомом.
    /// </summary>
    [DataClass("EpitomeCardTransaction")]
    public class EpitomeCardTransaction : CardTransaction
    {
        /// <summary>
        /// Конструктор для внутреннего использования при десериализации/клонировании.
        /// <para>
        /// Несмотря на то, что этот конструктор открытый, не рекомендуется его вызывать из кода на C#, т.к. он предназначен только для нужд RPC.
        /// </para>
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.", false)]
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE!!!
        public EpitomeCardTransaction()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public EpitomeCardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type, decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId, EpitomeCard epitomeCard, DateTime? epitomeOperationTime, String chequeNumber)
            : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
        {
            // These three are set only by this constructor or the setters; the other constructors
            // leave them null.
            this.epitomeCard = epitomeCard;
            this.epitomeOperationTime = epitomeOperationTime;
            // Kept as text, separate from the Cheque objects that order and payment items
            // reference.
            this.chequeNumber = chequeNumber;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public EpitomeCardTransaction(Guid id, DateTime date)
            : base(id, date)
        {
        }

        private EpitomeCard epitomeCard;

        /// <summary>
        /// Kept apart from the date passed to the base, so the two can differ; null means no time
        /// was given.
        /// </summary>
        private DateTime? epitomeOperationTime;

        private String chequeNumber;

        /// <summary>
        /// Карта, участвующая в транзакции.
        /// </summary>
        public EpitomeCard EpitomeCard { get { return epitomeCard; } set { epitomeCard = value; } }

        /// <summary>
        /// Время операции в Эпитоме.
        /// </summary>
        public DateTime? EpitomeOperationTime { get { return epitomeOperationTime; } set { epitomeOperationTime = value; } }

        /// <summary>
        /// Номер чека.
        /// </summary>
        public String ChequeNumber { get { return chequeNumber; } set { chequeNumber = value; } }
    }
}
