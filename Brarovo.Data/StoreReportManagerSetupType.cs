using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The kind of store report a saved report manager layout belongs to.
    /// </summary>
    [DataClass("StoreReportManagerSetupType")]
    public enum StoreReportManagerSetupType
    {
    }
}
