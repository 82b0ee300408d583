/*
 * Exposes three parameterless remote operations of the braratroBizConnectionService endpoint, each
 * in three calling styles. The constructor builds one RemoteMethodCaller per remote method and
 * stores it in a readonly field, so all overloads of one method go through the same caller. No
 * AddArg is declared on any of the three callers. Each method comes as a CreateCall variant
 * returning an IServiceMethodCall, a callback variant with error and result handlers, and a Task
 * variant with asyncState and an optional timeout.
 */
namespace Brarovo.Data {

    /// <summary>
    /// Proxy for "braratroBizConnectionService". All three of its methods take no arguments, so each
    /// one is called with an empty argument array.
    /// </summary>
    internal class BraratroBizConnectionService : Brarovo.Data.IBraratroBizConnectionService {

        private readonly Brarovo.Data.RemoteMethodCaller isBraratroBizConnectionEstablishedCaller;

        private readonly Brarovo.Data.RemoteMethodCaller resetConsumersCaller;

        private readonly Brarovo.Data.RemoteMethodCaller runAllTestsCaller;

        /// <summary>
        /// The three fields are readonly and assigned only here, so each instance keeps the same
        /// callers for its whole lifetime.
        /// </summary>
        internal BraratroBizConnectionService() {
            this.isBraratroBizConnectionEstablishedCaller = new Brarovo.Data.RemoteMethodCaller("braratroBizConnectionService", "isBraratroBizConnectionEstablished");
            this.resetConsumersCaller = new Brarovo.Data.RemoteMethodCaller("braratroBizConnectionService", "resetConsumers");
            // runAllTests and isBraratroBizConnectionEstablished both return ConnectionTestDto, and
            // only the remote method name tells them apart.
            this.runAllTestsCaller = new Brarovo.Data.RemoteMethodCaller("braratroBizConnectionService", "runAllTests");
        }

        /// <summary>
        /// Returns what CreateCall builds for an empty argument list, typed to ConnectionTestDto;
        /// the callback and Task overloads of this method use this same caller field.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<ConnectionTestDto> IsBraratroBizConnectionEstablished() {
            return this.isBraratroBizConnectionEstablishedCaller.CreateCall<Brarovo.Data.ConnectionTestDto>(new object[0]);
        }

        /// <summary>
        /// resetConsumers has no typed reply, so its call object is typed to object rather than to
        /// a DTO.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<object> ResetConsumers() {
            return this.resetConsumersCaller.CreateCall<object>(new object[0]);
        }

        public Brarovo.Data.IServiceMethodCall<ConnectionTestDto> RunAllTests() {
            return this.runAllTestsCaller.CreateCall<Brarovo.Data.ConnectionTestDto>(new object[0]);
        }

        /// <summary>
        /// The parameters come as errorHandler then resultHandler, but CallAsync receives them as
        /// resultHandler then errorHandler; all three callback overloads here keep that swap.
        /// </summary>
        public void IsBraratroBizConnectionEstablished(Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<ConnectionTestDto> resultHandler) {
            this.isBraratroBizConnectionEstablishedCaller.CallAsync<Brarovo.Data.ConnectionTestDto>(new object[0], resultHandler, errorHandler);
        }

        /// <summary>
        /// For a method with no reply, the non-generic CallAsync is used and the result handler is
        /// a plain Action that receives no value.
        /// </summary>
        public void ResetConsumers(Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.resetConsumersCaller.CallAsync(new object[0], resultHandler, errorHandler);
        }

        public void RunAllTests(Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<ConnectionTestDto> resultHandler) {
            this.runAllTestsCaller.CallAsync<Brarovo.Data.ConnectionTestDto>(new object[0], resultHandler, errorHandler);
        }

        /// <summary>
        /// asyncState is forwarded untouched, and requestTimeout reaches Call as null when the
        /// caller leaves it out.
        /// </summary>
        public System.Threading.Tasks.Task<ConnectionTestDto> IsBraratroBizConnectionEstablished(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.isBraratroBizConnectionEstablishedCaller.Call<Brarovo.Data.ConnectionTestDto>(new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> ResetConsumers(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.resetConsumersCaller.Call<object>(new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<ConnectionTestDto> RunAllTests(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.runAllTestsCaller.Call<Brarovo.Data.ConnectionTestDto>(new object[0], asyncState, requestTimeout);
        }
    }
}
