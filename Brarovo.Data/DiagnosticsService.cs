/*
 * Wraps one remote diagnostics query in a single RemoteMethodCaller, built once in the constructor
 * with the remote service name, the method name and a typed argument list. Each of the three
 * public overloads passes the same three values in registration order. One returns a call object,
 * one reports through callbacks, and one returns a Task that carries asyncState and an optional
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{

    internal class DiagnosticsService : IDiagnosticsService
    {
        private readonly RemoteMethodCaller getSystemDiagnosticsCaller;
        
        internal DiagnosticsService()
        {
            getSystemDiagnosticsCaller = new RemoteMethodCaller("diagnostics", "getSystemDiagnostics");
            // Arguments are registered in the order the overloads supply their values, so
            // checkSoldModifiers, attendanceDateFrom, stores must stay in step with each object
            // array below.
            getSystemDiagnosticsCaller.AddArg("checkSoldModifiers", typeof(bool));
            getSystemDiagnosticsCaller.AddArg("attendanceDateFrom", typeof(DateTime?));
            getSystemDiagnosticsCaller.AddArg("stores", typeof(ICollection<Store>));
        }
        
        public IServiceMethodCall<SystemDiagnosticsResult> GetSystemDiagnostics(bool checkSoldModifiers, DateTime? attendanceDateFrom, ICollection<Store> stores)
        {
            return getSystemDiagnosticsCaller.CreateCall<SystemDiagnosticsResult>(
                checkSoldModifiers, attendanceDateFrom, stores);
        }
        
        public void GetSystemDiagnostics(bool checkSoldModifiers, DateTime? attendanceDateFrom, ICollection<Store> stores, AsyncErrorHandler errorHandler, Action<SystemDiagnosticsResult> resultHandler)
        {
            getSystemDiagnosticsCaller.CallAsync<SystemDiagnosticsResult>(new object[] { checkSoldModifiers, attendanceDateFrom, stores }, resultHandler, errorHandler);
        }
        
        public System.Threading.Tasks.Task<SystemDiagnosticsResult> GetSystemDiagnostics(bool checkSoldModifiers, DateTime? attendanceDateFrom, ICollection<Store> stores, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return getSystemDiagnosticsCaller.Call<SystemDiagnosticsResult>(new object[] { checkSoldModifiers, attendanceDateFrom, stores }, asyncState, requestTimeout);
        }
    }
}
