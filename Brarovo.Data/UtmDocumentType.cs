using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Kind of a document exchanged with the EGAIS transport module (UTM).
    /// </summary>
    [DataClass("UtmDocumentType")]
    public enum UtmDocumentType
    {
    }
}
