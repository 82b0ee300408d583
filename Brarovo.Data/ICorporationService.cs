/*
 * Declares the corporation service: department categories, department and store lookups, the RMS
 * corporate hierarchy, cooking place types, saving corporate entities with their stores,
 * scheduling period closes, and the unload-now flag. Each of its fourteen operations is offered as
 * an IServiceMethodCall, as a callback pair of AsyncErrorHandler and Action, and as a Task taking
 * asyncState and an optional timeout. Entities sent for creating, saving or updating are wrapped
 * in ByValue, while lookups take plain values. SchedulePeriodChanges sends
 * DepartmentPeriodCloseTask items, GetScheduledPeriodChanges returns the same type, and
 * RemoveSchedules takes Guids.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface ICorporationService
    {
        /// <summary>
        /// Create and update take the same ByValue&lt;DepartmentCategory&gt; and both hand back a
        /// DepartmentCategory, which the callback forms deliver through
        /// Action&lt;DepartmentCategory&gt;.
        /// </summary>
        IServiceMethodCall<DepartmentCategory> CreateDepartmentCategory( Brarovo.Framework.Data.ByValue<DepartmentCategory> departmentCategory );
        /// <summary>
        /// Looks a department up by a String id, not by a Guid as the schedule removal call uses.
        /// </summary>
        IServiceMethodCall<DepartmentEntity> GetDepartmentById( String departmentId );
        /// <summary>
        /// Takes a list of client codes and yields a single String, not one value per code.
        /// </summary>
        IServiceMethodCall<String> GetDepartmentUnCode( System.Collections.Generic.List<String> clientCodes );
        /// <summary>
        /// Yields a dictionary keyed by String whose values are Brarovo.Framework.Data.Pair; being
        /// a Dictionary, it holds at most one Pair per key.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<String, Brarovo.Framework.Data.Pair>> GetDepartmentsAndStoresIds();
        IServiceMethodCall<CorporatedHierarchy> GetRMSCorporatedHierarchy();
        IServiceMethodCall<System.Collections.Generic.ICollection<DepartmentPeriodCloseTask>> GetScheduledPeriodChanges();
        /// <summary>
        /// Returns the stores of the given department as a List&lt;Store&gt;, whereas
        /// SaveCorporatedEntities sends stores as StoreInfo.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<Store>> GetStores( DepartmentEntity department );
        /// <summary>
        /// Takes Guids rather than DepartmentPeriodCloseTask objects, so callers holding tasks from
        /// GetScheduledPeriodChanges must pass Guids here.
        /// </summary>
        IServiceMethodCall<Object> RemoveSchedules( System.Collections.Generic.ICollection<Guid> tasks );
        /// <summary>
        /// Saves a list of ByValue&lt;CookingPlaceType&gt;, the same type used as inner keys in the
        /// cooking map of SaveCorporatedEntities.
        /// </summary>
        IServiceMethodCall<Object> SaveCookingPlaceTypes( System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<CookingPlaceType>> types );
        /// <summary>
        /// Sends entities, their StoreInfo list and a cooking map in one request. The map is keyed
        /// by Guid, and each value maps a CookingPlaceType to a Guid, so the dictionary types allow
        /// one entry per outer Guid and one Guid per cooking place type within it.
        /// </summary>
        IServiceMethodCall<Object> SaveCorporatedEntities( System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<CorporatedEntity>> entities, System.Collections.Generic.List<StoreInfo> stores, System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<CookingPlaceType, Guid>> cookingMap );
        IServiceMethodCall<Object> SchedulePeriodChanges( System.Collections.Generic.ICollection<DepartmentPeriodCloseTask> tasks );
        /// <summary>
        /// Works on Department, not DepartmentEntity as most other calls here do, and one Boolean
        /// applies to every department in the collection.
        /// </summary>
        IServiceMethodCall<Object> SetUnloadNow( System.Collections.Generic.ICollection<Department> departments, Boolean unloadNow );
        IServiceMethodCall<DepartmentCategory> UpdateDepartmentCategory( Brarovo.Framework.Data.ByValue<DepartmentCategory> departmentCategory );
        /// <summary>
        /// Sends the Corporation, JurPerson and DepartmentEntity together, each wrapped in ByValue;
        /// GetRMSCorporatedHierarchy reads back a single CorporatedHierarchy.
        /// </summary>
        IServiceMethodCall<Object> UpdateRMSCorporatedHierarchy( Brarovo.Framework.Data.ByValue<Corporation> corporation, Brarovo.Framework.Data.ByValue<JurPerson> jurPerson, Brarovo.Framework.Data.ByValue<DepartmentEntity> department );
        void CreateDepartmentCategory( Brarovo.Framework.Data.ByValue<DepartmentCategory> departmentCategory, AsyncErrorHandler errorHandler, Action<DepartmentCategory> resultHandler );
        void GetDepartmentById( String departmentId, AsyncErrorHandler errorHandler, Action<DepartmentEntity> resultHandler );
        void GetDepartmentUnCode( System.Collections.Generic.List<String> clientCodes, AsyncErrorHandler errorHandler, Action<String> resultHandler );
        void GetDepartmentsAndStoresIds( AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<String, Brarovo.Framework.Data.Pair>> resultHandler );
        void GetRMSCorporatedHierarchy( AsyncErrorHandler errorHandler, Action<CorporatedHierarchy> resultHandler );
        void GetScheduledPeriodChanges( AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<DepartmentPeriodCloseTask>> resultHandler );
        void GetStores( DepartmentEntity department, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<Store>> resultHandler );
        void RemoveSchedules( System.Collections.Generic.ICollection<Guid> tasks, AsyncErrorHandler errorHandler, Action resultHandler );
        void SaveCookingPlaceTypes( System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<CookingPlaceType>> types, AsyncErrorHandler errorHandler, Action resultHandler );
        /// <summary>
        /// Callback form: the three payload arguments keep the same order as in the other two
        /// forms, followed by errorHandler and resultHandler.
        /// </summary>
        void SaveCorporatedEntities( System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<CorporatedEntity>> entities, System.Collections.Generic.List<StoreInfo> stores, System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<CookingPlaceType, Guid>> cookingMap, AsyncErrorHandler errorHandler, Action resultHandler );
        void SchedulePeriodChanges( System.Collections.Generic.ICollection<DepartmentPeriodCloseTask> tasks, AsyncErrorHandler errorHandler, Action resultHandler );
        void SetUnloadNow( System.Collections.Generic.ICollection<Department> departments, Boolean unloadNow, AsyncErrorHandler errorHandler, Action resultHandler );
        void UpdateDepartmentCategory( Brarovo.Framework.Data.ByValue<DepartmentCategory> departmentCategory, AsyncErrorHandler errorHandler, Action<DepartmentCategory> resultHandler );
        void UpdateRMSCorporatedHierarchy( Brarovo.Framework.Data.ByValue<Corporation> corporation, Brarovo.Framework.Data.ByValue<JurPerson> jurPerson, Brarovo.Framework.Data.ByValue<DepartmentEntity> department, AsyncErrorHandler errorHandler, Action resultHandler );
        Task<DepartmentCategory> CreateDepartmentCategory( Brarovo.Framework.Data.ByValue<DepartmentCategory> departmentCategory, object asyncState, TimeSpan? requestTimeout = null );
        Task<DepartmentEntity> GetDepartmentById( String departmentId, object asyncState, TimeSpan? requestTimeout = null );
        Task<String> GetDepartmentUnCode( System.Collections.Generic.List<String> clientCodes, object asyncState, TimeSpan? requestTimeout = null );
        Task<System.Collections.Generic.Dictionary<String, Brarovo.Framework.Data.Pair>> GetDepartmentsAndStoresIds( object asyncState, TimeSpan? requestTimeout = null );
        Task<CorporatedHierarchy> GetRMSCorporatedHierarchy( object asyncState, TimeSpan? requestTimeout = null );
        Task<System.Collections.Generic.ICollection<DepartmentPeriodCloseTask>> GetScheduledPeriodChanges( object asyncState, TimeSpan? requestTimeout = null );
        Task<System.Collections.Generic.List<Store>> GetStores( DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> RemoveSchedules( System.Collections.Generic.ICollection<Guid> tasks, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SaveCookingPlaceTypes( System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<CookingPlaceType>> types, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SaveCorporatedEntities( System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<CorporatedEntity>> entities, System.Collections.Generic.List<StoreInfo> stores, System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<CookingPlaceType, Guid>> cookingMap, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SchedulePeriodChanges( System.Collections.Generic.ICollection<DepartmentPeriodCloseTask> tasks, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SetUnloadNow( System.Collections.Generic.ICollection<Department> departments, Boolean unloadNow, object asyncState, TimeSpan? requestTimeout = null );
        Task<DepartmentCategory> UpdateDepartmentCategory( Brarovo.Framework.Data.ByValue<DepartmentCategory> departmentCategory, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> UpdateRMSCorporatedHierarchy( Brarovo.Framework.Data.ByValue<Corporation> corporation, Brarovo.Framework.Data.ByValue<JurPerson> jurPerson, Brarovo.Framework.Data.ByValue<DepartmentEntity> department, object asyncState, TimeSpan? requestTimeout = null );
    }
}
