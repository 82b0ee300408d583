// Stand-in for RabbitMqClient.RabbitMqUriBuilder: the AMQP address of a broker from its parts.
using System;

namespace RabbitMqClient
{
    public class RabbitMqUriBuilder
    {
        private readonly string protocol;
        private readonly string host;
        private readonly string login;
        private readonly string password;
        private readonly int? port;

        public RabbitMqUriBuilder(string protocol, string host, string login, string password, int? port)
        {
            this.protocol = protocol;
            this.host = host;
            this.login = login;
            this.password = password;
            this.port = port;
        }

        /// <summary>The address; an invalid part throws <see cref="UriFormatException"/>.</summary>
        public Uri Uri
        {
            get
            {
                var builder = new UriBuilder(string.IsNullOrEmpty(protocol) ? "amqp" : protocol, host)
                {
                    UserName = Uri.EscapeDataString(login ?? string.Empty),
                    Password = Uri.EscapeDataString(password ?? string.Empty),
                };
                if (port.HasValue)
                    builder.Port = port.Value;
                return builder.Uri;
            }
        }
    }
}
