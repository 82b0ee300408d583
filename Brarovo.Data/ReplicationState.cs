using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The replication state of a department node.
    /// </summary>
    [DataClass("ReplicationState")]
    public class ReplicationState
    {
    }
}
