/*
 * Turns a failed web request into an exception that carries a ConnectionResult. Create reads the
 * response body as UTF-8 text for the message and parses the auth-result response header into the
 * enum. When the header is absent, the result stays CONNECTION_ERROR. When the header cannot be
 * parsed, the result becomes INTERNAL_ERROR. Errors while reading the body are logged and treated
 * as no message.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using log4net;
using System.Text;
using Brarovo.Framework.Common;

namespace Brarovo.Data
{
    [Serializable]
    public class BrarovoServiceConnectionException : BrarovoServiceException
    {
        /// <summary>
        /// Set by the public constructors and exposed through Result.
        /// </summary>
        private readonly ConnectionResult result;

        private static readonly ILog LOG = LogFactory.Instance.GetLogger(typeof(BrarovoServiceConnectionException));

        public BrarovoServiceConnectionException(ConnectionResult result)
            : base(result.ToString())
        {
            this.result = result;
        }

        public BrarovoServiceConnectionException(ConnectionResult result, Exception innerException)
            : base(result.ToString(), innerException)
        {
            this.result = result;
        }

        public BrarovoServiceConnectionException(ConnectionResult result, string message, Exception innerException)
            : base(message, innerException)
        {
            this.result = result;
        }

        protected BrarovoServiceConnectionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ConnectionResult Result => result;

        public static BrarovoServiceConnectionException Create(WebException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            var authResult = ConnectionResult.CONNECTION_ERROR;
            // The body is read before the header is inspected, so both the INTERNAL_ERROR path and
            // the normal path can use the same message text.
            var responseMessage = TryGetResponseMessage(exception.Response);
            var response = exception.Response;

            if (response != null)
            {
                var responseHeader = response.Headers.Get(RPCHeaders.AUTH_RESULT.Name);
                try
                {
                    if (responseHeader != null)
                    {
                        // Enum.Parse is case-sensitive here and throws for names outside
                        // ConnectionResult, which lands in the catch below.
                        authResult = (ConnectionResult) Enum.Parse(typeof (ConnectionResult), responseHeader);
                    }
                }
                catch (Exception ex)
                {
                    LOG.Warn("Cannot parse connection error", ex);
                    // The original WebException is kept as the inner exception, so the transport
                    // details are not lost.
                    return new BrarovoServiceConnectionException(ConnectionResult.INTERNAL_ERROR, BuildMessage(ConnectionResult.INTERNAL_ERROR, responseMessage), exception);
                }
            }

            return new BrarovoServiceConnectionException(authResult, BuildMessage(authResult, responseMessage), exception);
        }

        /// <summary>
        /// A body such as "  " or null gives the message "CONNECTION_ERROR" (the result's name),
        /// while any non-blank body is used word for word.
        /// </summary>
        private static string BuildMessage(ConnectionResult authResult, string responseMessage) => string.IsNullOrWhiteSpace(responseMessage) ? authResult.ToString() : responseMessage;

        private static string TryGetResponseMessage(WebResponse response)
        {
            if (response == null)
            {
                return null;
            }

            try
            {
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream == null)
                    {
                        return null;
                    }

                    // Disposing the reader also disposes the underlying response stream.
                    using (var reader = new StreamReader(responseStream, Encoding.GetEncoding("UTF-8")))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Warn("Cannot read connection error response", ex);
                return null;
            }
        }
    }
}
