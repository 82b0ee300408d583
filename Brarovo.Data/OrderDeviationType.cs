using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A kind of deviation of an EDI order from what was delivered, filtering the purchases deviations reports.
    /// </summary>
    [DataClass("OrderDeviationType")]
    public enum OrderDeviationType
    {
    }
}
