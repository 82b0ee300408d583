/*
 * Extension methods that turn a remotable action or function callback into an ordinary delegate.
 * When the callback is the concrete remotable class, the delegate is bound to that class's own
 * Invoke; otherwise it is bound to the interface's Invoke.
 */
extern alias IxteMexApiV10Preview1;
using System;

using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V10Preview1.Helpers
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class RemotableCallbackHelper
    {
        internal static Action<T> InvokeRemotable<T>(this IRemotableAction<T> callback)
        {
            var remotableAction = callback as RemotableAction<T>;
            // Type test first: a RemotableAction<T> instance binds its class method, and any other
            // implementation falls back to the interface method.
            return (remotableAction != null) ? remotableAction.Invoke : callback.Invoke;
        }

        internal static Func<TResult> InvokeRemotable<TResult>(this IRemotableFunc<TResult> callback)
        {
            var remotableFunc = callback as RemotableFunc<TResult>;
            return (remotableFunc != null) ? remotableFunc.Invoke : callback.Invoke;
        }
        
        internal static Func<TArg, TResult> InvokeRemotable<TArg, TResult>(this IRemotableFunc<TArg, TResult> callback)
        {
            var remotableFunc = callback as RemotableFunc<TArg, TResult>;
            return (remotableFunc != null) ? remotableFunc.Invoke : callback.Invoke;
        }
    }
}
