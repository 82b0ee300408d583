namespace Brarovo.Data
{
    using System;
    using Brarovo.Data.V3;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

    using AsyncResultHandler = System.Action<object[]>;
    /// <summary>
    /// Класс обертка над [RemoteMethod] вызовом.
    /// Позволяет выполнить вызов асинхронно, обработать результат в зависимости от кода ошибки.
    /// Может отменить выполнение [RemoteMethod] на сервере.
    /// </summary>
    internal class ServiceMethodCall<T> : IServiceMethodCall<T>
    {
        private readonly RemoteMethodCaller caller;
        private readonly Object[] args;
        private readonly Guid callId;
        public ServiceMethodCall(RemoteMethodCaller caller, Object[] args)
        {
            this.caller = caller;
            this.args = args;
            // Each wrapper creates one id when it is constructed. Every call through this instance
            // reuses it, warning retries included. Cancellation by this id reaches whichever call
            // is running under it.
            callId = Guid.NewGuid();
        }

        /// <summary>
        /// Выполенение обертываемого [RemoteMethod] вызова в синхронном режиме
        /// </summary>
        /// <param name="cache">Кэш объектов десериализатора</param>
        public T CallSync(IDeserializationContext cache)
        {
            return caller.Call<T>(cache, callId, null, args);
        }

        /// <summary>
        /// Выполенение обертываемого [RemoteMethod] вызова в синхронном режиме
        /// </summary>
        /// <param name="cache">Кэш объектов десериализатора</param>
        /// <param name="timeout">Таймаут выполнения</param>
        public T CallSync(IDeserializationContext cache, TimeSpan timeout)
        {
            return caller.Call<T>(cache, callId, timeout, args);
        }

        /// <summary>
        /// Выполенение обертываемого [RemoteMethod] вызова в синхронном режиме
        /// </summary>
        /// <returns>Результат обертываемого [RemoteMethod] вызова</returns>
        public T CallSync()
        {
            // The cast selects the TimeSpan? overload. A bare null would be ambiguous with the
            // IDeserializationContext overload.
            return CallSync((TimeSpan?)null);
        }

        /// <summary>
        /// Выполенение обертываемого [RemoteMethod] вызова в синхронном режиме
        /// </summary>
        /// <param name="timeout">Таймаут выполнения</param>
        public T CallSync(TimeSpan? timeout)
        {
            return caller.Call<T>(callId, timeout, args);
        }

        /// <summary>
        /// Выполенение обертываемого [RemoteMethod] вызова в ассинхронном режиме
        /// </summary>
        /// <param name="handler">Обработчик результата обертываемого [RemoteMethod] вызова</param>
        /// <param name="errorHandler">Обработчик ошибок обертываемого [RemoteMethod] вызова</param>
        /// <param name="context">
        /// Кэш объектов при сериализации и десериализации
        /// </param>
        public IAsyncCallResult CallAsync(AsyncResultHandler<T> handler, 
            AsyncErrorHandler errorHandler, IDeserializationContext context = null)
        {
            return CallAsync(handler, errorHandler, null, context);
        }

        /// <summary>
        /// Выполенение обертываемого [RemoteMethod] вызова в ассинхронном режиме
        /// </summary>
        /// <param name="handler">Обработчик результата обертываемого [RemoteMethod] вызова</param>
        /// <param name="errorHandler">Обработчик ошибок обертываемого [RemoteMethod] вызова</param>
        /// <param name="warningHandler">Обработчик предупреждения обертываемого [RemoteMethod] вызова</param>
        /// <param name="context">Кэш объектов при сериализации и десериализации</param>
        public IAsyncCallResult CallAsync(AsyncResultHandler<T> handler,
            AsyncErrorHandler errorHandler, AsyncWarningHandler warningHandler, IDeserializationContext context = null)
        {
            // The result arrives as an object array, and only its first element is used, cast to
            // T. A wrongly typed first element throws here.
            AsyncResultHandler newResHandler = values => handler?.Invoke((T)values[0]);
            AsyncErrorHandler newErrHandler = (error, exception) =>
            {
                // The warning handler gets only a warning-flagged BrarovoServiceException with
                // error set. Everything else goes to errorHandler, and so does every warning when
                // no warning handler is given.
                if (warningHandler != null && error && exception is BrarovoServiceException && ((BrarovoServiceException)exception).IsWarning)
                {
                    var retry = warningHandler((BrarovoServiceException)exception);
                    // Declining the retry ends the call and errorHandler is not invoked.
                    if (retry)
                    {
                        // The retry uses the overload without a warning handler, so a second
                        // warning goes to errorHandler. This allows one retry at most. The retry
                        // keeps the same id, so the first returned result can still cancel it.
                        CallAsync(handler, errorHandler, context);
                    }
                }
                else
                {
                    errorHandler?.Invoke(error, exception);
                }
            };

            caller.CallAsync<T>(args, newResHandler, newErrHandler, callId, context);
            // Returns as soon as the request is started. It holds only the id, so cancelling works
            // through the server by id.
            return new AsyncCallResult(callId);
        }

        private class AsyncCallResult : IAsyncCallResult
        {
            private readonly Guid callId;

            public AsyncCallResult(Guid callId)
            {
                this.callId = callId;
            }

            /// <summary>
            /// Остановить выполение [RemoteMethod] вызова
            /// </summary>
            /// <param name="errorHandler">Обработчик ошибок при отмене [RemoteMethod] вызова</param>
            public void CancelAsync(AsyncErrorHandler errorHandler)
            {
                // Cancelling is itself a remote call with no result handler. Only its failures are
                // reported, through the supplied errorHandler if one is given.
                ServiceClientFactory.SystemService.CancelRequestById(callId).CallAsync(null,
                    (error, exception) => errorHandler?.Invoke(error, exception));
            }
        }
    }
}
