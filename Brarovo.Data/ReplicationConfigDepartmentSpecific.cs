using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The part of a replication configuration that is specific to a department.
    /// </summary>
    [DataClass("ReplicationConfigDepartmentSpecific")]
    public class ReplicationConfigDepartmentSpecific
    {
    }
}
