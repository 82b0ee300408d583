/*
 * Fetches a CheckExchange from the getCheckExchange operation of the braratroBiz endpoint. It
 * offers a call object, a callback call and a Task call, all three backed by the single readonly
 * caller built in the constructor.
 */
namespace Brarovo.Data {

    /// <summary>
    /// Proxy for the "braratroBiz" service. getCheckExchange takes no arguments, so no AddArg is
    /// declared and every overload passes an empty array.
    /// </summary>
    internal class BraratroBizService : Brarovo.Data.IBraratroBizService {

        private readonly Brarovo.Data.RemoteMethodCaller getCheckExchangeCaller;

        internal BraratroBizService() {
            this.getCheckExchangeCaller = new Brarovo.Data.RemoteMethodCaller("braratroBiz", "getCheckExchange");
        }

        public Brarovo.Data.IServiceMethodCall<CheckExchange> GetCheckExchange() {
            return this.getCheckExchangeCaller.CreateCall<Brarovo.Data.CheckExchange>(new object[0]);
        }

        /// <summary>
        /// The handlers go to CallAsync in the reverse of their parameter order: result handler
        /// first, error handler second.
        /// </summary>
        public void GetCheckExchange(Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<CheckExchange> resultHandler) {
            this.getCheckExchangeCaller.CallAsync<Brarovo.Data.CheckExchange>(new object[0], resultHandler, errorHandler);
        }

        /// <summary>
        /// requestTimeout reaches Call as null when left out.
        /// </summary>
        public System.Threading.Tasks.Task<CheckExchange> GetCheckExchange(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.getCheckExchangeCaller.Call<Brarovo.Data.CheckExchange>(new object[0], asyncState, requestTimeout);
        }
    }
}
