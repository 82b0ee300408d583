using System;
using System.Runtime.Remoting;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a plug-in function so that the front can call it by reference; disposing it drops the
    /// function and disconnects the wrapper.
    /// </summary>
    public sealed class RemotableFunc<T, TResult> : MarshalByRefObject, IRemotableFunc<T, TResult>, IDisposable
    {
        public RemotableFunc(Func<T, TResult> handler)
        {
            this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        private Func<T, TResult> handler;

        /// <summary>Calls the wrapped function; after Dispose the call fails.</summary>
        public TResult Invoke(T arg)
        {
            var current = handler ?? throw new ObjectDisposedException(GetType().Name);
            return current(arg);
        }

        /// <summary>The wrapper lives until it is disposed, not until a remoting lease ends.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Dispose()
        {
            if (handler == null)
                return;
            handler = null;
            RemotingServices.Disconnect(this);
        }
    }
}
