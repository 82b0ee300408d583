using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data
{
    /// <summary>
    /// The type parameter is covariant, so a call returning a derived type can be used where a call
    /// returning its base type is expected.
    /// </summary>
    public interface IServiceMethodCall<out T>
    {
        /// <summary>
        /// Runs the call on the calling thread and deserializes the result through the given
        /// context.
        /// </summary>
        T CallSync(IDeserializationContext cache);

        /// <summary>
        /// As CallSync(cache), waiting at most <paramref name="timeout"/> for the answer.
        /// </summary>
        T CallSync(IDeserializationContext cache, System.TimeSpan timeout);

        /// <summary>
        /// Runs the call on the calling thread with a deserialization context of its own.
        /// </summary>
        T CallSync();

        /// <summary>
        /// As CallSync(), waiting at most <paramref name="timeout"/> for the answer (null: the
        /// caller's default).
        /// </summary>
        T CallSync(System.TimeSpan? timeout);

        /// <summary>
        /// Starts the call on a worker thread; the result goes to <paramref name="handler"/>,
        /// failures to <paramref name="errorHandler"/>.
        /// </summary>
        IAsyncCallResult CallAsync(AsyncResultHandler<T> handler, AsyncErrorHandler errorHandler,
            IDeserializationContext context = null);

        /// <summary>
        /// As CallAsync(handler, errorHandler, context); a server warning goes to
        /// <paramref name="warningHandler"/>, which decides whether the call is made once more.
        /// </summary>
        IAsyncCallResult CallAsync(AsyncResultHandler<T> handler, AsyncErrorHandler errorHandler,
            AsyncWarningHandler warningHandler, IDeserializationContext context = null);
    }
}
