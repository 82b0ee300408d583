using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Settings of one connection to an EGAIS transport module.
    /// </summary>
    [DataClass("EgaisConnectionSettings")]
    public class EgaisConnectionSettings
    {
    }
}
