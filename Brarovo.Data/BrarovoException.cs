/*
 * Defines the exceptions raised when talking to the server. ConnectionException turns a
 * WebException into a ConnectionResult code, and the name of that code becomes its message. The
 * code is read from an auth-result response header when the response has one.
 * BrarovoServerException only forwards its message to its base class. BrarovoRemoteCallException
 * keeps the server's own message apart from the one it shows, plus a warning flag.
 */
namespace Brarovo.Data {
    using System;
    using System.Net;
    using System.Runtime.Serialization;

    using Brarovo.Framework.Common;
    using IxteMex.Api;

    /// <summary>
    /// Не удалось соединиться с сервером
    /// </summary>
    [Serializable]
    public sealed class ConnectionException : Exception {

        /// <summary>
        /// The code this exception was built from; its enum name is also the exception message.
        /// </summary>
        readonly ConnectionResult result;

        internal ConnectionException(ConnectionResult result, Exception innerException): base(result.ToString(), innerException) {
            this.result = result;
        }

        ConnectionException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
         
        /// <summary>
        /// Falls back in two steps. It returns CONNECTION_ERROR when there is no response or the
        /// response lacks the auth-result header. It returns INTERNAL_ERROR when anything in the
        /// try block throws. For example, a header whose text matches no ConnectionResult member
        /// makes Enum.Parse throw ArgumentException, which is logged and turned into
        /// INTERNAL_ERROR.
        /// </summary>
        public static ConnectionException Create(WebException e) {
            try {
                ConnectionResult result = ConnectionResult.CONNECTION_ERROR;
                if (e.Response != null) {
                    string authResultHeader = e.Response.Headers.Get(RPCHeaders.AUTH_RESULT.Name);
                    if (authResultHeader != null) {
                        result = (ConnectionResult) Enum.Parse(typeof (ConnectionResult), authResultHeader);
                    }
                }
                return new ConnectionException(result, e);
            } catch (Exception foo) {
                PluginContext.Log.Error("Cannot parse connection error", foo);
            }
            return new ConnectionException(ConnectionResult.INTERNAL_ERROR, e);

        }
    }

    /// <summary>
    /// Ошибка во время выполнения запроса к серверу
    /// </summary>
    [Serializable]
    public sealed class BrarovoServerException : BrarovoException {
        public BrarovoServerException() {
        }

        public BrarovoServerException(string message)
            : base(message) {
        }

        public BrarovoServerException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }

    /// <summary>
    /// Не удалось выполнить запрос к серверу
    /// </summary>
    [Serializable]
    public sealed class BrarovoRemoteCallException : Exception {
        readonly string originalMessage;

        public BrarovoRemoteCallException() {
        }

        public BrarovoRemoteCallException(string message, string originalMessage)
            : base(message) {
            this.originalMessage = originalMessage;
        }

        public BrarovoRemoteCallException(string message, Exception innerException, string originalMessage)
            : base(message, innerException) {
            this.originalMessage = originalMessage;
        }

        BrarovoRemoteCallException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        /// <summary>
        /// The server-side message, stored apart from Message, which can carry different text.
        /// </summary>
        public string OriginalMessage {
            get {
                return originalMessage;
            }
        }

        /// <summary>
        /// Defaults to false; none of the constructors set it.
        /// </summary>
        public bool IsWarning { get; set; }
    }
}
