using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Kind of tariff of a schedule type.
    /// </summary>
    [DataClass("ScheduleTariffType")]
    public enum ScheduleTariffType
    {
    }
}
