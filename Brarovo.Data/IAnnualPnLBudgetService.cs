/*
 * Declares the service contract for annual profit-and-loss budget plans. It reads the account
 * hierarchy in two variants and can enable or disable hierarchy entries. It lists plans by a year
 * range, and it creates, loads, copies, fills with facts, saves and marks plans deleted. Plans
 * travel as BudgetPlanDocumentListRecord values, and most calls that return a plan also take the
 * DepartmentEntity collection to work with. Each operation comes in IServiceMethodCall, callback
 * and Task forms.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
	public interface IAnnualPnLBudgetService
	{
		/// <summary>
		/// Returns the same BudgetPlanAccountHierarchy type as GetFullHierarchy, with no
		/// parameters.
		/// </summary>
		IServiceMethodCall<BudgetPlanAccountHierarchy> GetHierarchy();
		void GetHierarchy(AsyncErrorHandler errorHandler, Action<BudgetPlanAccountHierarchy> resultHandler);
		Task<BudgetPlanAccountHierarchy> GetHierarchy(object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Saves the passed record and returns nothing, so a caller that needs the stored state
        /// must read it back with GetBudgetPlan.
        /// </summary>
        IServiceMethodCall<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan);
        void SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Both year bounds are nullable Int32, so either end of the range can be left open by
        /// passing null.
        /// </summary>
        IServiceMethodCall<ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(Int32? yearFrom, Int32? yearTo);
        void GetBudgetPlanList(Int32? yearFrom, Int32? yearTo, AsyncErrorHandler errorHandler, Action<ICollection<BudgetPlanDocumentListRecord>> resultHandler);
        Task<ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(Int32? yearFrom, Int32? yearTo, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Loads one plan by nullable id, shaped by the given departments.
        /// </summary>
        IServiceMethodCall<BudgetPlanDocumentListRecord> GetBudgetPlan(Guid? budgetPlanId, ICollection<DepartmentEntity> departments);
        void GetBudgetPlan(Guid? budgetPlanId, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<BudgetPlanDocumentListRecord> resultHandler);
        Task<BudgetPlanDocumentListRecord> GetBudgetPlan(Guid? budgetPlanId, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// date is a non-nullable Int32, unlike the nullable year bounds of GetBudgetPlanList.
		/// </summary>
		IServiceMethodCall<BudgetPlanDocumentListRecord> CreateBudgetPlan(Int32 date, ICollection<DepartmentEntity> departments);
		void CreateBudgetPlan(Int32 date, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<BudgetPlanDocumentListRecord> resultHandler);
		Task<BudgetPlanDocumentListRecord> CreateBudgetPlan(Int32 date, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// A single bool sets or clears the deleted status of the given plan.
        /// </summary>
        IServiceMethodCall<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, Boolean deleted);
        void SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, Boolean deleted, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, Boolean deleted, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// The Guid list is named disable and is the only input; no result is returned.
        /// </summary>
        IServiceMethodCall<object> UpdateHierarchyUsage(List<Guid> disable);
        void UpdateHierarchyUsage(List<Guid> disable, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> UpdateHierarchyUsage(List<Guid> disable, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Takes the source plan as a nullable Guid, not as a record, and returns the new copy.
        /// </summary>
        IServiceMethodCall<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(Guid? budgetPlan, ICollection<DepartmentEntity> departments);
        void CopyOfBudgetPlan(Guid? budgetPlan, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<BudgetPlanDocumentListRecord> resultHandler);
        Task<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(Guid? budgetPlan, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// fillWithLastYearFacts switches which facts fill the plan; the filled plan is returned as
        /// a new record.
        /// </summary>
        IServiceMethodCall<BudgetPlanDocumentListRecord> FillBudgetPlanWithFacts(BudgetPlanDocumentListRecord budgetPlan, ICollection<DepartmentEntity> departments, Boolean fillWithLastYearFacts);
        void FillBudgetPlanWithFacts(BudgetPlanDocumentListRecord budgetPlan, ICollection<DepartmentEntity> departments, Boolean fillWithLastYearFacts, AsyncErrorHandler errorHandler, Action<BudgetPlanDocumentListRecord> resultHandler);
        Task<BudgetPlanDocumentListRecord> FillBudgetPlanWithFacts(BudgetPlanDocumentListRecord budgetPlan, ICollection<DepartmentEntity> departments, Boolean fillWithLastYearFacts, object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Same return type and parameters as GetHierarchy; only the name separates the full
		/// variant.
		/// </summary>
		IServiceMethodCall<BudgetPlanAccountHierarchy> GetFullHierarchy();
		void GetFullHierarchy(AsyncErrorHandler errorHandler, Action<BudgetPlanAccountHierarchy> resultHandler);
		Task<BudgetPlanAccountHierarchy> GetFullHierarchy(object asyncState, TimeSpan? requestTimeout = null);
	}
}
