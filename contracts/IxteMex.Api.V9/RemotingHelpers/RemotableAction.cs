using System;
using System.Runtime.Remoting;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a delegate so that it can be called across the remoting boundary.
    /// </summary>
    public sealed class RemotableAction<T> : MarshalByRefObject, IRemotableAction<T>, IDisposable
    {
        private Action<T> action;

        public RemotableAction(Action<T> action)
        {
            this.action = action ?? throw new ArgumentNullException(nameof(action));
        }

        /// <summary>Calls the wrapped delegate; after Dispose the call fails.</summary>
        public void Invoke(T arg)
        {
            var current = action ?? throw new ObjectDisposedException(GetType().Name);
            current(arg);
        }

        /// <summary>The wrapper lives until it is disposed, not until a remoting lease ends.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>Drops the delegate and disconnects the wrapper from remoting.</summary>
        public void Dispose()
        {
            if (action == null)
                return;
            action = null;
            RemotingServices.Disconnect(this);
        }
    }
}
