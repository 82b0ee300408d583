using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// What shrinking the database reports.
    /// </summary>
    [DataClass("DbShrinkInfo")]
    public class DbShrinkInfo
    {
    }
}
