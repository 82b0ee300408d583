using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A request for a replication export or snapshot of the master's entities.
    /// </summary>
    [DataClass("ReplicationRequest")]
    public class ReplicationRequest
    {
    }
}
