/*
 * A report that separates an id column and a name column from a list of data columns, on top of
 * the base report settings. Its subclass BalanceReport uses it that way. The constructors set only
 * the two named columns, and data columns are added later through the list.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization;

namespace Brarovo.Data {
    [DataClass( "TreeReport" )]
    public class TreeReport : BrarovoReport {
        private ReportColumn idColumn;
        private ReportColumn nameColumn;
        /// <summary>
        /// Readonly, created with the object and exposed without a setter. DataColumns is therefore
        /// never null and always the same list, which callers fill in place.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<ReportColumn> dataColumns = new List<ReportColumn>();

        protected TreeReport() {}

        /// <summary>
        /// The data column list is not a parameter. After construction it is empty, and callers add
        /// columns through DataColumns.
        /// </summary>
        public TreeReport( Guid id, DateTime? printDate, string companyName, string reportName, string reportCode, bool autoWidth, bool allowSort, ReportColumn idColumn, ReportColumn nameColumn ) : base( id, printDate, companyName, reportName, reportCode, autoWidth, allowSort ) {
            this.idColumn = idColumn;
            this.nameColumn = nameColumn;
        }

        /// <summary>
        /// Leaves IdColumn and NameColumn null, and the data column list starts empty.
        /// </summary>
        public TreeReport( Guid id ) : base( id ) {}

        public ReportColumn IdColumn {
            get { return idColumn; }
            set { idColumn = value; }
        }

        public ReportColumn NameColumn {
            get { return nameColumn; }
            set { nameColumn = value; }
        }

        public List<ReportColumn> DataColumns {
            get { return dataColumns; }
        }
    }
}
