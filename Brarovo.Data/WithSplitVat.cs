using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks sales data whose VAT is split by rate.
    /// </summary>
    [DataClass("WithSplitVat")]
    public interface WithSplitVat
    {
    }
}
