/*
 * Records the running autoincrement counter for one combination of document type, department and
 * year, together with a nullable modification time. Only the field initializer sets the counter,
 * so it starts at 1 on every construction path. The id-only constructor leaves type and department
 * null and year 0, so such an instance identifies no combination until those are assigned.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Состояние нумерации документов. Для подразделения+типда документа+год хранятся значения автоинкремента
    /// </summary>
    [DataClassAttribute("DocumentNumberingState")]
    public class DocumentNumberingState : CachedEntity
    {
        private DocumentType documentType;
        [HasDefaultValue]
        private int currentAutoIncrementValue = 1;
        /// <summary>
        /// Null until set; nothing here updates it when the counter changes.
        /// </summary>
        private DateTime? modified;

        private DepartmentEntity department;
        /// <summary>
        /// Plain int with no range check; it is 0 after the id-only constructor.
        /// </summary>
        private int year;

        protected DocumentNumberingState() : base()
        {
        }

        public DocumentNumberingState(Guid id, DocumentType documentType, DepartmentEntity department, int year) : base(id)
        {
            this.documentType = documentType;
            this.department = department;
            this.year = year;
        }

        public DocumentNumberingState(Guid id) : base(id)
        {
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
                documentType = value;
            }
        }

        /// <summary>
        /// Текущее значение автоинкремента (счёт начинается с 1)
        /// </summary>
        public int CurrentAutoIncrementValue
        {
            get
            {
                return currentAutoIncrementValue;
            }
            set
            {
                currentAutoIncrementValue = value;
            }
        }

        /// <summary>
        /// Дата и время модификации (даты и времени по UTC)
        /// </summary>
        public DateTime? Modified
        {
            get
            {
                return modified;
            }
            set
            {
                modified = value;
            }
        }

        /// <summary>
        /// Подразделение
        /// </summary>
        public DepartmentEntity Department
        {
            get
            {
                return department;
            }
            set
            {
                department = value;
            }
        }

        /// <summary>
        /// Год
        /// </summary>
        public int Year
        {
            get
            {
                return year;
            }
            set
            {
                year = value;
            }
        }
    }
}
