using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks EGAIS documents whose repeal the other side can request from us.
    /// </summary>
    [DataClass("WithRequestRepealIncoming")]
    public interface WithRequestRepealIncoming
    {
    }
}
