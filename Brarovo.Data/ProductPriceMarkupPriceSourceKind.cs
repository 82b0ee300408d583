using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Price a product price markup is taken from.
    /// </summary>
    [DataClass("ProductPriceMarkupPriceSourceKind")]
    public enum ProductPriceMarkupPriceSourceKind
    {
    }
}
