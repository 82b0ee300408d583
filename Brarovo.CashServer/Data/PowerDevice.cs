/*
 * A power agent device that keeps a table-to-channel map, rebuilt from the DTO on each ConvertFrom
 * after the shared agent-device fields are read.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using log4net;

using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  [DataContract(Name = "PowerDeviceDTO", Namespace = DataContractNamespace.Messages)]
  public sealed class PowerDevice : AgentDevice, IRmsAssignable<Brarovo.Data.PowerDevice>, IPowerDevice
  {
    private readonly Dictionary<ITable, int> tableChannelMap = new Dictionary<ITable, int>();

    /// <summary>
    /// Словарь каналов питания для столов.
    /// </summary>
    public Dictionary<ITable, int> TableChannelMap
    {
      // Returns the live dictionary, so changes made by callers change this device's mapping.
      get { return tableChannelMap; }
    }

    public void ConvertFrom(Brarovo.Data.PowerDevice source, IDeserializationContext cache)
    {
      ReadAgentDeviceFields(source, cache);

      // Clearing first makes repeated ConvertFrom calls replace the map rather than add to it.
      tableChannelMap.Clear();
      foreach (KeyValuePair<Brarovo.Data.Table, int> tableMapping in source.TableChannelMap)
      {
        var table = cache.GetServerEntityFor<Table, Brarovo.Data.Table>(tableMapping.Key);
        // Dictionary.Add throws ArgumentException if two DTO tables resolve to the same server
        // Table.
        tableChannelMap.Add(table, tableMapping.Value);
      }
    }
  }
}
