using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// One entry of the replication log of a department node.
    /// </summary>
    [DataClass("ReplicationEvent")]
    public class ReplicationEvent
    {
    }
}
