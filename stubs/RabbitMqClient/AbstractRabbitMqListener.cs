// Stand-in for RabbitMqClient.AbstractRabbitMqListener: answers request messages of a queue. Each
// request's response (or fault response) goes to its reply-to queue under its correlation id.
using System;
using System.Collections.Generic;
using System.Text;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace RabbitMqClient
{
    public abstract class AbstractRabbitMqListener : IDisposable
    {
        /// <summary>How long a response message lives (ms).</summary>
        protected const int DefaultResponseMessageTtl = 60000;

        protected RabbitMqConnectionContainer rabbitMqConnectionContainer;
        private IModel channel;

        protected abstract string QueueNameListener { get; }

        protected virtual IDictionary<string, object> ResponseQueueArgs => null;

        protected virtual bool QueueDurable => true;

        protected abstract string GetResponse(string requestMessage, string correlationId);

        protected abstract string GetFaultResponse(Exception exception);

        /// <summary>Declares the listener's queue and starts answering its messages.</summary>
        protected void StartListening()
        {
            channel = rabbitMqConnectionContainer.Connection.CreateChannel();
            channel.QueueDeclare(QueueNameListener, QueueDurable, false, false, ResponseQueueArgs);
            var consumer = new EventingBasicConsumer(channel);
            consumer.Received += (sender, args) => Answer(args);
            channel.BasicConsume(QueueNameListener, true, consumer);
        }

        private void Answer(BasicDeliverEventArgs args)
        {
            var correlationId = args.BasicProperties?.CorrelationId;
            string response;
            try
            {
                response = GetResponse(Encoding.UTF8.GetString(args.Body.ToArray()), correlationId);
            }
            catch (Exception exception)
            {
                response = GetFaultResponse(exception);
            }
            var replyTo = args.BasicProperties?.ReplyTo;
            if (string.IsNullOrEmpty(replyTo) || response == null)
                return;
            var properties = channel.CreateBasicProperties();
            properties.CorrelationId = correlationId;
            properties.Expiration = DefaultResponseMessageTtl.ToString();
            channel.BasicPublish(string.Empty, replyTo, properties, Encoding.UTF8.GetBytes(response));
        }

        public virtual void Dispose()
        {
            channel?.Dispose();
            rabbitMqConnectionContainer?.Dispose();
        }
    }
}
