using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks document items kept per product size.
    /// </summary>
    [DataClass("ProductSizeDocumentItem")]
    public interface ProductSizeDocumentItem
    {
    }
}
