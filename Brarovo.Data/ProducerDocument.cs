using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks documents that produce goods.
    /// </summary>
    [DataClass("ProducerDocument")]
    public interface ProducerDocument
    {
    }
}
