/*
 * Turns remotable callback interfaces into ordinary delegates. When the object is the concrete
 * RemotableAction or RemotableFunc class, each overload binds the delegate to that class's Invoke;
 * otherwise it binds to the interface's Invoke.
 */
extern alias IxteMexApiV10;
using System;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V10Preview2.Helpers
{
    using IxteMexApiV10::IxteMex.Api;
    static class RemotableCallbackHelper
    {
        internal static Action<T> InvokeRemotable<T>(this IRemotableAction<T> callback) {
            // The returned delegate is bound to this callback object, so each later call on it
            // runs that object's Invoke.
            if (callback is RemotableAction<T> rc)
                return rc.Invoke;

            return callback.Invoke;
        }

        internal static Func<TResult> InvokeRemotable<TResult>(this IRemotableFunc<TResult> callback)
        {
            if (callback is RemotableFunc<TResult> rc)
                return rc.Invoke;

            return callback.Invoke;
        }

        internal static Func<TArg, TResult> InvokeRemotable<TArg, TResult>(this IRemotableFunc<TArg, TResult> callback)
        {
            if (callback is RemotableFunc<TArg, TResult> rc)
                return rc.Invoke;

            return callback.Invoke;
        }
    }
}
