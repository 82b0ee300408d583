using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A field a push subscription watches.
    /// </summary>
    [DataClass("PushSubscriptionField")]
    public class PushSubscriptionField
    {
    }
}
