using System;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// Wraps a plug-in delegate so that the front can call it by reference.
    /// </summary>
    public sealed class RemotableAction<T> : MarshalByRefObject, IRemotableAction<T>
    {
        public RemotableAction(Action<T> handler)
        {
            this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        private readonly Action<T> handler;


        public void Invoke(T arg) => handler(arg);
    }
}
