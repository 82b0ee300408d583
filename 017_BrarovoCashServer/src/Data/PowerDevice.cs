/*
 * Holds a power device's agent-device fields plus a map from server tables to channel numbers,
 * which ConvertFrom rebuilds from the source's table map.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    public sealed class PowerDevice : AgentDevice, IRmsAssignable<Brarovo.Data.PowerDevice>, IPowerDevice
    {
        public Dictionary<ITable, int> TableChannelMap
        {
            get { return tableChannelMap; }
        }
        
        private readonly Dictionary<ITable, int> tableChannelMap = new Dictionary<ITable, int>();

        public void ConvertFrom(Brarovo.Data.PowerDevice source, IDeserializationContext cache)
        {
            ReadAgentDeviceFields(source, cache);
            // Cleared before refilling so a repeated conversion keeps no stale entries;
            // Dictionary.Add throws if two source tables resolve to the same server table.
            tableChannelMap.Clear();
            foreach (var t in source.TableChannelMap)
            {
                tableChannelMap.Add(cache.GetServerEntityFor<Table, Brarovo.Data.Table>(t.Key), t.Value);
            }
        }
    }
}
