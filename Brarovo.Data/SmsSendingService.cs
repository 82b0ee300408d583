/*
 * Sends an SmsSendingRequest through the sendSms operation of the smsSending endpoint and yields
 * an SmsSendingResultDto. A single caller, declared with one argument named request, backs the
 * call-object, callback and Task overloads.
 */
namespace Brarovo.Data {

    internal class SmsSendingService : Brarovo.Data.ISmsSendingService {

        private readonly Brarovo.Data.RemoteMethodCaller sendSmsCaller;

        internal SmsSendingService() {
            this.sendSmsCaller = new Brarovo.Data.RemoteMethodCaller("smsSending", "sendSms");
            this.sendSmsCaller.AddArg("request", typeof(Brarovo.Data.SmsSendingRequest));
        }

        public Brarovo.Data.IServiceMethodCall<SmsSendingResultDto> SendSms(Brarovo.Data.SmsSendingRequest request) {
            return this.sendSmsCaller.CreateCall<Brarovo.Data.SmsSendingResultDto>(new object[] {
                        request});
        }

        /// <summary>
        /// The callback overload hands CallAsync the result handler first and the error handler
        /// second, the reverse of its own parameter order.
        /// </summary>
        public void SendSms(Brarovo.Data.SmsSendingRequest request, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<SmsSendingResultDto> resultHandler) {
            this.sendSmsCaller.CallAsync<Brarovo.Data.SmsSendingResultDto>(new object[] {
                        request}, resultHandler, errorHandler);
        }

        /// <summary>
        /// When requestTimeout is omitted it reaches Call as null.
        /// </summary>
        public System.Threading.Tasks.Task<SmsSendingResultDto> SendSms(Brarovo.Data.SmsSendingRequest request, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.sendSmsCaller.Call<Brarovo.Data.SmsSendingResultDto>(new object[] {
                        request}, asyncState, requestTimeout);
        }
    }
}
