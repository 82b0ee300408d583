using System;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in callback with a result that the front calls across the remoting boundary.
    /// </summary>
    public sealed class RemotableFunc<T1, T2, TResult> : MarshalByRefObject
    {
        private readonly Func<T1, T2, TResult> func;

        public RemotableFunc(Func<T1, T2, TResult> func)
        {
            if (func == null)
                throw new ArgumentNullException("func");
            this.func = func;
        }

        public TResult Invoke(T1 arg1, T2 arg2)
        {
            return func(arg1, arg2);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
