using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Транзакция Эдельвейса.
    /// <para>Используется для передачи данных в методы управления драйвером обработки карт.
    /// Не используется при создании транзакции с картой клиента (<see cref="EdelweissCardTransaction"/>).</para>
    /// </summary>
    [DataClass("EdelweissTransaction")]
    public class EdelweissTransaction
    {
        #region Поля

        /// <summary>
        /// Plain data for driver calls, with no id and no base class, unlike
        /// EdelweissCardTransaction.
        /// </summary>
        private EdelweissCard edelweissCard;
        private string terminalID;
        private decimal? sum;
        private DateTime? edelweissOperationTime;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Leaves every field null; values are then set through properties.
        /// </summary>
        public EdelweissTransaction()
        { }

        /// <summary>
        /// Values are stored as given and none is checked; a null sum is not the same as zero.
        /// </summary>
        public EdelweissTransaction(EdelweissCard edelweissCard, string terminalID, decimal? sum, DateTime? edelweissOperationTime)
        {
            this.edelweissCard = edelweissCard;
            this.terminalID = terminalID;
            this.sum = sum;
            this.edelweissOperationTime = edelweissOperationTime;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Карта, участвующая в транзакции.
        /// </summary>
        public EdelweissCard EdelweissCard { get { return edelweissCard; } set { edelweissCard = value; } }
        /// <summary>
        /// Терминальный идентификатор.
        /// </summary>
        public String TerminalID { get { return terminalID; } set { terminalID = value; } }
        /// <summary>
        /// Сумма.
        /// </summary>
        public decimal? Sum { get { return sum; } set { sum = value; } }
        /// <summary>
        /// Время операции в Эдельвейсе.
        /// </summary>
        public DateTime? EdelweissOperationTime { get { return edelweissOperationTime; } set { edelweissOperationTime = value; } }

        #endregion
    }
}
