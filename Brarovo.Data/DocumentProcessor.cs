using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Base of the document processors (sales, writeoff, production, transformation, ...) that a
    /// payment type names for the documents it makes.
    /// </summary>
    [DataClass("DocumentProcessor")]
    public abstract class DocumentProcessor
    {
    }
}
