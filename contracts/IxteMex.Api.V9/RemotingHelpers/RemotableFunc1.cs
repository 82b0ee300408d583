using System;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a parameterless plug-in function so that the front can call it by reference.
    /// </summary>
    public sealed class RemotableFunc<TResult> : MarshalByRefObject, IRemotableFunc<TResult>
    {
        public RemotableFunc(Func<TResult> handler)
        {
            this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        private readonly Func<TResult> handler;


        public TResult Invoke() => handler();
    }
}
