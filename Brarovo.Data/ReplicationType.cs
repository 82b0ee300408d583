using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The kind of a replication.
    /// </summary>
    [DataClass("ReplicationType")]
    public class ReplicationType
    {
    }
}
