using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Whether a price list update carries all prices or only the changed ones.
    /// </summary>
    [DataClass("PriceListUpdateType")]
    public enum PriceListUpdateType
    {
        ALL,
        PARTIAL,
    }
}
