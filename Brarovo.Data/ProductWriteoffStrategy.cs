using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// How a product is written off by an assembly chart.
    /// </summary>
    [DataClass("ProductWriteoffStrategy")]
    public enum ProductWriteoffStrategy
    {
    }
}
