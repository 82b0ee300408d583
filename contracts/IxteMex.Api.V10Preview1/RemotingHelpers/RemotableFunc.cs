using System;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a plug-in function so that the front can call it by reference.
    /// </summary>
    public sealed class RemotableFunc<T, TResult> : MarshalByRefObject, IRemotableFunc<T, TResult>
    {
        public RemotableFunc(Func<T, TResult> handler)
        {
            this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        private readonly Func<T, TResult> handler;


        public TResult Invoke(T arg) => handler(arg);
    }
}
