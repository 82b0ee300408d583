using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Заглушка запроса справки об организации для формы "Входящие документы"
    /// </summary>
    [DataClass("EgaisQueryOrganizationStubDocument")]
    public class EgaisQueryOrganizationStubDocument : EgaisAbstractStubDocument
    {
        /// <summary>
        /// Stub of an organization query for the "Incoming documents" list. Both overloads only
        /// forward to the base class.
        /// </summary>
        protected EgaisQueryOrganizationStubDocument()
        {
        }

        /// <summary>
        /// Создает заглушку запроса справки об организации
        /// </summary>
        /// <param name="id">Идентификатор документа</param>
        /// <param name="dateIncoming">Дата получения документа</param>
        /// <param name="documentNumber">Номер документа</param>
        /// <param name="status">Статус документа</param>
        public EgaisQueryOrganizationStubDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
        {
        }

        /// <summary>
        /// Создает заглушку запроса справки об организации
        /// </summary>
        /// <param name="id">Идентификатор документа</param>
        /// <param name="dateIncoming">Дата получения документа</param>
        /// <param name="documentNumber">Номер документа</param>
        public EgaisQueryOrganizationStubDocument(Guid id, DateTime dateIncoming, String documentNumber) : base(id, dateIncoming, documentNumber)
        {
        }
    }
}
