/*
 * Asks the getStopListUpdate operation of the stopList endpoint for a StopListUpdateDto, given the
 * revision number the caller already knows. The constructor declares that one int argument as
 * knownRevision, and each overload boxes the int into a one-element array.
 */
namespace Brarovo.Data {

    internal class StopListService : Brarovo.Data.IStopListService {

        private readonly Brarovo.Data.RemoteMethodCaller getStopListUpdateCaller;

        internal StopListService() {
            this.getStopListUpdateCaller = new Brarovo.Data.RemoteMethodCaller("stopList", "getStopListUpdate");
            this.getStopListUpdateCaller.AddArg("knownRevision", typeof(int));
        }

        /// <summary>
        /// For example GetStopListUpdate(0) sends { 0 }; the value is passed on unchecked, so a
        /// negative revision reaches the remote call as it is.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<StopListUpdateDto> GetStopListUpdate(int knownRevision) {
            return this.getStopListUpdateCaller.CreateCall<Brarovo.Data.StopListUpdateDto>(new object[] {
                        knownRevision});
        }

        /// <summary>
        /// As elsewhere, CallAsync receives the result handler before the error handler.
        /// </summary>
        public void GetStopListUpdate(int knownRevision, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<StopListUpdateDto> resultHandler) {
            this.getStopListUpdateCaller.CallAsync<Brarovo.Data.StopListUpdateDto>(new object[] {
                        knownRevision}, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<StopListUpdateDto> GetStopListUpdate(int knownRevision, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.getStopListUpdateCaller.Call<Brarovo.Data.StopListUpdateDto>(new object[] {
                        knownRevision}, asyncState, requestTimeout);
        }
    }
}
