// Stand-in for RabbitMqClient.RabbitMqConnectionContainer: keeps one connection, opened on first use,
// to the factory's default broker or to a custom one set before.
using System;

namespace RabbitMqClient
{
    public class RabbitMqConnectionContainer : IDisposable
    {
        private readonly RabbitMqConnectionFactory factory;
        private readonly object sync = new object();
        private Uri customUri;
        private RabbitMqConnection connection;

        public RabbitMqConnectionContainer(RabbitMqConnectionFactory factory)
        {
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        /// <summary>Uses the broker at <paramref name="uri"/> instead of the default one.</summary>
        public void InitCustomMqConnection(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            if (!uri.IsAbsoluteUri)
                throw new UriFormatException($"RabbitMQ address '{uri}' is not absolute.");
            lock (sync)
            {
                customUri = uri;
                connection?.Dispose();
                connection = null;
            }
        }

        public RabbitMqConnection Connection
        {
            get
            {
                lock (sync)
                    return connection ?? (connection = factory.CreateConnection(customUri));
            }
        }

        public void Dispose()
        {
            lock (sync)
                connection?.Dispose();
        }
    }
}
