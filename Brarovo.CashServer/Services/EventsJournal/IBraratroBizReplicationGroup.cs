using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    /// <summary>
    /// Group section BraraTroBizReplicationGroup  contains information about replication status with BraratroBiz.
    /// </summary>
    public interface IBraratroBizReplicationGroup : ICommonGroup
    {
        /// <summary>
        /// Returns information about replication error.
        /// </summary>
        bool? ExchangeWithBraratroBizError { get; }
    }
}
