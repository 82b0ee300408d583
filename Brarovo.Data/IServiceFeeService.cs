/*
 * Declares the client contract for service fees. It covers adding and updating one fee, listing
 * fees, and deleting or undeleting several at once. Each operation has a call-object, a callback
 * and a Task form.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IServiceFeeService
    {
        /// <summary>
        /// Add and update take a single fee wrapped in ByValue and return no result, so a caller
        /// that needs the stored state reads it again with GetServiceFees.
        /// </summary>
        IServiceMethodCall<object> AddServiceFee(ByValue<ServiceFee> serviceFee);
        /// <summary>
        /// Delete and undelete take a list of whole ServiceFee objects rather than ids, and also
        /// return no result.
        /// </summary>
        IServiceMethodCall<object> DeleteServiceFees(System.Collections.Generic.List<ServiceFee> products);
        /// <summary>
        /// The only read operation takes no arguments, so it cannot filter on the client side of
        /// the call.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<ServiceFee>> GetServiceFees();
        IServiceMethodCall<object> UndeleteServiceFees(System.Collections.Generic.List<ServiceFee> products);
        IServiceMethodCall<object> UpdateServiceFee(ByValue<ServiceFee> serviceFee);

        void AddServiceFee(ByValue<ServiceFee> serviceFee, AsyncErrorHandler errorHandler, Action resultHandler);
        System.Threading.Tasks.Task<object> AddServiceFee(ByValue<ServiceFee> serviceFee, object asyncState, TimeSpan? requestTimeout = null);
        void DeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, AsyncErrorHandler errorHandler, Action resultHandler);
        System.Threading.Tasks.Task<object> DeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, object asyncState, TimeSpan? requestTimeout = null);
        void GetServiceFees(AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<ServiceFee>> resultHandler);
        System.Threading.Tasks.Task<System.Collections.Generic.List<ServiceFee>> GetServiceFees(object asyncState, TimeSpan? requestTimeout = null);
        void UndeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, AsyncErrorHandler errorHandler, Action resultHandler);
        System.Threading.Tasks.Task<object> UndeleteServiceFees(System.Collections.Generic.List<ServiceFee> products, object asyncState, TimeSpan? requestTimeout = null);
        void UpdateServiceFee(ByValue<ServiceFee> serviceFee, AsyncErrorHandler errorHandler, Action resultHandler);
        System.Threading.Tasks.Task<object> UpdateServiceFee(ByValue<ServiceFee> serviceFee, object asyncState, TimeSpan? requestTimeout = null);
    }
}
