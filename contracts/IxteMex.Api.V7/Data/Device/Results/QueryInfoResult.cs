using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// What a cash register can do: its electronic journal query and the driver commands it takes.
    /// </summary>
    [Serializable]
    public class QueryInfoResult : PostResult
    {
        public bool CapQueryElectronicJournalByLastSession { get; set; }

        public List<SupportedCommand> SupportedCommands { get; set; }
    }
}
