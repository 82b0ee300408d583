/*
 * Forwards two DeliveryExternalAssignationService operations to the remote side: assigning a
 * delivery to a terminal with an AssignationRequest, and asking isEnabled. Each has one
 * RemoteMethodCaller built in the constructor and three overloads over it: a handler-free call
 * object, a callback form and a Task form.
 */
#pragma warning disable 1591

namespace Brarovo.Data.V3 {
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    internal class DeliveryExternalAssignationService : IDeliveryExternalAssignationService {

        private readonly RemoteMethodCaller assignDeliveryToTerminalCaller;
        private readonly RemoteMethodCaller isEnabledCaller;

        internal DeliveryExternalAssignationService() {
            assignDeliveryToTerminalCaller = new RemoteMethodCaller("DeliveryExternalAssignationService", "assignDeliveryToTerminal");
            assignDeliveryToTerminalCaller.AddArg("request", typeof(AssignationRequest));
            // isEnabled registers no arguments, which is why every IsEnabled overload sends an
            // empty object array.
            isEnabledCaller = new RemoteMethodCaller("DeliveryExternalAssignationService", "isEnabled");
        }

        public IServiceMethodCall<AssignationResponse> AssignDeliveryToTerminal(AssignationRequest request) {
            return assignDeliveryToTerminalCaller.CreateCall<AssignationResponse>(new object[] { request });
        }

        public IServiceMethodCall<bool> IsEnabled() {
            return isEnabledCaller.CreateCall<bool>(new object[0]);
        }

        /// <summary>
        /// errorHandler and resultHandler arrive in that order but are handed to CallAsync
        /// result-first.
        /// </summary>
        public void AssignDeliveryToTerminal(AssignationRequest request, AsyncErrorHandler errorHandler, System.Action<AssignationResponse> resultHandler) {
            assignDeliveryToTerminalCaller.CallAsync<AssignationResponse>(new object[] { request }, resultHandler, errorHandler);
        }

        public void IsEnabled(AsyncErrorHandler errorHandler, System.Action<bool> resultHandler) {
            isEnabledCaller.CallAsync<bool>(new object[0], resultHandler, errorHandler);
        }

        public Task<AssignationResponse> AssignDeliveryToTerminal(AssignationRequest request, object asyncState, TimeSpan? requestTimeout = default) {
            return assignDeliveryToTerminalCaller.Call<AssignationResponse>(new object[] { request }, asyncState, requestTimeout);
        }

        /// <summary>
        /// An omitted requestTimeout stays null and is passed on to Call as is.
        /// </summary>
        public Task<bool> IsEnabled(object asyncState, TimeSpan? requestTimeout = default) {
            return isEnabledCaller.Call<bool>(new object[0], asyncState, requestTimeout);
        }
    }
}

#pragma warning restore 1591
