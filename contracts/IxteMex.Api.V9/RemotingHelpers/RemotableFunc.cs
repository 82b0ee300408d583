using System;

namespace IxteMex.Api.RemotingHelpers
{
    public class RemotableFunc<T, TResult>
    {
        public RemotableFunc(Func<T, TResult> handler)
        {
            Handler = handler;
        }

        public object Invoke { get; set; }

        public Func<T, TResult> Handler { get; set; }
    }
}
