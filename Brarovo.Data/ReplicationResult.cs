using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// An entities update exported by the replication server, as returned to and imported by a slave.
    /// </summary>
    [DataClass("ReplicationResult")]
    public class ReplicationResult
    {
    }
}
