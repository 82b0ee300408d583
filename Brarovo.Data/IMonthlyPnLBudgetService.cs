/*
 * Declares client calls for budget plan documents: creating, copying, filling, fetching, listing,
 * saving and setting their deleted status. Each operation comes in three forms with the same
 * leading parameters: one returns IServiceMethodCall<T>, one takes an AsyncErrorHandler and a
 * result Action, and one returns a Task and adds asyncState and an optional requestTimeout. The
 * BudgetPlanDocumentListRecord returned by create, copy, fill and get is the same type that the
 * fill, save and deleted-status calls accept.
 */
using System;
using System.Threading.Tasks;

using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// The three forms of one operation differ only in how the result and errors come back; the
    /// result type T stays the same in all of them.
    /// </summary>
    public interface IMonthlyPnLBudgetService
    {
        /// <summary>
        /// The source plan is passed as a nullable Guid rather than as a record, together with the
        /// departments, and the call returns a record.
        /// </summary>
        IServiceMethodCall<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(System.Nullable<System.Guid> budgetPlan, ICollection<DepartmentEntity> departments);
        /// <summary>
        /// Create needs only a nullable date and the departments. The record it returns can be
        /// passed straight to fill, save or the deleted-status call.
        /// </summary>
        IServiceMethodCall<BudgetPlanDocumentListRecord> CreateBudgetPlan(System.Nullable<System.DateTime> date, ICollection<DepartmentEntity> departments);
        /// <summary>
        /// Fill takes a whole record rather than an id, plus the departments and the fillPrevYear
        /// flag, and returns a record of the same type.
        /// </summary>
        IServiceMethodCall<BudgetPlanDocumentListRecord> FillBudgetPlanWithFactsNew(BudgetPlanDocumentListRecord budgetPlan, ICollection<DepartmentEntity> departments, bool fillPrevYear);
        /// <summary>
        /// Get looks a plan up by nullable Guid and also takes the departments, like create, copy
        /// and fill.
        /// </summary>
        IServiceMethodCall<BudgetPlanDocumentListRecord> GetBudgetPlan(System.Nullable<System.Guid> budgetPlanId, ICollection<DepartmentEntity> departments);
        /// <summary>
        /// The list call takes only a nullable date range, with no departments, and returns a
        /// collection of records.
        /// </summary>
        IServiceMethodCall<ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo);
        /// <summary>
        /// There is no typed result here, so this form returns IServiceMethodCall&lt;object&gt;,
        /// the callback form takes a parameterless Action, and the Task form returns
        /// Task&lt;object&gt;.
        /// </summary>
        IServiceMethodCall<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan);
        /// <summary>
        /// The bool is the status to set, so one call covers both directions.
        /// </summary>
        IServiceMethodCall<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted);
        /// <summary>
        /// The callback forms return void, and the outcome comes back only through the two
        /// delegates.
        /// </summary>
        void CopyOfBudgetPlan(System.Nullable<System.Guid> budgetPlan, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler);
        void CreateBudgetPlan(System.Nullable<System.DateTime> date, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler);
        void FillBudgetPlanWithFactsNew(BudgetPlanDocumentListRecord budgetPlan, ICollection<DepartmentEntity> departments, bool fillPrevYear, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler);
        void GetBudgetPlan(System.Nullable<System.Guid> budgetPlanId, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler);
        void GetBudgetPlanList(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, AsyncErrorHandler errorHandler, System.Action<ICollection<BudgetPlanDocumentListRecord>> resultHandler);
        void SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, AsyncErrorHandler errorHandler, System.Action resultHandler);
        void SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary>
        /// In the Task forms, requestTimeout is optional and is null when left out.
        /// </summary>
        Task<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(System.Nullable<System.Guid> budgetPlan, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
        Task<BudgetPlanDocumentListRecord> CreateBudgetPlan(System.Nullable<System.DateTime> date, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
        Task<BudgetPlanDocumentListRecord> FillBudgetPlanWithFactsNew(BudgetPlanDocumentListRecord budgetPlan, ICollection<DepartmentEntity> departments, bool fillPrevYear, object asyncState, TimeSpan? requestTimeout = null);
        Task<BudgetPlanDocumentListRecord> GetBudgetPlan(System.Nullable<System.Guid> budgetPlanId, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
        Task<ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, object asyncState, TimeSpan? requestTimeout = null);
    }
}
