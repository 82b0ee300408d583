using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Processing state of a UTM document.
    /// </summary>
    [DataClass("UtmDocumentState")]
    public enum UtmDocumentState
    {
    }
}
