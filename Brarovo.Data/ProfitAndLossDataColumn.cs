/*
 * Report column for the profit and loss report that adds an optional date range to the base column
 * settings; the long constructor passes every column setting to ReportColumn and keeps the two
 * dates, while the id-only constructor leaves both dates null.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Столбец с данными для p&l.
    /// </summary>
    [DataClass("ProfitAndLossDataColumn")]
    public class ProfitAndLossDataColumn : ReportColumn 
    {
        /// <summary>
        /// Either bound may be null, and nothing here checks that DateFrom precedes DateTo.
        /// </summary>
        private DateTime? dateFrom;
        private DateTime? dateTo;
        
        protected ProfitAndLossDataColumn(){}
        public ProfitAndLossDataColumn(Guid id, string name, ColumnType type, bool displayable, bool resizable, bool moveable, bool sortable, TextAligment aligment, string code, bool autoWidth, ReportColumnOrder sortOrder, int sortIndex, bool showHeader, DateTime? dateFrom, DateTime? dateTo) : base(id, name, type, displayable, resizable, moveable, sortable, aligment, code, autoWidth, sortOrder, sortIndex, showHeader){
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
        }

        public ProfitAndLossDataColumn(Guid id) : base(id){}
        
        /// <summary>
        /// Начальная дата.
        /// </summary>
        public DateTime? DateFrom { get { return dateFrom; } set { dateFrom = value; } }        

        /// <summary>
        /// Конечная дата.
        /// </summary>
        public DateTime? DateTo { get { return dateTo; } set { dateTo = value; } }
    }
}
