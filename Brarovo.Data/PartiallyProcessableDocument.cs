using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks documents the server can process in part.
    /// </summary>
    [DataClass("PartiallyProcessableDocument")]
    public interface PartiallyProcessableDocument
    {
    }
}
