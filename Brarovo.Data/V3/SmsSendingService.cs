/*
 * Wraps the single sendSms operation of SmsSendingService. The constructor registers one
 * SmsSendingRequest argument named request. The three SendSms overloads send it in a one-element
 * array and return an SmsSendingResultDto as a call object, through callbacks, or as a Task.
 */
namespace Brarovo.Data.V3
{
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    internal class SmsSendingService : ISmsSendingService
    {
        internal SmsSendingService()
        {
            this.sendSmsCaller = new RemoteMethodCaller("SmsSendingService", "sendSms");
            this.sendSmsCaller.AddArg("request", typeof(SmsSendingRequest));
        }

        public IServiceMethodCall<SmsSendingResultDto> SendSms(SmsSendingRequest request)
        {
            return
              this.sendSmsCaller.CreateCall<SmsSendingResultDto>(new object[]
                                              {
                                                request
                                              });
        }

        public void SendSms(SmsSendingRequest request, AsyncErrorHandler errorHandler, Action<SmsSendingResultDto> resultHandler)
        {
            this.sendSmsCaller.CallAsync<SmsSendingResultDto>(
                new object[]
                {
                    request
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// This is the only SendSms overload that lets the caller set a timeout. The default of
        /// null is forwarded to Call unchanged.
        /// </summary>
        public Task<SmsSendingResultDto> SendSms(SmsSendingRequest request, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.sendSmsCaller.Call<SmsSendingResultDto>(new object[]
            {
                request
            }, asyncState, requestTimeout);
        }

        private readonly RemoteMethodCaller sendSmsCaller;
    }
}
