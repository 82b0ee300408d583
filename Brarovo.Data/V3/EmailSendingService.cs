/*
 * Wraps the single sendEmail operation of EmailSendingService. The constructor registers one
 * EmailSendingRequest argument named request. The three SendEmail overloads send it in a
 * one-element array and return an EmailSendingResultDto as a call object, through callbacks, or as
 * a Task.
 */
namespace Brarovo.Data.V3
{
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    internal class EmailSendingService : IEmailSendingService
    {
        internal EmailSendingService()
        {
            this.sendEmailCaller = new RemoteMethodCaller("EmailSendingService", "sendEmail");
            this.sendEmailCaller.AddArg("request", typeof(EmailSendingRequest));
        }

        public IServiceMethodCall<EmailSendingResultDto> SendEmail(EmailSendingRequest request)
        {
            return
              this.sendEmailCaller.CreateCall<EmailSendingResultDto>(new object[]
                                              {
                                                request
                                              });
        }

        /// <summary>
        /// errorHandler comes before resultHandler in the signature but is passed after it to
        /// CallAsync, the order used throughout these stubs.
        /// </summary>
        public void SendEmail(EmailSendingRequest request, AsyncErrorHandler errorHandler, Action<EmailSendingResultDto> resultHandler)
        {
            this.sendEmailCaller.CallAsync<EmailSendingResultDto>(
                new object[]
                {
                    request
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// This is the only SendEmail overload that lets the caller set a timeout. The default of
        /// null is forwarded unchanged.
        /// </summary>
        public Task<EmailSendingResultDto> SendEmail(EmailSendingRequest request, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.sendEmailCaller.Call<EmailSendingResultDto>(new object[]
            {
                request
            }, asyncState, requestTimeout);
        }

        private readonly RemoteMethodCaller sendEmailCaller;
    }
}
