using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// An entity class that is always replicated.
    /// </summary>
    [DataClass("ForcedReplicationClass")]
    public class ForcedReplicationClass
    {
    }
}
