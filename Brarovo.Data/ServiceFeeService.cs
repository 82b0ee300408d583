/*
 * Wraps five remote methods of the "serviceFee" group, one RemoteMethodCaller per method, all
 * built and described in the constructor. Adding and updating take a single ByValue<ServiceFee>,
 * and deleting and undeleting take a List<ServiceFee>. getServiceFees takes nothing and is the
 * only one that yields a value, a List<ServiceFee>; the rest use object as the result type and a
 * plain Action callback. Each method is exposed as an IServiceMethodCall<T> from CreateCall, as a
 * callback call through CallAsync, and as a Task<T> from Call.
 */
using System;

using Brarovo.Framework.Data;

using Brarovo.Framework.Serialization.JsonNet;

namespace Brarovo.Data
{
    class ServiceFeeService : IServiceFeeService
    {
        /// <summary>
        /// Readonly and assigned once in the constructor; shared by the three overloads of one
        /// method.
        /// </summary>
        private readonly RemoteMethodCaller addServiceFeeCaller;

        private readonly RemoteMethodCaller deleteServiceFeesCaller;

        private readonly RemoteMethodCaller getServiceFeesCaller;

        private readonly RemoteMethodCaller undeleteServiceFeesCaller;

        private readonly RemoteMethodCaller updateServiceFeeCaller;

        /// <summary>
        /// The argument names and types registered here set the positions in the object arrays of
        /// every overload, so any change must touch both places.
        /// </summary>
        internal ServiceFeeService()
        {
            this.addServiceFeeCaller = new RemoteMethodCaller("serviceFee", "addServiceFee");
            this.addServiceFeeCaller.AddArg("serviceFee", typeof(ByValue<ServiceFee>));
            this.deleteServiceFeesCaller = new RemoteMethodCaller("serviceFee", "deleteServiceFees");
            // The list argument is registered under the name "products", and the public delete and
            // undelete methods use the same parameter name.
            this.deleteServiceFeesCaller.AddArg("products", typeof(System.Collections.Generic.List<ServiceFee>));
            // No arguments are registered for getServiceFees, so its overloads pass an empty
            // array.
            this.getServiceFeesCaller = new RemoteMethodCaller("serviceFee", "getServiceFees");
            this.undeleteServiceFeesCaller = new RemoteMethodCaller("serviceFee", "undeleteServiceFees");
            this.undeleteServiceFeesCaller.AddArg("products", typeof(System.Collections.Generic.List<ServiceFee>));
            this.updateServiceFeeCaller = new RemoteMethodCaller("serviceFee", "updateServiceFee");
            // updateServiceFee declares the same single ByValue<ServiceFee> argument as
            // addServiceFee.
            this.updateServiceFeeCaller.AddArg("serviceFee", typeof(ByValue<ServiceFee>));
        }

        public IServiceMethodCall<object> AddServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee)
        {
            return this.addServiceFeeCaller.CreateCall<object>(new object[] {
                        serviceFee});
        }

        /// <summary>
        /// The whole List&lt;ServiceFee&gt; goes as one argument, not a list of ids;
        /// DeleteServiceFees and UndeleteServiceFees share this shape.
        /// </summary>
        public IServiceMethodCall<object> DeleteServiceFees(System.Collections.Generic.List<ServiceFee> products)
        {
            return this.deleteServiceFeesCaller.CreateCall<object>(new object[] {
                        products});
        }

        /// <summary>
        /// This is the only method here with a typed result, List&lt;ServiceFee&gt;; the others use
        /// object.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<ServiceFee>> GetServiceFees()
        {
            return this.getServiceFeesCaller.CreateCall<System.Collections.Generic.List<ServiceFee>>(new object[] {
});
        }

        public IServiceMethodCall<object> UndeleteServiceFees(System.Collections.Generic.List<ServiceFee> products)
        {
            return this.undeleteServiceFeesCaller.CreateCall<object>(new object[] {
                        products});
        }

        public IServiceMethodCall<object> UpdateServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee)
        {
            return this.updateServiceFeeCaller.CreateCall<object>(new object[] {
                        serviceFee});
        }

        /// <summary>
        /// There is no result, so the non-generic CallAsync and a plain Action are used.
        /// resultHandler is passed ahead of errorHandler.
        /// </summary>
        public void AddServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.addServiceFeeCaller.CallAsync(new object[] {
                        serviceFee}, resultHandler, errorHandler);
        }

        public void DeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deleteServiceFeesCaller.CallAsync(new object[] {
                        products}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The generic CallAsync delivers the List&lt;ServiceFee&gt; to resultHandler.
        /// </summary>
        public void GetServiceFees(AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<ServiceFee>> resultHandler)
        {
            this.getServiceFeesCaller.CallAsync<System.Collections.Generic.List<ServiceFee>>(new object[] {
}, resultHandler, errorHandler);
        }

        public void UndeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.undeleteServiceFeesCaller.CallAsync(new object[] {
                        products}, resultHandler, errorHandler);
        }

        public void UpdateServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateServiceFeeCaller.CallAsync(new object[] {
                        serviceFee}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task form: asyncState and requestTimeout, which defaults to null, go unchanged to
        /// Call&lt;object&gt;.
        /// </summary>
        public System.Threading.Tasks.Task<object> AddServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.addServiceFeeCaller.Call<object>(new object[] {
                        serviceFee}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> DeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.deleteServiceFeesCaller.Call<object>(new object[] {
                        products}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task&lt;List&lt;ServiceFee&gt;&gt; carries the fees, and no arguments are sent.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ServiceFee>> GetServiceFees(object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getServiceFeesCaller.Call<System.Collections.Generic.List<ServiceFee>>(new object[] {
}, asyncState, requestTimeout);
        }

        /// <summary>
        /// products is forwarded as given, whatever its count, so an empty list is sent as it is.
        /// </summary>
        public System.Threading.Tasks.Task<object> UndeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.undeleteServiceFeesCaller.Call<object>(new object[] {
                        products}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Mirrors the Task form of AddServiceFee apart from the caller used.
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdateServiceFee(Brarovo.Framework.Data.ByValue<ServiceFee> serviceFee, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.updateServiceFeeCaller.Call<object>(new object[] {
                        serviceFee}, asyncState, requestTimeout);
        }
    }
}
