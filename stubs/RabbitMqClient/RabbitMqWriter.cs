// Stand-in for RabbitMqClient.RabbitMqWriter: publishes text messages to a declared queue.
using System;
using System.Collections.Generic;
using System.Text;
using RabbitMQ.Client;

namespace RabbitMqClient
{
    public class RabbitMqWriter
    {
        private readonly IModel channel;
        private readonly string queueName;
        private readonly int messageTtl;

        /// <param name="queueMessageTtl">How long the queue keeps a message (ms).</param>
        /// <param name="messageTtl">How long a published message lives (ms).</param>
        public RabbitMqWriter(IModel channel, string queueName, bool durable, IDictionary<string, object> arguments, int queueMessageTtl, int messageTtl)
        {
            this.channel = channel ?? throw new ArgumentNullException(nameof(channel));
            this.queueName = queueName;
            this.messageTtl = messageTtl;
            var queueArguments = arguments == null ? new Dictionary<string, object>() : new Dictionary<string, object>(arguments);
            queueArguments["x-message-ttl"] = queueMessageTtl;
            channel.QueueDeclare(queueName, durable, false, false, queueArguments);
        }

        public void Publish(string message, string correlationId, string replyTo)
        {
            var properties = channel.CreateBasicProperties();
            properties.CorrelationId = correlationId;
            properties.Expiration = messageTtl.ToString();
            if (replyTo != null)
                properties.ReplyTo = replyTo;
            channel.BasicPublish(string.Empty, queueName, properties, Encoding.UTF8.GetBytes(message));
        }
    }
}
