using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.Linq;

namespace Brarovo.Telemetry
{
    /// <summary>
    /// Counts named events: every call adds one to the counter of that name, with the given tags.
    /// Counters are made on first use and kept for the life of the process.
    /// </summary>
    public static class BrarovoMetrics
    {
        private static readonly ConcurrentDictionary<string, Counter<long>> Counters = new ConcurrentDictionary<string, Counter<long>>();

        public static void Record(string name)
        {
            GetCounter(name).Add(1);
        }

        public static void RecordWithTag(string name, string tagKey, object tagValue)
        {
            GetCounter(name).Add(1, new KeyValuePair<string, object>(tagKey, tagValue));
        }

        public static void RecordWithTags(string name, IEnumerable<KeyValuePair<string, object>> tags)
        {
            var counter = GetCounter(name);
            if (tags == null)
            {
                counter.Add(1);
                return;
            }

            counter.Add(1, tags.ToArray());
        }

        private static Counter<long> GetCounter(string name)
        {
            return Counters.GetOrAdd(name, n => BrarovoTelemetry.Meter.CreateCounter<long>(n));
        }
    }
}
