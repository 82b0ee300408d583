using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Selection of accounts the profit and loss report is built for.
    /// </summary>
    [DataClass("PnLSelectionType")]
    public enum PnLSelectionType
    {
    }
}
