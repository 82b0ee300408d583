using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Base of the keys that are built around a product (product and size, store and product,
    /// price list item).
    /// </summary>
    [DataClass("ProductAwareKey")]
    public abstract class ProductAwareKey
    {
    }
}
