using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Outcome of registering a slave server (or department) with the replication master.
    /// </summary>
    [DataClass("SlaveRegistrationStatus")]
    public enum SlaveRegistrationStatus
    {
    }
}
