using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Заглушка запроса справки о продукции для формы "Входящие документы"
    /// </summary>
    [DataClass("EgaisQueryProductStubDocument")]
    public class EgaisQueryProductStubDocument : EgaisAbstractStubDocument
    {
        /// <summary>
        /// Stub of a product query for the "Incoming documents" list. It only forwards to the base
        /// class.
        /// </summary>
        protected EgaisQueryProductStubDocument()
        {
        }

        /// <summary>
        /// Создает заглушку запроса справки о продукции
        /// </summary>
        /// <param name="id">Идентификатор документа</param>
        /// <param name="dateIncoming">Дата получения документа</param>
        /// <param name="documentNumber">Номер документа</param>
        /// <param name="status">Статус документа</param>
        public EgaisQueryProductStubDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
        {
        }

        /// <summary>
        /// Создает заглушку запроса справки о продукции
        /// </summary>
        /// <param name="id">Идентификатор документа</param>
        /// <param name="dateIncoming">Дата получения документа</param>
        /// <param name="documentNumber">Номер документа</param>
        public EgaisQueryProductStubDocument(Guid id, DateTime dateIncoming, String documentNumber) : base(id, dateIncoming, documentNumber)
        {
        }
    }
}
