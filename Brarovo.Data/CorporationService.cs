/*
 * Exposes the remote "corporation" service to client code through ICorporationService. The
 * constructor builds one RemoteMethodCaller per remote method, giving it the service name and the
 * method name, and registers the name and type of each argument. Every public method packs its
 * parameters into an object array and hands that array to the matching caller. Each remote method
 * is offered in three styles: CreateCall returns an IServiceMethodCall, CallAsync takes result and
 * error callbacks, and Call returns a Task. The callers are readonly and are set only in the
 * constructor, so every call made on an instance shares the same caller objects.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using Brarovo.Framework.Remoting;
using Brarovo.Framework.Services;
using Brarovo.Framework.Services.MethodCall;

namespace Brarovo.Data
{
    /// <summary>
    /// The class and its constructor are internal, so instances can only be created inside this
    /// assembly; other code reaches them through the ICorporationService interface.
    /// </summary>
    internal class CorporationService : ICorporationService
    {
        /// <summary>
        /// There is one caller per remote method. Each field is assigned exactly once, in the
        /// constructor, and all three overloads of its method use it. Adding a remote method means
        /// adding a field here, building it in the constructor and writing the three overloads.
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

        /// <summary>
        /// For each caller, the AddArg calls list argument names and types in the same order as the
        /// arrays the public methods pass. For example, saveCorporatedEntities registers entities,
        /// stores and cookingMap, and every overload passes {entities, stores, cookingMap}. When
        /// you add or reorder parameters, change both lists together.
        /// </summary>
        internal CorporationService()
        {
            createDepartmentCategoryCaller = new RemoteMethodCaller("corporation", "createDepartmentCategory");
            // Values wrapped in ByValue are registered under the wrapper type, such as
            // ByValue<DepartmentCategory>, not under the inner type, which matches what the public
            // methods receive.
            createDepartmentCategoryCaller.AddArg("departmentCategory", typeof (ByValue<DepartmentCategory>));
            getDepartmentByIdCaller = new RemoteMethodCaller("corporation", "getDepartmentById");
            getDepartmentByIdCaller.AddArg("departmentId", typeof (string));
            getDepartmentUnCodeCaller = new RemoteMethodCaller("corporation", "getDepartmentUnCode");
            getDepartmentUnCodeCaller.AddArg("clientCodes", typeof (List<string>));
            // getDepartmentsAndStoresIds, getRMSCorporatedHierarchy and getScheduledPeriodChanges
            // register no arguments, which matches the empty arrays (new object[0]) their public
            // methods pass.
            getDepartmentsAndStoresIdsCaller = new RemoteMethodCaller("corporation", "getDepartmentsAndStoresIds");
            getRMSCorporatedHierarchyCaller = new RemoteMethodCaller("corporation", "getRMSCorporatedHierarchy");
            getScheduledPeriodChangesCaller = new RemoteMethodCaller("corporation", "getScheduledPeriodChanges");
            getStoresCaller = new RemoteMethodCaller("corporation", "getStores");
            getStoresCaller.AddArg("department", typeof (DepartmentEntity));
            removeSchedulesCaller = new RemoteMethodCaller("corporation", "removeSchedules");
            // The type is registered as the declared interface ICollection<Guid>, not as whatever
            // concrete collection a caller hands in.
            removeSchedulesCaller.AddArg("tasks", typeof (ICollection<Guid>));
            saveCookingPlaceTypesCaller = new RemoteMethodCaller("corporation", "saveCookingPlaceTypes");
            saveCookingPlaceTypesCaller.AddArg("types", typeof (List<ByValue<CookingPlaceType>>));
            saveCorporatedEntitiesCaller = new RemoteMethodCaller("corporation", "saveCorporatedEntities");
            // This is the only caller with three arguments of different shapes: a list of wrapped
            // entities, a plain list of StoreInfo, and a nested map from Guid to a map from
            // CookingPlaceType to Guid.
            saveCorporatedEntitiesCaller.AddArg("entities", typeof (List<ByValue<CorporatedEntity>>));
            saveCorporatedEntitiesCaller.AddArg("stores", typeof (List<StoreInfo>));
            saveCorporatedEntitiesCaller.AddArg("cookingMap", typeof (Dictionary<Guid, Dictionary<CookingPlaceType, Guid>>));
            schedulePeriodChangesCaller = new RemoteMethodCaller("corporation", "schedulePeriodChanges");
            schedulePeriodChangesCaller.AddArg("tasks", typeof (ICollection<DepartmentPeriodCloseTask>));
            setUnloadNowCaller = new RemoteMethodCaller("corporation", "setUnloadNow");
            // setUnloadNow takes the department collection first and the flag second; the public
            // methods box the bool into the object array in that position.
            setUnloadNowCaller.AddArg("departments", typeof (ICollection<Department>));
            setUnloadNowCaller.AddArg("unloadNow", typeof (bool));
            updateDepartmentCategoryCaller = new RemoteMethodCaller("corporation", "updateDepartmentCategory");
            updateDepartmentCategoryCaller.AddArg("departmentCategory", typeof (ByValue<DepartmentCategory>));
            updateRMSCorporatedHierarchyCaller = new RemoteMethodCaller("corporation", "updateRMSCorporatedHierarchy");
            // Three wrapped arguments, in this order: corporation, jurPerson, department. Every
            // UpdateRMSCorporatedHierarchy overload passes them in the same order.
            updateRMSCorporatedHierarchyCaller.AddArg("corporation", typeof (ByValue<Corporation>));
            updateRMSCorporatedHierarchyCaller.AddArg("jurPerson", typeof (ByValue<JurPerson>));
            updateRMSCorporatedHierarchyCaller.AddArg("department", typeof (ByValue<DepartmentEntity>));
        }

        /// <summary>
        /// First style: each method returns the IServiceMethodCall that CreateCall builds from the
        /// argument array, and this class does nothing further with it. Remote methods with no
        /// typed result use object as the result type.
        /// </summary>
        public IServiceMethodCall<DepartmentCategory> CreateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory)
        {
            return createDepartmentCategoryCaller.CreateCall<DepartmentCategory>(new object[]{departmentCategory});
        }
        public IServiceMethodCall<DepartmentEntity> GetDepartmentById(string departmentId)
        {
            return getDepartmentByIdCaller.CreateCall<DepartmentEntity>(new object[]{departmentId});
        }
        public IServiceMethodCall<string> GetDepartmentUnCode(List<string> clientCodes)
        {
            return getDepartmentUnCodeCaller.CreateCall<string>(new object[]{clientCodes});
        }
        public IServiceMethodCall<Dictionary<string, Pair>> GetDepartmentsAndStoresIds()
        {
            // The empty array is required because no arguments were registered for this caller in
            // the constructor.
            return getDepartmentsAndStoresIdsCaller.CreateCall<Dictionary<string, Pair>>(new object[0]);
        }
        public IServiceMethodCall<CorporatedHierarchy> GetRMSCorporatedHierarchy()
        {
            return getRMSCorporatedHierarchyCaller.CreateCall<CorporatedHierarchy>(new object[0]);
        }
        public IServiceMethodCall<ICollection<DepartmentPeriodCloseTask>> GetScheduledPeriodChanges()
        {
            return getScheduledPeriodChangesCaller.CreateCall<ICollection<DepartmentPeriodCloseTask>>(new object[0]);
        }
        public IServiceMethodCall<List<Store>> GetStores(DepartmentEntity department)
        {
            return getStoresCaller.CreateCall<List<Store>>(new object[]{department});
        }
        /// <summary>
        /// RemoveSchedules, SaveCookingPlaceTypes, SaveCorporatedEntities, SchedulePeriodChanges,
        /// SetUnloadNow and UpdateRMSCorporatedHierarchy are typed as object because they produce
        /// no meaningful value for the caller.
        /// </summary>
        public IServiceMethodCall<object> RemoveSchedules(ICollection<Guid> tasks)
        {
            return removeSchedulesCaller.CreateCall<object>(new object[]{tasks});
        }
        public IServiceMethodCall<object> SaveCookingPlaceTypes(List<ByValue<CookingPlaceType>> types)
        {
            return saveCookingPlaceTypesCaller.CreateCall<object>(new object[]{types});
        }
        public IServiceMethodCall<object> SaveCorporatedEntities(List<ByValue<CorporatedEntity>> entities, List<StoreInfo> stores, Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> cookingMap)
        {
            return saveCorporatedEntitiesCaller.CreateCall<object>(new object[]{entities, stores, cookingMap});
        }
        public IServiceMethodCall<object> SchedulePeriodChanges(ICollection<DepartmentPeriodCloseTask> tasks)
        {
            return schedulePeriodChangesCaller.CreateCall<object>(new object[]{tasks});
        }
        public IServiceMethodCall<object> SetUnloadNow(ICollection<Department> departments, bool unloadNow)
        {
            // unloadNow is boxed into the array as the second element, after departments.
            return setUnloadNowCaller.CreateCall<object>(new object[]{departments, unloadNow});
        }
        public IServiceMethodCall<DepartmentCategory> UpdateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory)
        {
            return updateDepartmentCategoryCaller.CreateCall<DepartmentCategory>(new object[]{departmentCategory});
        }
        public IServiceMethodCall<object> UpdateRMSCorporatedHierarchy(ByValue<Corporation> corporation, ByValue<JurPerson> jurPerson, ByValue<DepartmentEntity> department)
        {
            return updateRMSCorporatedHierarchyCaller.CreateCall<object>(new object[]{corporation, jurPerson, department});
        }

        /// <summary>
        /// Second style, callbacks. The public signature takes errorHandler before resultHandler,
        /// but CallAsync receives them as resultHandler then errorHandler. Keep that swap when
        /// adding methods. These methods return void, so results and failures reach the caller only
        /// through the handlers.
        /// </summary>
        public void CreateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory, AsyncErrorHandler errorHandler, Action<DepartmentCategory> resultHandler)
        {
            createDepartmentCategoryCaller.CallAsync<DepartmentCategory>(new object[]{departmentCategory}, resultHandler, errorHandler);
        }
        public void GetDepartmentById(string departmentId, AsyncErrorHandler errorHandler, Action<DepartmentEntity> resultHandler)
        {
            getDepartmentByIdCaller.CallAsync<DepartmentEntity>(new object[]{departmentId}, resultHandler, errorHandler);
        }
        public void GetDepartmentUnCode(List<string> clientCodes, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            getDepartmentUnCodeCaller.CallAsync<string>(new object[]{clientCodes}, resultHandler, errorHandler);
        }
        public void GetDepartmentsAndStoresIds(AsyncErrorHandler errorHandler, Action<Dictionary<string, Pair>> resultHandler)
        {
            // With no arguments registered, only the empty array and the two handlers are passed.
            getDepartmentsAndStoresIdsCaller.CallAsync<Dictionary<string, Pair>>(new object[0], resultHandler, errorHandler);
        }
        public void GetRMSCorporatedHierarchy(AsyncErrorHandler errorHandler, Action<CorporatedHierarchy> resultHandler)
        {
            getRMSCorporatedHierarchyCaller.CallAsync<CorporatedHierarchy>(new object[0], resultHandler, errorHandler);
        }
        public void GetScheduledPeriodChanges(AsyncErrorHandler errorHandler, Action<ICollection<DepartmentPeriodCloseTask>> resultHandler)
        {
            getScheduledPeriodChangesCaller.CallAsync<ICollection<DepartmentPeriodCloseTask>>(new object[0], resultHandler, errorHandler);
        }
        public void GetStores(DepartmentEntity department, AsyncErrorHandler errorHandler, Action<List<Store>> resultHandler)
        {
            getStoresCaller.CallAsync<List<Store>>(new object[]{department}, resultHandler, errorHandler);
        }
        /// <summary>
        /// Methods with no typed result call the non-generic CallAsync with a plain Action, so
        /// resultHandler is invoked without a value, unlike the generic Action&lt;T&gt; handlers
        /// above.
        /// </summary>
        public void RemoveSchedules(ICollection<Guid> tasks, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            removeSchedulesCaller.CallAsync(new object[]{tasks}, resultHandler, errorHandler);
        }
        public void SaveCookingPlaceTypes(List<ByValue<CookingPlaceType>> types, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveCookingPlaceTypesCaller.CallAsync(new object[]{types}, resultHandler, errorHandler);
        }
        /// <summary>
        /// The three arguments are passed in their registered order, entities, stores, cookingMap,
        /// followed by the swapped handler pair.
        /// </summary>
        public void SaveCorporatedEntities(List<ByValue<CorporatedEntity>> entities, List<StoreInfo> stores, Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> cookingMap, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveCorporatedEntitiesCaller.CallAsync(new object[]{entities, stores, cookingMap}, resultHandler, errorHandler);
        }
        public void SchedulePeriodChanges(ICollection<DepartmentPeriodCloseTask> tasks, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            schedulePeriodChangesCaller.CallAsync(new object[]{tasks}, resultHandler, errorHandler);
        }
        public void SetUnloadNow(ICollection<Department> departments, bool unloadNow, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            setUnloadNowCaller.CallAsync(new object[]{departments, unloadNow}, resultHandler, errorHandler);
        }
        public void UpdateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory, AsyncErrorHandler errorHandler, Action<DepartmentCategory> resultHandler)
        {
            updateDepartmentCategoryCaller.CallAsync<DepartmentCategory>(new object[]{departmentCategory}, resultHandler, errorHandler);
        }
        public void UpdateRMSCorporatedHierarchy(ByValue<Corporation> corporation, ByValue<JurPerson> jurPerson, ByValue<DepartmentEntity> department, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateRMSCorporatedHierarchyCaller.CallAsync(new object[]{corporation, jurPerson, department}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Third style, Task-returning. After the argument array, asyncState and the optional
        /// requestTimeout (null by default) are passed to Call unchanged; this class does not
        /// interpret either value.
        /// </summary>
        public System.Threading.Tasks.Task<DepartmentCategory> CreateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory, object asyncState, TimeSpan? requestTimeout = null)
        {
            return createDepartmentCategoryCaller.Call<DepartmentCategory>(new object[]{departmentCategory}, asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<DepartmentEntity> GetDepartmentById(string departmentId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getDepartmentByIdCaller.Call<DepartmentEntity>(new object[]{departmentId}, asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<string> GetDepartmentUnCode(List<string> clientCodes, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getDepartmentUnCodeCaller.Call<string>(new object[]{clientCodes}, asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<Dictionary<string, Pair>> GetDepartmentsAndStoresIds(object asyncState, TimeSpan? requestTimeout = null)
        {
            return getDepartmentsAndStoresIdsCaller.Call<Dictionary<string, Pair>>(new object[0], asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<CorporatedHierarchy> GetRMSCorporatedHierarchy(object asyncState, TimeSpan? requestTimeout = null)
        {
            return getRMSCorporatedHierarchyCaller.Call<CorporatedHierarchy>(new object[0], asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<ICollection<DepartmentPeriodCloseTask>> GetScheduledPeriodChanges(object asyncState, TimeSpan? requestTimeout = null)
        {
            return getScheduledPeriodChangesCaller.Call<ICollection<DepartmentPeriodCloseTask>>(new object[0], asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<List<Store>> GetStores(DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getStoresCaller.Call<List<Store>>(new object[]{department}, asyncState, requestTimeout);
        }
        /// <summary>
        /// Even with no typed result, these methods return Task&lt;object&gt; via
        /// Call&lt;object&gt;, whereas the callback style uses the non-generic CallAsync.
        /// </summary>
        public System.Threading.Tasks.Task<object> RemoveSchedules(ICollection<Guid> tasks, object asyncState, TimeSpan? requestTimeout = null)
        {
            return removeSchedulesCaller.Call<object>(new object[]{tasks}, asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<object> SaveCookingPlaceTypes(List<ByValue<CookingPlaceType>> types, object asyncState, TimeSpan? requestTimeout = null)
        {
            return saveCookingPlaceTypesCaller.Call<object>(new object[]{types}, asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<object> SaveCorporatedEntities(List<ByValue<CorporatedEntity>> entities, List<StoreInfo> stores, Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> cookingMap, object asyncState, TimeSpan? requestTimeout = null)
        {
            return saveCorporatedEntitiesCaller.Call<object>(new object[]{entities, stores, cookingMap}, asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<object> SchedulePeriodChanges(ICollection<DepartmentPeriodCloseTask> tasks, object asyncState, TimeSpan? requestTimeout = null)
        {
            return schedulePeriodChangesCaller.Call<object>(new object[]{tasks}, asyncState, requestTimeout);
        }
        /// <summary>
        /// departments and the boxed unloadNow flag go first, in registered order, followed by
        /// asyncState and requestTimeout.
        /// </summary>
        public System.Threading.Tasks.Task<object> SetUnloadNow(ICollection<Department> departments, bool unloadNow, object asyncState, TimeSpan? requestTimeout = null)
        {
            return setUnloadNowCaller.Call<object>(new object[]{departments, unloadNow}, asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<DepartmentCategory> UpdateDepartmentCategory(ByValue<DepartmentCategory> departmentCategory, object asyncState, TimeSpan? requestTimeout = null)
        {
            return updateDepartmentCategoryCaller.Call<DepartmentCategory>(new object[]{departmentCategory}, asyncState, requestTimeout);
        }
        public System.Threading.Tasks.Task<object> UpdateRMSCorporatedHierarchy(ByValue<Corporation> corporation, ByValue<JurPerson> jurPerson, ByValue<DepartmentEntity> department, object asyncState, TimeSpan? requestTimeout = null)
        {
            return updateRMSCorporatedHierarchyCaller.Call<object>(new object[]{corporation, jurPerson, department}, asyncState, requestTimeout);
        }
    }
}
