using System;
using System.Runtime.Remoting;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a delegate so that it stays on the side that created it and is called through a proxy
    /// from the other side. Disposing disconnects it.
    /// </summary>
    public sealed class RemotableAction<T> : MarshalByRefObject, IRemotableAction<T>, IDisposable
    {
        private readonly Action<T> action;

        public RemotableAction(Action<T> action)
        {
            this.action = action ?? throw new ArgumentNullException(nameof(action));
        }

        public void Invoke(T arg)
        {
            action(arg);
        }

        /// <summary>
        /// The wrapper lives until it is disposed, not until a lease runs out.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Dispose()
        {
            RemotingServices.Disconnect(this);
        }
    }
}
