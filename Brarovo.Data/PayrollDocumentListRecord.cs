/*
 * Describes one payroll row of a document list: the AbstractDocumentListRecord fields plus the
 * period, the department and five money totals. The full constructor passes the common document
 * fields to the base and keeps the interval and department. The short constructor sets only those
 * two values and leaves the base fields to the base's parameterless constructor. Interval and
 * department are guarded against null only in their setters.
 */
using System;
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PayrollDocumentListRecord")]
    public class PayrollDocumentListRecord : AbstractDocumentListRecord {
        [NotNullField]
        private DateInterval dateInterval;

        [NotNullField]
        private DepartmentEntity department;

        /// <summary>
        /// All five totals are nullable and stored exactly as assigned. Nothing here computes
        /// FinalBalance from the other four or checks that they agree.
        /// </summary>
        [HasDefaultValue]
        private decimal? initialBalance;

        [HasDefaultValue]
        private decimal? earnings;

        [HasDefaultValue]
        private decimal? retained;

        [HasDefaultValue]
        private decimal? payed;

        [HasDefaultValue]
        private decimal? finalBalance;

        /// <summary>
        /// Protected and empty, leaving every field at its default, including null for the two
        /// NotNull fields.
        /// </summary>
        protected PayrollDocumentListRecord() {}

        public PayrollDocumentListRecord(Guid? documentID, DateTime? date, string number, DocumentType type, bool processed, bool deleted, DateTime? dateCreated, DateTime? dateModified, User userCreated, User userModified, string comment, string documentSummary, DateInterval dateInterval, DepartmentEntity department) : base(documentID, date, number, type, processed, deleted, dateCreated, dateModified, userCreated, userModified, comment, documentSummary) {
            this.dateInterval = dateInterval;
            this.department = department;
        }

        /// <summary>
        /// Neither argument is checked here, so a null interval or department gets through despite
        /// the NotNull marks.
        /// </summary>
        public PayrollDocumentListRecord(DateInterval dateInterval, DepartmentEntity department) {
            this.dateInterval = dateInterval;
            this.department = department;
        }

        public DateInterval DateInterval {
            get { return dateInterval; }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                dateInterval = value;
            }
        }

        public DepartmentEntity Department {
            get { return department; }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                department = value;
            }
        }

        public decimal? InitialBalance {
            get { return initialBalance; }
            set { initialBalance = value; }
        }

        public decimal? Earnings {
            get { return earnings; }
            set { earnings = value; }
        }

        public decimal? Retained {
            get { return retained; }
            set { retained = value; }
        }

        public decimal? Payed {
            get { return payed; }
            set { payed = value; }
        }

        public decimal? FinalBalance {
            get { return finalBalance; }
            set { finalBalance = value; }
        }
    }
}
