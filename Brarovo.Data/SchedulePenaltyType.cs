using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Kind of a schedule penalty.
    /// </summary>
    [DataClass("SchedulePenaltyType")]
    public enum SchedulePenaltyType
    {
    }
}
