/*
 * Calls two remote methods of the "information" service: one reads the server's time in Unix
 * milliseconds and one writes time diagnostics to the server log. Each has a single
 * RemoteMethodCaller built in the constructor, and all three call forms of that method share it.
 * The plain form returns an IServiceMethodCall. The callback form takes an AsyncErrorHandler and
 * an Action. The Task form adds an asyncState and an optional timeout.
 */
using System;
using Brarovo.Common.Service;
using Brarovo.Data;

namespace Brarovo.Data {
    internal class InformationService : IInformationService {
        
        private readonly RemoteMethodCaller getServerUnixTimeInMillisCaller;
        
        private readonly RemoteMethodCaller writeTimeDiagnosticsToServerLogCaller;
        
        internal InformationService() {
            this.getServerUnixTimeInMillisCaller = new RemoteMethodCaller("information", "getServerUnixTimeInMillis");
            this.writeTimeDiagnosticsToServerLogCaller = new RemoteMethodCaller("information", "writeTimeDiagnosticsToServerLog");
            // The two names added here line up, in the same order, with the delta and
            // responseDuration values that every call puts in its array.
            this.writeTimeDiagnosticsToServerLogCaller.AddArg("delta", typeof(long));
            this.writeTimeDiagnosticsToServerLogCaller.AddArg("responseDuration", typeof(long));
        }
        
        public IServiceMethodCall<long> GetServerUnixTimeInMillis() {
            // No arguments were added for this caller, so all three forms pass an empty array.
            return this.getServerUnixTimeInMillisCaller.CreateCall<long>(new object[0]);
        }
        
        public IServiceMethodCall<object> WriteTimeDiagnosticsToServerLog(long delta, long responseDuration) {
            return this.writeTimeDiagnosticsToServerLogCaller.CreateCall<object>(new object[] { delta, responseDuration });
        }
        public void GetServerUnixTimeInMillis(AsyncErrorHandler errorHandler, Action<long> resultHandler) {
            this.getServerUnixTimeInMillisCaller.CallAsync<long>(new object[0], resultHandler, errorHandler);
        }

        public void WriteTimeDiagnosticsToServerLog(long delta, long responseDuration, AsyncErrorHandler errorHandler, Action resultHandler) {
            this.writeTimeDiagnosticsToServerLogCaller.CallAsync(new object[] { delta, responseDuration }, resultHandler, errorHandler);
        }

        public global::System.Threading.Tasks.Task<long> GetServerUnixTimeInMillis(object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.getServerUnixTimeInMillisCaller.Call<long>(new object[0], asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<object> WriteTimeDiagnosticsToServerLog(long delta, long responseDuration, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.writeTimeDiagnosticsToServerLogCaller.Call<object>(new object[] { delta, responseDuration }, asyncState, requestTimeout);
        }
    }
}
