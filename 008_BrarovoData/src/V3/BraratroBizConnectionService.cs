/*
 * Exposes three remote operations of the BraratroBizConnectionService endpoint. Each operation has
 * three overloads that share one RemoteMethodCaller built in the constructor. A caller picks the
 * delivery style: an IServiceMethodCall<T> from CreateCall, a callback pair passed to CallAsync,
 * or a Task<T> from Call with optional state and timeout. Every overload sends an empty argument
 * array, which matches the constructor registering no arguments with AddArg. The two query
 * operations return ConnectionTestDto, while ResetConsumers yields nothing a caller reads.
 */
namespace Brarovo.Data.V3
{
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Client stub for the BraratroBiz connection service. It has three remote methods, none of
    /// which takes arguments.
    /// </summary>
    internal class BraratroBizConnectionService : IBraratroBizConnectionService
    {
        /// <summary>
        /// The constructor is internal, so only code in this assembly creates the stub. Each
        /// instance builds its own three callers once and reuses them for every later call.
        /// </summary>
        internal BraratroBizConnectionService()
        {
            // The first string is the service name shared by all three callers, and the second
            // selects the remote method. The compiler does not check these strings, so a
            // misspelling is not caught at compile time.
            this.isBraratroBizConnectionEstablishedCaller = new RemoteMethodCaller("BraratroBizConnectionService", "isBraratroBizConnectionEstablished");
            this.resetConsumersCaller = new RemoteMethodCaller("BraratroBizConnectionService", "resetConsumers");
            this.runAllTestsCaller = new RemoteMethodCaller("BraratroBizConnectionService", "runAllTests");
        }

        /// <summary>
        /// This overload takes no parameters and returns the call object from CreateCall. The other
        /// two overloads each need at least one argument, so a bare
        /// IsBraratroBizConnectionEstablished() call always binds here.
        /// </summary>
        public IServiceMethodCall<ConnectionTestDto> IsBraratroBizConnectionEstablished()
        {
            return
              this.isBraratroBizConnectionEstablishedCaller.CreateCall<ConnectionTestDto>(new object[]
                                              {
                                              });
        }

        /// <summary>
        /// In this callback form, resultHandler receives the ConnectionTestDto and errorHandler is
        /// given the failure. It returns nothing, so it cannot be awaited.
        /// </summary>
        public void IsBraratroBizConnectionEstablished(AsyncErrorHandler errorHandler, Action<ConnectionTestDto> resultHandler)
        {
            this.isBraratroBizConnectionEstablishedCaller.CallAsync<ConnectionTestDto>(
                new object[]
                {
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// asyncState has no default and must be supplied, even as null. A requestTimeout left at
        /// null is passed to Call as given.
        /// </summary>
        public Task<ConnectionTestDto> IsBraratroBizConnectionEstablished(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.isBraratroBizConnectionEstablishedCaller.Call<ConnectionTestDto>(new object[]
            {
            }, asyncState, requestTimeout);
        }

        public IServiceMethodCall<object> ResetConsumers()
        {
            return
              this.resetConsumersCaller.CreateCall<object>(new object[]
                                              {
                                              });
        }

        /// <summary>
        /// This overload uses the non-generic CallAsync because resultHandler is a plain Action.
        /// The caller is told only that the call finished and receives no value.
        /// </summary>
        public void ResetConsumers(AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.resetConsumersCaller.CallAsync(
                new object[]
                {
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// The return type is Task&lt;object&gt; because this stub reads no result from
        /// resetConsumers. Awaiting the task serves only to wait for completion.
        /// </summary>
        public Task<object> ResetConsumers(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.resetConsumersCaller.Call<object>(new object[]
            {
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Returns the same ConnectionTestDto type as IsBraratroBizConnectionEstablished, but it
        /// calls a separate remote method.
        /// </summary>
        public IServiceMethodCall<ConnectionTestDto> RunAllTests()
        {
            return
              this.runAllTestsCaller.CreateCall<ConnectionTestDto>(new object[]
                                              {
                                              });
        }

        public void RunAllTests(AsyncErrorHandler errorHandler, Action<ConnectionTestDto> resultHandler)
        {
            this.runAllTestsCaller.CallAsync<ConnectionTestDto>(
                new object[]
                {
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// This is the only RunAllTests overload that accepts a timeout. The callback and
        /// call-object forms give no way to set one.
        /// </summary>
        public Task<ConnectionTestDto> RunAllTests(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.runAllTestsCaller.Call<ConnectionTestDto>(new object[]
            {
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The field is readonly and assigned only in the constructor. The same caller therefore
        /// serves all three IsBraratroBizConnectionEstablished overloads for the life of the
        /// instance.
        /// </summary>
        private readonly RemoteMethodCaller isBraratroBizConnectionEstablishedCaller;

        private readonly RemoteMethodCaller resetConsumersCaller;

        private readonly RemoteMethodCaller runAllTestsCaller;
    }
}
