using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Replication mode reported by a replication check.
    /// </summary>
    [DataClass("ReplicationMode")]
    public enum ReplicationMode
    {
    }
}
