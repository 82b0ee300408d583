using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Запрос справки об организаци
    /// </summary>
    [DataClass("EgaisQueryOrganization")]
    public class EgaisQueryOrganization : EgaisAbstractQuery
    {
        /// <summary>
        /// Тип запроса информации об организациях
        /// </summary>
        private EgaisQueryOrganizationType queryOrganizationType;

        /// <summary>
        /// queryOrganizationType is not marked NotNull and may stay null.
        /// </summary>
        protected EgaisQueryOrganization()
        {
        }

        /// <summary>
        /// Создает запрос справки об организаци
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="departmentId">id подразделения</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="versionQuery">Версия формата для запроса</param>
        /// <param name="queryOrganizationType">Тип запроса информации об организациях</param>
        public EgaisQueryOrganization(Guid id, Guid? departmentId, String sourceRarId, EgaisInternalDocumentStatus status, EgaisApiVersion versionQuery, EgaisQueryOrganizationType queryOrganizationType) : base(id, departmentId, sourceRarId, status, versionQuery)
        {
            // Stored as given, with no check.
            this.queryOrganizationType = queryOrganizationType;
        }

        /// <summary>
        /// Создает запрос справки об организаци
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="versionQuery">Версия формата для запроса</param>
        /// <param name="queryOrganizationType">Тип запроса информации об организациях</param>
        public EgaisQueryOrganization(Guid id, String sourceRarId, EgaisInternalDocumentStatus status, EgaisApiVersion versionQuery, EgaisQueryOrganizationType queryOrganizationType) : base(id, sourceRarId, status, versionQuery)
        {
            this.queryOrganizationType = queryOrganizationType;
        }

        /// <summary>
        /// Тип запроса информации об организациях
        /// </summary>
        public EgaisQueryOrganizationType QueryOrganizationType
        {
            get
            {
                return queryOrganizationType;
            }
            set
            {
                // Null is accepted, unlike VersionQuery in the base class.
                queryOrganizationType = value;
            }
        }
    }
}
