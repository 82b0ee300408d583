using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// One entry of an entity revision log.
    /// </summary>
    [DataClass("RevisionEntry")]
    public class RevisionEntry
    {
    }
}
