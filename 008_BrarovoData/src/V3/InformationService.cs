/*
 * Forwards two remote InformationService operations: reading the server's Unix time in
 * milliseconds, and sending a time delta with a response duration to the server log. The
 * constructor builds one RemoteMethodCaller per operation from the service and method name and
 * registers its parameters. Every public method then only forwards to the matching caller, in one
 * of three shapes: a deferred IServiceMethodCall, a callback pair, or a Task with optional state
 * and timeout.
 */
using System;
using System.Threading.Tasks;

using Brarovo.Framework.Common;

#pragma warning disable CS0067 // Неиспользуемые события
#pragma warning disable CS0169 // Неиспользуемые поля
namespace Brarovo.Data.V3
{
    internal class InformationService : IInformationService
    {
        #region Client Methods

        private readonly RemoteMethodCaller getServerUnixTimeInMillisCaller;
        private readonly RemoteMethodCaller writeTimeDiagnosticsToServerLogCaller;

        internal InformationService()
        {
			getServerUnixTimeInMillisCaller = new RemoteMethodCaller("InformationService", "getServerUnixTimeInMillis");
			writeTimeDiagnosticsToServerLogCaller = new RemoteMethodCaller("InformationService", "writeTimeDiagnosticsToServerLog");
			// Arguments are registered by name and type in the order delta, then responseDuration.
			// The object arrays built below pass the values in that same order, so a new parameter
			// has to be added in both places at the same position.
			writeTimeDiagnosticsToServerLogCaller.AddArg("delta", typeof(System.Int64));
			writeTimeDiagnosticsToServerLogCaller.AddArg("responseDuration", typeof(System.Int64));
        }

        #region IInformationService implementation

        public IServiceMethodCall<System.Int64> GetServerUnixTimeInMillis()
        {
            return getServerUnixTimeInMillisCaller.CreateCall<System.Int64>();
        }

        public IServiceMethodCall<System.Object> WriteTimeDiagnosticsToServerLog(System.Int64 delta, System.Int64 responseDuration)
        {
            return writeTimeDiagnosticsToServerLogCaller.CreateCall<System.Object>(delta, responseDuration);
        }

        #endregion

        #region IInformationServiceAsync implementation

        public void GetServerUnixTimeInMillis(AsyncErrorHandler errorHandler, Action<System.Int64> resultHandler)
        {
            // A zero-length array stands for the parameterless remote call, which matches the
            // caller that got no AddArg.
            getServerUnixTimeInMillisCaller.CallAsync<System.Int64>(new object[0], resultHandler, errorHandler);
        }

        public void WriteTimeDiagnosticsToServerLog(System.Int64 delta, System.Int64 responseDuration, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            writeTimeDiagnosticsToServerLogCaller.CallAsync(new object[] { delta, responseDuration }, resultHandler, errorHandler);
        }
       

        #endregion

        #region IInformationServiceTaped implementation

        public Task<System.Int64> GetServerUnixTimeInMillis(object asyncState, TimeSpan? requestTimeout = null)
        {
            return getServerUnixTimeInMillisCaller.Call<System.Int64>(new object[0], asyncState, requestTimeout);
        }

        public Task<System.Object> WriteTimeDiagnosticsToServerLog(System.Int64 delta, System.Int64 responseDuration, object asyncState, TimeSpan? requestTimeout = null)
        {
            return writeTimeDiagnosticsToServerLogCaller.Call<System.Object>(new object[] { delta, responseDuration }, asyncState, requestTimeout);
        }

        #endregion

        #endregion
    }
}
