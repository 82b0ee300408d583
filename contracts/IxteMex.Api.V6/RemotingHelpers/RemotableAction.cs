using System;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in callback that the front calls across the remoting boundary.
    /// </summary>
    public sealed class RemotableAction<T> : MarshalByRefObject
    {
        private readonly Action<T> action;

        public RemotableAction(Action<T> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            this.action = action;
        }

        public void Invoke(T arg)
        {
            action(arg);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
