using System;
using System.Runtime.Remoting;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a plug-in delegate so that the front can call it by reference; disposing it drops the
    /// delegate and disconnects the wrapper (the notifications' subscriptions release it so).
    /// </summary>
    public sealed class RemotableAction<T> : MarshalByRefObject, IRemotableAction<T>, IDisposable
    {
        public RemotableAction(Action<T> handler)
        {
            this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        private Action<T> handler;

        /// <summary>Calls the wrapped delegate; after Dispose the call fails.</summary>
        public void Invoke(T arg)
        {
            var current = handler ?? throw new ObjectDisposedException(GetType().Name);
            current(arg);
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
