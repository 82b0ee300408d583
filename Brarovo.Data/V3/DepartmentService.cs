/*
 * Client stub for DepartmentService's getMenuChangeDocumentsByDepartmentAndDate, which takes a
 * DateInterval and a set of departments and yields a collection of TreeMenuChangeDocument. One
 * RemoteMethodCaller, built in the constructor, backs three overloads: CreateCall, CallAsync with
 * callbacks, and a Task-based Call with caller state and an optional timeout.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Collections.Generic;

    internal class DepartmentService : IDepartmentService
    {
        private readonly RemoteMethodCaller getMenuChangeDocumentsByDepartmentAndDateCaller;

        internal DepartmentService()
        {
            this.getMenuChangeDocumentsByDepartmentAndDateCaller = new RemoteMethodCaller("DepartmentService", "getMenuChangeDocumentsByDepartmentAndDate");
            this.getMenuChangeDocumentsByDepartmentAndDateCaller.AddArg("dateInterval", typeof(DateInterval));
            // departments is registered as HashSet<DepartmentEntity>, so the public overloads
            // accept a set, not a list. The order dateInterval then departments is repeated in
            // every call below.
            this.getMenuChangeDocumentsByDepartmentAndDateCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
        }

        public IServiceMethodCall<ICollection<TreeMenuChangeDocument>> GetMenuChangeDocumentsByDepartmentAndDate(DateInterval dateInterval, HashSet<DepartmentEntity> departments)
        {
            return this.getMenuChangeDocumentsByDepartmentAndDateCaller.CreateCall<ICollection<TreeMenuChangeDocument>>(dateInterval, departments);
        }

        public void GetMenuChangeDocumentsByDepartmentAndDate(DateInterval dateInterval, HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<ICollection<TreeMenuChangeDocument>> resultHandler)
        {
            // resultHandler is passed to CallAsync before errorHandler, the reverse of this
            // method's own parameter order.
            this.getMenuChangeDocumentsByDepartmentAndDateCaller.CallAsync<ICollection<TreeMenuChangeDocument>>(new object[] {dateInterval, departments}, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<ICollection<TreeMenuChangeDocument>> GetMenuChangeDocumentsByDepartmentAndDate(DateInterval dateInterval, HashSet<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getMenuChangeDocumentsByDepartmentAndDateCaller.Call<ICollection<TreeMenuChangeDocument>>(new object[] {dateInterval, departments}, asyncState, requestTimeout);
        }
    }
}
