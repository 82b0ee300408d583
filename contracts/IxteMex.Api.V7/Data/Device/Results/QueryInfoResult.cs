using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// What a cash register can do.
    /// </summary>
    [Serializable]
    public class QueryInfoResult : PostResult
    {
        public bool CapQueryElectronicJournalByLastSession { get; set; }
    }
}
