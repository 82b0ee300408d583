/*
 * Sends an EmailSendingRequest through the sendEmail operation of the emailSending endpoint and
 * yields an EmailSendingResultDto. One caller, set up in the constructor with a single argument
 * named request, backs all three overloads.
 */
namespace Brarovo.Data {

    internal class EmailSendingService : Brarovo.Data.IEmailSendingService {

        private readonly Brarovo.Data.RemoteMethodCaller sendEmailCaller;

        internal EmailSendingService() {
            this.sendEmailCaller = new Brarovo.Data.RemoteMethodCaller("emailSending", "sendEmail");
            // The name and type declared here pair with the one-element array that each overload
            // builds, so changing the request parameter means changing this declaration and the
            // three arrays together.
            this.sendEmailCaller.AddArg("request", typeof(Brarovo.Data.EmailSendingRequest));
        }

        public Brarovo.Data.IServiceMethodCall<EmailSendingResultDto> SendEmail(Brarovo.Data.EmailSendingRequest request) {
            return this.sendEmailCaller.CreateCall<Brarovo.Data.EmailSendingResultDto>(new object[] {
                        request});
        }

        public void SendEmail(Brarovo.Data.EmailSendingRequest request, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<EmailSendingResultDto> resultHandler) {
            this.sendEmailCaller.CallAsync<Brarovo.Data.EmailSendingResultDto>(new object[] {
                        request}, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<EmailSendingResultDto> SendEmail(Brarovo.Data.EmailSendingRequest request, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.sendEmailCaller.Call<Brarovo.Data.EmailSendingResultDto>(new object[] {
                        request}, asyncState, requestTimeout);
        }
    }
}
