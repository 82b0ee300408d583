using System;

namespace Brarovo.Data
{
    /// <summary>
    /// The deferred, callback and task forms take the same request object.
    /// </summary>
    public interface ISmsSendingService
    {
        /// <summary>
        /// Send sms to phone number
        /// </summary>
        /// <param name="request">Request for SMS sending</param>
        IServiceMethodCall<SmsSendingResultDto> SendSms(SmsSendingRequest request);
        /// <summary>
        /// The callback form reports the same result DTO as the deferred form.
        /// </summary>
        void SendSms(SmsSendingRequest request, AsyncErrorHandler errorHandler, Action<SmsSendingResultDto> resultHandler);
        System.Threading.Tasks.Task<SmsSendingResultDto> SendSms(SmsSendingRequest request, object asyncState, TimeSpan? requestTimeout = null);
    }
}
