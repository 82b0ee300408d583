using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Kind of a stop list entry; only Onetime entries take a changed balance.
    /// </summary>
    [DataClass("StopListItemType")]
    public enum StopListItemType
    {
        Onetime,
    }
}
