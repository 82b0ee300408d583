/*
 * Exposes the remote DeliveryExternalAssignation service's two methods, assignDeliveryToTerminal
 * and isEnabled, to client code. The constructor builds one RemoteMethodCaller per remote method
 * and registers its arguments. Each public method then forwards to the matching caller in one of
 * three styles: a call object from CreateCall, a callback-based CallAsync, or a Task from Call
 * that carries an async state and an optional timeout.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;

    using NodaTime;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;

    class DeliveryExternalAssignationService : IDeliveryExternalAssignationService
    {
        readonly RemoteMethodCaller assignDeliveryToTerminalCaller;
        readonly RemoteMethodCaller isEnabledCaller;

        /// <summary>
        /// Registers the single request argument of assignDeliveryToTerminal. isEnabled takes no
        /// arguments, so its caller gets no AddArg.
        /// </summary>
        internal DeliveryExternalAssignationService()
        {
            assignDeliveryToTerminalCaller = new RemoteMethodCaller("DeliveryExternalAssignation", "assignDeliveryToTerminal");
            assignDeliveryToTerminalCaller.AddArg("request", typeof(AssignationRequest));
            isEnabledCaller = new RemoteMethodCaller("DeliveryExternalAssignation", "isEnabled");
        }

        public IServiceMethodCall< AssignationResponse > AssignDeliveryToTerminal( AssignationRequest request)
        {
            return assignDeliveryToTerminalCaller.CreateCall<AssignationResponse>(request);
        }

        public IServiceMethodCall< bool > IsEnabled()
        {
            return isEnabledCaller.CreateCall<bool>();
        }


        public void AssignDeliveryToTerminal(AssignationRequest request, AsyncErrorHandler errorHandler, Action< AssignationResponse> resultHandler)
        {
            assignDeliveryToTerminalCaller.CallAsync<AssignationResponse>(new object[]{request}, resultHandler, errorHandler);
        }

        public void IsEnabled(AsyncErrorHandler errorHandler, Action< bool> resultHandler)
        {
            // The empty argument array matches the zero arguments registered for isEnabled.
            isEnabledCaller.CallAsync<bool>(new object[]{}, resultHandler, errorHandler);
        }



        public Task< AssignationResponse> AssignDeliveryToTerminal(AssignationRequest request, object asyncState, TimeSpan? requestTimeout = null)
        {
            return assignDeliveryToTerminalCaller.Call< AssignationResponse>(new object[]{request}, asyncState, requestTimeout);
        }
        public Task< bool> IsEnabled(object asyncState, TimeSpan? requestTimeout = null)
        {
            return isEnabledCaller.Call< bool>(new object[]{}, asyncState, requestTimeout);
        }
    }
}
