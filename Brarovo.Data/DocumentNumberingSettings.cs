/*
 * Persists the numbering template chosen for one pair of corporated entity and document type. All
 * three fields are marked not-null, and their setters throw ArgumentNullException on null, leaving
 * the old value in place. The template defaults to "####", which uses only the "#" symbol that
 * DocumentNumberTemplateElement gives to AUTOINCREMENT.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Данные нумерации документов
    /// </summary>
    [RootEntityAttribute]
    [Brarovo.Framework.Data.DataClassAttribute("DocumentNumberingSettings")]
    public class DocumentNumberingSettings : PersistedEntity
    {
        [NotNullField]
        private CorporatedEntity corporatedEntity;
        [NotNullField]
        private DocumentType documentType;
        /// <summary>
        /// Neither constructor sets the template, so every new record holds "####" until Template
        /// is assigned.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private String template = "####";

        protected DocumentNumberingSettings() : base()
        {
        }

        /// <summary>
        /// Entity and type are stored here without the null checks the setters apply, so null
        /// passed to this constructor is not rejected.
        /// </summary>
        public DocumentNumberingSettings(Guid id, CorporatedEntity corporatedEntity, DocumentType documentType) : base(id)
        {
            this.corporatedEntity = corporatedEntity;
            this.documentType = documentType;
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
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                corporatedEntity = value;
            }
        }

        /// <summary>
        /// Тип документа
        /// </summary>
        public DocumentType DocumentType
        {
            get
            {
                return documentType;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                documentType = value;
            }
        }

        /// <summary>
        /// Шаблон
        /// </summary>
        public String Template
        {
            get
            {
                return template;
            }
            set
            {
                // Only null is refused; an empty string passes this check.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                template = value;
            }
        }
    }
}
