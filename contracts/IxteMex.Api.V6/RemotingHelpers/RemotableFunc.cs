using System;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in callback with a result that the front calls across the remoting boundary.
    /// </summary>
    public sealed class RemotableFunc<T, TResult> : MarshalByRefObject
    {
        private readonly Func<T, TResult> func;

        public RemotableFunc(Func<T, TResult> func)
        {
            if (func == null)
                throw new ArgumentNullException("func");
            this.func = func;
        }

        public TResult Invoke(T arg)
        {
            return func(arg);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
