/*
 * Wraps getMenuChangeDocumentsByDepartmentAndDate, a remote method of the "department" service,
 * behind IDepartmentService. The constructor registers its two arguments, dateInterval then
 * departments. Each of the three overloads passes them in that same order to CreateCall, to
 * CallAsync with callbacks, or to Call returning a Task.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using Brarovo.Framework.Remoting;
using Brarovo.Framework.Services;
using Brarovo.Framework.Services.MethodCall;

namespace Brarovo.Data
{
    internal class DepartmentService : IDepartmentService
    {
        private readonly RemoteMethodCaller getMenuChangeDocumentsByDepartmentAndDateCaller;

        internal DepartmentService()
        {
            getMenuChangeDocumentsByDepartmentAndDateCaller = new RemoteMethodCaller("department", "getMenuChangeDocumentsByDepartmentAndDate");
            getMenuChangeDocumentsByDepartmentAndDateCaller.AddArg("dateInterval", typeof (DateInterval));
            // departments is registered as the concrete HashSet<DepartmentEntity>, the same type
            // the public methods accept, rather than as an interface.
            getMenuChangeDocumentsByDepartmentAndDateCaller.AddArg("departments", typeof (HashSet<DepartmentEntity>));
        }

        public IServiceMethodCall<ICollection<TreeMenuChangeDocument>> GetMenuChangeDocumentsByDepartmentAndDate(DateInterval dateInterval, HashSet<DepartmentEntity> departments)
        {
            return getMenuChangeDocumentsByDepartmentAndDateCaller.CreateCall<ICollection<TreeMenuChangeDocument>>(new object[]{dateInterval, departments});
        }

        /// <summary>
        /// The handlers are reordered to match CallAsync (resultHandler, then errorHandler). The
        /// document collection reaches the caller only through resultHandler, since this method
        /// returns void.
        /// </summary>
        public void GetMenuChangeDocumentsByDepartmentAndDate(DateInterval dateInterval, HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<ICollection<TreeMenuChangeDocument>> resultHandler)
        {
            getMenuChangeDocumentsByDepartmentAndDateCaller.CallAsync<ICollection<TreeMenuChangeDocument>>(new object[]{dateInterval, departments}, resultHandler, errorHandler);
        }

        /// <summary>
        /// asyncState and requestTimeout go to Call unchanged after the two-element argument array;
        /// requestTimeout defaults to null when omitted.
        /// </summary>
        public System.Threading.Tasks.Task<ICollection<TreeMenuChangeDocument>> GetMenuChangeDocumentsByDepartmentAndDate(DateInterval dateInterval, HashSet<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getMenuChangeDocumentsByDepartmentAndDateCaller.Call<ICollection<TreeMenuChangeDocument>>(new object[]{dateInterval, departments}, asyncState, requestTimeout);
        }
    }
}
