/*
 * Declares one call, in Task, IServiceMethodCall and callback forms, that produces a
 * SystemDiagnosticsResult. Its inputs are a sold-modifier check flag, a nullable attendance start
 * date and a collection of stores.
 */
using Brarovo.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IDiagnosticsService
    {
        /// <summary>
        /// attendanceDateFrom is nullable, while checkSoldModifiers is a required bool with no
        /// default.
        /// </summary>
        System.Threading.Tasks.Task<SystemDiagnosticsResult> GetSystemDiagnostics(bool checkSoldModifiers, Nullable<System.DateTime> attendanceDateFrom, System.Collections.Generic.ICollection<Store> stores, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<SystemDiagnosticsResult> GetSystemDiagnostics(bool checkSoldModifiers, Nullable<System.DateTime> attendanceDateFrom, System.Collections.Generic.ICollection<Store> stores);

        void GetSystemDiagnostics(bool checkSoldModifiers, Nullable<System.DateTime> attendanceDateFrom, System.Collections.Generic.ICollection<Store> stores, AsyncErrorHandler errorHandler, Action<SystemDiagnosticsResult> resultHandler);
    }
}
