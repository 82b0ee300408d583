using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A warning the server attaches to an entry of the product tree in a nomenclature update.
    /// </summary>
    [DataClass("ProductTreeWarning")]
    public class ProductTreeWarning
    {
    }
}
