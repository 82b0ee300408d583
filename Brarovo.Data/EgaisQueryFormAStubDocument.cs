using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Заглушка запроса документа формы А для формы "Входящие документы"
    /// </summary>
    [DataClass("EgaisQueryFormAStubDocument")]
    public class EgaisQueryFormAStubDocument : EgaisAbstractStubDocument
    {
        /// <summary>
        /// Stub of a Form A query, shown in the "Incoming documents" list. The overload without a
        /// status leaves the choice of status to EgaisAbstractStubDocument.
        /// </summary>
        protected EgaisQueryFormAStubDocument()
        {
        }

        /// <summary>
        /// Создает заглушку запроса документа формы А
        /// </summary>
        /// <param name="id">Идентификатор документа</param>
        /// <param name="dateIncoming">Дата получения документа</param>
        /// <param name="documentNumber">Номер документа</param>
        /// <param name="status">Статус документа</param>
        public EgaisQueryFormAStubDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
        {
        }

        /// <summary>
        /// Создает заглушку запроса документа формы А
        /// </summary>
        /// <param name="id">Идентификатор документа</param>
        /// <param name="dateIncoming">Дата получения документа</param>
        /// <param name="documentNumber">Номер документа</param>
        public EgaisQueryFormAStubDocument(Guid id, DateTime dateIncoming, String documentNumber) : base(id, dateIncoming, documentNumber)
        {
        }
    }
}
