using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A print callback as the server's type registry names it.
    /// </summary>
    [DataClass("PrintCallback")]
    public class PrintCallback
    {
    }
}
