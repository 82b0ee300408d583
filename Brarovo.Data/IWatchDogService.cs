/*
 * Declares one operation that sends a CheckResult, in call-object, callback and Task forms, with
 * no typed result.
 */
using System;

namespace Brarovo.Data
{
    public interface IWatchDogService
    {
        IServiceMethodCall<object> Notify(CheckResult checkResult);

        void Notify(CheckResult checkResult, AsyncErrorHandler errorHandler, Action resultHandler);

        System.Threading.Tasks.Task<object> Notify(CheckResult checkResult, object asyncState, System.TimeSpan? requestTimeout = null);
    }
}
