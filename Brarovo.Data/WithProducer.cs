using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks document items that name the producer of their goods.
    /// </summary>
    [DataClass("WithProducer")]
    public interface WithProducer
    {
    }
}
