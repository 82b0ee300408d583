/*
 * A tree report that adds an optional as-of date and an optional id for a net income row.
 * Everything else, including the id and name columns, is forwarded to TreeReport.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization;

namespace Brarovo.Data {
    [DataClass( "BalanceReport" )]
    public class BalanceReport : TreeReport {
        private DateTime? dateAt;
        private Guid? netIncomeRowId;

        protected BalanceReport() {}

        /// <summary>
        /// Forwards the first nine arguments to TreeReport and stores the date and row id itself.
        /// Both are nullable, so either may be absent.
        /// </summary>
        public BalanceReport( Guid id, DateTime? printDate, string companyName, string reportName, string reportCode, bool autoWidth, bool allowSort, ReportColumn idColumn, ReportColumn nameColumn, DateTime? dateAt, Guid? netIncomeRowId ) : base( id, printDate, companyName, reportName, reportCode, autoWidth, allowSort, idColumn, nameColumn ) {
            this.dateAt = dateAt;
            this.netIncomeRowId = netIncomeRowId;
        }

        /// <summary>
        /// Leaves DateAt and NetIncomeRowId null.
        /// </summary>
        public BalanceReport( Guid id ) : base( id ) {}

        public DateTime? DateAt {
            get { return dateAt; }
            set { dateAt = value; }
        }

        public Guid? NetIncomeRowId {
            get { return netIncomeRowId; }
            set { netIncomeRowId = value; }
        }
    }
}
