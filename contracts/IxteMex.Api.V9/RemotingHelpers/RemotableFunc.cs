using System;
using System.Runtime.Remoting;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a delegate so that it can be called across the remoting boundary.
    /// </summary>
    public sealed class RemotableFunc<T, TResult> : MarshalByRefObject, IRemotableFunc<T, TResult>, IDisposable
    {
        private Func<T, TResult> func;

        public RemotableFunc(Func<T, TResult> func)
        {
            this.func = func ?? throw new ArgumentNullException(nameof(func));
        }

        /// <summary>Calls the wrapped delegate; after Dispose the call fails.</summary>
        public TResult Invoke(T arg)
        {
            var current = func ?? throw new ObjectDisposedException(GetType().Name);
            return current(arg);
        }

        /// <summary>The wrapper lives until it is disposed, not until a remoting lease ends.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>Drops the delegate and disconnects the wrapper from remoting.</summary>
        public void Dispose()
        {
            if (func == null)
                return;
            func = null;
            RemotingServices.Disconnect(this);
        }
    }
}
