using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Settings of the replication state.
    /// </summary>
    [DataClass("ReplicationStateSettings")]
    public class ReplicationStateSettings
    {
    }
}
