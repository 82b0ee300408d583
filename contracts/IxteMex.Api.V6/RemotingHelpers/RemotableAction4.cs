using System;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in callback that the front calls across the remoting boundary.
    /// </summary>
    public sealed class RemotableAction<T1, T2, T3, T4> : MarshalByRefObject
    {
        private readonly Action<T1, T2, T3, T4> action;

        public RemotableAction(Action<T1, T2, T3, T4> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            this.action = action;
        }

        public void Invoke(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            action(arg1, arg2, arg3, arg4);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
