using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// What a cash register reports about itself.
    /// </summary>
    [Serializable]
    public class QueryInfoResult
    {
        public bool CapQueryElectronicJournalByLastSession { get; set; }

        public List<SupportedCommand> SupportedCommands { get; set; }
    }
}
