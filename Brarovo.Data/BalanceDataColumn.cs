/*
 * A report column that adds an optional date range to the inherited column settings. The full
 * constructor forwards everything but the two dates to ReportColumn.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass( "BalanceDataColumn" )]
    public class BalanceDataColumn : ReportColumn {
        private DateTime? dateFrom;
        private DateTime? dateTo;

        protected BalanceDataColumn() {}

        public BalanceDataColumn( Guid id, string name, ColumnType type, bool displayable, bool resizable, bool moveable, bool sortable, TextAligment aligment, string code, bool autoWidth, ReportColumnOrder sortOrder, int sortIndex, bool showHeader, DateTime? dateFrom, DateTime? dateTo ) : base( id, name, type, displayable, resizable, moveable, sortable, aligment, code, autoWidth, sortOrder, sortIndex, showHeader ) {
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
        }

        /// <summary>
        /// Sets only the id through the base constructor, and both dates stay null.
        /// </summary>
        public BalanceDataColumn( Guid id ) : base( id ) {}

        public DateTime? DateFrom {
            get { return dateFrom; }
            set { dateFrom = value; }
        }

        public DateTime? DateTo {
            get { return dateTo; }
            set { dateTo = value; }
        }
    }
}
