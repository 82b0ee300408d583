/*
 * Holds, for one corporated entity, a map from document type to an int counter value. The public
 * constructor sets only the entity, so AutoincrementValuesByType is null until a dictionary is
 * assigned and readers must handle that. Lookups depend on DocumentType's equality, which is not
 * defined here.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Значения автоинкремента для корпоративного юр лица
    /// </summary>
    [DataClassAttribute("DocumentNumberingAutoincrementValues")]
    public class DocumentNumberingAutoincrementValues
    {
        private CorporatedEntity corporatedEntity;
        /// <summary>
        /// The setter stores the caller's dictionary reference itself, so later changes made
        /// through that reference show up in this object.
        /// </summary>
        private Dictionary<DocumentType, int> autoincrementValuesByType;

        protected DocumentNumberingAutoincrementValues()
        {
        }

        public DocumentNumberingAutoincrementValues(CorporatedEntity corporatedEntity)
        {
            this.corporatedEntity = corporatedEntity;
        }

        /// <summary>
        /// Корпоративное юр лицо
        /// </summary>
        public CorporatedEntity CorporatedEntity
        {
            get
            {
                return corporatedEntity;
            }
            set
            {
                corporatedEntity = value;
            }
        }

        /// <summary>
        /// Значения автоинкрементов для юр лица по отдельным типам документов
        /// </summary>
        public Dictionary<DocumentType, int> AutoincrementValuesByType
        {
            get
            {
                return autoincrementValuesByType;
            }
            set
            {
                autoincrementValuesByType = value;
            }
        }
    }
}
