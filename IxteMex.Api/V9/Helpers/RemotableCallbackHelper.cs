extern alias IxteMexApiV9;
using System;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V9.Helpers
{
    /// <summary>
    /// Хелпер для взаимного преобразования делегатов из чистых и удаленных делегатов.
    /// </summary>
    internal static class RemotableCallbackHelper
    {
        /// <summary>
        /// Сконвертировать удаленный делегат действия в простой делегат действия.
        /// </summary>
        internal static Action<T> InvokeRemotable<T>(this IRemotableAction<T> callback)
        {
            // When the callback is the concrete RemotableAction, its own Invoke is bound directly.
            // Otherwise the interface's Invoke is bound, so any implementation still yields a
            // plain delegate.
            var remotableAction = callback as RemotableAction<T>;
            return remotableAction != null ? new Action<T>(remotableAction.Invoke) : new Action<T>(callback.Invoke);
        }

        /// <summary>
        /// Сконвертировать удаленный делегат функции в простой делегат функции.
        /// </summary>
        internal static Func<TResult> InvokeRemotable<TResult>(this IRemotableFunc<TResult> callback)
        {
            // Same dispatch as the action overload. The returned Func calls the callback each time
            // it is invoked; nothing is evaluated now.
            var remotableFunc = callback as RemotableFunc<TResult>;
            return remotableFunc != null ? new Func<TResult>(remotableFunc.Invoke) : new Func<TResult>(callback.Invoke);
        }

        /// <summary>
        /// Сконвертировать удаленный делегат функции в простой делегат функции.
        /// </summary>
        internal static Func<TArg, TResult> InvokeRemotable<TArg, TResult>(this IRemotableFunc<TArg, TResult> callback)
        {
            // Same dispatch for the one-argument function form.
            var remotableFunc = callback as RemotableFunc<TArg, TResult>;
            return remotableFunc != null ? new Func<TArg, TResult>(remotableFunc.Invoke) : new Func<TArg, TResult>(callback.Invoke);
        }
    }
}
