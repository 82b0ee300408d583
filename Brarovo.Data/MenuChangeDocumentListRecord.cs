/*
 * Extends the AbstractDocumentListRecord document row with a set of departments, an optional end
 * date and a schedule name. The constructor forwards the twelve shared document values to the base
 * class and keeps only DateTo and ScheduleName itself.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("MenuChangeDocumentListRecord")]
    public class MenuChangeDocumentListRecord : AbstractDocumentListRecord
    {
        /// <summary>
        /// Created empty with the object and exposed without a setter, so callers add or remove
        /// departments in place; as a HashSet it holds each DepartmentEntity at most once under
        /// that type's equality rules.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<DepartmentEntity> departments = new HashSet<DepartmentEntity>();
        public HashSet<DepartmentEntity> Departments
        {
            get { return departments; }
        }

        private DateTime? dateTo;
        public DateTime? DateTo
        {
            get { return dateTo; }
            set { dateTo = value; }
        }

        private string scheduleName;
        public string ScheduleName
        {
            get { return scheduleName; }
            set { scheduleName = value; }
        }

        protected MenuChangeDocumentListRecord()
        {
        }

        public MenuChangeDocumentListRecord(
            Guid? documentID,
            DateTime? date,
            string number,
            DocumentType type,
            bool processed,
            bool deleted,
            DateTime? dateCreated,
            DateTime? dateModified,
            User userCreated,
            User userModified,
            string comment,
            string documentSummary,
            DateTime? dateTo,
            string scheduleName
            )
            : base(documentID, date, number, type, processed, deleted, dateCreated, dateModified, userCreated, userModified, comment, documentSummary)
        {
            this.dateTo = dateTo;
            this.scheduleName = scheduleName;
        }
    } 
}
