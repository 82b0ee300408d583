using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks entities that hold guests' personal data, which can be anonymized.
    /// </summary>
    [DataClass("WithAnonymized")]
    public interface WithAnonymized
    {
    }
}
