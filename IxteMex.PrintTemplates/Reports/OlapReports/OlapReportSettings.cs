using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>What an OLAP report groups by, aggregates and filters.</summary>
    public sealed class OlapReportSettings
    {
        public OlapReportType ReportType { get; set; }

        public List<string> GroupByRowFields { get; } = new List<string>();

        public List<string> GroupByColumnFields { get; } = new List<string>();

        public List<string> AggregateFields { get; } = new List<string>();

        /// <summary>Filter of each field, keyed by field name.</summary>
        public Dictionary<string, OlapReportFilterCriteria> Filters { get; } = new Dictionary<string, OlapReportFilterCriteria>();
    }
}
