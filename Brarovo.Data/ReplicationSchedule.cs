using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// When replication runs.
    /// </summary>
    [DataClass("ReplicationSchedule")]
    public class ReplicationSchedule
    {
    }
}
