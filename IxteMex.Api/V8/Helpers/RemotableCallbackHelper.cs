extern alias IxteMexApiV8;
using System;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V8.Helpers
{
    /// <summary>
    /// Вспомогательный класс для вызова RemotableCallback
    /// </summary>
    internal static class RemotableCallbackHelper
    {
        /// <summary>
        /// Возвращает Action для вызова метода интерфейса <see cref="IRemotableAction{T}.Invoke"/>, вызывающий метод <see cref="IRemotableAction{T}.Invoke"/>
        /// интерфейса <see cref="IRemotableAction{T}"/>
        /// </summary>
        internal static Action<T> InvokeRemotable<T>(this IRemotableAction<T> callback)
        {
            // The concrete RemotableAction<T> has its Invoke bound directly. Any other
            // implementation is wrapped through the interface method. A null callback fails when
            // the delegate is created, not later when it is called.
            return callback is RemotableAction<T> rem ? rem.Invoke : new Action<T>(callback.Invoke);
        }

        /// <summary>
        /// Возвращает Func для вызова метода интерфейса <see cref="IRemotableFunc{T}.Invoke"/>, вызывающий метод <see cref="IRemotableFunc{T}.Invoke"/>
        /// интерфейса <see cref="IRemotableFunc{T}"/>
        /// </summary>
        internal static Func<TResult> InvokeRemotable<TResult>(this IRemotableFunc<TResult> callback)
        {
            // Same split as the Action overload: the concrete RemotableFunc binds directly, and
            // any other implementation goes through the interface.
            return callback is RemotableFunc<TResult> rem ?
                rem.Invoke : new Func<TResult>(callback.Invoke);
        }

        /// <summary>
        /// Возвращает Func для вызова метода интерфейса <see cref="IRemotableFunc{T}.Invoke"/>, вызывающий метод <see cref="IRemotableFunc{T}.Invoke"/>
        /// интерфейса <see cref="IRemotableFunc{T}"/>
        /// </summary>
        internal static Func<TArg, TResult> InvokeRemotable<TArg, TResult>(this IRemotableFunc<TArg, TResult> callback)
        {
            // Same pattern for the one-argument Func. A null callback throws here rather than on
            // first call.
            return callback is RemotableFunc<TArg, TResult> rem ?
                rem.Invoke : new Func<TArg, TResult>(callback.Invoke);
        }
    }
}
