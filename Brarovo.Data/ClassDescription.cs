using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Describes an entity class in replication settings.
    /// </summary>
    [DataClass("ClassDescription")]
    public class ClassDescription
    {
    }
}
