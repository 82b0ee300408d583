using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Абстрактный запрос ЕГАИС
    /// </summary>
    [DataClass("EgaisAbstractQuery")]
    public abstract class EgaisAbstractQuery : EgaisAbstractInternalDocument
    {
        /// <summary>
        /// Версия формата для запроса
        /// </summary>
        [NotNullField]
        private EgaisApiVersion versionQuery;

        /// <summary>
        /// Параметры запроса
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<String, String> parameters = new Dictionary<String, String>();

        /// <summary>
        /// Leaves versionQuery unset even though it is marked NotNull. Only the VersionQuery setter
        /// enforces non-null.
        /// </summary>
        protected EgaisAbstractQuery()
        {
        }

        /// <summary>
        /// Создает документ типа "Абстрактный запрос"
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="departmentId">id подразделения</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="versionQuery">Версия формата для запроса</param>
        protected EgaisAbstractQuery(Guid id, Guid? departmentId, String sourceRarId, EgaisInternalDocumentStatus status, EgaisApiVersion versionQuery) : base(id, departmentId, sourceRarId, status)
        {
            // The constructors assign versionQuery without a null check. Only the VersionQuery
            // setter rejects null.
            this.versionQuery = versionQuery;
        }

        /// <summary>
        /// Создает документ типа "Абстрактный запрос"
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="versionQuery">Версия формата для запроса</param>
        protected EgaisAbstractQuery(Guid id, String sourceRarId, EgaisInternalDocumentStatus status, EgaisApiVersion versionQuery) : base(id, sourceRarId, status)
        {
            this.versionQuery = versionQuery;
        }

        /// <summary>
        /// Версия формата для запроса
        /// </summary>
        public EgaisApiVersion VersionQuery
        {
            get
            {
                return versionQuery;
            }
            set
            {
                // Null is rejected here because the field is marked NotNullField.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                versionQuery = value;
            }
        }

        /// <summary>
        /// Параметры запроса
        /// </summary>
        public Dictionary<String, String> Parameters
        {
            get
            {
                // Returns the live dictionary and never a copy. There is no setter, so callers add
                // or remove parameters on this same instance.
                return parameters;
            }
        }
    }
}
