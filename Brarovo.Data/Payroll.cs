/*
 * Holds a payroll document covering a period from DateFrom to DateTo for one department, on top of
 * the shared document fields that AbstractDocument receives through its constructors. The two
 * public constructors differ only in whether a DocumentStatus is passed to the base. Both store
 * the period and the department the same way.
 */
using System;
using NodaTime;
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Data.Converters;

namespace Brarovo.Data
{
    [DataClass("Payroll")]
    public class Payroll : AbstractDocument {
        /// <summary>
        /// No check ties the two dates together, so a DateFrom later than DateTo is stored as is.
        /// </summary>
        private DateTime dateFrom;
        private DateTime dateTo;

        /// <summary>
        /// Marked NotNull, yet both constructors store the argument as given, so only the
        /// Department setter rejects null with ArgumentNullException.
        /// </summary>
        [NotNullField]
        private DepartmentEntity department;

        /// <summary>
        /// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public Payroll() {}
        public Payroll(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, DateTime dateFrom, DateTime dateTo, DepartmentEntity department) : base(id, dateIncoming, documentNumber, status) {
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
            this.department = department;
        }

        public Payroll(Guid id, DateTime dateIncoming, string documentNumber, DateTime dateFrom, DateTime dateTo, DepartmentEntity department) : base(id, dateIncoming, documentNumber) {
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
            this.department = department;
        }

        public DateTime DateFrom {
            get { return dateFrom; }
            set { dateFrom = value; }
        }

        public DateTime DateTo {
            get { return dateTo; }
            set { dateTo = value; }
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
    }
}
