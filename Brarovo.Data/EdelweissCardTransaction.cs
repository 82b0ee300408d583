using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Транзакция с картой клиента - Эдельвейсом.
    /// </summary>
    [DataClass("EdelweissCardTransaction")]
    public class EdelweissCardTransaction : CardTransaction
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
        public EdelweissCardTransaction()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public EdelweissCardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type, decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId, EdelweissCard edelweissCard, DateTime? edelweissOperationTime)
            : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
        {
            // These two are set only by this constructor or the setters; the other constructors
            // leave both null.
            this.edelweissCard = edelweissCard;
            // Kept apart from the date passed to the base, so the two can differ; null means no
            // time was given.
            this.edelweissOperationTime = edelweissOperationTime;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public EdelweissCardTransaction(Guid id, DateTime date)
            : base(id, date)
        {
        }

        /// <summary>
        /// Null after the (id, date) and parameterless constructors; the setter does not check.
        /// </summary>
        private EdelweissCard edelweissCard;

        private DateTime? edelweissOperationTime;

        /// <summary>
        /// Карта, участвующая в транзакции.
        /// </summary>
        public EdelweissCard EdelweissCard { get { return edelweissCard; } set { edelweissCard = value; } }

        /// <summary>
        /// Время операции в Эдельвейсе.
        /// </summary>
        public DateTime? EdelweissOperationTime { get { return edelweissOperationTime; } set { edelweissOperationTime = value; } }
    }
}
