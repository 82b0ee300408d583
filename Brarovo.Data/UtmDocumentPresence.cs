using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Whether a UTM document is still present in the transport module.
    /// </summary>
    [DataClass("UtmDocumentPresence")]
    public enum UtmDocumentPresence
    {
    }
}
