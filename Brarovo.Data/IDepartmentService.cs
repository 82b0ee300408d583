/*
 * Declares one call returning tree menu change documents for a DateInterval and a set of
 * departments, in the usual Task, IServiceMethodCall and callback forms.
 */
using Brarovo.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IDepartmentService
    {
        /// <summary>
        /// Departments go in as a HashSet&lt;DepartmentEntity&gt;, so duplicates are collapsed by
        /// that set's equality before the call is made.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TreeMenuChangeDocument>> GetMenuChangeDocumentsByDepartmentAndDate(DateInterval dateInterval, System.Collections.Generic.HashSet<DepartmentEntity> departments, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<System.Collections.Generic.ICollection<TreeMenuChangeDocument>> GetMenuChangeDocumentsByDepartmentAndDate(DateInterval dateInterval, System.Collections.Generic.HashSet<DepartmentEntity> departments);

        void GetMenuChangeDocumentsByDepartmentAndDate(DateInterval dateInterval, System.Collections.Generic.HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<TreeMenuChangeDocument>> resultHandler);
    }
}
