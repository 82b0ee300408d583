using System;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in callback that the front calls across the remoting boundary.
    /// </summary>
    public sealed class RemotableAction<T1, T2> : MarshalByRefObject
    {
        private readonly Action<T1, T2> action;

        public RemotableAction(Action<T1, T2> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            this.action = action;
        }

        public void Invoke(T1 arg1, T2 arg2)
        {
            action(arg1, arg2);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
