/*
 * Exposes one remote operation, fetching a full petroleum session report for a session id, in
 * three calling styles: a call object, a callback pair, and a Task. PetroleumService builds a
 * single RemoteMethodCaller in its constructor and registers the two argument names and types on
 * it. Each overload then passes its arguments to that caller as an object array, in that same
 * registered order.
 */
using System.Reactive;
using System.Reactive.Subjects;
using Brarovo.Framework.Common;
using Brarovo.Framework.Operations;
using sys=JetBrains.Annotations;
using Brarovo.Framework.Core;

namespace Brarovo.Data
{
    public interface IPetroleumService
    {
        IServiceMethodCall<PetroleumSessionReportFull> GetPetroleumSessionReportBySessionId(System.Guid? sessionId, bool reportByWeight);

        void GetPetroleumSessionReportBySessionId(System.Guid? sessionId, bool reportByWeight, AsyncErrorHandler errorHandler, System.Action<PetroleumSessionReportFull> resultHandler);

        System.Threading.Tasks.Task<PetroleumSessionReportFull> GetPetroleumSessionReportBySessionId(System.Guid? sessionId, bool reportByWeight,[sys::CanBeNull]object asyncState);
    }

    internal class PetroleumService : IPetroleumService
    {
        /// <summary>
        /// Shared by all three overloads and fixed at construction; the object arrays below are
        /// positional, so they must follow the AddArg order.
        /// </summary>
        private readonly RemoteMethodCaller getPetroleumSessionReportBySessionIdCaller;

        internal PetroleumService()
        {
            // The caller is addressed by a service name and a method name, which identify the
            // remote operation.
            this.getPetroleumSessionReportBySessionIdCaller = new RemoteMethodCaller("petroleum", "getPetroleumSessionReportBySessionId");
			// sessionId is registered first and reportByWeight second; this is why every overload
			// builds its array as {sessionId, reportByWeight}.
			this.getPetroleumSessionReportBySessionIdCaller.AddArg("sessionId", typeof(System.Guid?));
			this.getPetroleumSessionReportBySessionIdCaller.AddArg("reportByWeight", typeof(bool));
        }

        public IServiceMethodCall<PetroleumSessionReportFull> GetPetroleumSessionReportBySessionId(System.Guid? sessionId, bool reportByWeight)
        {
            // Only builds a call object through CreateCall; when and how it runs is up to the
            // returned IServiceMethodCall.
            return this.getPetroleumSessionReportBySessionIdCaller.CreateCall<PetroleumSessionReportFull>(new object[]{sessionId, reportByWeight});
        }

        public void GetPetroleumSessionReportBySessionId(System.Guid? sessionId, bool reportByWeight, AsyncErrorHandler errorHandler, System.Action<PetroleumSessionReportFull> resultHandler)
        {
            // CallAsync takes the result handler before the error handler, the reverse of this
            // method's parameter order.
            this.getPetroleumSessionReportBySessionIdCaller.CallAsync<PetroleumSessionReportFull>(new object[]{sessionId, reportByWeight}, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<PetroleumSessionReportFull> GetPetroleumSessionReportBySessionId(System.Guid? sessionId, bool reportByWeight,[sys::CanBeNull]object asyncState)
        {
            // asyncState may be null, as its CanBeNull annotation allows, and is handed straight
            // to Call.
            return this.getPetroleumSessionReportBySessionIdCaller.Call<PetroleumSessionReportFull>(new object[]{sessionId, reportByWeight}, asyncState);
        }
    }
}
