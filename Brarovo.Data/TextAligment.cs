using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Text alignment of a report column or band, sent by the server by name.
    /// </summary>
    [DataClass("TextAligment")]
    public enum TextAligment
    {
    }
}
