using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The replication state kept for a reserve copy.
    /// </summary>
    [DataClass("ReplicationStateForReserveCopy")]
    public class ReplicationStateForReserveCopy
    {
    }
}
