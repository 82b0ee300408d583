using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Where a report row is anchored.
    /// </summary>
    [DataClass("RowAnchor")]
    public enum RowAnchor
    {
    }
}
