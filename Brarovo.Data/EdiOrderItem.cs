using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// One item of an EDI order document.
    /// </summary>
    [DataClass("EdiOrderItem")]
    public class EdiOrderItem
    {
    }
}
