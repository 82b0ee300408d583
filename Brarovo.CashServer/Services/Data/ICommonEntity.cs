using System;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// An entity shared between cash registers (customers, streets): besides its data it carries the
    /// timestamp by which the newest version wins and whether the back office has seen it.
    /// </summary>
    public interface ICommonEntity : ICommonEntityData
    {
        long Timestamp { get; }

        Guid TimestampId { get; }

        /// <summary>
        /// The back office has answered the entity's timestamp.
        /// </summary>
        bool IsKnownToRms { get; }

        CommonEntityRevision CommonRevision { get; }

        void UpdateLocalRevision(int revision);

        void UpdateTimestamp(long timestamp, Guid timestampId);

        void ResetIsKnownToRmsFlag();
    }
}
