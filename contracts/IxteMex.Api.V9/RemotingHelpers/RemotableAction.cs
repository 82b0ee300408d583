using System;

namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableAction<T>
    {
        public RemotableAction(Action<T> handler)
        {
            Handler = handler;
        }

        public object Invoke { get; set; }

        public Action<T> Handler { get; set; }
    }
}
