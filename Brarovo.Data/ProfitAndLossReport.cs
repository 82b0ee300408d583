/*
 * Tree report for profit and loss that adds a date range and a list of column metadata to the
 * TreeReport base. The constructors forward the shared report settings to the base and store only
 * the dates, so ColumnsMetaInformation stays null until assigned through its property.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Отчет о прибылях и убытках.
    /// </summary>
    [DataClass("ProfitAndLossReport")]
    public class ProfitAndLossReport : TreeReport
    {
        private List<DateDepartmentConceptionStructure> columnsMetaInformation;
        /// <summary>
        /// Both dates are nullable and unchecked, so an open or reversed range is stored as given.
        /// </summary>
        private DateTime? dateFrom;
        private DateTime? dateTo;        
        
        protected ProfitAndLossReport() {}
        public ProfitAndLossReport(Guid id, DateTime? printDate, String companyName, String reportName, String reportCode, bool autoWidth, bool allowSort, ReportColumn idColumn, ReportColumn nameColumn, DateTime? dateFrom, DateTime? dateTo) : base(id, printDate, companyName, reportName, reportCode, autoWidth, allowSort, idColumn, nameColumn){
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
        }

        /// <summary>
        /// Only the id reaches the base; the dates and the column metadata remain null and must be
        /// set through the properties.
        /// </summary>
        public ProfitAndLossReport(Guid id) : base(id){}

        /// <summary>
        /// Мета информация о данных в колонках отчета.
        /// </summary>
        public List<DateDepartmentConceptionStructure> ColumnsMetaInformation { get { return columnsMetaInformation; } set { columnsMetaInformation = value; } }
        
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
