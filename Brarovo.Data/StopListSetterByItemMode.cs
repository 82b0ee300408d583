using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Mode in which a stop list setter by item works.
    /// </summary>
    [DataClass("StopListSetterByItemMode")]
    public enum StopListSetterByItemMode
    {
    }
}
