using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks document items that carry a product size.
    /// </summary>
    [DataClass("WithProductSize")]
    public interface WithProductSize
    {
    }
}
