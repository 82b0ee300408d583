using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Address and credentials of the replication master a slave server connects to.
    /// </summary>
    [DataClass("RemoteServerSettings")]
    public class RemoteServerSettings
    {
    }
}
