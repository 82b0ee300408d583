using System;
using System.Runtime.Remoting;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a value-returning delegate with an argument so that it is called through a proxy
    /// from the other side. Disposing disconnects it.
    /// </summary>
    public sealed class RemotableFunc<T, TResult> : MarshalByRefObject, IRemotableFunc<T, TResult>, IDisposable
    {
        private readonly Func<T, TResult> func;

        public RemotableFunc(Func<T, TResult> func)
        {
            this.func = func ?? throw new ArgumentNullException(nameof(func));
        }

        public TResult Invoke(T arg)
        {
            return func(arg);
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
