/*
 * Client-side stubs for fourteen remote operations of the "CorporationService" endpoint:
 * department categories, departments and their stores, scheduled period-close tasks, cooking place
 * types, corporated entities and the RMS corporated hierarchy. The constructor builds one
 * RemoteMethodCaller per operation and registers that operation's argument names and types in
 * parameter order. Each operation is then offered in three shapes that share its caller:
 * CreateCall returning an IServiceMethodCall, CallAsync with error and result callbacks, and Call
 * returning a Task with caller state and an optional timeout. The class keeps no state besides
 * these readonly callers, which are set once in the constructor and only read afterwards.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Collections.Generic;
    using Brarovo.Framework.Data;

    /// <summary>
    /// Implements ICorporationService purely by delegation: no method here checks, copies or
    /// reshapes its arguments before handing them to the matching caller, so null or empty
    /// collections reach RemoteMethodCaller exactly as given.
    /// </summary>
    internal class CorporationService : ICorporationService
    {
        /// <summary>
        /// One caller per remote operation. A field is built in the constructor and shared by all
        /// three overloads of its operation, so the argument list registered there applies to every
        /// form of that call.
        /// </summary>
        private readonly RemoteMethodCaller createDepartmentCategoryCaller;

        private readonly RemoteMethodCaller getDepartmentByIdCaller;

        private readonly RemoteMethodCaller getDepartmentUnCodeCaller;

        private readonly RemoteMethodCaller getDepartmentsAndStoresIdsCaller;

        private readonly RemoteMethodCaller getRMSCorporatedHierarchyCaller;

        private readonly RemoteMethodCaller getScheduledPeriodChangesCaller;

        private readonly RemoteMethodCaller getStoresCaller;

        private readonly RemoteMethodCaller removeSchedulesCaller;

        private readonly RemoteMethodCaller saveCookingPlaceTypesCaller;

        private readonly RemoteMethodCaller saveCorporatedEntitiesCaller;

        private readonly RemoteMethodCaller schedulePeriodChangesCaller;

        private readonly RemoteMethodCaller setUnloadNowCaller;

        private readonly RemoteMethodCaller updateDepartmentCategoryCaller;

        private readonly RemoteMethodCaller updateRMSCorporatedHierarchyCaller;

        internal CorporationService()
        {
            // Every caller names the same remote service, "CorporationService". The second
            // argument is the remote method name, which matches the C# method name except that its
            // first letter is lower case, e.g. CreateDepartmentCategory maps to
            // "createDepartmentCategory".
            this.createDepartmentCategoryCaller = new RemoteMethodCaller("CorporationService", "createDepartmentCategory");
            // The registered type is ByValue<DepartmentCategory>, the same type the public
            // overloads accept, not DepartmentCategory itself; the result type, by contrast, is
            // the plain DepartmentCategory.
            this.createDepartmentCategoryCaller.AddArg("departmentCategory", typeof(ByValue<DepartmentCategory>));
            this.getDepartmentByIdCaller = new RemoteMethodCaller("CorporationService", "getDepartmentById");
            this.getDepartmentByIdCaller.AddArg("departmentId", typeof(string));
            this.getDepartmentUnCodeCaller = new RemoteMethodCaller("CorporationService", "getDepartmentUnCode");
            this.getDepartmentUnCodeCaller.AddArg("clientCodes", typeof(List<string>));
            // getDepartmentsAndStoresIds, getRMSCorporatedHierarchy and getScheduledPeriodChanges
            // register no arguments, which is why their overloads below pass no values to
            // CreateCall and an empty object array to CallAsync and Call.
            this.getDepartmentsAndStoresIdsCaller = new RemoteMethodCaller("CorporationService", "getDepartmentsAndStoresIds");
            this.getRMSCorporatedHierarchyCaller = new RemoteMethodCaller("CorporationService", "getRMSCorporatedHierarchy");
            this.getScheduledPeriodChangesCaller = new RemoteMethodCaller("CorporationService", "getScheduledPeriodChanges");
            this.getStoresCaller = new RemoteMethodCaller("CorporationService", "getStores");
            // getStores takes a single DepartmentEntity and yields List<Store>, whereas
            // getDepartmentById takes the department as a string.
            this.getStoresCaller.AddArg("department", typeof(DepartmentEntity));
            this.removeSchedulesCaller = new RemoteMethodCaller("CorporationService", "removeSchedules");
            // removeSchedules takes task identifiers as Guids, while schedulePeriodChanges takes
            // whole DepartmentPeriodCloseTask objects, and getScheduledPeriodChanges returns that
            // same task type.
            this.removeSchedulesCaller.AddArg("tasks", typeof(ICollection<Guid>));
            this.saveCookingPlaceTypesCaller = new RemoteMethodCaller("CorporationService", "saveCookingPlaceTypes");
            this.saveCookingPlaceTypesCaller.AddArg("types", typeof(List<ByValue<CookingPlaceType>>));
            // saveCorporatedEntities registers three arguments in the order entities, stores,
            // cookingMap; all three SaveCorporatedEntities overloads pass their values in that
            // same order, so any new argument must be added here and to each of them at the same
            // position. cookingMap is keyed by Guid and maps CookingPlaceType to Guid.
            this.saveCorporatedEntitiesCaller = new RemoteMethodCaller("CorporationService", "saveCorporatedEntities");
            this.saveCorporatedEntitiesCaller.AddArg("entities", typeof(List<ByValue<CorporatedEntity>>));
            this.saveCorporatedEntitiesCaller.AddArg("stores", typeof(List<StoreInfo>));
            this.saveCorporatedEntitiesCaller.AddArg("cookingMap", typeof(Dictionary<Guid, Dictionary<CookingPlaceType, Guid>>));
            this.schedulePeriodChangesCaller = new RemoteMethodCaller("CorporationService", "schedulePeriodChanges");
            this.schedulePeriodChangesCaller.AddArg("tasks", typeof(ICollection<DepartmentPeriodCloseTask>));
            this.setUnloadNowCaller = new RemoteMethodCaller("CorporationService", "setUnloadNow");
            // setUnloadNow pairs a collection of departments with one bool, so a single unloadNow
            // value covers every department in the call.
            this.setUnloadNowCaller.AddArg("departments", typeof(ICollection<Department>));
            this.setUnloadNowCaller.AddArg("unloadNow", typeof(bool));
            this.updateDepartmentCategoryCaller = new RemoteMethodCaller("CorporationService", "updateDepartmentCategory");
            this.updateDepartmentCategoryCaller.AddArg("departmentCategory", typeof(ByValue<DepartmentCategory>));
            // Three ByValue arguments registered in the order corporation, jurPerson, department;
            // the overloads below pass them in that order.
            this.updateRMSCorporatedHierarchyCaller = new RemoteMethodCaller("CorporationService", "updateRMSCorporatedHierarchy");
            this.updateRMSCorporatedHierarchyCaller.AddArg("corporation", typeof(ByValue<Corporation>));
            this.updateRMSCorporatedHierarchyCaller.AddArg("jurPerson", typeof(ByValue<JurPerson>));
            this.updateRMSCorporatedHierarchyCaller.AddArg("department", typeof(ByValue<DepartmentEntity>));
        }

        /// <summary>
        /// The CreateCall overloads pass the values straight to the caller in registration order,
        /// with no callbacks, state or timeout; the type argument gives the expected result type.
        /// </summary>
        public IServiceMethodCall<DepartmentCategory> CreateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory)
        {
            return this.createDepartmentCategoryCaller.CreateCall<DepartmentCategory>(departmentCategory);
        }

        public IServiceMethodCall<DepartmentEntity> GetDepartmentById(string departmentId)
        {
            return this.getDepartmentByIdCaller.CreateCall<DepartmentEntity>(departmentId);
        }

        public IServiceMethodCall<string> GetDepartmentUnCode(List<string> clientCodes)
        {
            return this.getDepartmentUnCodeCaller.CreateCall<string>(clientCodes);
        }

        /// <summary>
        /// No arguments are passed, matching the empty registration for this operation; the result
        /// is a Dictionary keyed by string with Pair values.
        /// </summary>
        public IServiceMethodCall<Dictionary<string, Pair>> GetDepartmentsAndStoresIds()
        {
            return this.getDepartmentsAndStoresIdsCaller.CreateCall<Dictionary<string, Pair>>();
        }

        public IServiceMethodCall<CorporatedHierarchy> GetRMSCorporatedHierarchy()
        {
            return this.getRMSCorporatedHierarchyCaller.CreateCall<CorporatedHierarchy>();
        }

        public IServiceMethodCall<ICollection<DepartmentPeriodCloseTask>> GetScheduledPeriodChanges()
        {
            return this.getScheduledPeriodChangesCaller.CreateCall<ICollection<DepartmentPeriodCloseTask>>();
        }

        public IServiceMethodCall<List<Store>> GetStores(DepartmentEntity department)
        {
            return this.getStoresCaller.CreateCall<List<Store>>(department);
        }

        /// <summary>
        /// Typed as object: this operation has no typed result, and its callback overload takes a
        /// plain Action that receives no value.
        /// </summary>
        public IServiceMethodCall<object> RemoveSchedules(ICollection<Guid> tasks)
        {
            return this.removeSchedulesCaller.CreateCall<object>(tasks);
        }

        public IServiceMethodCall<object> SaveCookingPlaceTypes(List<ByValue<CookingPlaceType>> types)
        {
            return this.saveCookingPlaceTypesCaller.CreateCall<object>(types);
        }

        /// <summary>
        /// The three values are passed positionally in the order used by the constructor's AddArg
        /// calls for this operation.
        /// </summary>
        public IServiceMethodCall<object> SaveCorporatedEntities(List<ByValue<CorporatedEntity>> entities, List<StoreInfo> stores, Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> cookingMap)
        {
            return this.saveCorporatedEntitiesCaller.CreateCall<object>(entities, stores, cookingMap);
        }

        public IServiceMethodCall<object> SchedulePeriodChanges(ICollection<DepartmentPeriodCloseTask> tasks)
        {
            return this.schedulePeriodChangesCaller.CreateCall<object>(tasks);
        }

        public IServiceMethodCall<object> SetUnloadNow(ICollection<Department> departments, bool unloadNow)
        {
            return this.setUnloadNowCaller.CreateCall<object>(departments, unloadNow);
        }

        public IServiceMethodCall<DepartmentCategory> UpdateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory)
        {
            return this.updateDepartmentCategoryCaller.CreateCall<DepartmentCategory>(departmentCategory);
        }

        public IServiceMethodCall<object> UpdateRMSCorporatedHierarchy(ByValue<Corporation> corporation, ByValue<JurPerson> jurPerson, ByValue<DepartmentEntity> department)
        {
            return this.updateRMSCorporatedHierarchyCaller.CreateCall<object>(corporation, jurPerson, department);
        }

        /// <summary>
        /// The callback overloads take errorHandler before resultHandler, but CallAsync receives
        /// them the other way round, result first and error second; keep that order when adding
        /// operations. The arguments are packed into a new object array in registration order.
        /// </summary>
        public void CreateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory, AsyncErrorHandler errorHandler, Action<DepartmentCategory> resultHandler)
        {
            this.createDepartmentCategoryCaller.CallAsync<DepartmentCategory>(new object[] {departmentCategory}, resultHandler, errorHandler);
        }

        public void GetDepartmentById(string departmentId, AsyncErrorHandler errorHandler, Action<DepartmentEntity> resultHandler)
        {
            this.getDepartmentByIdCaller.CallAsync<DepartmentEntity>(new object[] {departmentId}, resultHandler, errorHandler);
        }

        public void GetDepartmentUnCode(List<string> clientCodes, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            this.getDepartmentUnCodeCaller.CallAsync<string>(new object[] {clientCodes}, resultHandler, errorHandler);
        }

        public void GetDepartmentsAndStoresIds(AsyncErrorHandler errorHandler, Action<Dictionary<string, Pair>> resultHandler)
        {
            // An empty object array stands for the zero arguments registered for this operation.
            this.getDepartmentsAndStoresIdsCaller.CallAsync<Dictionary<string, Pair>>(new object[] { }, resultHandler, errorHandler);
        }

        public void GetRMSCorporatedHierarchy(AsyncErrorHandler errorHandler, Action<CorporatedHierarchy> resultHandler)
        {
            this.getRMSCorporatedHierarchyCaller.CallAsync<CorporatedHierarchy>(new object[] { }, resultHandler, errorHandler);
        }

        public void GetScheduledPeriodChanges(AsyncErrorHandler errorHandler, Action<ICollection<DepartmentPeriodCloseTask>> resultHandler)
        {
            this.getScheduledPeriodChangesCaller.CallAsync<ICollection<DepartmentPeriodCloseTask>>(new object[] { }, resultHandler, errorHandler);
        }

        public void GetStores(DepartmentEntity department, AsyncErrorHandler errorHandler, Action<List<Store>> resultHandler)
        {
            this.getStoresCaller.CallAsync<List<Store>>(new object[] {department}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Operations without a typed result use the non-generic CallAsync with a plain Action, so
        /// no value reaches the result handler.
        /// </summary>
        public void RemoveSchedules(ICollection<Guid> tasks, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.removeSchedulesCaller.CallAsync(new object[] {tasks}, resultHandler, errorHandler);
        }

        public void SaveCookingPlaceTypes(List<ByValue<CookingPlaceType>> types, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.saveCookingPlaceTypesCaller.CallAsync(new object[] {types}, resultHandler, errorHandler);
        }

        public void SaveCorporatedEntities(List<ByValue<CorporatedEntity>> entities, List<StoreInfo> stores, Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> cookingMap, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.saveCorporatedEntitiesCaller.CallAsync(new object[] {entities, stores, cookingMap}, resultHandler, errorHandler);
        }

        public void SchedulePeriodChanges(ICollection<DepartmentPeriodCloseTask> tasks, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.schedulePeriodChangesCaller.CallAsync(new object[] {tasks}, resultHandler, errorHandler);
        }

        public void SetUnloadNow(ICollection<Department> departments, bool unloadNow, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // unloadNow goes into the object array as a bool after departments, matching the
            // registration order.
            this.setUnloadNowCaller.CallAsync(new object[] {departments, unloadNow}, resultHandler, errorHandler);
        }

        public void UpdateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory, AsyncErrorHandler errorHandler, Action<DepartmentCategory> resultHandler)
        {
            this.updateDepartmentCategoryCaller.CallAsync<DepartmentCategory>(new object[] {departmentCategory}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Arguments are packed as corporation, jurPerson, department; the result handler is a
        /// plain Action because this operation has no typed result.
        /// </summary>
        public void UpdateRMSCorporatedHierarchy(ByValue<Corporation> corporation, ByValue<JurPerson> jurPerson, ByValue<DepartmentEntity> department, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateRMSCorporatedHierarchyCaller.CallAsync(new object[] {corporation, jurPerson, department}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The Task overloads pass asyncState and requestTimeout to Call unchanged. requestTimeout
        /// defaults to null when omitted; how a null timeout is handled is left to Call.
        /// </summary>
        public System.Threading.Tasks.Task<DepartmentCategory> CreateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.createDepartmentCategoryCaller.Call<DepartmentCategory>(new object[] {departmentCategory}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<DepartmentEntity> GetDepartmentById(string departmentId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getDepartmentByIdCaller.Call<DepartmentEntity>(new object[] {departmentId}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<string> GetDepartmentUnCode(List<string> clientCodes, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getDepartmentUnCodeCaller.Call<string>(new object[] {clientCodes}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<Dictionary<string, Pair>> GetDepartmentsAndStoresIds(object asyncState, TimeSpan? requestTimeout = null)
        {
            // No arguments are registered for this operation, so Call receives an empty array
            // together with the state and timeout.
            return this.getDepartmentsAndStoresIdsCaller.Call<Dictionary<string, Pair>>(new object[] { }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<CorporatedHierarchy> GetRMSCorporatedHierarchy(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getRMSCorporatedHierarchyCaller.Call<CorporatedHierarchy>(new object[] { }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<ICollection<DepartmentPeriodCloseTask>> GetScheduledPeriodChanges(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getScheduledPeriodChangesCaller.Call<ICollection<DepartmentPeriodCloseTask>>(new object[] { }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<List<Store>> GetStores(DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getStoresCaller.Call<List<Store>>(new object[] {department}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Unlike the callback form, the Task form of a result-less operation still calls
        /// Call&lt;object&gt;, so callers get a Task&lt;object&gt; and not a plain Task.
        /// </summary>
        public System.Threading.Tasks.Task<object> RemoveSchedules(ICollection<Guid> tasks, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.removeSchedulesCaller.Call<object>(new object[] {tasks}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SaveCookingPlaceTypes(List<ByValue<CookingPlaceType>> types, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.saveCookingPlaceTypesCaller.Call<object>(new object[] {types}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SaveCorporatedEntities(List<ByValue<CorporatedEntity>> entities, List<StoreInfo> stores, Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> cookingMap, object asyncState, TimeSpan? requestTimeout = null)
        {
            // The three values are packed in the same entities, stores, cookingMap order used at
            // registration and in the other two overloads.
            return this.saveCorporatedEntitiesCaller.Call<object>(new object[] {entities, stores, cookingMap}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SchedulePeriodChanges(ICollection<DepartmentPeriodCloseTask> tasks, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.schedulePeriodChangesCaller.Call<object>(new object[] {tasks}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SetUnloadNow(ICollection<Department> departments, bool unloadNow, object asyncState, TimeSpan? requestTimeout = null)
        {
            // departments comes first and unloadNow second in the array, matching the AddArg
            // order.
            return this.setUnloadNowCaller.Call<object>(new object[] {departments, unloadNow}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<DepartmentCategory> UpdateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.updateDepartmentCategoryCaller.Call<DepartmentCategory>(new object[] {departmentCategory}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> UpdateRMSCorporatedHierarchy(ByValue<Corporation> corporation, ByValue<JurPerson> jurPerson, ByValue<DepartmentEntity> department, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Returns Task<object> because this operation has no typed result; the three wrapped
            // values follow the registration order.
            return this.updateRMSCorporatedHierarchyCaller.Call<object>(new object[] {corporation, jurPerson, department}, asyncState, requestTimeout);
        }
    }
}
