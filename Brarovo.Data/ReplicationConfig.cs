using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Settings of one replication between a slave server and the master, held by value in corporation settings.
    /// </summary>
    [DataClass("ReplicationConfig")]
    public class ReplicationConfig
    {
    }
}
