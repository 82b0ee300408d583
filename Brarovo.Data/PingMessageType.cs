using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Kind of a ping message record.
    /// </summary>
    [DataClass("PingMessageType")]
    public enum PingMessageType
    {
    }
}
