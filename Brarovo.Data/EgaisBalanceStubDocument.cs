using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Заглушка отчета об остатках для формы "Входящие документы"
    /// </summary>
    [DataClass("EgaisBalanceStubDocument")]
    public class EgaisBalanceStubDocument : EgaisAbstractStubDocument
    {
        /// <summary>
        /// This parameterless constructor is protected, so it is not meant for direct creation in
        /// code. The public overloads pass id, incoming date, number and an optional status on to
        /// EgaisAbstractStubDocument.
        /// </summary>
        protected EgaisBalanceStubDocument()
        {
        }

        /// <summary>
        /// Создает заглушку отчета об остатках
        /// </summary>
        /// <param name="id">Идентификатор документа</param>
        /// <param name="dateIncoming">Дата получения документа</param>
        /// <param name="documentNumber">Номер документа</param>
        /// <param name="status">Статус документа</param>
        public EgaisBalanceStubDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
        {
        }

        /// <summary>
        /// Создает заглушку отчета об остатках
        /// </summary>
        /// <param name="id">Идентификатор документа</param>
        /// <param name="dateIncoming">Дата получения документа</param>
        /// <param name="documentNumber">Номер документа</param>
        public EgaisBalanceStubDocument(Guid id, DateTime dateIncoming, String documentNumber) : base(id, dateIncoming, documentNumber)
        {
        }
    }
}
