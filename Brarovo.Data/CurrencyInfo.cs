using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks the classes that describe a currency (its names and display rules).
    /// </summary>
    [DataClass("CurrencyInfo")]
    public interface CurrencyInfo
    {
    }
}
