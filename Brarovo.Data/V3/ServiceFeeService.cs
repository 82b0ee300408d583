/*
 * Client-side wrappers for five remote methods registered under "ServiceFeeService". Two take a
 * single ServiceFee wrapped in ByValue, two take a List<ServiceFee> under the argument name
 * products, and one takes no arguments and returns a list of ServiceFee. The constructor builds
 * one readonly RemoteMethodCaller per method, and that method's call-object, callback and Task
 * forms all share it. Apart from getServiceFees, every method is typed to object, or takes a
 * parameterless Action in its callback form. Argument arrays follow the AddArg order.
 */
#pragma warning disable 1591

#region Using directives

using Brarovo.Framework.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.Licensing;
using Brarovo.Framework.Security;

#endregion

namespace Brarovo.Data.V3
{
    internal class ServiceFeeService : IServiceFeeService
    {
        
        /// <summary>
        /// addServiceFeeCaller and updateServiceFeeCaller register the same argument name and type
        /// and differ only in the remote method name.
        /// </summary>
        private readonly RemoteMethodCaller addServiceFeeCaller;
        private readonly RemoteMethodCaller deleteServiceFeesCaller;
        private readonly RemoteMethodCaller getServiceFeesCaller;
        private readonly RemoteMethodCaller undeleteServiceFeesCaller;
        private readonly RemoteMethodCaller updateServiceFeeCaller;
        
        internal ServiceFeeService()
        {
            this.addServiceFeeCaller = new RemoteMethodCaller("ServiceFeeService", "addServiceFee");
            this.addServiceFeeCaller.AddArg("serviceFee", typeof(Brarovo.Framework.Data.ByValue<ServiceFee>));
            this.deleteServiceFeesCaller = new RemoteMethodCaller("ServiceFeeService", "deleteServiceFees");
            // The argument is registered under the name products although its type is
            // List<ServiceFee>. The public overloads use the same name.
            this.deleteServiceFeesCaller.AddArg("products", typeof(System.Collections.Generic.List<ServiceFee>));
            // No AddArg follows, so getServiceFees has an empty argument list and its overloads
            // send no values.
            this.getServiceFeesCaller = new RemoteMethodCaller("ServiceFeeService", "getServiceFees");
            this.undeleteServiceFeesCaller = new RemoteMethodCaller("ServiceFeeService", "undeleteServiceFees");
            // Same registration as deleteServiceFees. Only the remote method name differs.
            this.undeleteServiceFeesCaller.AddArg("products", typeof(System.Collections.Generic.List<ServiceFee>));
            this.updateServiceFeeCaller = new RemoteMethodCaller("ServiceFeeService", "updateServiceFee");
            this.updateServiceFeeCaller.AddArg("serviceFee", typeof(Brarovo.Framework.Data.ByValue<ServiceFee>));
        }

        
        /// <summary>
        /// Has the same shape as UpdateServiceFee, so only the chosen wrapper decides which remote
        /// method receives the fee.
        /// </summary>
        public IServiceMethodCall<object> AddServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee)
        {
            return this.addServiceFeeCaller.CreateCall<object>(
                serviceFee);
        }
        
        /// <summary>
        /// The list is sent as one argument, not item by item.
        /// </summary>
        public IServiceMethodCall<object> DeleteServiceFees(System.Collections.Generic.List<ServiceFee> products)
        {
            return this.deleteServiceFeesCaller.CreateCall<object>(
                products);
        }
        
        public IServiceMethodCall<System.Collections.Generic.List<ServiceFee>> GetServiceFees()
        {
            // CreateCall gets no values, and the reply is read as List<ServiceFee>.
            return this.getServiceFeesCaller.CreateCall<System.Collections.Generic.List<ServiceFee>>();
        }
        
        public IServiceMethodCall<object> UndeleteServiceFees(System.Collections.Generic.List<ServiceFee> products)
        {
            return this.undeleteServiceFeesCaller.CreateCall<object>(
                products);
        }
        
        public IServiceMethodCall<object> UpdateServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee)
        {
            return this.updateServiceFeeCaller.CreateCall<object>(
                serviceFee);
        }
        
        /// <summary>
        /// The parameterless resultHandler receives no value, and CallAsync takes it before
        /// errorHandler.
        /// </summary>
        public void AddServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.addServiceFeeCaller.CallAsync(
                    new object[] { serviceFee },
                    resultHandler, errorHandler);
        }
        
        public void DeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.deleteServiceFeesCaller.CallAsync(
                    new object[] { products },
                    resultHandler, errorHandler);
        }
        
        /// <summary>
        /// new object[0] matches the empty registration. The handler receives the fee list.
        /// </summary>
        public void GetServiceFees(AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<ServiceFee>> resultHandler)
        {
            this.getServiceFeesCaller.CallAsync(
                    new object[0],
                    resultHandler, errorHandler);
        }

        /// <summary>
        /// The list is wrapped in a one-element array so that it fills the single products slot.
        /// </summary>
        public void UndeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.undeleteServiceFeesCaller.CallAsync(
                    new object[] { products },
                    resultHandler, errorHandler);
        }

        public void UpdateServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.updateServiceFeeCaller.CallAsync(
                    new object[] { serviceFee },
                    resultHandler, errorHandler);
        }

        
        /// <summary>
        /// asyncState and a requestTimeout that may be null are passed on to Call unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<object> AddServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.addServiceFeeCaller.Call<object>(
                new object[] { serviceFee }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<object> DeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.deleteServiceFeesCaller.Call<object>(
                new object[] { products }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The only Task form in this class with a result type narrower than object.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ServiceFee>> GetServiceFees(object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.getServiceFeesCaller.Call<System.Collections.Generic.List<ServiceFee>>(
                new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> UndeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.undeleteServiceFeesCaller.Call<object>(
                new object[] { products }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task form of UpdateServiceFee sends the same single ByValue argument as
        /// AddServiceFee, but to updateServiceFee.
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdateServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.updateServiceFeeCaller.Call<object>(
                new object[] { serviceFee }, asyncState, requestTimeout);
        }
    }
}
