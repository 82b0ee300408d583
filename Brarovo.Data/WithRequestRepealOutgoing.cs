using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks EGAIS documents whose repeal can be requested from the other side.
    /// </summary>
    [DataClass("WithRequestRepealOutgoing")]
    public interface WithRequestRepealOutgoing
    {
    }
}
