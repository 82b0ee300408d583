using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks the types of documents of external systems.
    /// </summary>
    [DataClass("ExternalDocumentTypeInfo")]
    public interface ExternalDocumentTypeInfo
    {
    }
}
