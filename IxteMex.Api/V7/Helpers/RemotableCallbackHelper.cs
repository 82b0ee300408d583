/*
 * Extension methods that turn remotable callback interfaces into plain Action and Func delegates
 * bound to the callback's Invoke, with one overload for each callback shape.
 */
extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V7.Helpers
{
    internal static class RemotableCallbackHelper
    {
        internal static Action<T> InvokeRemotable<T>(this IRemotableAction<T> callback)
        {
            // If the callback is the concrete RemotableAction type, the delegate binds to that
            // class's own Invoke. Otherwise it binds to the interface's Invoke. The two Func
            // overloads follow the same pattern.
            var remotableCallback = callback as RemotableAction<T>;
            if (remotableCallback != null) return remotableCallback.Invoke;

            return callback.Invoke;
        }

        internal static Func<TResult> InvokeRemotable<TResult>(this IRemotableFunc<TResult> callback)
        {
            var remotableCallback = callback as RemotableFunc<TResult>;
            if (remotableCallback != null) return remotableCallback.Invoke;

            return callback.Invoke;
        }

        internal static Func<T, TResult> InvokeRemotable<T, TResult>(this IRemotableFunc<T, TResult> callback)
        {
            var remotableCallback = callback as RemotableFunc<T, TResult>;
            if (remotableCallback != null) return remotableCallback.Invoke;

            return callback.Invoke;
        }
    }
}
