using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Запрос документа формы А
    /// </summary>
    [DataClass("EgaisQueryFormA")]
    public class EgaisQueryFormA : EgaisAbstractQuery
    {
        /// <summary>
        /// Регистрационный номер справки формы А
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private String aRegId = "";

        /// <summary>
        /// aRegId keeps its default "" here.
        /// </summary>
        protected EgaisQueryFormA()
        {
        }

        /// <summary>
        /// Создает запрос документа формы А
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="departmentId">id подразделения</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="versionQuery">Версия формата для запроса</param>
        /// <param name="aRegId">Регистрационный номер справки формы А</param>
        public EgaisQueryFormA(Guid id, Guid? departmentId, String sourceRarId, EgaisInternalDocumentStatus status, EgaisApiVersion versionQuery, String aRegId) : base(id, departmentId, sourceRarId, status, versionQuery)
        {
            // Assigned without a null check, so a null argument bypasses the rule that the ARegId
            // setter enforces.
            this.aRegId = aRegId;
        }

        /// <summary>
        /// Создает запрос документа формы А
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="versionQuery">Версия формата для запроса</param>
        /// <param name="aRegId">Регистрационный номер справки формы А</param>
        public EgaisQueryFormA(Guid id, String sourceRarId, EgaisInternalDocumentStatus status, EgaisApiVersion versionQuery, String aRegId) : base(id, sourceRarId, status, versionQuery)
        {
            this.aRegId = aRegId;
        }

        /// <summary>
        /// Регистрационный номер справки формы А
        /// </summary>
        public String ARegId
        {
            get
            {
                return aRegId;
            }
            set
            {
                // Null is rejected because the field is marked NotNull.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                aRegId = value;
            }
        }
    }
}
