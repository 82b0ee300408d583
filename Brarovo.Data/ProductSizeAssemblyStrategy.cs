using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// How an assembly chart treats product sizes: on the sum, separately, the normal strategy or always the big size.
    /// </summary>
    [DataClass("ProductSizeAssemblyStrategy")]
    public enum ProductSizeAssemblyStrategy
    {
        ON_SUM,
        SEPARATELY,
        NormalStrategy,
        AlwaysBigSize,
        /// <summary>
        /// The chart has no lines per size: every line counts whatever the size ordered.
        /// </summary>
        ImpossibleToReceive,
    }
}
