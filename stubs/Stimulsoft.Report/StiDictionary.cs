// Stand-in for Stimulsoft.Report.Dictionary.StiDictionary: the data registered with a report.
using System.Collections.Generic;
using System.Linq;

namespace Stimulsoft.Report
{
    public class StiDictionary
    {
        /// <summary>Data registered by name with <see cref="StiReport.RegData"/>.</summary>
        public IDictionary<string, object> DataStore { get; } = new Dictionary<string, object>();

        /// <summary>The data source names the report renders, as of the last synchronize.</summary>
        public IList<string> DataSources { get; } = new List<string>();

        /// <summary>Makes one data source of each registered data.</summary>
        public void Synchronize()
        {
            DataSources.Clear();
            foreach (var name in DataStore.Keys.OrderBy(name => name))
                DataSources.Add(name);
        }
    }
}
