// Stand-in for RabbitMqClient.RabbitMqConnection: an open RabbitMQ connection that hands out channels.
using System;
using RabbitMQ.Client;

namespace RabbitMqClient
{
    public class RabbitMqConnection : IDisposable
    {
        private readonly IConnection connection;

        public RabbitMqConnection(IConnection connection)
        {
            this.connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        public IModel CreateChannel()
        {
            return connection.CreateModel();
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
