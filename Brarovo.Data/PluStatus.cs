using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The state of a PLU sent to a scale.
    /// </summary>
    [DataClass("PluStatus")]
    public class PluStatus
    {
    }
}
