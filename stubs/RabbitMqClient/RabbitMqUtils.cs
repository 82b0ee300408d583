// Stand-in for RabbitMqClient.RabbitMqUtils: queue arguments.
using System.Collections.Generic;

namespace RabbitMqClient
{
    public static class RabbitMqUtils
    {
        /// <summary>Arguments of a queue whose messages expire after <paramref name="messageTtlMs"/>.</summary>
        public static IDictionary<string, object> ResponseQueueArgs(long messageTtlMs)
        {
            return new Dictionary<string, object> { ["x-message-ttl"] = messageTtlMs };
        }
    }
}
