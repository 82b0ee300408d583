using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Приходный кассовый ордер (способ оплаты - ПКО).
    /// </summary>
    [DataClass("IncomingCashOrder")]
    public class IncomingCashOrder : StubDocument
    {
        /// <summary>
        /// Создаёт объект заглушку для внесения в БД Sybase с хорошими уникальными Id полей.
        /// </summary>
        /// <param name="id">Уникальный Id документа.</param>
        /// <param name="dateIncoming">Время внесения документа (желательно уникальное для каждого документа).</param>
        /// <param name="documentNumber">Бизнес-идентификатор документа - уникальный номер документа (желательно уникальный тоже).
        /// Может использоваться при поиске документов, поэтому хорошо бы сделать такое значение поля.</param>
        /// <param name="status">Статус документа. Присутствует для полноты интерфейса StubDocument.</param>
        public IncomingCashOrder(System.Guid id, System.DateTime dateIncoming, string documentNumber, DocumentStatus status)
            : base(id, dateIncoming, documentNumber, status)
        {
        }

        /// <param name="id">Уникальный Id документа.</param>
        /// <param name="dateIncoming">Время внесения документа (желательно уникальное для каждого документа).</param>
        /// <param name="documentNumber">Бизнес-идентификатор документа - уникальный номер документа (желательно уникальный тоже).
        /// Может использоваться при поиске документов, поэтому хорошо бы сделать такое значение поля.</param>
        public IncomingCashOrder(System.Guid id, System.DateTime dateIncoming, string documentNumber)
            : base(id, dateIncoming, documentNumber)
        {
        }

#pragma warning disable DF0025
        /// <summary>
        /// The parameterless constructor leaves every field at its default and is meant to be used
        /// only when the object is filled in over RPC.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public IncomingCashOrder()
#pragma warning restore DF0025
        {
        }
    }
}
