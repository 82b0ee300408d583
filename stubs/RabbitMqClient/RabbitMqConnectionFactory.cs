// Stand-in for RabbitMqClient.RabbitMqConnectionFactory: opens RabbitMQ connections (RabbitMQ.Client)
// to a default broker address or to a given one, with a connection timeout and automatic recovery.
using System;
using RabbitMQ.Client;

namespace RabbitMqClient
{
    public class RabbitMqConnectionFactory
    {
        private readonly Uri defaultUri;
        private readonly int connectionTimeoutMs;
        private readonly double recoveryIntervalMs;
        private readonly bool automaticRecovery;

        public RabbitMqConnectionFactory(string defaultUri, int connectionTimeoutMs, double recoveryIntervalMs, bool automaticRecovery)
        {
            this.defaultUri = new Uri(defaultUri);
            this.connectionTimeoutMs = connectionTimeoutMs;
            this.recoveryIntervalMs = recoveryIntervalMs;
            this.automaticRecovery = automaticRecovery;
        }

        /// <summary>Opens a connection to <paramref name="uri"/>, or to the default address when it is null.</summary>
        public RabbitMqConnection CreateConnection(Uri uri = null)
        {
            var factory = new ConnectionFactory
            {
                Uri = uri ?? defaultUri,
                RequestedConnectionTimeout = TimeSpan.FromMilliseconds(connectionTimeoutMs),
                NetworkRecoveryInterval = TimeSpan.FromMilliseconds(recoveryIntervalMs),
                AutomaticRecoveryEnabled = automaticRecovery,
            };
            return new RabbitMqConnection(factory.CreateConnection());
        }
    }
}
