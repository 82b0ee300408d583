/*
 * Wraps the sendRegistrationRequest operation of the RegistrationService endpoint, which takes one
 * BraratroBizRegistrationDto. The constructor creates the caller and declares its single argument.
 * Each of the three overloads wraps the DTO in a one-element array and hands it to CreateCall,
 * CallAsync or Call.
 */
namespace Brarovo.Data {

    internal class BraratroBizRegistrationService : Brarovo.Data.IBraratroBizRegistrationService {

        private readonly Brarovo.Data.RemoteMethodCaller sendRegistrationRequestCaller;

        internal BraratroBizRegistrationService() {
            this.sendRegistrationRequestCaller = new Brarovo.Data.RemoteMethodCaller("RegistrationService", "sendRegistrationRequest");
            // The one argument is declared under the name braratroBizRegistrationDto, and the reply
            // is an BraratroBizRegistrationStatus.
            this.sendRegistrationRequestCaller.AddArg("braratroBizRegistrationDto", typeof(Brarovo.Data.BraratroBizRegistrationDto));
        }

        public Brarovo.Data.IServiceMethodCall<BraratroBizRegistrationStatus> SendRegistrationRequest(Brarovo.Data.BraratroBizRegistrationDto braratroBizRegistrationDto) {
            // The array holds exactly one element, matching the single AddArg declaration; a null
            // DTO is still placed in it as a null element rather than leaving the array empty.
            return this.sendRegistrationRequestCaller.CreateCall<Brarovo.Data.BraratroBizRegistrationStatus>(new object[] {
                        braratroBizRegistrationDto});
        }

        public void SendRegistrationRequest(Brarovo.Data.BraratroBizRegistrationDto braratroBizRegistrationDto, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<BraratroBizRegistrationStatus> resultHandler) {
            // errorHandler and resultHandler trade places on the way into CallAsync: result first,
            // error second.
            this.sendRegistrationRequestCaller.CallAsync<Brarovo.Data.BraratroBizRegistrationStatus>(new object[] {
                        braratroBizRegistrationDto}, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<BraratroBizRegistrationStatus> SendRegistrationRequest(Brarovo.Data.BraratroBizRegistrationDto braratroBizRegistrationDto, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.sendRegistrationRequestCaller.Call<Brarovo.Data.BraratroBizRegistrationStatus>(new object[] {
                        braratroBizRegistrationDto}, asyncState, requestTimeout);
        }
    }
}
