using System;
using System.Collections.Generic;
using System.Net;

namespace Brarovo.Data
{
    /// <summary>
    /// An HTTP(S) session with the back-office server: its address, the default timeout of a
    /// remote method and the headers every request carries. The session in use is
    /// <see cref="CurrentSession"/>; <see cref="RemoteMethodCaller"/> sends each call through it.
    /// </summary>
    public class ServerSession
    {
        /// <summary>
        /// The timeout of HttpWebRequest, used when the session names none.
        /// </summary>
        private const int DefaultServiceMethodTimeoutMilliseconds = 100000;

        private static volatile ServerSession currentSession;

        private readonly string authType;
        private readonly string serverUrl;
        private readonly int serviceMethodTimeoutMilliseconds;
        private readonly string login;
        private readonly string passwordHash;

        protected ServerSession(string authType, string serverUrl)
            : this(authType, serverUrl, DefaultServiceMethodTimeoutMilliseconds, null, null)
        {
        }

        /// <param name="login">Sent as the login header; null sends none.</param>
        /// <param name="passwordHash">Sent as the password-hash header; null sends none.</param>
        protected ServerSession(string authType, string serverUrl, int serviceMethodTimeoutMilliseconds,
            string login, string passwordHash)
        {
            if (serverUrl == null)
            {
                throw new ArgumentNullException(nameof(serverUrl));
            }
            if (serviceMethodTimeoutMilliseconds <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(serviceMethodTimeoutMilliseconds));
            }
            this.authType = authType;
            this.serverUrl = serverUrl.TrimEnd('/');
            this.serviceMethodTimeoutMilliseconds = serviceMethodTimeoutMilliseconds;
            this.login = login;
            this.passwordHash = passwordHash;
        }

        /// <summary>
        /// Extra headers (licence hashes and connections) that sessions add to each request; set
        /// by the licence service adapter while it lives.
        /// </summary>
        public static Func<Dictionary<RPCHeaders, string>> BuildCustomHeaders { get; set; }

        /// <summary>
        /// The session remote calls go through; null while not connected.
        /// </summary>
        public static ServerSession CurrentSession
        {
            get { return currentSession; }
            set { currentSession = value; }
        }

        public string ServerUrl
        {
            get { return serverUrl; }
        }

        public int ServiceMethodTimeoutMilliseconds
        {
            get { return serviceMethodTimeoutMilliseconds; }
        }

        /// <summary>
        /// Makes <paramref name="session"/> the current one.
        /// </summary>
        public static void DoConnect(ServerSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            currentSession = session;
        }

        /// <summary>
        /// Drops the current session: later remote calls fail until the next connect.
        /// </summary>
        public static void Disconnect()
        {
            currentSession = null;
        }

        /// <summary>
        /// Builds the POST request of one remote method: {server url}/services/{service}/{method}.
        /// </summary>
        internal HttpWebRequest CreateRequest(string serviceName, string methodName, Guid callId, TimeSpan? timeout)
        {
            var uri = new Uri(serverUrl + "/services/" + Uri.EscapeDataString(serviceName) + "/" +
                Uri.EscapeDataString(methodName));
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "POST";
            request.ContentType = "application/xml";
            request.Timeout = timeout.HasValue
                ? (int)Math.Min(int.MaxValue, Math.Max(1, timeout.Value.TotalMilliseconds))
                : serviceMethodTimeoutMilliseconds;
            request.ReadWriteTimeout = request.Timeout;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            SetCustomHeaders(request);
            request.Headers[RPCHeaders.CORRELATION_ID.Name] = callId.ToString();
            return request;
        }

        /// <summary>
        /// Writes the session's headers; derived sessions add theirs after calling this one.
        /// </summary>
        protected virtual void SetCustomHeaders(HttpWebRequest request)
        {
            if (authType != null)
            {
                request.Headers[RPCHeaders.AUTH_TYPE.Name] = authType;
            }
            if (login != null)
            {
                request.Headers[RPCHeaders.LOGIN.Name] = login;
            }
            if (passwordHash != null)
            {
                request.Headers[RPCHeaders.PASSWORD_HASH.Name] = passwordHash;
            }
            request.Headers[RPCHeaders.PROTOCOL_VERSION.Name] = VersionInfo.PROTOCOL_VERSION;
            request.Headers[RPCHeaders.PROTOCOL_CHANGES.Name] = string.Join(", ", VersionInfo.PROTOCOL_CHANGES);
        }
    }
}
