using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Kind of a restaurant section table.
    /// </summary>
    [DataClass("TableType")]
    public enum TableType
    {
    }
}
