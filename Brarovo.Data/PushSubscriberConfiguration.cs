using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Configuration of a push notification subscriber.
    /// </summary>
    [DataClass("PushSubscriberConfiguration")]
    public class PushSubscriberConfiguration
    {
    }
}
