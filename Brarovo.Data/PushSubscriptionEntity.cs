using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// An entity a push subscription watches.
    /// </summary>
    [DataClass("PushSubscriptionEntity")]
    public class PushSubscriptionEntity
    {
    }
}
