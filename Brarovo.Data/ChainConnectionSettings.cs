using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Settings of a department's connection to its chain server.
    /// </summary>
    [DataClass("ChainConnectionSettings")]
    public class ChainConnectionSettings
    {
    }
}
