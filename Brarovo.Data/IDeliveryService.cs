/*
 * Declares a single call that sends a List of delivery cancel causes and returns nothing, in Task,
 * IServiceMethodCall and callback forms. Each cause is wrapped in ByValue, and since nothing is
 * returned the Task form is Task<object> and the callback takes a bare Action.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IDeliveryService
    {
        System.Threading.Tasks.Task<object> UpdateDeliveryCancelCauses(System.Collections.Generic.List<ByValue<DeliveryCancelCause>> causes, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> UpdateDeliveryCancelCauses(System.Collections.Generic.List<ByValue<DeliveryCancelCause>> causes);

        void UpdateDeliveryCancelCauses(System.Collections.Generic.List<ByValue<DeliveryCancelCause>> causes, AsyncErrorHandler errorHandler, Action resultHandler);
    }
}
