using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.EventsJournal
{
    /// <summary>
    /// Journal record for a telephone call, tying the call to its accounts and the client software.
    /// </summary>
    public interface IPbxCall : ICommonGroup
    {
        /// <summary>
        /// Identificator of PBX call in pbx system
        /// </summary>
        string PbxCallId { get; }
        /// <summary>
        /// Number of rms account
        /// </summary>
        string PbxAccountRms { get; }
        /// <summary>
        /// Number of client account(login)
        /// </summary>
        string PbxAccountClient { get; }
        /// <summary>
        /// Client software
        /// </summary>
        PbxRmsClient PbxRmsSoftware { get; }
    }
}
