using System;
using System.Runtime.Remoting;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a value-returning delegate so that it is called through a proxy from the other side.
    /// Disposing disconnects it.
    /// </summary>
    public sealed class RemotableFunc<TResult> : MarshalByRefObject, IRemotableFunc<TResult>, IDisposable
    {
        private readonly Func<TResult> func;

        public RemotableFunc(Func<TResult> func)
        {
            this.func = func ?? throw new ArgumentNullException(nameof(func));
        }

        public TResult Invoke()
        {
            return func();
        }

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
